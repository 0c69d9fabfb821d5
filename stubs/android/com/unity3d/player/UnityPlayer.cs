// Replaces the Java class com.unity3d.player.UnityPlayer of the Unity Android player: only
// currentActivity, the activity that the plugins' init calls take.
using android.app;

namespace com.unity3d.player
{
	public class UnityPlayer
	{
		public static Activity	currentActivity = new Activity();
	}
}
