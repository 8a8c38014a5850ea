// The host's part, which ScriptHookDotNet plays in the game, done against its stand-in in
// stubs/: puts a small scene into the world, creates Core as the hook would and hands it each
// key named on the command line (such as Shift+R or F5), then prints the state of the world.
using System;
using System.Windows.Forms;
using EmergencyRecover;
using GTA;

namespace Example
{
	internal static class Program
	{
		private static void Main(string[] args)
		{
			var player = new Ped();
			var lastVehicle = new Vehicle { Position = new Vector3(2, 0, 0), DoorLock = DoorLock.Locked };
			Script.Player = new Player { Character = player, LastVehicle = lastVehicle };
			// The player stands at the origin, so the peds sit 3, 4 and 9 m away and the vehicles
			// 3 and 12 m.
			Entity[] world = { player, lastVehicle, AddPed(0, 3), AddPed(-4, 0), AddPed(9, 0), AddVehicle(0, -3), AddVehicle(0, 12) };
			var core = new Core();

			foreach (var key in args)
			{
				Console.WriteLine("--- " + key);
				// Turning '+' into ',' lets Enum.Parse read "Shift+R" as the flags Shift | R,
				// ignoring case; an unknown name throws and ends the run.
				core.PressKey((Keys) Enum.Parse(typeof(Keys), key.Replace('+', ','), true));

				foreach (var entity in world)
				{
					Console.WriteLine(Describe(entity, Script.Player));
				}
			}
		}

		private static Ped AddPed(float x, float y)
		{
			var ped = new Ped { Position = new Vector3(x, y, 0), FreezePosition = true, isRequiredForMission = true };
			ped.Task.Current = "stand guard";
			return ped;
		}

		private static Vehicle AddVehicle(float x, float y)
		{
			return new Vehicle { Position = new Vector3(x, y, 0), FreezePosition = true, DoorLock = DoorLock.Locked };
		}

		private static string Describe(Entity entity, Player player)
		{
			var ped = entity as Ped;
			var vehicle = entity as Vehicle;
			// The player and last vehicle are matched before the type test, so they are never
			// listed as a plain ped or vehicle.
			var what = entity == player.Character ? "player" : entity == player.LastVehicle ? "last vehicle" : ped != null ? "ped" : "vehicle";
			var state = !Game.Exists(entity) ? "deleted"
				: "frozen: " + entity.FreezePosition + (ped != null ? ", task: " + (ped.Task.Current ?? "none") : ", locked: " + (vehicle.DoorLock != DoorLock.None));
			// A deleted entity still keeps its Position, so its distance is printed too.
			return string.Format("  {0,-12} {1,2} m away  {2}", what, entity.Position.DistanceTo(player.Character.Position), state);
		}
	}
}
