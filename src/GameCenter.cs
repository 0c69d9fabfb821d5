/*
 * Wraps native Game Center calls behind static methods and, when Debugger.GAMECENTER_TEST_ENABLE
 * is set, replaces them with a simulation kept in static fields. In simulation, init registers the
 * instance with ProcessMgr. startAutent and the report and present methods set virtState and raise
 * virtExec, and process advances that state each frame. process shows a CViewDialog and clears
 * virtExec when a timer runs out or the user presses Ok. Callers poll isExecuting and getState to
 * follow progress. On the native path every call sits in try/catch, so a failing native entry
 * point becomes a no-op or a false/NONE result.
 */
using System.Runtime.InteropServices;
using UnityEngine;

//-----------
// GameCenter
//-----------
//  Совместно с CG_GameCenter.mm
//-----------

// Состояние GameCenter
public class GameCenter : IAutoCalled
{

	/// <summary>
	/// Seconds a simulated report or reset keeps its dialog up before virtExec clears.
	/// </summary>
	const float DELTA_TIME = 1.0f;
	/// <summary>
	/// startAutent starts the timer at LOGIN_TIME + 1, so the welcome dialog appears after about 1
	/// s and authentication completes after 4 s.
	/// </summary>
	const float LOGIN_TIME = 3.0f;
	// Состояние GameCenter (перечисление)
	public enum E_STATE
	{
		NONE,									// ничего не делает
		PRESENT_ALL_ACHIS,						// выводит все достижения
		PRESENT_BOARD,							// выводит таблицу лидеров
		AUTENT,									// была попытка авторизации
		ERROR,									// неизвестная ошибка
		REPORT_BOARD,							// отправка результата на сервер
		REPORT_ACHI,							// отправка процентов для ачивки
		/// <summary>
		/// The explicit 8 leaves 7 unnamed and makes PRESENT_ALL_BOARDS 9; getState casts the
		/// native int straight to this enum, so reordering changes what each native value means.
		/// </summary>
		RESET_ALL_ACHIS = 8,					// Очистка достижений
		PRESENT_ALL_BOARDS
	};

	// виртуалиция
	static bool virtExec;
	/// <summary>
	/// virtState is what getState reports in simulation; it stays at the last operation after
	/// virtExec drops, until resetState, cancelAutent or another request changes it.
	/// </summary>
	static E_STATE virtState;
	/// <summary>
	/// One dialog serves every simulated operation: process creates it only when null and releases
	/// it only on a frame where virtExec is false.
	/// </summary>
	static CViewDialog dialog;
	static bool virtAutent;
	/// <summary>
	/// Countdown in seconds used only by the timed states AUTENT, REPORT_ACHI, REPORT_BOARD and
	/// RESET_ALL_ACHIS.
	/// </summary>
	static float leftTime;
	/// <summary>
	/// Text for the report dialogs, built as id, a space, then the value.
	/// </summary>
	static string info;

	// native methods
	[DllImport("__Internal")]
		static extern bool GaceIsSupported();								// Game Center поддерживается
	[DllImport("__Internal")]
		static extern int gaceGetState();									// получить сос-ие Game Center
	[DllImport("__Internal")]
		static extern void gaceResetState();								// сброс сос-ия в состояние NONE
	[DllImport("__Internal")]
		static extern bool gaceIsAutented();								// Game Center авторизован

	[DllImport("__Internal")]
		static extern void gaceStartAutent();								// начать авторизацию
	[DllImport("__Internal")]
		static extern void gaceCancelAutent();								// отменить выполнение авторизации

	[DllImport("__Internal")]
		static extern void gacePresentAllAchis();							// показать все ачивки
	[DllImport("__Internal")]
		static extern void gaceReportAchi(string achiId, float percentComplete);						// выполнить ачивку
	[DllImport("__Internal")]
		static extern void gaceResetAllAchis();								// сброс всех достижений

	[DllImport("__Internal")]
		static extern void gaceReportBoard(string leadId, int score);						// установить результат
	[DllImport("__Internal")]
		static extern void gacePresentBoard(string leadId);									// показать таблицу leaderboard
	[DllImport("__Internal")]
		static extern void gacePresentAllBoards();									// показать таблицу leaderboard

