// Replaces the Java plugin com.torvazo.inapppurchases.Purchases: billing is unsupported and nothing
// is paid. Only a test's own call (setSupported, setPaid) changes that.
using android.app;

namespace com.torvazo.inapppurchases
{
	public class Purchases
	{
		// Purchases.E_STATE of the game
		const int	STATE_NONE    = 0;
		const int	STATE_RESTORE = 1;
		const int	STATE_DONE    = 2;
		const int	STATE_FAIL    = 4;
		const int	STATE_SUPPORT = 7;

		static Activity		activity;
		static bool			supported;
		static bool			paid;
		static int			state = STATE_NONE;

		/** for tests only: whether the store answers */
		public static void setSupported(bool value)
		{
			supported = value;
		}

		/** for tests only: whether a purchase or restore goes through */
		public static void setPaid(bool value)
		{
			paid = value;
		}

		public static void prepare(Activity _activity)
		{
			activity = _activity;
		}

		public static void checkSupported()
		{
			state = supported ? STATE_SUPPORT : STATE_FAIL;
		}

		public static bool isSupported()
		{
			return supported;
		}

		public static void buy(string item)
		{
			state = supported && paid ? STATE_DONE : STATE_FAIL;
		}

		public static void restore()
		{
			state = supported && paid ? STATE_RESTORE : STATE_FAIL;
		}

		public static void release()
		{
			activity = null;
		}

		/** every request answers before it returns */
		public static bool isExecuting()
		{
			return false;
		}

		public static int getState()
		{
			return state;
		}

		public static void clearState()
		{
			state = STATE_NONE;
		}
	}
}
