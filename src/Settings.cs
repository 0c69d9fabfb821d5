/*
 * Loads and saves user settings in a versioned binary file: accelerometer options, sound, music,
 * language, orientation and accelerometer limits. init reads the file and pushes the values into
 * Device, SoundsMgr, MusicMgr and Localization, and saveData writes the current values back.
 */
using System.IO;
using UnityEngine;

public class Settings
{
	private const int FORMAT_VERSION = 3;

	public static bool pr_go = false;

	/// <summary>
	/// False until init runs, so saveData does nothing before then.
	/// </summary>
	private static bool canSave;

	public static void init()
	{
		canSave = true;

		if (File.Exists(Platform.getSavePath() + "/" + ResConfig.SAVE_SETTINGS_FILENAME))
		{
			try
			{
				using FileStream file = File.Open(Platform.getSavePath() + "/" + ResConfig.SAVE_SETTINGS_FILENAME, FileMode.Open, FileAccess.Read);
				BinaryReader reader = new BinaryReader(file);

				int version = reader.ReadInt32();

				Device.setAccelEnabled(reader.ReadBoolean());
				SoundsMgr.setEnable(reader.ReadBoolean());
				MusicMgr.setEnable(reader.ReadBoolean());
				Localization.setLanguage(reader.ReadInt32());

				// Fields are read in the order saveData writes them. pr_go exists only from
				// version 3 and the orientation block only from version 2, so older files still
				// load.
				if (version >= FORMAT_VERSION)
				{
					pr_go = reader.ReadBoolean();
				} // if

				// Texts load right after the language is set. A read failure after this point
				// keeps everything already applied.
				Localization.loadTexts();

				if (version >= 2)
				{
					Device.accelOrient = (ScreenOrientation)reader.ReadInt32();
					Device.accelType = (Device.E_ACCEL_TYPE)reader.ReadInt32();
					Device.setLeftAccelLimit((float)reader.ReadDouble());
					Device.setRightAccelLimit((float)reader.ReadDouble());
				} // if

				file.Close();
				file.Dispose();
			}
			catch
			{
				Debugger.addError("Error load settings data");
			} // catch
		} // if
	} // init()

	public static void saveData()
	{
		if (canSave)
		{
			try
			{
				using FileStream file = File.Open(Platform.getSavePath() + "/" + ResConfig.SAVE_SETTINGS_FILENAME, FileMode.Create);
				BinaryWriter writer = new BinaryWriter(file);

				writer.Write(FORMAT_VERSION);

				writer.Write(Device.isAccelEnabled());
				writer.Write(SoundsMgr.isEnabled());
				writer.Write(MusicMgr.isEnabled());
				writer.Write(Localization.getLanguage());
				writer.Write(pr_go);

				writer.Write((int)Device.accelOrient);
				writer.Write((int)Device.accelType);
				writer.Write((double)Device.getLeftAccelLimit());
				writer.Write((double)Device.getRightAccelLimit());

				file.Close();
				file.Dispose();
			}
			catch
			{
				Debugger.addError("Error save settings data");
			} // catch
		} // if
	} // saveData()
} // class Settings
