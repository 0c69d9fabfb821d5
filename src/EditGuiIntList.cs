using UnityEngine;
using System.Collections;

/// <summary>
/// Level-editor window that edits a list of ints (a switcher's joint ids) as one line of numbers.
/// LevelEditor opens it with editList and, while isProcess is false again, reads isError or
/// isSuccess and calls resetState. Cancel leaves the list as it was and reports neither.
/// </summary>
public class EditGuiIntList : MonoBehaviour
{
	private enum E_STATE
	{
		NONE = 0,
		PROCESS,
		SUCCESS,
		ERROR,
	}

	private const	int		WINDOW_ID = 2;

	private static	E_STATE		state;
	private static	ArrayList	editedList;
	private static	string		title;
	private static	string		text;
	private static	string		error;
	private static	Rect		winRect;

	void Awake()
	{
		state = E_STATE.NONE;
		editedList = null;
		title = string.Empty;
		text = string.Empty;
		error = string.Empty;
		// Three columns of the editor's grid; rows: title, numbers, buttons.
		winRect = new Rect(0, 0, LevelEditor.B_START_X + 3 * (LevelEditor.B_WIDTH + LevelEditor.B_DELTA), 
		                   LevelEditor.B_START_Y + 3 * (LevelEditor.B_HEIGHT + LevelEditor.B_DELTA));
	}

	/// <summary>
	/// Opens the window on the list; the numbers are shown separated by spaces. The list itself is
	/// changed only on OK.
	/// </summary>
	public static void editList(ArrayList list, string _title)
	{
		editedList = list;
		title = _title;
		error = string.Empty;
		text = string.Empty;
		for (int i = 0; i < list.Count; i++)
		{
			if (i > 0)
			{
				text += " ";
			}
			text += ((int)list[i]).ToString();
		}
		
		winRect.x = (RenderMgr.getWidth() - winRect.width) / 2;
		winRect.y = (RenderMgr.getHeight() - winRect.height) / 2;
		state = E_STATE.PROCESS;
	}

	public static bool isProcess()
	{
		return state == E_STATE.PROCESS;
	}

	public static bool isSuccess()
	{
		return state == E_STATE.SUCCESS;
	}

	public static bool isError()
	{
		return state == E_STATE.ERROR;
	}

	public static string getError()
	{
		return error;
	}

	public static void resetState()
	{
		state = E_STATE.NONE;
	}

	/// <summary>
	/// Parses the numbers (separated by spaces, commas or semicolons). All of them must parse
	/// before the list is replaced, so a bad entry leaves the old list whole.
	/// </summary>
	static void apply()
	{
		ArrayList values = new ArrayList();
		string[] parts = text.Split(new char[] { ' ', ',', ';' }, System.StringSplitOptions.RemoveEmptyEntries);
		
		for (int i = 0; i < parts.Length; i++)
		{
			int v;
			if (!int.TryParse(parts[i], out v))
			{
				error = "Неверный id: " + parts[i];
				state = E_STATE.ERROR;
				return;
			}
			values.Add(v);
		}
		
		editedList.Clear();
		editedList.AddRange(values);
		state = E_STATE.SUCCESS;
	}

	void OnGUI()
	{
		if (state == E_STATE.PROCESS)
		{
			Utils.setDefaultGUI();
			winRect = GUI.Window(WINDOW_ID, winRect, windowIntList, "Список id");
		}
	}

	void windowIntList(int winID)
	{
		Utils.setDefaultGUI();
		int x;
		int y;
		
		x = LevelEditor.B_START_X;
		y = LevelEditor.B_START_Y;
		GUI.Label(new Rect(x, y, LevelEditor.B_WIDTH * 3 + LevelEditor.B_DELTA * 2, LevelEditor.B_HEIGHT), title);
		y += LevelEditor.B_HEIGHT + LevelEditor.B_DELTA;
		
		text = GUI.TextField(new Rect(x, y, LevelEditor.B_WIDTH * 3 + LevelEditor.B_DELTA * 2, LevelEditor.B_HEIGHT), text);
		y += LevelEditor.B_HEIGHT + LevelEditor.B_DELTA;
		
		if (GUI.Button(new Rect(x, y, LevelEditor.B_WIDTH, LevelEditor.B_HEIGHT), "ОК"))
		{
			apply();
		}
		x += 2 * (LevelEditor.B_WIDTH + LevelEditor.B_DELTA);
		if (GUI.Button(new Rect(x, y, LevelEditor.B_WIDTH, LevelEditor.B_HEIGHT), "Отмена"))
		{
			state = E_STATE.NONE;
		}
	}
}
