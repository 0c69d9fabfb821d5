/*
 * Wraps in-app purchase calls to a Java class through static JNI calls, sending caught exceptions
 * to the Debugger or turning them into false or NONE results. Separately, process() runs a timed
 * transaction state machine in shared static fields. From CONNECT it waits for the countdown to
 * expire, then opens a CPurchaseDialog and polls its button choice. Cancel ends with CANCEL, while
 * Buy waits one more DELTA_TIME and then ends with DONE or FAIL picked at random. Because the
 * countdown subtracts Time.deltaTime, process() must be called once per frame.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class Purchases : IAutoCalled {
	private const float DELTA_TIME = 1.0f;

	//---

	private static AndroidJavaClass cls_Purchases = new AndroidJavaClass("com.torvazo.inapppurchases.Purchases");

	//---

	public class CPurchaseDialog : CObject2D {
		private const float WIN_WIDTH = 200;
		private const float WIN_HEIGHT = 120;
		private const float BUTTON_WIDTH = 70;
		private const float BUTTON_HEIGHT = 40;

		//---

		private Rect windowRect;
		private int click;
		private string text;

		//---

		public CPurchaseDialog() {
		}

		public virtual void create(string _text) {
			enableGameObject();
			enableGui();

			// Subtracting half of WIN_WIDTH and WIN_HEIGHT centres the window. On an 800x600
			// screen it sits at x=300, y=240.
			windowRect = new Rect(RenderMgr.getHalfWidth() - 100, RenderMgr.getHalfHeight() - 60, WIN_WIDTH, WIN_HEIGHT);
			// A click value of -1 means no button has been pressed yet. onGui draws the window
			// only while click is negative, so it disappears after the first choice.
			click = -1;
			text = _text;
		}

		public override void onGui() {
			if (click < 0) {
				windowRect = GUI.Window(0, windowRect, onWindow, "Purchase");
			}
		}

		public int getIndex() {
			return click;
		}

		private void onWindow(int winId) {
			Utils.setDefaultGUI();

			float sum_height = 15;
			// Splits the spare height into thirds: (40-15)/3 is about 8.33. The label starts near
			// y=23.3, and the buttons sit at about y=71.7 and end near 111.7, inside the 120-high
			// window.
			float delta_h = (BUTTON_HEIGHT - sum_height) / 3;

			float delta_w = 20;

			GUI.Label(new Rect(delta_w, sum_height + delta_h, WIN_WIDTH - delta_w * 2, WIN_HEIGHT - delta_h * 2), text);

			if (GUI.Button(new Rect(delta_w, sum_height + delta_h * 2 + BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "Cancel")) {
				click = 0;
			}

			// Buy starts at 20*2+70=110 and ends at 180, which leaves the same 20-pixel margin on
			// the right of the 200-wide window.
			if (GUI.Button(new Rect(delta_w * 2 + BUTTON_WIDTH, sum_height + delta_h * 2 + BUTTON_HEIGHT, BUTTON_WIDTH, BUTTON_HEIGHT), "Buy")) {
				click = 1;
			}
		}
	}

	//---

	public enum E_STATE {
		NONE,
		
		RESTORE,
		DONE,
		CANCEL,
		FAIL,
		EXEC,
		RETURN,
		SUPPORT,
	}

	private enum E_TRANSACTION_STATE {
		NONE,
		
		CONNECT,
		DIALOG,
		BUY,
	}

	//---

	private static CPurchaseDialog dialog;
	
	private static E_STATE virtState;
	private static bool virtExec;
	/// <summary>
	/// Seconds left before process() may advance transState. The next step runs only once this
	/// value reaches zero or below.
	/// </summary>
	private static float leftTime = 0.0f;
	private static E_TRANSACTION_STATE transState;
	private static string itemName;

	//---

	[DllImport("__Internal")]
	private static extern void pursBuy(string str);
	[DllImport("__Internal")]
	private static extern bool pursIsSupported();
	[DllImport("__Internal")]
	private static extern int pursGetState();
	[DllImport("__Internal")]
	private static extern bool pursIsExecuting();
	[DllImport("__Internal")]
	private static extern void pursClearState();
	
	//---

	public void init() {
		dialog = null;
	}

	public static void prepare() {
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
				cls_Purchases.CallStatic("prepare", activity);
			}
		}
	}

	public void process() {
		if (leftTime > 0.0f) {
			leftTime -= Time.deltaTime;
		}
		
		if (leftTime <= 0.0f) {
			if (transState == E_TRANSACTION_STATE.CONNECT) {
				leftTime = DELTA_TIME;
				transState = E_TRANSACTION_STATE.DIALOG;
				
				if (dialog != null) {
					dialog.release();
				}
				
				dialog = new CPurchaseDialog();
				dialog.create("Do you want buy '" + itemName + "'");
				
			} else if (transState == E_TRANSACTION_STATE.DIALOG) {
				// getIndex() returns -1 until a button is pressed, 0 for Cancel and 1 for Buy.
				if (dialog.getIndex() >= 0) {
					if (dialog.getIndex() == 0) {
						transState = E_TRANSACTION_STATE.NONE;
						virtExec = false;
						virtState = E_STATE.CANCEL;
						
					} else {
						leftTime = DELTA_TIME;
						transState = E_TRANSACTION_STATE.BUY;
					}
					
					// The dialog is released on both paths so that a new CONNECT always starts
					// with a fresh window.
					dialog.release();
					dialog = null;
				}
				
			} else if (transState == E_TRANSACTION_STATE.BUY) {
				transState = E_TRANSACTION_STATE.NONE;
				virtExec = false;
				
				if (Utils.randomInt(2) == 0) {
					virtState = E_STATE.DONE;
				} else {
					virtState = E_STATE.FAIL;
				}
			}
		}
		
		if (dialog != null) {
			dialog.process();
		}
	}

	public static void buy(string str) {
		try {
			cls_Purchases.CallStatic("buy", str);

		} catch (System.Exception ex) {
			Debugger.addError(ex.Message);
		}
	}

	public static void restore() {
		try {
			cls_Purchases.CallStatic("restore");

		} catch (System.Exception ex) {
			Debugger.addError(ex.Message);
		}
	}

	public static void release() {
		try {
			cls_Purchases.CallStatic("release");

		} catch (System.Exception ex) {
			Debugger.addError(ex.Message);
		}
	}

	public static void checkSupported() {
		try {
			cls_Purchases.CallStatic("checkSupported");

		} catch (System.Exception ex) {
			Debugger.addError(ex.Message);
		}
	}

	public static bool isSupported() {
		try {
			return cls_Purchases.CallStatic<bool>("isSupported");

		} catch {
			return false;
		}
	}

	public static E_STATE getState() {
		try {
			// The Java int is cast by declaration order, so 0 is NONE, 1 is RESTORE, and so on.
			// Any failure reads as NONE without being logged.
			return (E_STATE)cls_Purchases.CallStatic<int>("getState");

		} catch {
			return E_STATE.NONE;
		}
	}

	public static bool isExecuting() {
		try {
			return cls_Purchases.CallStatic<bool>("isExecuting");

		} catch (System.Exception ex) {
			Debugger.addError(ex.Message);

			return false;
		}
	}

	public static void clearState() {
		try {
			cls_Purchases.CallStatic("clearState");

		} catch {
		}
	}
}