	[DllImport("__Internal")]
		static extern bool gaceIsExecuting();								// метод выполняется
	// methods

	public void init()
	{
		dialog = null;
		// виртуальный режим
		if (Debugger.GAMECENTER_TEST_ENABLE)
		{
			virtState = E_STATE.NONE;
			virtExec = false;
			virtAutent = false;
			// Only simulation registers the per-frame loop, so process never runs on the native
			// path.
			ProcessMgr.regProc(this);
		}
	}

	//---------------------
	// виртуальный процесс
	//---------------------
	public void process()
	{
		// Диалоговое окно
		if (dialog != null)
			dialog.process();

		// виртуалиация
		if (virtExec)
		{
			// авторизация
			if (virtState == E_STATE.AUTENT)
			{
				// Timeline from startAutent's 4 s: after about 1 s leftTime reaches 3 and the
				// welcome dialog opens; at 0 the user counts as authenticated, and the next frame,
				// seeing virtExec false, releases the dialog.
				leftTime -= Time.deltaTime;
				if (leftTime <= 0.0f)
				{
					virtAutent = true;
					virtExec = false;
				}
				else if (leftTime <= LOGIN_TIME && dialog == null)
				{
					dialog = new CViewDialog();
					dialog.create("Welcome back: NickName", false);
				}
			}
			// достижения
			else if (virtState == E_STATE.PRESENT_ALL_ACHIS)
			{
				// Presenting states have no timer and end only when the user presses Ok, because
				// only dialogs created with a button can make isDone true.
				if (dialog == null)
				{
					dialog = new CViewDialog();
					dialog.create("ViewAchis", true);
				}

				if (dialog.isDone())
					virtExec = false;
			}
			// таблица лидеров
			else if (virtState == E_STATE.PRESENT_BOARD)
			{
				if (dialog == null)
				{
					dialog = new CViewDialog();
					dialog.create("ViewBoard", true);
				}
				
				if (dialog.isDone())
					virtExec = false;
			}
			// все таблицы лидеров
			else if (virtState == E_STATE.PRESENT_ALL_BOARDS)
			{
				if (dialog == null)
				{
					dialog = new CViewDialog();
					dialog.create("ViewAllBoard", true);
				}
				
				if (dialog.isDone())
					virtExec = false;
			}
			// отчет о достежении
			else if (virtState == E_STATE.REPORT_ACHI)
			{
				if (dialog == null)
				{
					dialog = new CViewDialog();
					dialog.create("Report achi: " + info, false);
				}

				// Report dialogs have no button, so they close on the 1 s DELTA_TIME timer set by
				// reportAchi.
				leftTime -= Time.deltaTime;
				if (leftTime <= 0.0f)
					virtExec = false;
			}
			// отчет об очках
			else if (virtState == E_STATE.REPORT_BOARD)
			{
				if (dialog == null)
				{
					dialog = new CViewDialog();
					dialog.create("Report board: " + info, false);
				}
				
				leftTime -= Time.deltaTime;
				if (leftTime <= 0.0f)
					virtExec = false;
			}
			// сброс всех достижений
			else if (virtState == E_STATE.RESET_ALL_ACHIS)
			{
				if (dialog == null)
				{
					dialog = new CViewDialog();
					dialog.create("Reset all achievements", false);
				}
				
				leftTime -= Time.deltaTime;
				if (leftTime <= 0.0f)
					virtExec = false;
			}
		}
		else
		{
			// Runs on every idle frame, so the dialog of a finished operation is torn down one
			// frame after virtExec clears.
			if (dialog != null)
			{
				dialog.release();
				dialog = null;
			}
		}
	}

	//----------
	// свойства
	//----------
	public static bool isSupported()
	{
		// Simulation always reports support; a native call that throws reads as unsupported.
		if (Debugger.GAMECENTER_TEST_ENABLE)
			return true;
		
		bool ret;
		try
		{
			ret = GaceIsSupported();
		}
		catch
		{
			ret = false;
		}
		return ret;
	}
	
