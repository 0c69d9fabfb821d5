using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Level-editor window that picks a file to save or load. LevelEditor opens it with selectFile and
/// polls isSuccess / isCancel each frame; the window draws itself in OnGUI while it is open. The
/// result stays until the next selectFile.
/// </summary>
public class EditGuiSelectFile : MonoBehaviour
{
	private enum E_STATE
	{
		NONE = 0,
		PROCESS,
		SUCCESS,
		CANCEL,
	}

	/// <summary>
	/// The list shows LIST_COLUMNS x LIST_ROWS entries per page, folders first, in the editor's
	/// button grid.
	/// </summary>
	private const	int		LIST_COLUMNS = 3;
	private const	int		LIST_ROWS = 8;
	private const	int		WINDOW_ID = 1;
	
	private const	string	LEVELS_FOLDER = "levels";

	private static	E_STATE	state;
	private static	bool	saveMode;
	private static	string	fileMask;
	/// <summary>
	/// Folder shown in the list. It is kept between calls, so the next dialog opens where the last
	/// one was left.
	/// </summary>
	private static	string	curPath;
	/// <summary>
	/// Name typed in the field or taken from the list, without the folder.
	/// </summary>
	private static	string	fileName;
	private static	string	message;
	private static	ArrayList	dirs;
	private static	ArrayList	files;
	private static	int		page;
	private static	Rect	winRect;

	void Awake()
	{
		state = E_STATE.NONE;
		curPath = null;
		fileName = string.Empty;
		message = string.Empty;
		dirs = new ArrayList();
		files = new ArrayList();
		// Three columns of buttons; rows: folder, list, pages, name field, buttons.
		winRect = new Rect(0, 0, LevelEditor.B_START_X + LIST_COLUMNS * (LevelEditor.B_WIDTH + LevelEditor.B_DELTA), 
		                   LevelEditor.B_START_Y + (LIST_ROWS + 4) * (LevelEditor.B_HEIGHT + LevelEditor.B_DELTA));
	}

	/// <summary>
	/// Opens the window. save selects save mode (any new name is accepted and the mask's extension
	/// is added); otherwise only an existing file can be chosen. mask is a pattern like "*.lvs".
	/// The first call starts in the resources' levels folder.
	/// </summary>
	public static void selectFile(bool save, string mask)
	{
		saveMode = save;
		fileMask = mask;
		message = string.Empty;
		
		if (curPath == null || !Directory.Exists(curPath))
		{
			curPath = Platform.getResourcesPath();
			if (Directory.Exists(curPath + "/" + LEVELS_FOLDER))
			{
				curPath = curPath + "/" + LEVELS_FOLDER;
			}
		}
		updateList();
		
		winRect.x = (RenderMgr.getWidth() - winRect.width) / 2;
		winRect.y = (RenderMgr.getHeight() - winRect.height) / 2;
		state = E_STATE.PROCESS;
	}

	public static bool isSuccess()
	{
		return state == E_STATE.SUCCESS;
	}

	public static bool isCancel()
	{
		return state == E_STATE.CANCEL;
	}

	/// <summary>
	/// Full path of the chosen file: the folder shown plus the name.
	/// </summary>
	public static string getFileName()
	{
		return curPath + "/" + fileName;
	}

	/// <summary>
	/// Reads the folders and the files matching the mask, each list sorted so that "e1_2" comes
	/// before "e1_10", and goes back to the first page.
	/// </summary>
	static void updateList()
	{
		dirs.Clear();
		files.Clear();
		page = 0;
		
		try
		{
			foreach (string d in Directory.GetDirectories(curPath))
			{
				dirs.Add(Utils.getOnlyFileName(d));
			}
			foreach (string f in Directory.GetFiles(curPath, fileMask))
			{
				files.Add(Utils.getOnlyFileName(f));
			}
		}
		catch
		{
			message = "Нет доступа к папке";
		}
		
		dirs.Sort(new AlphanumComparer());
		files.Sort(new AlphanumComparer());
	}

	/// <summary>
	/// Enters a folder of the list, or the parent folder for "..".
	/// </summary>
	static void changeFolder(string dir)
	{
		if (dir == "..")
		{
			DirectoryInfo parent = Directory.GetParent(curPath);
			if (parent != null)
			{
				curPath = parent.FullName.Replace('\\', '/');
			}
		}
		else
		{
			curPath = curPath + "/" + dir;
		}
		message = string.Empty;
		updateList();
	}

	/// <summary>
	/// Checks the name and closes the window with success. In save mode the mask's extension is
	/// added when missing; in load mode the file has to exist.
	/// </summary>
	static void confirm()
	{
		fileName = fileName.Trim();
		// A name typed with a folder (absolute, or relative to the folder shown) moves the window
		// to that folder.
		string dir = Path.GetDirectoryName(fileName);
		if (!string.IsNullOrEmpty(dir))
		{
			dir = Path.GetFullPath(Path.Combine(curPath, dir)).Replace('\\', '/');
			if (!Directory.Exists(dir))
			{
				message = "Нет такой папки";
				return;
			}
			curPath = dir;
			fileName = Path.GetFileName(fileName);
			updateList();
		}
		if (fileName.Length == 0)
		{
			message = "Не задано имя файла";
			return;
		}
		
		if (saveMode)
		{
			string ext = fileMask.Substring(fileMask.LastIndexOf('.'));
			if (!fileName.ToLower().EndsWith(ext.ToLower()))
			{
				fileName += ext;
			}
			state = E_STATE.SUCCESS;
		}
		else if (File.Exists(getFileName()))
		{
			state = E_STATE.SUCCESS;
		}
		else
		{
			message = "Файл не найден";
		}
	}

