using System.IO;
using UnityEngine;

/// <summary>
/// "Rate this game" prompt: a dialog offering to rate now (opens the store page), later or never.
/// It is offered at a milestone level, and when the main menu opens while a "later" answer is
/// pending, at most once a run. The answer is kept in the rateme file.
/// </summary>
public class RateMe
{
	private const int FORMAT_VERSION = 1;

	private enum E_STATE
	{
		NONE,
		LATER,
		RATED,
		NEVER,
	}

	// dialog answers
	private const int ANSWER_RATE = 0;
	private const int ANSWER_LATER = 1;
	private const int ANSWER_NEVER = 2;

	private static E_STATE state = E_STATE.NONE;
	private static CGuiDialog dialog;
	private static bool selected;
	/// <summary>
	/// True once the prompt has been shown in this run, so a pending "later" reminds only once.
	/// </summary>
	private static bool showedInRun;
	private static bool canSave;

	public static void init()
	{
		canSave = true;
		state = E_STATE.NONE;
		dialog = null;
		selected = false;
		showedInRun = false;

		if (File.Exists(Platform.getSavePath() + "/" + ResConfig.SAVE_RATEME_FILENAME))
		{
			try
			{
				FileStream file = File.Open(Platform.getSavePath() + "/" + ResConfig.SAVE_RATEME_FILENAME, FileMode.Open, FileAccess.Read);
				BinaryReader reader = new BinaryReader(file);

				reader.ReadInt32();
				state = (E_STATE)reader.ReadInt32();

				file.Close();
				file.Dispose();
			}
			catch
			{
				Debugger.addError("Error load rateme data");
			} // catch
		} // if
	} // init()

	public static void saveData()
	{
		if (canSave)
		{
			try
			{
				FileStream file = File.Open(Platform.getSavePath() + "/" + ResConfig.SAVE_RATEME_FILENAME, FileMode.Create);
				BinaryWriter writer = new BinaryWriter(file);

				writer.Write(FORMAT_VERSION);
				writer.Write((int)state);

				file.Close();
				file.Dispose();
			}
			catch
			{
				Debugger.addError("Error save rateme data");
			} // catch
		} // if
	} // saveData()

	/// <summary>
	/// milestone true: shows the prompt unless the game was rated or the player said never.
	/// milestone false: shows it only for a pending "later" not yet reminded in this run. Returns
	/// true when the prompt is shown now.
	/// </summary>
	public static bool make(bool milestone)
	{
		if (!PublicRelations.isRateMeSupport())
		{
			return false;
		}
		if (dialog != null)
		{
			return true;
		}

		bool show;
		if (milestone)
		{
			show = (state == E_STATE.NONE || state == E_STATE.LATER);
		}
		else
		{
			show = (state == E_STATE.LATER && !showedInRun);
		}
		if (!show)
		{
			return false;
		}

		dialog = new CGuiDialog();
		dialog.create(CGuiDialog.E_TYPE.MULTI,
			Localization.getLocText("rate me"),
			Localization.getLocText("rate now"),
			Localization.getLocText("rate later"),
			Localization.getLocText("rate never"));
		dialog.show();
		selected = false;
		showedInRun = true;
		return true;
	} // make(bool)

	public static bool isShowed()
	{
		return dialog != null;
	}

	/// <summary>
	/// Does nothing while no prompt is shown. The answer is taken once; the caller then closes the
	/// prompt with reset().
	/// </summary>
	public static void process()
	{
		if (dialog != null)
		{
			dialog.process();
			if (!selected && dialog.getIndex() >= 0)
			{
				selected = true;
				if (dialog.getIndex() == ANSWER_RATE)
				{
					state = E_STATE.RATED;
					PublicRelations.rateMe();
				}
				else if (dialog.getIndex() == ANSWER_LATER)
				{
					state = E_STATE.LATER;
				}
				else if (dialog.getIndex() == ANSWER_NEVER)
				{
					state = E_STATE.NEVER;
				}
				saveData();
			}
		}
	} // process()

	public static void draw()
	{
		if (dialog != null)
		{
			dialog.draw();
		}
	}

	public static bool isSelected()
	{
		return selected;
	}

	/// <summary>
	/// Closes the prompt; safe when none is shown.
	/// </summary>
	public static void reset()
	{
		if (dialog != null)
		{
			dialog.release();
			dialog = null;
		}
		selected = false;
	}
} // class RateMe
