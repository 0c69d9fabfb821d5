// Stands in for the engine: the application. The host says on which platform the game runs and
// where its data and save folders are (setPlatform, setDataPath, setPersistentDataPath); OpenURL
// prints the address; Quit ends the player loop at the end of the frame.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}

	public static class Application
	{
		static RuntimePlatform	runPlatform          = RuntimePlatform.Android;
		static string			dataFolder           = "";
		static string			persistentDataFolder = "";

		public static RuntimePlatform platform { get { return runPlatform; } }
		public static string dataPath { get { return dataFolder; } }
		public static string persistentDataPath { get { return persistentDataFolder; } }

		//--------------
		// set by the host
		//--------------
		public static void setPlatform(RuntimePlatform platform) { runPlatform = platform; }
		public static void setDataPath(string path) { dataFolder = path; }
		public static void setPersistentDataPath(string path) { persistentDataFolder = path; }

		public static void OpenURL(string url)
		{
			Console.Out.WriteLine("OpenURL " + url);
		}

		public static void Quit()
		{
			Player.requestQuit();
		}
	}
}
