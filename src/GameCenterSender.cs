using System.IO;
using System.Collections;

/// <summary>
/// Passes the achievement and leaderboard results of Achievements on to GameCenter. Results that
/// cannot go yet (no player signed in) wait, newest per id, and are kept in gamecenter.dat between
/// runs: a version int, the reset flag, the achievements (id, percent 0..1 as double) and the
/// boards (id, score), each list after its count. Every member does nothing unless Game Center
/// support is on.
/// </summary>
public class GameCenterSender
{
	const int FORMAT_VERSION = 1;

	private static Hashtable	achis;			// achiId -> float percent 0..1
	private static Hashtable	boards;			// boardId -> int score
	private static bool			resetWanted;

	//! сбросить все достижения игрока (ожидающие отправки тоже)
	public static void resetAchis()
	{
		if (PublicRelations.isGameCenterSupport())
		{
			loadData();
			achis.Clear();
			resetWanted = true;
			send();
		}
	}

	//! прогресс достижения, 0..1
	public static void changeAchi(string achiId, float percent)
	{
		if (PublicRelations.isGameCenterSupport())
		{
			loadData();
			achis[achiId] = percent;
			send();
		}
	}

	//! результат в таблице лидеров
	public static void changeBoard(string boardId, int score)
	{
		if (PublicRelations.isGameCenterSupport())
		{
			loadData();
			boards[boardId] = score;
			send();
		}
	}

	public static void saveData()
	{
		if (PublicRelations.isGameCenterSupport() && achis != null)
		{
			try
			{
				FileStream file = File.Open(Platform.getSavePath() + "/" + ResConfig.SAVE_GAMECENTER_FILENAME, FileMode.Create);
				BinaryWriter writer = new BinaryWriter(file);
				writer.Write(FORMAT_VERSION);
				writer.Write(resetWanted);
				writer.Write(achis.Count);
				foreach (DictionaryEntry entry in achis)
				{
					writer.Write((string)entry.Key);
					writer.Write((double)(float)entry.Value);
				}
				writer.Write(boards.Count);
				foreach (DictionaryEntry entry in boards)
				{
					writer.Write((string)entry.Key);
					writer.Write((int)entry.Value);
				}
				file.Close();
				file.Dispose();
			}
			catch
			{
				Debugger.addError("Error save gamecenter data");
			}
		}
	}

	/// <summary>
	/// Reads the waiting results once, on the first use.
	/// </summary>
	private static void loadData()
	{
		if (achis != null)
		{
			return;
		}
		achis = new Hashtable();
		boards = new Hashtable();
		resetWanted = false;
		if (File.Exists(Platform.getSavePath() + "/" + ResConfig.SAVE_GAMECENTER_FILENAME))
		{
			try
			{
				FileStream file = File.Open(Platform.getSavePath() + "/" + ResConfig.SAVE_GAMECENTER_FILENAME, FileMode.Open, FileAccess.Read);
				BinaryReader reader = new BinaryReader(file);
				reader.ReadInt32();
				resetWanted = reader.ReadBoolean();
				int count = reader.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					string id = reader.ReadString();
					achis[id] = (float)reader.ReadDouble();
				}
				count = reader.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					string id = reader.ReadString();
					boards[id] = reader.ReadInt32();
				}
				file.Close();
				file.Dispose();
			}
			catch
			{
				Debugger.addError("Error load gamecenter data");
			}
		}
	}

	/// <summary>
	/// Sends everything waiting once a player is signed in. Game Center counts an achievement in
	/// percent 0..100.
	/// </summary>
	private static void send()
	{
		if (!GameCenter.isSupported() || !GameCenter.isAutented())
		{
			return;
		}
		if (resetWanted)
		{
			GameCenter.resetAllAchis();
			resetWanted = false;
		}
		foreach (DictionaryEntry entry in achis)
		{
			GameCenter.reportAchi((string)entry.Key, (float)entry.Value * 100.0f);
		}
		achis.Clear();
		foreach (DictionaryEntry entry in boards)
		{
			GameCenter.reportBoard((string)entry.Key, (int)entry.Value);
		}
		boards.Clear();
	}
}
