/*
 * Settings record that XmlIo deserializes from the config XML: flags choosing what Recover does,
 * plus the key combination that triggers it.
 */
using System.Xml.Serialization;

namespace EmergencyRecover
{
	public class ConfigurationContainer
	{
		public bool AffectPlayerVehicle
		{
			get;
			set;
		}

		public bool ClearTasks
		{
			get;
			set;
		}

		public bool DeletePeds
		{
			get;
			set;
		}

		public bool DeleteVehicles
		{
			get;
			set;
		}

		public KeyContainer KeyContainer
		{
			get;
			set;
		}

		public bool UnlockVehicles
		{
			get;
			set;
		}
	}
}
