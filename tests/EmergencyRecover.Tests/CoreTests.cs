using System;
using System.IO;
using System.Windows.Forms;
using GTA;
using Xunit;

namespace EmergencyRecover.Tests
{
	// Runs Core as the hook does, with the config in the Personal folder: run with a test HOME.
	public class CoreTests
	{
		private readonly StringWriter _shown = new StringWriter();
		private readonly Ped _player, _nearPed, _farPed;
		private readonly Vehicle _lastVehicle, _nearVehicle, _farVehicle;

		public CoreTests()
		{
			// World.Entities is static and outlives each test instance, so leftovers from earlier
			// tests are deleted first; GetPeds and GetVehicles return array copies, so calling
			// Delete inside the loop doesn't disturb the iteration.
			foreach (var ped in World.GetPeds(new Vector3(), 100))
			{
				ped.Delete();
			}

			foreach (var vehicle in World.GetVehicles(new Vector3(), 100))
			{
				vehicle.Delete();
			}

			_player = NewPed(0);
			_nearPed = NewPed(4);
			_farPed = NewPed(6);
			_lastVehicle = NewVehicle(2);
			_nearVehicle = NewVehicle(-4);
			_farVehicle = NewVehicle(-6);
			Script.Player = new Player { Character = _player, LastVehicle = _lastVehicle };
			// Game.DisplayText writes to standard output, so redirecting it lets the tests read
			// what the game would show on screen.
			Console.SetOut(_shown);
		}

		[Fact]
		public void ShiftRFreesAndUnlocksWhatIsNearButNotThePlayersOwn()
		{
			Press(new ConfigurationContainer { ClearTasks = true, UnlockVehicles = true, KeyContainer = ShiftR() }, Keys.Shift | Keys.R);

			Assert.False(_nearPed.FreezePosition);
			Assert.Null(_nearPed.Task.Current);
			Assert.False(_nearPed.isRequiredForMission);
			Assert.True(_farPed.FreezePosition);
			Assert.NotNull(_farPed.Task.Current);
			Assert.True(_player.FreezePosition);
			Assert.NotNull(_player.Task.Current);
			Assert.Equal(DoorLock.None, _nearVehicle.DoorLock);
			Assert.Equal(DoorLock.Locked, _farVehicle.DoorLock);
			Assert.Equal(DoorLock.Locked, _lastVehicle.DoorLock);
			Assert.Contains("Emergency recovery done.", _shown.ToString());
		}

		[Fact]
		public void DeletesNearPedsAndVehiclesWithTheLastVehicleWhenConfigured()
		{
			// The last vehicle at 2 m is expected to be gone only because AffectPlayerVehicle is
			// set, while the player ped must survive.
			Press(new ConfigurationContainer { DeletePeds = true, DeleteVehicles = true, AffectPlayerVehicle = true, KeyContainer = ShiftR() }, Keys.Shift | Keys.R);

			Assert.False(Game.Exists(_nearPed));
			Assert.False(Game.Exists(_nearVehicle));
			Assert.False(Game.Exists(_lastVehicle));
			Assert.True(Game.Exists(_player));
			Assert.True(Game.Exists(_farPed));
			Assert.True(Game.Exists(_farVehicle));
		}

		[Fact]
		public void AnotherKeyOrModifierChangesNothing()
		{
			var config = new ConfigurationContainer { ClearTasks = true, UnlockVehicles = true, DeletePeds = true, KeyContainer = ShiftR() };
			// F5 misses the configured key and Control+Shift+R carries an extra modifier, so
			// neither press may change anything or show any text.
			Press(config, Keys.F5);
			Press(config, Keys.Control | Keys.Shift | Keys.R);

			Assert.True(Game.Exists(_nearPed));
			Assert.True(_nearPed.FreezePosition);
			Assert.Equal(DoorLock.Locked, _nearVehicle.DoorLock);
			Assert.Equal("", _shown.ToString());
		}

		[Fact]
		public void ConfigWithoutKeyContainerShowsTheErrorAndChangesNothing()
		{
			Press(new ConfigurationContainer { UnlockVehicles = true }, Keys.Shift | Keys.R);

			Assert.Contains("Error: Key configuration not found! Check KeyContainer.Name", _shown.ToString());
			Assert.Equal(DoorLock.Locked, _nearVehicle.DoorLock);
		}

		private static KeyContainer ShiftR()
		{
			return new KeyContainer { Key = Keys.R, Name = "Recover", Shift = true };
		}

		private static void Press(ConfigurationContainer config, Keys keys)
		{
			// Directory.CreateDirectory does nothing if the folder already exists, so repeated
			// presses in one test just overwrite the file before a new Core is made.
			var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "GTA IV", "ModSettings");
			Directory.CreateDirectory(folder);
			new XmlIo(Path.Combine(folder, "EmergencyRecoverConfig.xml")).Save(config);
			new Core().PressKey(keys);
		}

		private static Ped NewPed(float x)
		{
			var ped = new Ped { Position = new Vector3(x, 0, 0), FreezePosition = true, isRequiredForMission = true };
			ped.Task.Current = "stand guard";
			return ped;
		}

		private static Vehicle NewVehicle(float y)
		{
			return new Vehicle { Position = new Vector3(0, y, 0), FreezePosition = true, DoorLock = DoorLock.Locked };
		}
	}
}