	void OnGUI()
	{
		if (state == E_STATE.PROCESS)
		{
			Utils.setDefaultGUI();
			if (saveMode)
			{
				winRect = GUI.Window(WINDOW_ID, winRect, windowSelectFile, "Сохранить уровень");
			}
			else
			{
				winRect = GUI.Window(WINDOW_ID, winRect, windowSelectFile, "Загрузить уровень");
			}
		}
	}

	void windowSelectFile(int winID)
	{
		Utils.setDefaultGUI();
		int x;
		int y;
		int i;
		int count;
		int pageSize;
		int pagesCount;
		string name;
		
		x = LevelEditor.B_START_X;
		y = LevelEditor.B_START_Y;
		GUI.Label(new Rect(x, y, LevelEditor.B_WIDTH * 2 + LevelEditor.B_DELTA, LevelEditor.B_HEIGHT), "Папка: " + Utils.getOnlyFileName(curPath));
		if (GUI.Button(new Rect(x + 2 * (LevelEditor.B_WIDTH + LevelEditor.B_DELTA), y, LevelEditor.B_WIDTH, LevelEditor.B_HEIGHT), ".."))
		{
			changeFolder("..");
			return;
		}
		y += LevelEditor.B_HEIGHT + LevelEditor.B_DELTA;
		
		// Folders come first, shown in brackets, then the files.
		count = dirs.Count + files.Count;
		pageSize = LIST_COLUMNS * LIST_ROWS;
		pagesCount = (count + pageSize - 1) / pageSize;
		if (pagesCount < 1)
		{
			pagesCount = 1;
		}
		
		for (i = page * pageSize; i < count && i < (page + 1) * pageSize; i++)
		{
			int cell = i - page * pageSize;
			Rect rc = new Rect(x + (cell % LIST_COLUMNS) * (LevelEditor.B_WIDTH + LevelEditor.B_DELTA), 
			                   y + (cell / LIST_COLUMNS) * (LevelEditor.B_HEIGHT + LevelEditor.B_DELTA), 
			                   LevelEditor.B_WIDTH, LevelEditor.B_HEIGHT);
			if (i < dirs.Count)
			{
				name = (string)dirs[i];
				if (GUI.Button(rc, "[" + name + "]"))
				{
					changeFolder(name);
					return;
				}
			}
			else
			{
				name = (string)files[i - dirs.Count];
				if (GUI.Button(rc, name))
				{
					fileName = name;
					message = string.Empty;
				}
			}
		}
		y += LIST_ROWS * (LevelEditor.B_HEIGHT + LevelEditor.B_DELTA);
		
		if (GUI.Button(new Rect(x, y, LevelEditor.B_WIDTH, LevelEditor.B_HEIGHT), "<"))
		{
			if (page > 0)
			{
				page--;
			}
		}
		GUI.Label(new Rect(x + LevelEditor.B_WIDTH + LevelEditor.B_DELTA, y, LevelEditor.B_WIDTH, LevelEditor.B_HEIGHT), (page + 1).ToString() + " / " + pagesCount.ToString());
		if (GUI.Button(new Rect(x + 2 * (LevelEditor.B_WIDTH + LevelEditor.B_DELTA), y, LevelEditor.B_WIDTH, LevelEditor.B_HEIGHT), ">"))
		{
			if (page < pagesCount - 1)
			{
				page++;
			}
		}
		y += LevelEditor.B_HEIGHT + LevelEditor.B_DELTA;
		
		GUI.Label(new Rect(x, y, LevelEditor.B_WIDTH, LevelEditor.B_HEIGHT), "Имя файла");
		fileName = GUI.TextField(new Rect(x + LevelEditor.B_WIDTH + LevelEditor.B_DELTA, y, LevelEditor.B_WIDTH * 2 + LevelEditor.B_DELTA, LevelEditor.B_HEIGHT), fileName);
		y += LevelEditor.B_HEIGHT + LevelEditor.B_DELTA;
		
		if (saveMode)
		{
			name = "Сохранить";
		}
		else
		{
			name = "Загрузить";
		}
		if (GUI.Button(new Rect(x, y, LevelEditor.B_WIDTH, LevelEditor.B_HEIGHT), name))
		{
			confirm();
		}
		GUI.Label(new Rect(x + LevelEditor.B_WIDTH + LevelEditor.B_DELTA, y, LevelEditor.B_WIDTH, LevelEditor.B_HEIGHT), message);
		if (GUI.Button(new Rect(x + 2 * (LevelEditor.B_WIDTH + LevelEditor.B_DELTA), y, LevelEditor.B_WIDTH, LevelEditor.B_HEIGHT), "Отмена"))
		{
			state = E_STATE.CANCEL;
		}
	}
}
