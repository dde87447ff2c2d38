// Stand-in for the Unity engine: Time, Debug, Screen, Cursor and Application.
using System;
using System.IO;

namespace UnityEngine
{
	public class Time
	{
		public static float deltaTime { get { return Host.deltaTime; } }

		// The host's clock is the only clock here.
		public static float realtimeSinceStartup { get { return (float)Host.time; } }
	}

	public class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }

		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }

		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }

		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
	}

	public class Screen
	{
		/// <summary>
		/// The width and height are fixed at 1280 by 720 here, while Unity reports the real size of
		/// the screen or window.
		/// </summary>
		public static int width { get { return 1280; } }

		public static int height { get { return 720; } }
	}

	public enum CursorLockMode
	{
		None = 0,
		Locked = 1,
		Confined = 2
	}

	public class Cursor
	{
		public static CursorLockMode lockState { get; set; }
	}

	public class Application
	{
		// BRARORIA_DATA when set, else a folder under the user's home.
		public static string persistentDataPath
		{
			get
			{
				string path = DataPath();
				Directory.CreateDirectory(path);
				return path;
			}
		}

		internal static string DataPath()
		{
			string path = Environment.GetEnvironmentVariable("BRARORIA_DATA");
			return string.IsNullOrEmpty(path) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".braroria") : path;
		}

		/// <summary>
		/// Only prints the address here; Unity opens it in the default browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("Open URL: " + url); }

		public static void Quit() { Host.Quit(); }
	}
}
