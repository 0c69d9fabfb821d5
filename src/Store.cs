/*
 * Keeps whether the sight is enabled and persists it in a small versioned binary file. init loads
 * the flag, switchSight toggles it and notifies receiver, and saveData writes it back.
 */
using System.IO;

public static class Store
{
	public enum E_ACTION
	{
		SIGHT_CHANGE
	}

	private const int FORMAT_VERSION = 2;

	public static IStoreActionReceiver receiver;

	/// <summary>
	/// Stays false until init, so saveData writes nothing before then.
	/// </summary>
	private static bool canSave;
	private static bool sightEnable;

	public static void init()
	{
		canSave = true;

		if (System.IO.File.Exists(Platform.getSavePath() + "/" + ResConfig.SAVE_STORE_FILENAME))
		{
			try
			{
				using FileStream file = System.IO.File.Open(Platform.getSavePath() + "/" + ResConfig.SAVE_STORE_FILENAME, FileMode.Open, FileAccess.Read);
				BinaryReader reader = new BinaryReader(file);

				int version = reader.ReadInt32();

				// Files of version 1 or lower carry an extra leading flag that is skipped, and
				// their sight value is overridden to enabled.
				if (version <= 1)
				{
					reader.ReadBoolean();
				} // if

				sightEnable = reader.ReadBoolean();

				if (version <= 1)
				{
					sightEnable = true;
				} // if

				file.Close();
			}
			catch
			{
				Debugger.addError("Error load store data");
				// An unreadable file leaves the sight enabled, as no file does.
				sightEnable = true;
			} // catch
		}
		else
		{
			sightEnable = true;
		}// if
	} // init()

	public static void saveData()
	{
		try
		{
			if (canSave)
			{
				using FileStream file = System.IO.File.Open(Platform.getSavePath() + "/" + ResConfig.SAVE_STORE_FILENAME, FileMode.Create);
				BinaryWriter writer = new BinaryWriter(file);

				// Always writes the current format: the version number followed by the single
				// flag.
				writer.Write(FORMAT_VERSION);

				writer.Write(sightEnable);

				file.Close();
			} // if
		}
		catch
		{
			Debugger.addError("Error save store data");
		} // catch
	} // saveData()

	public static bool isSightEnable()
	{
		return sightEnable;
	} // isSightEnable()

	public static void switchSight()
	{
		sightEnable = !sightEnable;
		// receiver must be set before switching, or this call throws.
		receiver.onStoreAction(E_ACTION.SIGHT_CHANGE);
	} // switchSight()
} // class Store
