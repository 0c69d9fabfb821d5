// Stands in for the engine: the frame clock. Every frame lasts 1/30 s so that runs repeat exactly;
// the player loop advances it (Player.frame).
namespace UnityEngine
{
	public static class Time
	{
		internal const float	FRAME_TIME = 1.0f / 30.0f;

		static float		frameStartTime = 0;

		// time at the start of this frame, in seconds
		public static float time { get { return frameStartTime; } }
		public static float deltaTime { get { return FRAME_TIME; } }
		public static float fixedDeltaTime { get { return FRAME_TIME; } }

		internal static void setFrame(int framesPlayed)
		{
			frameStartTime = framesPlayed * FRAME_TIME;
		}
	}
}