	public static E_STATE getState()
	{
		if (Debugger.GAMECENTER_TEST_ENABLE)
			return virtState;
		
		E_STATE ret;
		try
		{
			// A direct cast, so the native integer must match E_STATE's numeric values.
			ret = (E_STATE)gaceGetState();
		}
		catch
		{
			ret = E_STATE.NONE;
		}
		return ret;
	}
	
	public static void resetState()
	{
		if (Debugger.GAMECENTER_TEST_ENABLE)
		{
			virtState = E_STATE.NONE;
			virtExec = false;
		}
		else
		{
			try
			{
				gaceResetState();
			}
			catch
			{
			}
		}
	}
	
	public static bool isAutented()
	{
		if (Debugger.GAMECENTER_TEST_ENABLE)
			return virtAutent;
		
		bool ret;
		try
		{
			ret = gaceIsAutented();
		}
		catch
		{
			ret = false;
		}
		return ret;
	}
	
	//---------
	// методы
	//---------
	public static void startAutent()
	{
		if (Debugger.GAMECENTER_TEST_ENABLE)
		{
			virtState = E_STATE.AUTENT;
			virtExec = true;
			// The extra second before LOGIN_TIME delays the welcome dialog; see the timeline in
			// process.
			leftTime = LOGIN_TIME + 1.0f;
		}
		else
		{
			try
			{
				gaceStartAutent();
			}
			catch
			{
			}
		}
	}
	
	public static void cancelAutent()
	{
		if (Debugger.GAMECENTER_TEST_ENABLE)
		{
			// Drops whatever simulated operation is running, not only authentication, and leaves
			// virtAutent as it was.
			virtState = E_STATE.NONE;
			virtExec = false;
		}
		else
		{
			try
			{
				gaceCancelAutent();
			}
			catch
			{
			}
		}
	}
	
	public static void presentAllAchis()
	{
		// виртуалиация
		if (Debugger.GAMECENTER_TEST_ENABLE)
		{
			// если нет авторизации - ошибка
			if (!virtAutent)
				virtState = E_STATE.ERROR;
			// иначе запуск процесса
			else
			{
				// Without prior simulated authentication the state becomes ERROR and virtExec is
				// left unchanged; the same rule applies in every report and present method below.
				virtState = E_STATE.PRESENT_ALL_ACHIS;
				virtExec = true;
			}
		}
		else
		{
			try
			{
				gacePresentAllAchis();
			}
			catch
			{
			}
		}
	}
	
	public static void reportAchi(string achiId, float percentComplete)
	{
		// виртуалиация
		if (Debugger.GAMECENTER_TEST_ENABLE)
		{
			// если нет авторизации - ошибка
			if (!virtAutent)
				virtState = E_STATE.ERROR;
			// иначе запуск процесса
			else
			{
				virtState = E_STATE.REPORT_ACHI;
				virtExec = true;
				leftTime = DELTA_TIME;
				// For reportAchi("a1", 50f) info becomes "a1 50"; a null achiId throws
				// NullReferenceException here.
				info = achiId.ToString() + " " + percentComplete.ToString();
			}
		}
		else
		{
			try
			{
				gaceReportAchi(achiId, percentComplete);
			}
			catch
			{
			}
		}
	}
	
	public static void resetAllAchis()
	{
		// виртуалиация
		if (Debugger.GAMECENTER_TEST_ENABLE)
		{
			// если нет авторизации - ошибка
			if (!virtAutent)
				virtState = E_STATE.ERROR;
			// иначе запуск процесса
			else
			{
				virtState = E_STATE.RESET_ALL_ACHIS;
				virtExec = true;
				leftTime = DELTA_TIME;
			}
		}
		else
		{
			try
			{
				gaceResetAllAchis();
			}
			catch
			{
			}
		}
	}
	
