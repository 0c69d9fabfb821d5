// Replaces the Java plugin com.torvazo.plugins.GoogleAnalitycs: nothing is sent; each tracked
// event, custom variable and dispatch is printed as "analytics ...".
using System;
using android.app;

namespace com.torvazo.plugins
{
	public class GoogleAnalitycs
	{
		static Activity		activity;
		static string		account;
		static int			pending;		// events tracked since the last dispatch

		public static void init(Activity _activity, string _account)
		{
			activity = _activity;
			account  = _account;
		}

		public static void trackEvent(string category, string action, string label, int value)
		{
			pending++;
			Console.WriteLine("analytics event " + category + " | " + action + " | " + label + " | " + value);
		}

		public static void setCustomVar(int index, string name, string valueName)
		{
			Console.WriteLine("analytics var " + index + " | " + name + " | " + valueName);
		}

		public static bool dispatch()
		{
			Console.WriteLine("analytics dispatch " + pending + " events to " + account);
			pending = 0;
			return true;
		}
	}
}
