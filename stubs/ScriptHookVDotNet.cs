// Stand-in for the game with its ScriptHookVDotNet v3 host: only the members that the
// scripts and the NativeUI stand-in call. What the game would show goes to standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GTA.Math;
using GTA.Native;

namespace GTA.Math
{
	public struct Vector3
	{
		public float X, Y, Z;
		public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
	}
}

namespace GTA.Native
{
	public enum Hash { IS_WAYPOINT_ACTIVE, DELETE_WAYPOINT, SET_NEW_WAYPOINT, PLAY_SOUND_FRONTEND }

	public static class Function
	{
		internal static bool waypointActive;

		public static void Call(Hash hash, params object[] arguments) { Call<object>(hash, arguments); }

		public static T Call<T>(Hash hash, params object[] arguments)
		{
			switch (hash)
			{
				case Hash.IS_WAYPOINT_ACTIVE: return (T)(object)waypointActive;
				case Hash.DELETE_WAYPOINT: waypointActive = false; break;
				case Hash.SET_NEW_WAYPOINT:
					waypointActive = true;
					Console.WriteLine("Waypoint: " + arguments[0] + ", " + arguments[1]);
					break;
				case Hash.PLAY_SOUND_FRONTEND: Console.WriteLine("Sound: " + arguments[1]); break;
			}
			// Only the four listed natives do anything here, and every other call gives
			// default(T), unlike ScriptHookVDotNet, where each hash runs the game's native.
			return default(T);
		}
	}
}

namespace GTA.UI
{
	public static class Notification
	{
		/// <summary>
		/// The blinking flag is ignored here, unlike ScriptHookVDotNet, where it makes the
		/// notification blink.
		/// </summary>
		public static void Show(string message, bool blinking) { Console.WriteLine("Notification: " + message); }
	}

	public static class Screen
	{
		/// <summary>
		/// The duration is ignored here, while the game shows the subtitle for that many
		/// milliseconds.
		/// </summary>
		public static void ShowSubtitle(string message, int duration) { Console.WriteLine("Subtitle: " + message); }
	}
}

namespace GTA
{
	public class Script
	{
		public event EventHandler Tick;
		public event KeyEventHandler KeyDown, KeyUp;

		internal void Press(Keys key)
		{
			KeyDown?.Invoke(this, new KeyEventArgs(key));
			KeyUp?.Invoke(this, new KeyEventArgs(key));
		}

		internal void RunFrame() { Tick?.Invoke(this, EventArgs.Empty); }
	}

	public class ScriptSettings
	{
		readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public static ScriptSettings Load(string path)
		{
			var settings = new ScriptSettings();
			string section = "";
			foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
			{
				string text = line.Trim();
				int equals = text.IndexOf('=');
				if (text.StartsWith("[") && text.EndsWith("]"))
					section = text.Substring(1, text.Length - 2);
				else if (equals > 0)
					settings.values[section + "]" + text.Substring(0, equals).Trim()] = text.Substring(equals + 1).Trim();
			}
			return settings;
		}

		public T GetValue<T>(string section, string name, T defaultValue)
		{
			string value;
			if (!values.TryGetValue(section + "]" + name, out value))
				return defaultValue;
			return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
		}
	}

	public struct Model
	{
		public readonly string Name;
		public Model(string name) { Name = name; }
		public static implicit operator Model(string name) { return new Model(name); }
	}

	public class Entity
	{
		public Vector3 Position { get; set; }
	}

	public class Ped : Entity
	{
		public Vehicle CurrentVehicle { get; internal set; }
	}

	public class Vehicle : Entity
	{
		public string DisplayName { get; set; }
	}

	public class Player
	{
		int money, wantedLevel;
		public Ped Character { get; } = new Ped();

		public int Money
		{
			get { return money; }
			set { money = value; Console.WriteLine("Money: $" + value); }
		}

		public int WantedLevel
		{
			get { return wantedLevel; }
			set { wantedLevel = value; Console.WriteLine("Wanted level: " + value); }
		}
	}

	public static class Game
	{
		internal static readonly HashSet<Keys> heldKeys = new HashSet<Keys>();
		public static Player Player { get; internal set; } = new Player();

		/// <summary>
		/// True only during the frame the host runs for a typed key, unlike ScriptHookVDotNet,
		/// which reads the live keyboard.
		/// </summary>
		public static bool IsKeyPressed(Keys key) { return heldKeys.Contains(key); }
	}

	public static class World
	{
		internal static readonly List<Vehicle> vehicles = new List<Vehicle>();

		public static Vehicle[] GetAllVehicles(params Model[] models)
		{
			// Matches models to vehicles by display name, ignoring case, where ScriptHookVDotNet
			// compares model hashes.
			return vehicles.Where(v => models.Any(m => string.Equals(m.Name, v.DisplayName, StringComparison.OrdinalIgnoreCase))).ToArray();
		}

		public static float GetDistance(Vector3 a, Vector3 b)
		{
			return (float)System.Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y) + (a.Z - b.Z) * (a.Z - b.Z));
		}
	}

	// The host: run in the game's folder, it starts every Script class in scripts/*.dll in a
	// fresh world, then runs typed commands, one a line, until the input ends.
	public static class Host
	{
		public static void Main() { Run(Console.In); }

		public static void Run(TextReader input)
		{
			World.vehicles.Clear();
			Function.waypointActive = false;
			Game.Player = new Player();
			var scripts = Directory.GetFiles("scripts", "*.dll").SelectMany(file => Assembly.LoadFrom(file).GetTypes())
				.Where(type => type.IsSubclassOf(typeof(Script)) && !type.IsAbstract)
				.Select(type => (Script)Activator.CreateInstance(type)).ToList();
			string line;
			while ((line = input.ReadLine()) != null)
			{
				string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				int number;
				float x, y, z;
				Keys key;
				if (words.Length == 2 && words[0] == "money" && int.TryParse(words[1], out number))
					Game.Player.Money = number;
				else if (words.Length == 2 && words[0] == "wanted" && int.TryParse(words[1], out number))
					Game.Player.WantedLevel = number;
				else if (words.Length == 5 && words[0] == "spawn" && float.TryParse(words[2], out x) && float.TryParse(words[3], out y) && float.TryParse(words[4], out z))
					World.vehicles.Add(new Vehicle { DisplayName = words[1], Position = new Vector3(x, y, z) });
				else if (words.Length == 1 && words[0] == "enter" && World.vehicles.Count > 0)
				{
					Game.Player.Character.CurrentVehicle = World.vehicles.Last();
					Game.Player.Character.Position = World.vehicles.Last().Position;
				}
				else if (words.Length == 1 && Enum.TryParse(words[0], out key) && Enum.IsDefined(typeof(Keys), key))
				{
					scripts.ForEach(script => script.Press(key));
					Game.heldKeys.Add(key);
					scripts.ForEach(script => script.RunFrame());
					Game.heldKeys.Clear();
				}
				else
					Console.WriteLine("Unknown command: " + line);
			}
		}
	}
}
