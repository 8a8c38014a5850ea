/*
 * Script entry point: on every key press it reloads the configuration and passes the key to
 * KeyHandling, which calls Recover when the configured combination matches. Recover unfreezes peds
 * and vehicles within 5 units of the player. Depending on the flags, it also clears ped tasks,
 * deletes peds, and unlocks or deletes vehicles.
 */
using GTA;

namespace EmergencyRecover
{
	public class Core : Script
	{
		private static readonly object SyncLock = new object();
		private readonly KeyHandling _keyHandling;

		public Core()
		{
			_keyHandling = new KeyHandling(this);
			KeyDown += OnKeyDown;
		}

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			// Because the file is read on each press, edits to the XML take effect at the next key
			// without reloading the script. A null result returns early, so KeyHandling never sees
			// a null Configuration.
			Configuration = new ConfigurationHandling().ReadConfig();

			if (Configuration == null)
			{
				CommonFunctions.DisplayText("Configuration could not be read!", 3000);
				return;
			}

			_keyHandling.HandleKey(e);
		}

		internal ConfigurationContainer Configuration
		{
			get;
			set;
		}

		public void Recover()
		{
			lock (SyncLock)
			{
				var playerPosition = Player.Character.Position;
				var peds           = CommonFunctions.GetPedsSafe(playerPosition, 5.0F);

				if (peds != null)
				{
					// The player's own ped is skipped. Tasks are cleared before the optional
					// deletion, which checks again that the ped still exists.
					foreach (var p in peds)
					{
						if (ReferenceEquals(Player.Character, p))
						{
							continue;
						}

						p.FreezePosition = false;
						ClearTasksIfRequested(p);
						DeletePedIfRequested(p);
					}
				}

				var vehicles = CommonFunctions.GetVehiclesSafe(playerPosition, 5.0F);

				if (vehicles != null)
				{
					foreach (var v in vehicles)
					{
						v.FreezePosition = false;
						UnlockVehicleIfRequested(v);
						DeleteVehicleIfRequested(v);
					}
				}

				CommonFunctions.DisplayText("Emergency recovery done.", 4000);
			}
		}

		/// <summary>
		/// Returns false only when AffectPlayerVehicle is off and the vehicle is the player's last
		/// one, which shields it from unlocking and deletion. Recover still clears FreezePosition
		/// for that vehicle.
		/// </summary>
		private bool AffectPlayerVehicleIfRequested(Vehicle vehicle)
		{
			if (!Configuration.AffectPlayerVehicle && ReferenceEquals(Player.LastVehicle, vehicle))
			{
				return false;
			}

			return true;
		}

		private void ClearTasksIfRequested(Ped ped)
		{
			if (!Configuration.ClearTasks)
			{
				return;
			}

			ped.isRequiredForMission = false;
			ped.Task.ClearAllImmediately();
			ped.NoLongerNeeded();
		}

		private void DeletePedIfRequested(Ped ped)
		{
			if (!Configuration.DeletePeds)
			{
				return;
			}

			if (!CommonFunctions.PedExists(ped))
			{
				return;
			}

			ped.NoLongerNeeded();
			ped.Delete();
		}

		private void DeleteVehicleIfRequested(Vehicle vehicle)
		{
			if (!Configuration.DeleteVehicles)
			{
				return;
			}

			if (!CommonFunctions.VehicleExists(vehicle))
			{
				return;
			}

			if (AffectPlayerVehicleIfRequested(vehicle))
			{
				vehicle.Delete();
			}
		}

		private void UnlockVehicleIfRequested(Vehicle vehicle)
		{
			if (!Configuration.UnlockVehicles)
			{
				return;
			}

			if (!CommonFunctions.VehicleExists(vehicle))
			{
				return;
			}

			if (AffectPlayerVehicleIfRequested(vehicle))
			{
				vehicle.NoLongerNeeded();
				vehicle.DoorLock = DoorLock.None;
			}
		}
	}
}
