/*
 * Stores the player's per-level ratings, using zone and level numbers as the key, in a static
 * list. The list is loaded from a binary save file by init and written back by saveData. rateLevel
 * opens a three-choice dialog for a level that has no positive rating yet. Each frame, process and
 * draw drive that dialog, and process records the chosen index for the level that rateLevel
 * remembered. reset closes the dialog. sendRates sorts the list and opens a web link that carries
 * it. Every method except isRated, reset, sendRates and clearData does nothing unless
 * PublicRelations.isLevelsRateSupport() is true.
 */
using System;
using System.IO;
using System.Collections;

public class LevelsRate
{
	/// <summary>
	/// saveData writes this as the first int of the file, and init reads it and discards it.
	/// </summary>
	const int FORMAT_VERSION = 1;
	
	/// <summary>
	/// One saved rating. A levelRate of -1 comes from skipLevel, and any other value is the answer
	/// index the dialog returned.
	/// </summary>
	class CLevelRate
	{
		public int	zoneNum;
		public int	levelNum;
		public int	levelRate;
	}

	/// <summary>
	/// A non-null dialog means a rating prompt is open. process, draw and isRating test this, and
	/// reset releases the dialog.
	/// </summary>
	private static CGuiDialog	dialog;
	/// <summary>
	/// Only init sets this to true, and only in the same branch that creates rates. That is why it
	/// also guards sendRates and clearData against a null list.
	/// </summary>
	private static bool			canSave;
	private static bool			rated;
	private static ArrayList	rates;
	/// <summary>
	/// rateLevel sets this and lastLevelNum, and process reads them to key the answer.
	/// </summary>
	private static int			lastZoneNum;
	private static int			lastLevelNum;
	
	public static void init()
	{
		if(PublicRelations.isLevelsRateSupport())
		{
			canSave	= true;
			rates = new ArrayList();
			if(File.Exists(Platform.getSavePath()+"/"+ResConfig.SAVE_LEVELSRATE_FILENAME))
			{
				try
				{
                    using FileStream file = File.Open(Platform.getSavePath()+"/"+ResConfig.SAVE_LEVELSRATE_FILENAME, FileMode.Open, FileAccess.Read);
					BinaryReader reader = new BinaryReader(file);
					// The stored format version is skipped, not checked.
					reader.ReadInt32();
					int nCount = reader.ReadInt32();
					for(int i=0;i<nCount;++i)
					{
						CLevelRate rate = new CLevelRate();
						rate.zoneNum	= reader.ReadInt32();
						rate.levelNum	= reader.ReadInt32();
						rate.levelRate	= reader.ReadInt32();
						rates.Add(rate);
					}
					file.Dispose();					
					file.Close();
				}
				catch
				{
					// Entries read before a failure stay in rates.
					Debugger.addError("Error load levelsrate data");
				}
			}
		}		
	}

	public static void saveData()
	{
		if(PublicRelations.isLevelsRateSupport() && canSave)
		{
			try
			{
				using FileStream file	= File.Open(Platform.getSavePath()+"/"+ResConfig.SAVE_LEVELSRATE_FILENAME, FileMode.Create);
				BinaryWriter writer	= new BinaryWriter(file);
				// The file layout is the version, then the count, then one zone, level and rate
				// triple per entry, all as 32-bit ints.
				writer.Write(FORMAT_VERSION);
				writer.Write(rates.Count);
				for(int i=0;i<rates.Count;++i)
				{
					writer.Write(((CLevelRate)rates[i]).zoneNum);
					writer.Write(((CLevelRate)rates[i]).levelNum);
					writer.Write(((CLevelRate)rates[i]).levelRate);	
				}						
				file.Dispose();					
				file.Close();
			}
			catch
			{
				Debugger.addError("Error save rateme data");
			}
		}
	}
	
	public static void	process()
	{
		if( PublicRelations.isLevelsRateSupport() && dialog != null )
		{
			dialog.process();
			// The dialog is only released by reset, so this runs on every process call after an
			// answer. It updates the same entry again and does not add duplicates.
			if(dialog.getIndex()>=0)
			{
				bool found	= false;
				for(int i=0;i<rates.Count;++i)
				{
					if( lastZoneNum==((CLevelRate)rates[i]).zoneNum &&
						lastLevelNum==((CLevelRate)rates[i]).levelNum )
					{
						((CLevelRate)rates[i]).levelRate = dialog.getIndex();
						found	= true;
						break;
					}					
				}
				if(found==false)
				{
					CLevelRate rate = new CLevelRate();
					rate.zoneNum	= lastZoneNum;
					rate.levelNum	= lastLevelNum;
					rate.levelRate	= dialog.getIndex();
					rates.Add(rate);					
				}				
				rated = true;				
			}
		}
	}
	
