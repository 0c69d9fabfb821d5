// Replaces the Android class android.app.Activity for the plugin stand-ins: the running app.
namespace android.app
{
	public class Activity
	{
	}
}
