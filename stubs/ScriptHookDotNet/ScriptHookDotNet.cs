// Stand-in for GTA IV and its script hook ScriptHookDotNet, which can't be had here: a small
// in-memory world with only the members that EmergencyRecover calls, plus what a host needs to
// drive it (creating an entity puts it into the world; Script.Player and Script.PressKey).
// Text that the game would show on screen is written to standard output.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace GTA
{
	public struct Vector3
	{
		public float X, Y, Z;

		public Vector3(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public float DistanceTo(Vector3 other)
		{
			float dx = X - other.X, dy = Y - other.Y, dz = Z - other.Z;
			return (float) Math.Sqrt(dx * dx + dy * dy + dz * dz);
		}
	}

	public struct Model
	{
		public string Name;

		public Model(string name)
		{
			Name = name;
		}
	}

	public enum DoorLock
	{
		None,
		Locked
	}

	public enum VehicleSeat
	{
		Driver
	}

	public class NonExistingObjectException : Exception
	{
	}

	public abstract class Entity
	{
		protected Entity()
		{
			World.Entities.Add(this);
		}

		public Vector3 Position { get; set; }

		public bool FreezePosition { get; set; }

		public bool isRequiredForMission { get; set; }

		// The game may then remove the entity when it needs room; this world never does.
		public void NoLongerNeeded()
		{
		}

		public void Delete()
		{
			World.Entities.Remove(this);
		}
	}

	public class PedTasks
	{
		public string Current { get; set; }

		public void ClearAllImmediately()
		{
			Current = null;
		}
	}

	public class Ped : Entity
	{
		public PedTasks Task { get; } = new PedTasks();
	}

	public class Vehicle : Entity
	{
		public Model Model { get; set; }

		public bool isOnScreen { get; set; }

		public DoorLock DoorLock { get; set; }

		public Ped Driver { get; set; }

		public Ped GetPedOnSeat(VehicleSeat seat)
		{
			return seat == VehicleSeat.Driver ? Driver : null;
		}
	}

	public class Player
	{
		public Ped Character { get; set; }

		public Vehicle LastVehicle { get; set; }
	}

	public class KeyEventArgs : EventArgs
	{
		internal KeyEventArgs(Keys keyData)
		{
			Key = keyData & Keys.KeyCode;
			Alt = (keyData & Keys.Alt) != 0;
			Control = (keyData & Keys.Control) != 0;
			Shift = (keyData & Keys.Shift) != 0;
		}

		public Keys Key { get; }

		public bool Alt { get; }

		public bool Control { get; }

		public bool Shift { get; }
	}

	public class Script
	{
		public static Player Player { get; set; }

		public event EventHandler<KeyEventArgs> KeyDown;

		// The hook's part: hands a key press, such as Keys.Shift | Keys.R, to the script.
		public void PressKey(Keys keyData)
		{
			KeyDown?.Invoke(this, new KeyEventArgs(keyData));
		}
	}

	public static class World
	{
		internal static readonly List<Entity> Entities = new List<Entity>();

		public static Ped[] GetPeds(Vector3 position, float radius)
		{
			return Near<Ped>(position, radius).ToArray();
		}

		public static Vehicle[] GetVehicles(Vector3 position, float radius)
		{
			return Near<Vehicle>(position, radius).ToArray();
		}

		public static Vehicle[] GetVehicles(Vector3 position, float radius, Model model)
		{
			return Near<Vehicle>(position, radius).Where(v => v.Model.Name == model.Name).ToArray();
		}

		private static IEnumerable<T> Near<T>(Vector3 position, float radius) where T : Entity
		{
			return Entities.OfType<T>().Where(e => e.Position.DistanceTo(position) <= radius);
		}
	}

	public static class Game
	{
		public static bool Exists(Entity entity)
		{
			return World.Entities.Contains(entity);
		}

		public static void DisplayText(string text, int duration)
		{
			Console.WriteLine(text);
		}
	}
}

namespace GTA.Native
{
	public static class Function
	{
		public static void Call(string name, params object[] args)
		{
			// Only this native is handled and its duration is ignored; ScriptHookDotNet's
			// Function.Call passes any native name on to the game.
			if (name != "PRINT_STRING_WITH_LITERAL_STRING_NOW")
			{
				throw new NotSupportedException(name + " is not in this stand-in");
			}

			Game.DisplayText((string) args[1], (int) args[2]);
		}
	}
}