	public static void	draw()
	{
		if( PublicRelations.isLevelsRateSupport() && dialog != null )
		{
			dialog.draw();
		}
	}
	
	/// <summary>
	/// Adds a placeholder entry with rate -1 for a level not yet in the list. An existing entry,
	/// rated or not, is left as it is.
	/// </summary>
	public static void skipLevel(int zoneNum, int lvlNum)
	{
		if(PublicRelations.isLevelsRateSupport())
		{
			bool found	= false;
			for(int i=0;i<rates.Count;++i)
			{
				if( zoneNum==((CLevelRate)rates[i]).zoneNum &&
					lvlNum==((CLevelRate)rates[i]).levelNum )
				{
					found	= true;
					break;
				}
			}
			if(found==false)
			{
				CLevelRate rate	= new CLevelRate();
				rate.zoneNum	= zoneNum;
				rate.levelNum	= lvlNum;
				rate.levelRate	= -1;
				rates.Add(rate);
			}			
		}
	}	
	
	public static bool	rateLevel(int zoneNum, int lvlNum)
	{
		if(PublicRelations.isLevelsRateSupport())
		{
			lastLevelNum	= lvlNum;
			lastZoneNum		= zoneNum;
			// Only an entry with levelRate > 0 counts as rated, so entries holding 0 or -1 do not
			// stop a new prompt.
			bool found	= false;
			for(int i=0;i<rates.Count;++i)
			{
				if( lastZoneNum==((CLevelRate)rates[i]).zoneNum &&
					lastLevelNum==((CLevelRate)rates[i]).levelNum &&
					((CLevelRate)rates[i]).levelRate>0 )
				{
					found	= true;
					break;
				}				
			}		
			// A second call while a dialog is open returns false and leaves that dialog alone.
			if( found==false && dialog==null )
			{
				dialog	= new CGuiDialog();
				dialog.create(	CGuiDialog.E_TYPE.MULTI, "Как вам уровень?", 
								"Не очень", "Сойдет", "Хорош!");
				dialog.show();
				rated = false;
				return true;
			}
		}
		return false;
	}
	
	public static bool	isRated()
	{
		return rated;
	}
	
	public static void reset()
	{
		rated = false;
		if(dialog!=null)
		{		
			dialog.release();
			dialog = null;
		}
	}
	
	public static bool isRating()
	{
		return (PublicRelations.isLevelsRateSupport() && dialog!=null );
	}
	
	/// <summary>
	/// Builds "FULL;" followed by one "zone.level_rate;" group per entry, each value plus one. For
	/// example, zone 0, level 4, rate 2 becomes "1.5_3;" and a skipped level with rate -1 sends 0.
	/// If there is nothing to send it builds "FULL;NO_RATES;".
	/// </summary>
	public static void sendRates()
	{
		string url = "FULL;";
		if(canSave && rates.Count>0)
		{
			ArrayList chData = new ArrayList();
			// Selection sort: each pass moves the smallest (zone, level) entry into chData, so
			// rates stays sorted after this call.
			while(rates.Count > 0)
			{
				int m = -1;
				for(int i=0; i<rates.Count; ++i)
				{
					if(m<0 || 
						((CLevelRate)rates[i]).zoneNum < ((CLevelRate)rates[m]).zoneNum ||
						(((CLevelRate)rates[i]).zoneNum == ((CLevelRate)rates[m]).zoneNum &&
						((CLevelRate)rates[i]).levelNum < ((CLevelRate)rates[m]).levelNum))
					{
						m = i;
					}
				}
				chData.Add(rates[m]);
				rates.RemoveAt(m);
			}
			rates = chData;
			chData = null;			
			for(int i=0; i<rates.Count; ++i)
			{
				url += (((CLevelRate)rates[i]).zoneNum+1).ToString() + ".";
				url += (((CLevelRate)rates[i]).levelNum+1).ToString() + "_";
				url += (((CLevelRate)rates[i]).levelRate+1).ToString() + ";";
			}	
		}
		else
		{
			url += "NO_RATES;";
		}
		UnityEngine.Application.OpenURL("https://int.studio.example/ratelevel.php?string="+url);
	}
	
	/// <summary>
	/// Has no effect on the saved file until saveData runs.
	/// </summary>
	public static void clearData()
	{
		if(canSave)
		{
			rates.Clear();
		}
	}
}
