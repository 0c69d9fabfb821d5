// Stands in for the engine: the screen. The host sets its size (SetResolution); turning the
// orientation between portrait and landscape swaps width and height, as on a device.
namespace UnityEngine
{
	public enum ScreenOrientation
	{
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4
	}

	public static class Screen
	{
		static int					setWidth    = 480;
		static int					setHeight   = 800;
		static int					screenWidth  = 480;
		static int					screenHeight = 800;
		static ScreenOrientation	screenOrientation = ScreenOrientation.Portrait;

		public static int width { get { return screenWidth; } }
		public static int height { get { return screenHeight; } }

		public static ScreenOrientation orientation
		{
			get { return screenOrientation; }
			set
			{
				bool portrait = value == ScreenOrientation.Portrait || value == ScreenOrientation.PortraitUpsideDown;
				if (portrait ? screenWidth > screenHeight : screenHeight > screenWidth)
				{
					int w = screenWidth;
					screenWidth = screenHeight;
					screenHeight = w;
				}
				screenOrientation = value;
			}
		}

		// set by the host: the size the player starts with
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			setWidth = width;
			setHeight = height;
			reset();
		}

		// back to the size the host set
		internal static void reset()
		{
			screenWidth = setWidth;
			screenHeight = setHeight;
			screenOrientation = screenWidth > screenHeight ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
		}
	}
}
