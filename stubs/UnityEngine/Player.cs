// Stands in for the engine's player loop. The host (example/) and the tests drive it:
//
//   Player.reset();                          // empty scene, clear input, time 0, physics cleared
//   Screen.SetResolution(480, 800, true);    // screen size (pixels)
//   Application.setPlatform(RuntimePlatform.Android);
//   Application.setDataPath(apk);            // Android: the folder standing for the APK
//   Application.setPersistentDataPath(save);
//   Random.seed = 0;
//   Player.loadInput(script);                // the input script, see below
//   ... new GameObject("Main Camera"), tag "MainCamera", Camera and _Root ...
//   Player.run(frames);                      // frames < 0: until quit or Application.Quit
//   Player.quit();                           // the player closes: OnApplicationQuit
//
// One frame (Player.frame): this frame's input events; Start for new scripts; FixedUpdate and a
// physics step; Update; LateUpdate; OnPostRender on the scripts of each camera's object; one OnGUI
// pass; then the objects given to Destroy go. Every frame lasts 1/30 s. While the application is
// paused frames pass without the game (only the input script goes on, to resume it).
//
// Input script, one event a line, '#' starts a comment:
//   <frame> touch down|move|up <x> <y> [finger]
//   <frame> mouse down|up <button> <x> <y>
//   <frame> mouse move <x> <y>
//   <frame> key down|up <KeyCode>
//   <frame> type <text>
//   <frame> wheel <delta>
//   <frame> pause|resume
//   <frame> quit
// Frames count from 0; positions are screen pixels, origin bottom-left. A press and a release of
// the same finger, button or key in one frame are seen in two frames: the release (and what
// follows it for that finger, button or key) moves to the next frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	public static class Player
	{
		class CInputEvent
		{
			public int			frame;
			public int			line;
			public string		device = "";	// "touch", "mouse", "key", "type", "wheel", "pause", "resume", "quit"
			public string		action = "";	// "down", "up", "move"
			public int			id;				// finger or mouse button
			public KeyCode		key;
			public Vector2		posite;
			public float		value;
			public string		text = "";

			// what a press and a release must not share in one frame
			public string source()
			{
				if (device == "touch" || device == "mouse")
					return device + id;
				if (device == "key")
					return device + key;
				return "";
			}
		}

		static List<CInputEvent>	script  = new List<CInputEvent>();
		static int					nextEvent;
		static List<CInputEvent>	carried = new List<CInputEvent>();

		static int					frames;
		static int					framesPlayed;
		static bool					quitAsked;
		static bool					quitDone;
		static bool					isPaused;

		// frames run so far (the next frame's number in the input script)
		public static int frameCount { get { return frames; } }
		// Application.Quit or a quit event came; run() stops
		public static bool quitRequested { get { return quitAsked; } }
		// exceptions thrown by the game's messages since reset (also printed to stderr); the loop
		// goes on after them, as the engine does
		public static readonly List<Exception>	exceptions = new List<Exception>();

		//--------------
		// set up
		//--------------
		public static void reset()
		{
			foreach (GameObject go in GameObject.all.ToArray())
				Object.DestroyImmediate(go);
			GameObject.all.Clear();
			Object.clearDestroyQueue();
			Physics.reset();

			Input.reset();
			GUI.reset();
			Screen.reset();
			Random.seed = 0;

			script.Clear();
			nextEvent = 0;
			carried.Clear();
			frames = 0;
			framesPlayed = 0;
			Time.setFrame(0);
			quitAsked = false;
			quitDone = false;
			isPaused = false;
			exceptions.Clear();
		}

		// reads the input script (replacing any earlier one); a bad line throws a FormatException
		public static void loadInput(string scriptText)
		{
			List<CInputEvent> events = new List<CInputEvent>();
			string[] lines = scriptText.Replace("\r", "").Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i];
				int comment = line.IndexOf('#');
				if (comment >= 0)
					line = line.Substring(0, comment);
				line = line.Trim();
				if (line.Length == 0)
					continue;
				events.Add(parseEvent(line, i + 1));
			}

			// in frame order, lines of one frame in their order
			script = events.OrderBy(e => e.frame).ToList();
			nextEvent = 0;
			carried.Clear();
		}

		static float number(string[] words, int index, int line)
		{
			float value;
			if (index >= words.Length || !float.TryParse(words[index], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				throw new FormatException("input line " + line + ": number expected");
			return value;
		}

		static CInputEvent parseEvent(string line, int lineNumber)
		{
			string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			CInputEvent e = new CInputEvent();
			e.line = lineNumber;
			if (words.Length < 2 || !int.TryParse(words[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out e.frame) || e.frame < 0)
				throw new FormatException("input line " + lineNumber + ": '<frame> <event>' expected");
			e.device = words[1];
			string action = words.Length > 2 ? words[2] : "";

			switch (e.device)
			{
				case "touch":
					if (action != "down" && action != "move" && action != "up")
						throw new FormatException("input line " + lineNumber + ": touch down|move|up expected");
					e.action = action;
					e.posite = new Vector2(number(words, 3, lineNumber), number(words, 4, lineNumber));
					e.id = words.Length > 5 ? (int)number(words, 5, lineNumber) : 0;
					break;

				case "mouse":
					if (action == "move")
						e.posite = new Vector2(number(words, 3, lineNumber), number(words, 4, lineNumber));
					else if (action == "down" || action == "up")
					{
						e.id = (int)number(words, 3, lineNumber);
						if (e.id < 0 || e.id > 2)
							throw new FormatException("input line " + lineNumber + ": mouse button 0, 1 or 2 expected");
						e.posite = new Vector2(number(words, 4, lineNumber), number(words, 5, lineNumber));
					}
					else
						throw new FormatException("input line " + lineNumber + ": mouse down|up|move expected");
					e.action = action;
					break;

				case "key":
					if ((action != "down" && action != "up") || words.Length < 4 || !Enum.TryParse<KeyCode>(words[3], true, out e.key) || !Enum.IsDefined(typeof(KeyCode), e.key))
						throw new FormatException("input line " + lineNumber + ": key down|up <KeyCode> expected");
					e.action = action;
					break;

				case "type":
					// the text is the rest of the line
					e.text = line.Substring(line.IndexOf("type", StringComparison.Ordinal) + 4).TrimStart(' ', '\t');
					break;

				case "wheel":
					e.value = number(words, 2, lineNumber);
					break;

				case "pause":
				case "resume":
				case "quit":
					break;

				default:
					throw new FormatException("input line " + lineNumber + ": unknown event '" + e.device + "'");
			}
			return e;
		}

		//--------------
		// running
		//--------------
		public static void run(int count)
		{
			for (int i = 0; count < 0 || i < count; i++)
			{
				if (quitAsked)
					break;
				frame();
			}
		}

		public static void frame()
		{
			if (quitDone)
				return;

			bool quitEvent = applyInput();
			if (quitEvent)
			{
				frames++;
				quit();
				return;
			}

			if (!isPaused)
				playFrame();
			frames++;

			if (quitAsked)
				quit();
		}

		// the player closes: OnApplicationQuit to every script, once
		public static void quit()
		{
			quitAsked = true;
			if (quitDone)
				return;
			quitDone = true;
			foreach (MonoBehaviour behaviour in inScene<MonoBehaviour>())
				if (!behaviour.destroyed)
					behaviour.callMessage("OnApplicationQuit");
		}

		internal static void requestQuit()
		{
			quitAsked = true;
		}

		internal static void reportException(Exception e)
		{
			exceptions.Add(e);
			Debug.LogException(e);
		}

		// this frame's events (and those carried from the last frame); true on a quit event
		static bool applyInput()
		{
			Input.beginFrame();

			List<CInputEvent> events = carried;
			carried = new List<CInputEvent>();
			while (nextEvent < script.Count && script[nextEvent].frame <= frames)
			{
				// events of frames already gone (a script loaded late) are dropped
				if (script[nextEvent].frame == frames)
					events.Add(script[nextEvent]);
				nextEvent++;
			}

			HashSet<string> changed = new HashSet<string>();
			HashSet<string> delayed = new HashSet<string>();
			bool quitEvent = false;
			foreach (CInputEvent e in events)
			{
				string source = e.source();
				bool press = e.action == "down" || e.action == "up";
				if (source.Length > 0 && (delayed.Contains(source) || (press && changed.Contains(source))))
				{
					delayed.Add(source);
					carried.Add(e);
					continue;
				}
				if (source.Length > 0 && press)
					changed.Add(source);

				switch (e.device)
				{
					case "touch":
						if (e.action == "down")
							Input.touchDown(e.id, e.posite);
						else if (e.action == "move")
							Input.touchMove(e.id, e.posite);
						else
							Input.touchUp(e.id, e.posite);
						break;
					case "mouse":
						if (e.action == "move")
							Input.mouseMove(e.posite);
						else
							Input.mouseButton(e.id, e.action == "down", e.posite);
						break;
					case "key":
						Input.key(e.key, e.action == "down");
						break;
					case "type":
						Input.type(e.text);
						break;
					case "wheel":
						Input.scroll(e.value);
						break;
					case "pause":
						if (!isPaused)
						{
							isPaused = true;
							sendToAll("OnApplicationPause", true);
						}
						break;
					case "resume":
						if (isPaused)
						{
							isPaused = false;
							sendToAll("OnApplicationPause", false);
						}
						break;
					case "quit":
						quitEvent = true;
						break;
				}
			}
			Input.endEvents();
			return quitEvent;
		}

		static void playFrame()
		{
			Time.setFrame(framesPlayed);

			startNew();
			callAll("FixedUpdate");
			Physics.step(Time.fixedDeltaTime);

			startNew();
			callAll("Update");
			callAll("LateUpdate");

			foreach (Camera cam in inScene<Camera>())
			{
				if (cam.destroyed)
					continue;
				foreach (Component com in cam.gameObject.components.ToArray())
				{
					MonoBehaviour behaviour = com as MonoBehaviour;
					if (behaviour != null && isRunning(behaviour))
						behaviour.callMessage("OnPostRender");
				}
			}

			GUI.beginPass();
			callAll("OnGUI");
			GUI.endPass();

			Object.destroyQueued();
			framesPlayed++;
		}

		//--------------
		// scripts
		//--------------
		// every component of the type in the scene (the scripts, the cameras), in the order of
		// their objects
		static List<T> inScene<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (GameObject go in GameObject.all)
				foreach (Component com in go.components)
				{
					T found = com as T;
					if (found != null)
						list.Add(found);
				}
			return list;
		}

		static bool isRunning(MonoBehaviour behaviour)
		{
			return !behaviour.destroyed && behaviour.started;
		}

		// Start for the scripts that have not started (and for those their Start adds)
		static void startNew()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour behaviour in inScene<MonoBehaviour>())
				{
					if (behaviour.destroyed || behaviour.started)
						continue;
					behaviour.started = true;
					any = true;
					behaviour.callMessage("Start");
				}
			}
		}

		// the message to every running script; those added meanwhile wait for the next frame
		static void callAll(string methodName)
		{
			foreach (MonoBehaviour behaviour in inScene<MonoBehaviour>())
				if (isRunning(behaviour))
					behaviour.callMessage(methodName);
		}

		static void sendToAll(string methodName, object value)
		{
			foreach (MonoBehaviour behaviour in inScene<MonoBehaviour>())
				if (!behaviour.destroyed)
					behaviour.callMessage(methodName, value);
		}
	}
}
