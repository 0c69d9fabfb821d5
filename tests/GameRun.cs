using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The game started as the host starts it (Program.start: _Root on the main camera, an Android
/// player of 480x800 unless the options say otherwise), with a save folder of its own; it plays
/// input scripts and keeps what the program printed.
/// </summary>
public sealed class GameRun : IDisposable
{
	public readonly string save;
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;
	bool handedOn;

	public GameRun(params string[] options) : this(null, options) { }

	// save: an existing save folder (a run after another), or null for a new one; the options as an
	// array (with params, C# would take a lone option for the folder)
	public GameRun(string saveFolder, string[] options)
	{
		save = saveFolder ?? Path.Combine(Path.GetTempPath(), "game_run_" + Guid.NewGuid().ToString("N"));
		Console.SetOut(output);
		// a new program: the ad banner's manager and the managers' process list, made once per
		// process, are not there yet
		typeof(CDPBannerMgr).GetField("cdpMgr", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		((System.Collections.ArrayList)typeof(ProcessMgr).GetField("processes", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		Program.start(options.Concat(new[] { "--save", save }).ToArray());
	}

	// the save folder, kept for a later run to go on in; Dispose removes it otherwise
	public string handOn()
	{
		handedOn = true;
		return save;
	}

	// what the program printed so far
	public string printed { get { return output.ToString(); } }

	// plays the script, its frame numbers counted from now, for the given number of frames
	public void play(string script, int frames)
	{
		int now = Player.frameCount;
		Player.loadInput(string.Join("\n", script.Split('\n').Select(line =>
		{
			string text = line.Trim();
			if (text.Length == 0 || text.StartsWith("#"))
				return text;
			int space = text.IndexOf(' ');
			return (now + int.Parse(text.Substring(0, space))) + text.Substring(space);
		})));
		Player.run(frames);
		Assert.Empty(Player.exceptions);
	}

	// runs frames without input
	public void wait(int frames)
	{
		play("", frames);
	}

	// a tap (down, then up two frames later) at a screen point, origin bottom-left
	public void tap(float x, float y, int framesAfter = 30)
	{
		play("0 touch down " + x + " " + y + "\n2 touch up " + x + " " + y, framesAfter);
	}

	public void Dispose()
	{
		Player.quit();
		Player.reset();
		Console.SetOut(console);
		if (!handedOn && Directory.Exists(save))
			Directory.Delete(save, true);
	}
}
