/*
 * Holds global debug switches and an on-screen log. When DEBUG_ENABLE is set, the add methods
 * print a message and keep it as a colored record: red for errors, yellow for warnings, white for
 * messages. The component's Update measures frames per second while statistics are on. OnGUI draws
 * those statistics in the bottom-right corner and lists the records from the top-left.
 */
using System.Collections;
using UnityEngine;

public class Debugger : MonoBehaviour
{

	public static bool DEBUG_ENABLE = false;
	public static bool SHOW_STATISTIC = false;
	public static bool PURCHASES_TEST_ENABLE = false;
	public static bool CONNECTION_TEST_ENABLE = false;
	public static bool GAMECENTER_TEST_ENABLE = false;
	public static bool SHOW_COLLISION_BORDER = false;
	public static Color COLLISION_BORDER_COLOR = new Color(0, 1, 1, 1);
	public static bool SHOW_MESH_VIEW_BORDER = false;
	public static Color MESH_VIEW_BORDER_COLOR = new Color(1, 1, 0, 1);
	public static bool SHOW_OTHER_VIEW_BORDER = false;
	public static Color OTHER_VIEW_BORDER_COLOR = new Color(1, 1, 0, 1);
	
	public static void addError(string msg)
	{
		if(DEBUG_ENABLE)
		{
			print(msg);
			addRecord(msg, new Color(1, 0, 0, 1));
		}
	}
	
	/// <summary>
	/// The object overloads log msg.ToString() as the record text.
	/// </summary>
	public static void addError(object msg)
	{
		if(DEBUG_ENABLE)
		{
			print(msg);
			addRecord(msg.ToString(), new Color(1, 0, 0, 1));
		}
	}
	
	public static void addWarning(string msg)
	{
		if(DEBUG_ENABLE)
		{
			print(msg);
			addRecord(msg, new Color(1, 1, 0, 1));
		}
	}
	
	public static void addWarning(object msg)
	{
		if(DEBUG_ENABLE)
		{
			print(msg);
			addRecord(msg.ToString(), new Color(1, 1, 0, 1));
		}
	}
	
	public static void addMessage(string msg)
	{
		if(DEBUG_ENABLE)
		{
			print(msg);
			addRecord(msg, new Color(1, 1, 1, 1));
		}
	}
	
	public static void addMessage(object msg)
	{
		if(DEBUG_ENABLE)
		{
			print(msg);
			addRecord(msg.ToString(), new Color(1, 1, 1, 1));
		}
	}
	
	public static void clearRecords()
	{
		records.Clear();
	}

	struct SRecord
	{
		public string str;
		public Color col;
		public SRecord(string _str, Color _col)
		{
			str=_str;
			col=_col;
		}
	}
	
	static void addRecord(string str, Color col)
	{
		records.Add(new SRecord(str, col));
		// Keeps only the last 20 records, dropping the oldest first.
		if(records.Count>20)
			records.RemoveAt(0);
	}
	
	static ArrayList records=null;
	static float fps=0;
	float fpsTime=0;
	int framesCount=0;
	int lastMeshesCount=0;

	void Update()
	{
		if(SHOW_STATISTIC)
		{
			// Once at least a second has passed, fps is the frames counted divided by that span,
			// and the counters restart.
			if(Time.time-fpsTime>=1)
			{
				fps=(float)framesCount/(Time.time-fpsTime);
				fpsTime=Time.time;
				framesCount=0;
				lastMeshesCount=RenderMgr.meshesDrawed;
			}
			else
				framesCount++;
		}
	}
	
	void Start()
	{
	}
	
	void Awake()
	{
		// Each Awake replaces the shared list, discarding any earlier records.
		records=new ArrayList();
	}
	
	void OnGUI()
	{
		if(SHOW_STATISTIC)
		{
			GUI.skin.GetStyle("Label").font=null;
			GUI.skin.GetStyle("Label").alignment=TextAnchor.UpperLeft;
				GUI.skin.GetStyle("Label").normal.textColor=new Color(1.0f, 1.0f, 1.0f, 1.0f);
				string stat="FPS: "+((int)fps)+"\n\r";
				stat+="Meshes: "+lastMeshesCount+"\n\r";
				stat+="Calls: "+RenderMgr.getCallsCount()+"\n\r";
				stat+="All objs: "+CObject.getAllObjectsCount();
				Vector2 size=GUI.skin.GetStyle("Label").CalcSize(new GUIContent(stat));
				size+=new Vector2(2, 2);
				// Placed in the bottom-right corner using the RenderMgr size minus the measured
				// text size plus 2 px.
				GUI.Label(new Rect(RenderMgr.getWidth()-size.x, RenderMgr.getHeight()-size.y, size.x, size.y), stat);
		}
		if(records.Count>0)
		{
			GUI.skin.GetStyle("Label").font=null;
			GUI.skin.GetStyle("Label").alignment=TextAnchor.UpperLeft;
			for(int i=0; i<records.Count; i++)
			{
				// Each record is drawn in its own color by changing the shared label style before
				// each label.
				GUI.skin.GetStyle("Label").normal.textColor=((SRecord)records[i]).col;
				GUILayout.Label(((SRecord)records[i]).str);
			}
		}
	}
}
