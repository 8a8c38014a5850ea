/*
 * Key combination from the config: the key plus the exact Alt, Ctrl and Shift state required.
 */
using System.Windows.Forms;

namespace EmergencyRecover
{
	public class KeyContainer
	{
		public bool Alt
		{
			get;
			set;
		}

		public bool Ctrl
		{
			get;
			set;
		}

		public Keys Key
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}

		public bool Shift
		{
			get;
			set;
		}
	}
}
