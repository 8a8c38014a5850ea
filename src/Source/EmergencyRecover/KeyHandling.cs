/*
 * Matches a key event against the configured combination and calls Core.Recover on a match. It
 * reads Core.Configuration, which Core has already checked for null.
 */
using GTA;

namespace EmergencyRecover
{
	internal class KeyHandling : Script
	{
		private readonly Core _core;
		
		public KeyHandling()
		{
		}

		public KeyHandling(Core core)
		{
			_core = core;
		}

		internal void HandleKey(KeyEventArgs e)
		{
			AtRecoverKey(e);
		}

		/// <summary>
		/// All three modifiers must match exactly: with Shift+R configured, Ctrl+Shift+R does not
		/// trigger.
		/// </summary>
		private static bool CompareKeyWith(KeyContainer keyContainer, KeyEventArgs keyEventArgs)
		{
			return keyContainer.Alt == keyEventArgs.Alt &&
				   keyContainer.Ctrl == keyEventArgs.Control &&
				   keyContainer.Shift == keyEventArgs.Shift &&
				   keyContainer.Key == keyEventArgs.Key;
		}

		private void AtRecoverKey(KeyEventArgs e)
		{
			var keyContainer = GetKeyContainer();

			if (keyContainer == null || !CompareKeyWith(keyContainer, e))
			{
				return;
			}

			_core.Recover();
		}

		/// <summary>
		/// A missing KeyContainer shows an error and yields null, which AtRecoverKey treats as no
		/// match.
		/// </summary>
		private KeyContainer GetKeyContainer()
		{
			var keyContainer = _core.Configuration.KeyContainer;

			if (keyContainer == null)
			{
				Game.DisplayText("Error: Key configuration not found! Check KeyContainer.Name", 5000);
			}

			return keyContainer;
		}
	}
}
