/*
 * Shared helpers for the mod's scripts. They provide the settings folder path, day and speed
 * adjustments, and removal of distant off-screen vehicles. They also show on-screen text and wrap
 * world queries so that a NonExistingObjectException becomes a red warning and an empty array. The
 * existence checks test for null first and then ask the game whether the entity still exists, and
 * Core.Recover uses them before touching peds or vehicles.
 */
using System;
using System.IO;
using System.Windows.Forms;
using GTA;
using GTA.Native;

namespace EmergencyRecover
{
	internal static class CommonFunctions
	{
        internal const int LONG_INTERVAL = 1500;
		internal const short MIN_ALT_FIX = 100;
		internal const int SHORT_INTERVAL = 250;

        /// <summary>
        /// Resolves to the user's Personal (Documents) folder followed by GTA IV\ModSettings;
        /// ConfigurationHandling looks for its XML file there.
        /// </summary>
        internal static string FileRepositoryPath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "GTA IV", "ModSettings");
            }
        }

	    /// <summary>
	    /// Shifts the day forward by four and wraps past Saturday: Friday (5) becomes 9, minus 7
	    /// gives Tuesday (2); Sunday (0) becomes Thursday (4).
	    /// </summary>
	    internal static DayOfWeek CorrectedCurrentDay(DayOfWeek dayOfWeek)
		{
			int index = (int) dayOfWeek;
			index += 4;

			if (index > 6) {
				index -= 7;
			}

			return (DayOfWeek) index;
		}

		internal static float CorrectedSpeed(float speed)
		{
			return speed / 2.0F;
		}

		/// <summary>
		/// Deletes only when the vehicle exists, is off screen and lies farther than perimeter from
		/// playerPosition; otherwise nothing is touched and false is returned. A given ped is
		/// deleted before its vehicle, and a null or vanished ped is skipped.
		/// </summary>
		internal static bool DeleteWhenOffScreen(Vehicle vehicle, Vector3 playerPosition, Ped ped, float perimeter)
		{
			if (!VehicleExists(vehicle) || vehicle.isOnScreen || vehicle.Position.DistanceTo(playerPosition) <= perimeter)
			{
				return false;
			}

			if (PedExists(ped))
			{
				ped.Delete();
			}

			vehicle.isRequiredForMission = false;
			vehicle.Delete();
			return true;
		}

		/// <summary>
		/// Same check and deletion without a ped; the null passes through PedExists and is skipped.
		/// </summary>
		internal static bool DeleteWhenOffScreen(Vehicle vehicle, Vector3 playerPosition, float perimeter)
		{
			return DeleteWhenOffScreen(vehicle, playerPosition, null, perimeter);
		}

		internal static void DisplayText(string text, int duration)
		{
			Function.Call("PRINT_STRING_WITH_LITERAL_STRING_NOW", "STRING", text, duration, 1);
		}

        /// <summary>
        /// Never lets NonExistingObjectException escape from World.GetPeds; it shows a red warning
        /// and returns an empty array, so callers' loops simply do nothing. Both GetVehiclesSafe
        /// overloads below follow the same pattern.
        /// </summary>
        internal static Ped[] GetPedsSafe(Vector3 position, float radius)
        {
            Ped[] peds;

            try
            {
                peds = World.GetPeds(position, radius);
            }
            catch (NonExistingObjectException)
            {
                DisplayText("~r~Script engine failure! Please use reloadscripts on the console window or reload the game.~w~", 4000);
                return new Ped[0];
            }

            return peds;
        }

        internal static Vehicle[] GetVehiclesSafe(Vector3 position, float radius)
        {
            Vehicle[] vehicles;

            try
            {
                vehicles = World.GetVehicles(position, radius);
            }
            catch (NonExistingObjectException)
            {
                DisplayText("~r~Script engine failure! Please use reloadscripts on the console window or reload the game.~w~", 4000);
                return new Vehicle[0];
            }

            return vehicles;
        }

        internal static Vehicle[] GetVehiclesSafe(Vector3 position, float radius, Model model)
        {
            Vehicle[] vehicles;

            try
            {
                vehicles = World.GetVehicles(position, radius, model);
            }
            catch (NonExistingObjectException)
            {
                DisplayText("~r~Script engine failure! Please use reloadscripts on the console window or reload the game.~w~", 4000);
                return new Vehicle[0];
            }

            return vehicles;
        }

        internal static bool PedExists(Ped ped)
		{
			return ped != null && Game.Exists(ped);
		}

		/// <summary>
		/// False when the vehicle is null or gone; otherwise compares the driver-seat ped with
		/// player by reference.
		/// </summary>
		internal static bool PlayerIsSittingOnDriversSeat(Ped player, Vehicle currentVehicle)
		{
			if (!VehicleExists(currentVehicle))
			{
				return false;
			}

			Ped driver = currentVehicle.GetPedOnSeat(VehicleSeat.Driver);
			return ReferenceEquals(player, driver);
		}

		internal static bool VehicleExists(Vehicle vehicle)
		{
			return vehicle != null && Game.Exists(vehicle);
		}
	}
}
