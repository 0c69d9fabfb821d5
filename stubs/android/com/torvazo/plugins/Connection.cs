// Replaces the Java plugin com.torvazo.plugins.Connection: detect looks for a network interface
// that is up (loopback aside); the answer comes at once, with the codes of Connection.E_STATE.
using System.Net.NetworkInformation;
using android.app;

namespace com.torvazo.plugins
{
	public class Connection
	{
		// Connection.E_STATE of the game
		const int	STATE_NONE       = 0;
		const int	STATE_CONNECTING = 1;
		const int	STATE_ERROR      = 2;

		static Activity		activity;
		static int			state = STATE_NONE;

		public static void init(Activity _activity)
		{
			activity = _activity;
		}

		public static void detect()
		{
			state = STATE_ERROR;
			foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
			{
				if (ni.OperationalStatus == OperationalStatus.Up && ni.NetworkInterfaceType != NetworkInterfaceType.Loopback)
				{
					state = STATE_CONNECTING;
					break;
				}
			}
		}

		/** detect answers before it returns */
		public static bool isExecuting()
		{
			return false;
		}

		public static int getState()
		{
			return state;
		}

		public static void resetState()
		{
			state = STATE_NONE;
		}
	}
}