	public static void reportBoard(string leadId, int score)
	{
		// виртуалиация
		if (Debugger.GAMECENTER_TEST_ENABLE)
		{
			// если нет авторизации - ошибка
			if (!virtAutent)
				virtState = E_STATE.ERROR;
			// иначе запуск процесса
			else
			{
				virtState = E_STATE.REPORT_BOARD;
				virtExec = true;
				leftTime = DELTA_TIME;
				info = leadId.ToString() + " " + score.ToString();
			}
		}
		else
		{
			try
			{
				gaceReportBoard(leadId, score);
			}
			catch
			{
			}
		}
	}
	
	public static void presentBoard(string leadId)
	{
		// виртуалиация
		if (Debugger.GAMECENTER_TEST_ENABLE)
		{
			// если нет авторизации - ошибка
			if (!virtAutent)
				virtState = E_STATE.ERROR;
			// иначе запуск процесса
			else
			{
				virtState = E_STATE.PRESENT_BOARD;
				virtExec = true;
			}
		}
		else
		{
			try
			{
				gacePresentBoard(leadId);
			}
			catch
			{
			}
		}
	}
	
	public static void presentAllBoards()
	{
		// виртуалиация
		if (Debugger.GAMECENTER_TEST_ENABLE)
		{
			// если нет авторизации - ошибка
			if (!virtAutent)
				virtState = E_STATE.ERROR;
			// иначе запуск процесса
			else
			{
				virtState = E_STATE.PRESENT_ALL_BOARDS;
				virtExec = true;
			}
		}
		else
		{
			try
			{
				gacePresentAllBoards();
			}
			catch
			{
			}
		}
	}
	
	public static bool isExecuting()
	{
		if (Debugger.GAMECENTER_TEST_ENABLE)
			return virtExec;
		
		bool ret;
		try
		{
			ret = gaceIsExecuting();
		}
		catch
		{
			ret = false;
		}
		return ret;
	}

	//-------------
	// CViewDialog
	//-------------
	public class CViewDialog : CObject2D
	{
		const float DELTA = 10.0f;
		const float LABEL_HEIGHT = 50.0f;
		Rect windowRect;
		bool click;
		string text;
		bool buttonOk;

		public CViewDialog()
		{
		}

		public virtual void create(string _text, bool _buttonOk)
		{
			enableGameObject();
			enableGui();
			// buttonOk picks the layout: with a button, a 200 x 150 window centred on screen;
			// without one, a window half the screen wide, centred horizontally at the top and 120
			// high (on a 960-wide screen, x 240 and width 480).
			buttonOk = _buttonOk;
			
			click = false;
			text = _text;
			// rect
			if (buttonOk)
				windowRect = new Rect(RenderMgr.getHalfWidth() - 100.0f, RenderMgr.getHalfHeight() - 75.0f, 200.0f, 150.0f);
			else
				windowRect = new Rect(RenderMgr.getHalfWidth() - RenderMgr.getHalfWidth() / 2.0f, 0.0f, RenderMgr.getHalfWidth(), 120.0f);
		}
		
		// OnGUI
		public override void onGui()
		{
			// GUI.Window returns the possibly dragged rect, so it is stored back; after the click
			// the window is no longer drawn, but the object lives until release.
			if (!click)
				windowRect = GUI.Window(0, windowRect, onWindow, "GameCenter");
		}
		
		public bool isDone() { return click; }
		
		// отрисовка окна
		void onWindow(int winId)
		{
			Utils.setDefaultGUI();
			
			// With the 200 x 150 window, the label sits at y 25 and is 50 high, and the button
			// sits at y 85, is 180 wide and 150 - 30 - 50 - 15 = 55 high.
			float y = 15.0f;
			if (!buttonOk)
			{
				// A buttonless dialog uses the whole window minus a 20-unit margin for its text.
				GUI.Label(new Rect(DELTA, y + DELTA, windowRect.width - 20.0f, windowRect.height - 20.0f), text);
			}
			else
			{
				// надпись
				GUI.Label(new Rect(DELTA, y + DELTA, windowRect.width - 20.0f, LABEL_HEIGHT), text);
				
				// кнопка
				if (GUI.Button(new Rect(DELTA, y + 20.0f + LABEL_HEIGHT, windowRect.width - 20.0f, windowRect.height - 30.0f - LABEL_HEIGHT - y), "Ok"))
					click = true;
			}
		}
	}
}
