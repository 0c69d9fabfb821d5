// Stands in for the engine: input. The player loop feeds it the host's input script each frame
// (touches, mouse, keys, typed text, wheel). Positions are screen pixels, origin bottom-left. On a
// touch device the mouse follows the first touch, as in the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3
	}

	public enum DeviceOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4
	}

	// the keys the game reads, and Backspace and Return for typing
	public enum KeyCode
	{
		Backspace = 8,
		Return = 13,
		Escape = 27,
		Alpha1 = 49,
		Alpha2 = 50,
		Delete = 127,
		Keypad1 = 257,
		Keypad2 = 258,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		F2 = 283,
		F8 = 289,
		F9 = 290,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325
	}

	public struct Touch
	{
		internal int		finger;
		internal Vector2	pos;
		internal TouchPhase	touchPhase;

		public Vector2		position { get { return pos; } }
		public TouchPhase	phase    { get { return touchPhase; } }
	}

	public static class Input
	{
		const int				MOUSE_BUTTONS = 3;

		static List<Touch>		touchList  = new List<Touch>();
		static Vector3			mousePos   = Vector3.zero;
		static bool[]			mouseHeld  = new bool[MOUSE_BUTTONS];
		static bool[]			mouseDown  = new bool[MOUSE_BUTTONS];
		static bool[]			mouseUp    = new bool[MOUSE_BUTTONS];
		static HashSet<KeyCode>	keysHeld   = new HashSet<KeyCode>();
		static HashSet<KeyCode>	keysDown   = new HashSet<KeyCode>();
		static HashSet<KeyCode>	keysUp     = new HashSet<KeyCode>();
		static float			wheel      = 0;
		static string			typed      = "";

		//--------------
		// touches
		//--------------
		public static Touch[] touches { get { return touchList.ToArray(); } }
		public static int touchCount { get { return touchList.Count; } }

		//--------------
		// mouse
		//--------------
		public static Vector3 mousePosition { get { return mousePos; } }
		public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }

		// "Mouse ScrollWheel": the wheel turn of this frame
		public static float GetAxis(string axisName)
		{
			if (axisName == "Mouse ScrollWheel")
				return wheel;
			throw new ArgumentException("Input Axis " + axisName + " is not setup.");
		}

		//--------------
		// keys (KeyCode.Mouse0.. are the mouse buttons)
		//--------------
		static int mouseButton(KeyCode key)
		{
			if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2)
				return key - KeyCode.Mouse0;
			return -1;
		}

		public static bool GetKey(KeyCode key)
		{
			int button = mouseButton(key);
			return button >= 0 ? mouseHeld[button] : keysHeld.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			int button = mouseButton(key);
			return button >= 0 ? mouseDown[button] : keysDown.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			int button = mouseButton(key);
			return button >= 0 ? mouseUp[button] : keysUp.Contains(key);
		}

		// text typed this frame ('\b' for backspace, '\n' for return)
		public static string inputString { get { return typed; } }

		//--------------
		// device: the host's device is held upright, with no tilt
		//--------------
		static bool isTouchDevice()
		{
			return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
		}

		public static Vector3 acceleration
		{
			get { return isTouchDevice() ? new Vector3(0, -1, 0) : Vector3.zero; }
		}

		public static DeviceOrientation deviceOrientation
		{
			get
			{
				if (!isTouchDevice())
					return DeviceOrientation.Unknown;
				return (DeviceOrientation)(int)Screen.orientation;
			}
		}

		//--------------
		// fed by the player loop
		//--------------
		internal static void reset()
		{
			touchList.Clear();
			mousePos = Vector3.zero;
			for (int i = 0; i < MOUSE_BUTTONS; i++)
				mouseHeld[i] = false;
			keysHeld.Clear();
			beginFrame();
		}

		// a new frame: what happened last frame is over; ended touches go, the others stand still
		internal static void beginFrame()
		{
			for (int i = 0; i < MOUSE_BUTTONS; i++)
			{
				mouseDown[i] = false;
				mouseUp[i] = false;
			}
			keysDown.Clear();
			keysUp.Clear();
			wheel = 0;
			typed = "";

			for (int i = touchList.Count - 1; i >= 0; i--)
			{
				Touch t = touchList[i];
				if (t.touchPhase == TouchPhase.Ended)
				{
					touchList.RemoveAt(i);
					continue;
				}
				t.touchPhase = TouchPhase.Stationary;
				touchList[i] = t;
			}
		}

		static int findTouch(int finger)
		{
			for (int i = 0; i < touchList.Count; i++)
				if (touchList[i].finger == finger)
					return i;
			return -1;
		}

		internal static void touchDown(int finger, Vector2 position)
		{
			Touch t = new Touch();
			t.finger = finger;
			t.pos = position;
			t.touchPhase = TouchPhase.Began;

			int i = findTouch(finger);
			if (i >= 0)
				touchList[i] = t;
			else
				touchList.Add(t);
		}

		internal static void touchMove(int finger, Vector2 position)
		{
			int i = findTouch(finger);
			if (i < 0)
				return;

			Touch t = touchList[i];
			t.pos = position;
			if (t.touchPhase == TouchPhase.Stationary)
				t.touchPhase = TouchPhase.Moved;
			touchList[i] = t;
		}

		internal static void touchUp(int finger, Vector2 position)
		{
			int i = findTouch(finger);
			if (i < 0)
				return;

			Touch t = touchList[i];
			t.pos = position;
			t.touchPhase = TouchPhase.Ended;
			touchList[i] = t;
		}

		internal static void mouseMove(Vector2 position)
		{
			mousePos = new Vector3(position.x, position.y, 0);
		}

		internal static void mouseButton(int button, bool down, Vector2 position)
		{
			mouseMove(position);
			if (down == mouseHeld[button])
				return;

			mouseHeld[button] = down;
			if (down)
				mouseDown[button] = true;
			else
				mouseUp[button] = true;
		}

		internal static void key(KeyCode key, bool down)
		{
			int button = mouseButton(key);
			if (button >= 0)
			{
				mouseButton(button, down, mousePos);
				return;
			}
			if (down == keysHeld.Contains(key))
				return;

			if (down)
			{
				keysHeld.Add(key);
				keysDown.Add(key);
				if (key == KeyCode.Backspace)
					typed += "\b";
				else if (key == KeyCode.Return)
					typed += "\n";
			}
			else
			{
				keysHeld.Remove(key);
				keysUp.Add(key);
			}
		}

		internal static void type(string text)
		{
			typed += text;
		}

		internal static void scroll(float delta)
		{
			wheel += delta;
		}

		// after the frame's events: on a touch device the mouse follows the first touch
		internal static void endEvents()
		{
			if (!isTouchDevice() || touchList.Count == 0)
				return;

			Touch first = touchList[0];
			if (first.touchPhase == TouchPhase.Began)
				mouseButton(0, true, first.pos);
			else if (first.touchPhase == TouchPhase.Ended)
				mouseButton(0, false, first.pos);
			else
				mouseMove(first.pos);
		}
	}
}
