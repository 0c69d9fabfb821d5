// The host: builds the scene the engine would load (a "Main Camera" object with Camera and the
// game's _Root), sets the screen, platform and folders, and runs the stand-in's player loop.
//
//   dotnet run --project example -- [--width 480 --height 800] [--frames N] [--input FILE]
//       [--save DIR] [--web DIR] [--seed N] [--debug] [--editor]
//
// Game: an Android player (touch); dataPath is the folder standing for the APK (apk/ beside the
// program, its assets/ holding the StreamingAssets), persistentDataPath the save folder (save/
// beside the program), the Resources those copied beside the program (Assets/Resources).
// --editor: the level editor, as in the engine's editor on a desktop: mouse and keyboard, dataPath
// the project's Assets folder (example/Assets), so saved levels land among the game's data; the
// game saves its own files in the project folder (example/), as in the engine's editor.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Program
{
	static int Main(string[] args)
	{
		int frames;
		try
		{
			frames = start(args);
		}
		catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException)
		{
			Console.Error.WriteLine(e.Message);
			Console.Error.WriteLine("usage: Player [--width W --height H] [--frames N] [--input FILE] [--save DIR] [--web DIR] [--seed N] [--debug] [--editor]");
			return 2;
		}
		Player.run(frames);
		Player.quit();
		return 0;
	}

	// Sets up the player and builds the scene from the options; returns the number of frames to run
	// (-1: until quit).
	public static int start(string[] args)
	{
		int		width  = 480;
		int		height = 800;
		int		frames = -1;
		int		seed   = 0;
		string	input  = null;
		string	save   = null;
		string	web    = null;
		bool	debug  = false;
		bool	editor = false;

		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				case "--width":  width  = int.Parse(value(args, ++i)); break;
				case "--height": height = int.Parse(value(args, ++i)); break;
				case "--frames": frames = int.Parse(value(args, ++i)); break;
				case "--seed":   seed   = int.Parse(value(args, ++i)); break;
				case "--input":  input  = value(args, ++i); break;
				case "--save":   save   = value(args, ++i); break;
				case "--web":    web    = value(args, ++i); break;
				case "--debug":  debug  = true; break;
				case "--editor": editor = true; break;
				default: throw new ArgumentException("unknown option " + args[i]);
			}
		}

		string home = unityPath(AppContext.BaseDirectory.TrimEnd('/', '\\'));
		Player.reset();
		Screen.SetResolution(width, height, true);
		UnityEngine.Random.seed = seed;
		PublicRelations.EDITOR_ENABLE = editor;
		Debugger.DEBUG_ENABLE = debug;
		if (editor)
		{
			Application.setPlatform(RuntimePlatform.WindowsEditor);
			Application.setDataPath(projectAssets());
			Resources.root = Application.dataPath + "/Resources";
		}
		else
		{
			Application.setPlatform(RuntimePlatform.Android);
			Application.setDataPath(home + "/apk");
			Resources.root = home + "/Assets/Resources";
		}
		save = save != null ? unityPath(Path.GetFullPath(save)) : home + "/save";
		Directory.CreateDirectory(save);
		Application.setPersistentDataPath(save);
		WWW.webRoot = web != null ? unityPath(Path.GetFullPath(web)) : null;
		if (input != null)
			Player.loadInput(File.ReadAllText(input));

		// the scene
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<_Root>();
		return frames;
	}

	static string value(string[] args, int i)
	{
		if (i >= args.Length)
			throw new ArgumentException(args[i - 1] + " needs a value");
		return args[i];
	}

	// the project's Assets folder, noted by the build
	static string projectAssets()
	{
		foreach (AssemblyMetadataAttribute meta in typeof(Program).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>())
			if (meta.Key == "ProjectAssets")
				return unityPath(meta.Value);
		throw new InvalidOperationException("the build did not note the project's Assets folder");
	}

	// paths as the engine gives them: '/' between folders
	static string unityPath(string path)
	{
		return path.Replace('\\', '/');
	}
}
