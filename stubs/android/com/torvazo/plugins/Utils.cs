// Replaces the Java plugin com.torvazo.plugins.Utils: answers from the running system and the app;
// shareMessage prints what would go to the share dialog.
using System;
using System.Globalization;
using System.Reflection;
using android.app;

namespace com.torvazo.plugins
{
	public class Utils
	{
		static Activity		activity;

		public static void init(Activity _activity)
		{
			activity = _activity;
		}

		/** the system's language code, e.g. "en" */
		public static string getCurrentLanguage()
		{
			return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
		}

		public static string getOSVersion()
		{
			return Environment.OSVersion.Version.ToString();
		}

		/** the app's version name, e.g. "1.0.2": the version of the program that runs the game */
		public static string getCurrentVersion()
		{
			Assembly app = Assembly.GetEntryAssembly();
			if (app == null)
				return null;
			Version v = app.GetName().Version;
			return v.Major + "." + v.Minor + "." + Math.Max(v.Build, 0);
		}

		public static void shareMessage(string title, string theme, string text)
		{
			Console.WriteLine("share " + title + " | " + theme + " | " + text);
		}
	}
}
