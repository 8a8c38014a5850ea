/*
 * Locates EmergencyRecoverConfig.xml in the mod settings folder and reads it into a
 * ConfigurationContainer through XmlIo. SaveConfig writes a fixed sample configuration (Shift+R,
 * unlocking only) to the same file.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace EmergencyRecover
{
	internal class ConfigurationHandling
	{
        private readonly string _fullPath;

        internal ConfigurationHandling()
		{
            _fullPath = Path.Combine(CommonFunctions.FileRepositoryPath, "EmergencyRecoverConfig.xml");
		}

		/// <summary>
		/// A new XmlIo is built on each call. Its constructor throws ArgumentException if the
		/// settings folder does not exist, and Load throws if the file cannot be opened or parsed.
		/// </summary>
		internal ConfigurationContainer ReadConfig()
		{
			var xmlReader = new XmlIo(_fullPath);
			return xmlReader.Load<ConfigurationContainer>();
		}

        [Obsolete("For tests only!")]
        public void SaveConfig()
        {
            var c = new ConfigurationContainer
                    {
						AffectPlayerVehicle = false,
						ClearTasks = false,
						DeletePeds = false,
                        DeleteVehicles = false,
						KeyContainer = new KeyContainer
									   {
									       Alt = false,
									       Ctrl = false,
									       Key = Keys.R,
									       Name = "Recover",
									       Shift = true
									   },
						UnlockVehicles = true
					};
            var xmlWriter = new XmlIo(_fullPath);
            xmlWriter.Save(c);
        }
	}
}
