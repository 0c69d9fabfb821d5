/*
 * Runs an in-game level editor as a Unity component driven by one static state value. Update reads
 * keyboard and mouse input for the current state, OnGUI draws the main buttons plus the single
 * modal window that matches that state, and OnPostRender draws the level with selection and size
 * outlines. Objects are created, picked, dragged, snapped and removed through LevelMgr, while
 * property windows edit the selected object through a shared text buffer that the object menu
 * fills before switching state. Test mode and resolution changes both serialize the level into an
 * in-memory stream and later rebuild the editable level from it.
 */
using UnityEngine;
public class LevelEditor : MonoBehaviour 
{
	/// <summary>
	/// Each value selects one branch in Update and at most one window in OnGUI; most dialog states
	/// return to NONE through clearState or a click outside the window.
	/// </summary>
	private enum E_STATE
	{
		OFF = 0,
		LOAD_RESOURCES,
		NONE,
		SELECT_NEW_OBJECT,
		OBJECT_SELECTED,
		MESSAGE,
		MOVE_CAMERA,
		TEST,
		OBJECT_MENU,
		SAVE_SELECT_FILE,
		LOAD_SELECT_FILE,
		OBJECT_PROPERTIES,
		JOINT_PROPERTIES,
		SWITCHER_PROPERTIES,
		MAKE_BORDERS,
		CONFIRM_NEW_LEVEL,
		SELECT_RESOURCES,
	}

	/// <summary>
	/// Button metrics in GUI pixels; B_WIDTH + B_DELTA = 140 is the column step and B_HEIGHT +
	/// B_DELTA = 40 the row step used by every window below.
	/// </summary>
	public const int B_WIDTH = 130;
	public const int B_HEIGHT = 30;
	public const int B_START_X = 10;
	public const int B_START_Y = 30;
	public const int B_DELTA = 10;

	/// <summary>
	/// Seconds the zoom readout stays on screen after changeScale stamps startScaleTime.
	/// </summary>
	private const	float	SHOW_SCALE_TIME = 1;

	/// <summary>
	/// Editor state lives in static fields, so it is shared by every instance of this component
	/// rather than held per object.
	/// </summary>
	private static	E_STATE	state;
	/// <summary>
	/// Rows per column in the new-object window; Awake sizes that window from it and
	/// windowNewObject wraps the button list into columns of this length.
	/// </summary>
	private	static int	NEWOBJ_MENU_ROWS_COUNT = 21;
	/// <summary>
	/// The object the current state acts on; null in NONE and MOVE_CAMERA. The property states in
	/// Update and OnGUI call it without a null check, so they must only be entered with an object
	/// selected.
	/// </summary>
	private static	ILevelObject	selObject;
	/// <summary>
	/// Screen position of the last relevant press: the origin of the mouse offset during drags, and
	/// the point where a new object is placed or a property window is anchored.
	/// </summary>
	private static	Vector2	mousePosite;
	/// <summary>
	/// Start position of what is being dragged: the camera in MOVE_CAMERA, the selected object in
	/// OBJECT_SELECTED.
	/// </summary>
	private static	Vector2	objectPosite;
	private static	string	message;	
	/// <summary>
	/// Raw text of the border dialog fields, parsed only when addBorders runs.
	/// </summary>
	private static	string	bordersWidth;
	private static	string	bordersHeight;
	/// <summary>
	/// Editor zoom, kept within 0.1 to 2 by processScale.
	/// </summary>
	private static	float	sceneScale;
	/// <summary>
	/// Time.time of the last zoom change, or -1 before any change.
	/// </summary>
	private static	float	startScaleTime;
	/// <summary>
	/// Theme asset names handed to LevelMgr for every level build and to the resource cache.
	/// </summary>
	private static	LevelMgr.STheme	lvlSet;
	/// <summary>
	/// Serialized copy of the level during test mode and across a resource reload; null when no
	/// copy is pending, which the LOAD_RESOURCES branch uses to choose between a fresh level and a
	/// restore.
	/// </summary>
	private static	System.IO.MemoryStream	tmpStream;
	/// <summary>
	/// True while the left button that picked the object is still held, so mouse motion drags it.
	/// </summary>
	private static	bool	objTouched;
	/// <summary>
	/// Path of the last saved or loaded file; empty means F2 opens the save dialog instead of
	/// overwriting.
	/// </summary>
	private static	string	levelName;
	/// <summary>
	/// Zoom recorded by startTest and put back by endTest.
	/// </summary>
	private static float	tmpSceneScale;
	/// <summary>
	/// Whether the selected object snaps to the grid, as decided by getSelFixed.
	/// </summary>
	private static	bool	selFixed;
	/// <summary>
	/// Six text buffers shared by the property windows; the object menu loads them from the object
	/// before switching state, and each window parses them back when OK is pressed.
	/// </summary>
	private static	string[]	tmpString;
	/// <summary>
	/// Camera position recorded by startTest and put back by endTest.
	/// </summary>
	private static	Vector2	tmpCamPosite;

	/// <summary>
	/// Window rectangles; their position is set when a window opens, and OnGUI stores back what
	/// GUI.Window returns so a dragged window keeps its place.
	/// </summary>
	Rect	resourcesRect;
	Rect	newLevelRect;
	Rect	scaleRect;
	Rect	messageRect;
	Rect	propBrickRect;
	Rect	propRatRect;
	Rect	propHoneyRect;
	Rect	propRotaterRect;
	Rect	propJointRect;
	Rect	propSwitcherRect;
	Rect	propWallRect;
	Rect	makeBordersRect;
	Rect	menuObjectRect;
	Rect	newObjecrRect;

	/// <summary>
	/// Context menu entries; windowMenuObject acts on the index, so entry 0 cancels, 1 deletes and
	/// 2 opens properties.
	/// </summary>
	string[] menuObjectNames = new string[]
	{
		"Отмена",
		"Удалить",
		"Свойства",
	};

	/// <summary>
	/// Creation menu labels; windowNewObject maps each index from 0 to 82 to one LevelMgr add call,
	/// so adding or reordering labels here needs the same change in that if-chain.
	/// </summary>
	string[] newObjectNames = new string[]
	{
		"Гориз.стена 2",
		"Гориз.стена 3",
		"Гориз.стена 4",
		"Гориз.стена 5",
		"Гориз.стена 6",
		"Гориз.стена 7",
		"Гориз.стена 8",
		"Гориз.стена 9",
		"Гориз.стена 10",
		"Гориз.стена 11",
		"Гориз.стена 12",
		"Гориз.стена 13",
		"Гориз.стена 14",
		"Верт.стена 2",
		"Верт.стена 3",
		"Верт.стена 4",
		"Верт.стена 5",
		"Верт.стена 6",
		"Верт.стена 7",
		"Верт.стена 8",
		"Верт.стена 9",
		"Верт.стена 10",
		"Верт.стена 11",
		"Верт.стена 12",
		"Верт.стена 13",
		"Верт.стена 14",
		"Уголок ВЛ",
		"Уголок ВП",
		"Уголок НЛ",
		"Уголок НП",
		"Крестик",
		"Граница гориз.",
		"Граница верт. лев.",
		"Граница верт. пр.",
		"Границы",
		"Свинья",
		"Пружина",
		"Кнопка красн.",
		"Кнопка син.",
		"Кнопка зел. лев",
		"Кнопка зел. прав.",
		"Кнопка син. лев.",
		"Кнопка син. прав.",
		"Кнопка зел. верх.",
		"Кнопка син. верх.",
		"Молния гориз.",
		"Молния верт.",
		"Рычаг",
		"Рычаг лев.",
		"Рычаг прав.",
		"Рычаг верх.",
		"Дверь 1",
		"Дверь 2",
		"Дверь 3",
		"Дверь 4",
		"Вращалка гор.",
		"Вращалка верт.",
		"Липучка нижн.",
		"Липучка верх.",
		"Липучка лев.",
		"Липучка прав.",
		"Паутина ВЛ",
		"Паутина ВП",
		"Паутина НЛ",
		"Паутина НП",
		"Вентилятор прав.",
		"Вентилятор лев.",
		"Кирпич бел.",
		"Кирпич",
		"Кирпич 2",
		"Кирпич бел. верт.",
		"Кирпич верт.",
		"Кирпич верт. 2",
		"Мед",
		"Крыса лев.",
		"Крыса прав.",
		"Ловушка",
		"Солнышко (выход)",
		"Звезда (бонус)",
		"Бонус - лед",
		"Бонус - желе",
		"Бонус - гриб",
		"Бонус - яд",
	};

	/// <summary>
	/// Sets up helper windows, window sizes, theme and defaults, then starts the first resource
	/// load, which leaves the editor in LOAD_RESOURCES until caching finishes.
	/// </summary>
	void Awake()
	{
		// Helper windows for choosing a file and editing an id list; Update polls their static
		// results.
		gameObject.AddComponent<EditGuiSelectFile>();
		gameObject.AddComponent<EditGuiIntList>();
		
		objTouched = false;
		// Height 30 + 30 * 21 + 10 * 21 = 870 fits 21 rows of 40-pixel steps under the title; the
		// 83 labels fill four columns, the last ending at 10 + 3 * 140 + 130 = 560, inside the 570
		// width.
		newObjecrRect = new Rect(0, 0, 570, 30 + 30 * NEWOBJ_MENU_ROWS_COUNT + 10 * NEWOBJ_MENU_ROWS_COUNT);
		// 30 + 40 * 3 = 150, room for the three menu buttons under the title.
		menuObjectRect = new Rect(0, 0, 150, 30 + 40 * menuObjectNames.Length);
		propWallRect = new Rect(0, 0, 130, 150);
		makeBordersRect = new Rect(0, 0, 160, 160);
		messageRect = new Rect(0, 0, 150, 110);
		scaleRect = new Rect (0, 0, 85, 70);
		newLevelRect = new Rect(0, 0, 290, 110);
		propSwitcherRect = new Rect(0, 0, 430, 70);
		propJointRect = new Rect(0, 0, 430, 150);
		propRotaterRect = new Rect(0, 0, 430, 110);
		propHoneyRect = new Rect(0, 0, 290, 310);
		propRatRect = new Rect(0, 0, 290, 150);
		// One 40-pixel row per supported width plus one for the cancel button.
		resourcesRect = new Rect(0, 0, 150, 30 + 40 * (ResourcesMgr.RES_SCREEN_WIDTHS.Length + 1));
		propBrickRect = new Rect(0, 0, 150, 110);
		
		// Six entries, the count the honey window needs, the largest of the property windows.
		tmpString = new string[6];
		
		lvlSet.wallsSpriteName = "@x/boards/boards.bin";
		lvlSet.wallsTextureName = "@x/boards/boards.png";
		lvlSet.backgrTextureName = "gui common @/backgrs/backgr_5.jpg -bilinear";
		lvlSet.frontDecorSpriteName = "gui common @/front_decor/front_decor.bin";
		lvlSet.frontDecorImageName = "gui common @/front_decor/front_decor.png -bilinear";
		// The border dialog starts with the minimum level size filled in.
		bordersWidth = ResConfig.getMinLevelWidth().ToString();
		bordersHeight = ResConfig.getMinLevelHeight().ToString();
		sceneScale = 1;
		// With -1, Time.time minus startScaleTime is never below 1, so the zoom popup stays hidden
		// until the first zoom change.
		startScaleTime = -1;
		
		levelName = string.Empty;
		
		// LevelMgr is initialised before changeResolution, which counts, serializes and destroys
		// the level through it.
		LevelMgr.init();
		// firstChange forces the load even though the width already matches the current one.
		changeResolution((int)RenderMgr.getWidth(), true);
		Device.init();
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Level and device processing run every frame, including in TEST, where the level plays
		// live.
		LevelMgr.process();
		Device.process();
		
		// Global hotkeys work only once resources are cached and outside test mode: F8 asks for a
		// new level, F9 starts a test, F2 saves.
		if (ResourcesMgr.isCacheDone() && state != E_STATE.TEST)
		{
			if (Input.GetKeyUp(KeyCode.F8))
			{
				clearLevel();
			}
			else if (Input.GetKeyUp(KeyCode.F9))
			{
				if (state == E_STATE.TEST)
				{
					endTest();
				}
				else
				{
					startTest();
				}
			}
			else if (Input.GetKeyUp(KeyCode.F2))
			{
				// Without a known file name, F2 opens the save dialog; otherwise it overwrites
				// that file at once.
				if (levelName.Length == 0)
				{
					saveLevel();
				}
				else
				{
					fastSave(levelName);
				}
			}
		}
		
		// Waits for caching to finish; a null tmpStream means nothing was stashed, so a new level
		// is started, otherwise the stashed level is rebuilt.
		if (state == E_STATE.LOAD_RESOURCES)
		{
			if (ResourcesMgr.isCacheDone())
			{
				if (tmpStream == null)
				{
					clearLevel();
				}
				else
				{
					loadFromTmp();
				}
				clearState();
			}
		}
		else if (state == E_STATE.NONE)
		{
			// A quick-add click consumes the press, so it is not also treated as select or drag.
			if (!processAddHotKeys())
			{
				if (Input.GetKeyDown(KeyCode.Mouse0))
				{
					// Left press picks the object under the cursor and starts dragging it, or
					// starts panning when nothing is hit.
					processSelectAndMove(Input.mousePosition);
				}
				else if (Input.GetKeyDown(KeyCode.Mouse1))
				{
					// Right press opens the object menu over an object, or the creation menu over
					// empty space.
					processPropertiesAndNew(Input.mousePosition);
				}
				else
				{
					processScale();
					
					// Arrow keys pan the camera one unit per press while nothing is selected.
					if (Input.GetKeyDown(KeyCode.UpArrow))
					{
						Camera2D.setPositeY(Camera2D.getPositeY() - 1);
					}
					else if (Input.GetKeyDown(KeyCode.DownArrow))
					{
						Camera2D.setPositeY(Camera2D.getPositeY() + 1);
					}
					
					if (Input.GetKeyDown(KeyCode.RightArrow))
					{
						Camera2D.setPositeX(Camera2D.getPositeX() - 1);
					}
					else if (Input.GetKeyDown(KeyCode.LeftArrow))
					{
						Camera2D.setPositeX(Camera2D.getPositeX() + 1);
					}
				}
			}
		}
		else if (state == E_STATE.MOVE_CAMERA)
		{
			if (Input.GetKeyUp(KeyCode.Mouse0))
			{
				clearState();
			}
			else
			{
				// The camera moves opposite the cursor so the scene follows it: moving the mouse
				// 20 pixels right at render scale 2 sets x to the saved camera x minus 10.
				Camera2D.setPosite(new Vector2((-Input.mousePosition.x + mousePosite.x) / RenderMgr.getScale() + objectPosite.x, (-Input.mousePosition.y + mousePosite.y) / RenderMgr.getScale() + objectPosite.y));
			}			
		} 
		else if (state == E_STATE.OBJECT_SELECTED)
		{
			if (!processAddHotKeys())
			{
				// A new press re-runs selection, which can pick another object or switch to
				// panning and null selObject, hence the null check that follows.
				if (Input.GetKeyDown(KeyCode.Mouse0))
				{
					processSelectAndMove(Input.mousePosition);
				}
				
				if (selObject != null)
				{
					// Releasing the button ends the drag; zoom is processed only on frames without
					// a release.
					if (Input.GetKeyUp(KeyCode.Mouse0))
					{
						objTouched = false;
					}
					else
					{
						processScale();
					}
					
					if (objTouched)
					{
						// Snapped objects pass the dragged position through ResConfig.locateCoord
						// on both axes; free objects follow the cursor exactly, so 30 pixels at
						// scale 1.5 moves them 20 units.
						if (selFixed)
						{
							selObject.getObject().setPosite(new Vector2(ResConfig.locateCoord((Input.mousePosition.x - mousePosite.x) / RenderMgr.getScale() + objectPosite.x), ResConfig.locateCoord((Input.mousePosition.y - mousePosite.y) / RenderMgr.getScale() + objectPosite.y)));
						}
						else
						{
							selObject.getObject().setPosite(new Vector2((Input.mousePosition.x - mousePosite.x) / RenderMgr.getScale() + objectPosite.x, (Input.mousePosition.y - mousePosite.y) / RenderMgr.getScale() + objectPosite.y));
						}					
					}
					else
					{
						// When not dragging, each arrow press nudges the object by one grid step
						// if it snaps, or by one unit otherwise.
						if (Input.GetKeyDown(KeyCode.UpArrow))
						{
							if (selFixed)
							{
								selObject.getObject().setPositeY(selObject.getObject().getPositeY() + ResConfig.getStepSize());
							}
							else
							{
								selObject.getObject().setPositeY(selObject.getObject().getPositeY() + 1);
							}
						}
						else if (Input.GetKeyDown(KeyCode.DownArrow))
						{
							if (selFixed)
							{
								selObject.getObject().setPositeY(selObject.getObject().getPositeY() - ResConfig.getStepSize());
							}
							else
							{
								selObject.getObject().setPositeY(selObject.getObject().getPositeY() - 1);
							}
						}
						
						if (Input.GetKeyDown(KeyCode.RightArrow))
						{
							if (selFixed)
							{
								selObject.getObject().setPositeX(selObject.getObject().getPositeX() + ResConfig.getStepSize());
							}
							else
							{
								selObject.getObject().setPositeX(selObject.getObject().getPositeX() + 1);
							}
						}
						else if (Input.GetKeyDown(KeyCode.LeftArrow))
						{
							if (selFixed)
							{
								selObject.getObject().setPositeX(selObject.getObject().getPositeX() - ResConfig.getStepSize());
							}
							else
							{
								selObject.getObject().setPositeX(selObject.getObject().getPositeX() - 1);
							}
						}
					}
					
					// Delete removes the selected object from the level and drops the selection.
					if (Input.GetKeyUp(KeyCode.Delete))
					{
						LevelMgr.removeObject(selObject);
						clearState();
					}
					if (Input.GetKeyDown(KeyCode.Mouse1))
					{
						processPropertiesAndNew(Input.mousePosition);
					}
				}
			}
		}
		else if (state == E_STATE.SAVE_SELECT_FILE)
		{
			// Polls the file dialog each frame; on success the chosen name becomes the current
			// file and is written at once.
			if (EditGuiSelectFile.isSuccess())
			{
				levelName = EditGuiSelectFile.getFileName();
				fastSave(EditGuiSelectFile.getFileName());
			}
			else if (EditGuiSelectFile.isCancel())
			{
				clearState();
			}
		}
		else if (state == E_STATE.LOAD_SELECT_FILE)
		{
			if (EditGuiSelectFile.isSuccess())
			{
				levelName = EditGuiSelectFile.getFileName();
				// Rebuilds the level from the chosen file with the editor theme; the background
				// stays hidden while editing.
				LevelMgr.beginConstructFromFile(EditGuiSelectFile.getFileName(), false, lvlSet);
				LevelMgr.getBackgr().showed = false;
				// Puts every loaded object into edit mode and snaps it; the message shown next
				// resets the selection this leaves behind.
				prepareAllObjects();
				showMessage("Загрузка завершена");
			}
			else if (EditGuiSelectFile.isCancel())
			{
				clearState();
			}
		}
		else if (state == E_STATE.SWITCHER_PROPERTIES)
		{
			// While the id list editor is running nothing is handled; once it finishes, an error
			// is shown as a message, success closes the window, and otherwise a click outside
			// closes it.
			if (selObject.getSwitcher() != null)
			{
				if (!EditGuiIntList.isProcess())
				{
					if (EditGuiIntList.isError())
					{
						showMessage(EditGuiIntList.getError());
						// Resetting after reading the result keeps the same outcome from being
						// handled again on the next frame.
						EditGuiIntList.resetState();
					}
					else if (EditGuiIntList.isSuccess())
					{
						clearState();
						EditGuiIntList.resetState();
					}
					else
					{
						processWindowExit(propSwitcherRect);
					}
				}
			}
		}
		else if (state == E_STATE.JOINT_PROPERTIES)
		{
			if (selObject.getJoint() != null)
			{
				processWindowExit(propJointRect);
			}
		}
		else if (state == E_STATE.OBJECT_PROPERTIES)
		{
			// Uses the same rectangle that OnGUI draws for this object type, so outside clicks are
			// tested against the window actually on screen.
			if (selObject.getType() == ObjectTypes.E_OBJECT_TYPE.WALL)
			{
				processWindowExit(propWallRect);
			}
			else if (selObject.getType() == ObjectTypes.E_OBJECT_TYPE.ROTATER)
			{
				processWindowExit(propRotaterRect);
			}
			else if (selObject.getType() == ObjectTypes.E_OBJECT_TYPE.HONEY)
			{
				processWindowExit(propHoneyRect);
			}
			else if (selObject.getType() == ObjectTypes.E_OBJECT_TYPE.RAT)
			{
				processWindowExit(propRatRect);
			}
			else if (selObject.getType() == ObjectTypes.E_OBJECT_TYPE.BRICK)
			{
				processWindowExit(propBrickRect);
			}
		}
		else if (state == E_STATE.MAKE_BORDERS)
		{
			// Dialog states close when the user presses a mouse button outside their window.
			processWindowExit(makeBordersRect);
		}
		else if (state == E_STATE.SELECT_NEW_OBJECT)
		{
			processWindowExit(newObjecrRect);
		}
		else if (state == E_STATE.OBJECT_MENU)
		{
			processWindowExit(menuObjectRect);
		}
		else if (state == E_STATE.MESSAGE)
		{
			processWindowExit(messageRect);
		}
		else if (state == E_STATE.SELECT_RESOURCES)
		{
			processWindowExit(resourcesRect);
		}
	}
	
	/// <summary>
	/// Quick-add shortcuts: a left click while holding 1 places a star, and while holding 2 places
	/// a jelly bonus, at the cursor in camera coordinates. Returns true only when it added an
	/// object, so the caller skips normal click handling.
	/// </summary>
	bool		processAddHotKeys()
	{
		if (Input.GetKeyDown(KeyCode.Mouse0))
		{
			if (Input.GetKey(KeyCode.Alpha1) || Input.GetKey(KeyCode.Keypad1))
			{
				addObject(LevelMgr.addStar(LevelMgr.genId(), TouchMgr.toCameraCoords(Input.mousePosition)));
				return true;
			}
			else if (Input.GetKey(KeyCode.Alpha2) || Input.GetKey(KeyCode.Keypad2))
			{
				addObject(LevelMgr.addBonus(LevelMgr.genId(), ObjectTypes.E_BONUS_TYPE.JELLY, TouchMgr.toCameraCoords(Input.mousePosition)));
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns to idle and drops the selection and drag flag; callers that want another state
	/// assign it after this call.
	/// </summary>
	void		clearState()
	{
		state = E_STATE.NONE;
		selObject = null;
		objTouched = false;
	}
	
	/// <summary>
	/// Asks for confirmation only when the level has objects; an empty level is replaced at once.
	/// </summary>
	void		clearLevel()
	{
		clearState();
		if (LevelMgr.getObjectsCount() > 0)
		{
			state = E_STATE.CONFIRM_NEW_LEVEL;
			centrateWindow(ref newLevelRect);
		}
		else
		{
			newLevel();
		}
	}
	
	/// <summary>
	/// Destroys the current level, starts an empty one with the editor theme and forgets the file
	/// name, so the next F2 opens the save dialog.
	/// </summary>
	void		newLevel()
	{
		LevelMgr.destroyLevel();
		LevelMgr.beginConstructLevel(lvlSet);
		LevelMgr.getBackgr().showed = false;
		levelName = string.Empty;
	}
	
	/// <summary>
	/// Drops any selection and shows msg in a centred window; its OK button or a click outside
	/// returns to idle.
	/// </summary>
	void		showMessage(string msg)
	{
		clearState();
		state = E_STATE.MESSAGE;
		message = msg;
		messageRect.x = (RenderMgr.getWidth() - messageRect.width) / 2;
		messageRect.y = (RenderMgr.getHeight() - messageRect.height) / 2;
	}
	
	/// <summary>
	/// Adds the scroll wheel delta to the zoom and clamps it to 0.1 through 2: at 1.95 a delta of
	/// 0.1 gives 2.05, stored as 2. A zero delta changes nothing, so the popup timer is not
	/// restarted.
	/// </summary>
	void		processScale()
	{
		float	delta;

		delta = Input.GetAxis("Mouse ScrollWheel");
		if (delta != 0)
		{
			sceneScale += delta;
			if (sceneScale < 0.1f)
			{
				sceneScale = 0.1f;
			}
			else if (sceneScale > 2)
			{
				sceneScale = 2;
			}
			changeScale(sceneScale);
		}
	}
	
	/// <summary>
	/// Returns the hit object with the lowest layer value among those whose touch area contains
	/// posite, or null when none does. Splinters are never returned, and on equal layers the one
	/// with the lower index wins, because only a strictly lower layer replaces the current pick.
	/// </summary>
	ILevelObject	selectObject(Vector2 posite)
	{
		int i;
		ILevelObject finded = null;
		ILevelObject obj;
		
		for (i = 0; i < LevelMgr.getObjectsCount(); ++i)
		{
			obj = LevelMgr.getObject(i);
			
			if (obj != null && obj.getTouch().isSelected(posite))
			{
				if (finded == null || obj.getLayer() < finded.getLayer())
				{
					if (obj.getType() != ObjectTypes.E_OBJECT_TYPE.SPLINTER)
						finded = obj;
				}
			}
		}
		
		return finded;
	}
	
	/// <summary>
	/// Enters OBJECT_SELECTED with dragging on when an object is hit, otherwise MOVE_CAMERA; either
	/// way it stores the press point and the start position that Update adds the mouse offset to.
	/// </summary>
	void		processSelectAndMove(Vector2 posite)
	{
		selObject = selectObject(TouchMgr.toCameraCoords(posite));
		if (selObject == null)
		{
			clearState();
			mousePosite = posite;
			objectPosite = Camera2D.getPosite();
			state = E_STATE.MOVE_CAMERA;
		}
		else
		{
			objTouched = true;
			selFixed = getSelFixed(selObject);
			mousePosite = posite;
			objectPosite = selObject.getObject().getPosite();
			state = E_STATE.OBJECT_SELECTED;
		}
	}
	
	/// <summary>
	/// Right-click handling: opens the creation menu centred when nothing is hit, otherwise the
	/// object menu at the cursor.
	/// </summary>
	void		processPropertiesAndNew(Vector2 posite)
	{
		selObject = selectObject(TouchMgr.toCameraCoords(posite));
		if (selObject == null)
		{
			clearState();
			state = E_STATE.SELECT_NEW_OBJECT;
			// Stored so the object created from the menu appears where the user right-clicked.
			mousePosite = Input.mousePosition;
			centrateWindow(ref newObjecrRect);
		}
		else
		{
			selFixed = getSelFixed(selObject);
			state = E_STATE.OBJECT_MENU;
			mousePosite = Input.mousePosition;
			// The menu opens at the cursor, moved by coordinateWindow to stay on screen.
			coordinateWindow(ref menuObjectRect, TouchMgr.toGUICoords(posite));
		}
	}
	
	/// <summary>
	/// Closes the current window when a mouse button is pressed outside winRect, comparing in GUI
	/// coordinates because window rectangles are GUI rectangles.
	/// </summary>
	void		processWindowExit(Rect winRect)
	{
		if (Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyDown(KeyCode.Mouse1))
		{
			if (!winRect.Contains(TouchMgr.toGUICoords(Input.mousePosition)))
			{
				clearState();
			}
		}
	}
	
	/// <summary>
	/// Centres win on the render area: a 150-wide window on a 1024-wide screen gets x = 437.
	/// </summary>
	void		centrateWindow(ref Rect win)
	{
		win.x = (RenderMgr.getWidth() - win.width) / 2;
		win.y = (RenderMgr.getHeight() - win.height) / 2;
	}
	
	/// <summary>
	/// Puts win's corner at posite, then clamps it inside the render area: width 150 at x 950 on a
	/// 1024-wide screen reaches 1100, so x becomes 874.
	/// </summary>
	void		coordinateWindow(ref Rect win, Vector2 posite)
	{
		win.x = posite.x;
		win.y = posite.y;
		
		if (win.x < 0)
		{
			win.x = 0;
		}
		else if (win.x + win.width >= RenderMgr.getWidth())
		{
			win.x = RenderMgr.getWidth() - win.width;
		}
		
		
		if (win.y < 0)
		{
			win.y = 0;
		}
		else if (win.y + win.height >= RenderMgr.getHeight())
		{
			win.y = RenderMgr.getHeight() - win.height;
		}
	}
	
	/// <summary>
	/// Applies the zoom to the renderer, re-centres the zoom popup and stamps the time so OnGUI
	/// shows it for SHOW_SCALE_TIME.
	/// </summary>
	void		changeScale(float newScale)
	{
		sceneScale = newScale;
		RenderMgr.setScale(sceneScale);
		centrateWindow(ref scaleRect);
		startScaleTime = Time.time;
	}
	
	/// <summary>
	/// Validates the border dialog text, then rings a w by h area with border wall pieces, cross
	/// joints between them and four corners; on failure it shows the first problem found.
	/// </summary>
	void		addBorders()
	{
		bool	success = false;
		string msg = "Неверно заданы границы";
		int w = 0;
		int h = 0;
		
		// msg is set before each parse so the catch reports which field failed; the range checks
		// run in order and report only the first one that fails.
		try 
		{
			msg = "Неверная ширина";
			w = int.Parse(bordersWidth);
			msg = "Неверная высота";
			h = int.Parse(bordersHeight);
			if (w < ResConfig.getMinLevelWidth())
			{
				msg = "Ширина меньше " + ResConfig.getMinLevelWidth().ToString();
			}
			else if (w > ResConfig.getMaxLevelWidth())
			{
				msg = "Ширина больше " + ResConfig.getMaxLevelWidth().ToString();
			}
			else if (h < ResConfig.getMinLevelHeight())
			{
				msg = "Высота меньше " + ResConfig.getMinLevelHeight().ToString();
			}
			else if (h > ResConfig.getMaxLevelHeight())
			{
				msg = "Высота больше " + ResConfig.getMaxLevelHeight().ToString();
			}
			else if (w % (int)ResConfig.getCellSize() != 0)
			{
				msg = "Ширина не кратна " + ResConfig.getCellSize().ToString() + ", округленное: " + ((int)(w / ResConfig.getCellSize()) * ResConfig.getCellSize()).ToString();
			}
			else if (h % (int)ResConfig.getCellSize() != 0)
			{
				msg = "Высота не кратна " + ResConfig.getCellSize().ToString() + ", округленное: " + ((int)(h / ResConfig.getCellSize()) * ResConfig.getCellSize()).ToString();
			}
			else
			{
				success = true;
			}
		} 
		catch 
		{
		}
		
		if (success)
		{
			CWall	wl;
			int		wallWidth;
			int		wallHeight;
			int		wWidth;
			int		wHeight;
			Vector2	wallSize;


			// Temporary walls are created only to measure the vertical and horizontal border
			// pieces and are released right away.
			wl = new CWall();

			wl.create(-1, ObjectTypes.E_WALL_TYPE.BORD_VERT_L, Vector2.zero);
			wHeight = (int)wl.getHeight();
			wWidth = (int)wl.getWidth();
			wl.release();
			wl = new CWall();
			wl.create(-1, ObjectTypes.E_WALL_TYPE.BORD_HORIZ, Vector2.zero);
			wallHeight = (int)wl.getHeight();
			wallWidth  = (int)wl.getWidth();
			wallSize = wl.getFrameCenter();
			wl.release();
			
			// Rounds up so the side walls cover the full height: h 500 with pieces 120 tall gives
			// 4 with a remainder of 20, so 5 pieces.
			int wallVertCount = h / wHeight;
			
			if (h % wHeight != 0)
			{
				wallVertCount++;
			}
			
			int i;
			int j;
			
			// Left pieces are placed at y = wHeight * (i + 1) and right pieces at y = wHeight * i,
			// so with 5 slots the left ones run from wHeight to 5 * wHeight and the right ones
			// from 0 to 4 * wHeight.
			for (i = 0; i < wallVertCount; i++)
			{
				LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.BORD_VERT_L, new Vector2(0, wHeight * (i + 1)) );
				LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.BORD_VERT_R, new Vector2(w, wHeight * (i)) );
			}
			
			// A cross goes on each joint between neighbouring side pieces, wallVertCount - 1 per
			// side, inset by half a piece width from each edge.
			for (j = 0; j < wallVertCount; j++)
			{
				if (wallVertCount > 1)
				{
					if (j != wallVertCount - 1)
					{
						LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.CROSS, new Vector2(0 + wWidth / 2, wHeight * (j + 1)));
						LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.CROSS, new Vector2(w - wWidth / 2, wHeight * (j + 1)));
					}
				}
			}
			
			
			// Horizontal pieces fill the width minus one cell at each end, rounded up: w 640, cell
			// 64 and pieces 128 wide give 512 / 128 = 4 with no remainder.
			int wallHorizCount = (int)(w - ResConfig.getCellSize()*2) / wallWidth;
			
			if ((int)(w - ResConfig.getCellSize()*2) % wallWidth != 0)
			{
				wallHorizCount++;
			}
			
			for (i = 0; i < wallHorizCount; i++)
			{
				// One row sits near the bottom, lifted by the piece height plus the frame centre
				// offset, and one at height h.
				LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.BORD_HORIZ, new Vector2(ResConfig.getCellSize() + wallWidth * i, wallHeight + wallSize.y) );
				LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.BORD_HORIZ, new Vector2(ResConfig.getCellSize() + wallWidth * i, h) );
			}
			
			for (j = 0; j < wallHorizCount; j++)
			{
				if (wallHorizCount > 1)
				{
					if (j != wallHorizCount - 1)
					{
						// Crosses between neighbouring horizontal pieces, centred vertically on
						// each row using the piece height and frame centre.
						LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.CROSS, new Vector2(ResConfig.getCellSize() + wallWidth * (j + 1), (wallHeight - wallSize.y)/2f + wallSize.y));
						LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.CROSS, new Vector2(ResConfig.getCellSize() + wallWidth * (j + 1), h - (wallHeight + wallSize.y) / 2f));
					}
				}
			}
			
			// Corner pieces at the four extremes of the w by h area.
			LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.ANGLE_UL, new Vector2(0 , h ) );
			LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.ANGLE_UR, new Vector2(w , h ) );
			LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.ANGLE_DL, new Vector2(0 , 0) );
			LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.ANGLE_DR, new Vector2(w , 0) );
			
			// clearState runs before prepareAllObjects, so the editor ends in OBJECT_SELECTED with
			// the last object in the list selected.
			clearState();
			prepareAllObjects();
			
		}
		else
		{
			showMessage(msg);
		}
	}
	
	/// <summary>
	/// Walls other than crosses, doors and bricks snap to the grid; every other type, crosses
	/// included, moves freely.
	/// </summary>
	bool		getSelFixed(ILevelObject sel)
	{
		if (sel.getType() == ObjectTypes.E_OBJECT_TYPE.WALL)
		{
			ObjectTypes.E_WALL_TYPE	wtp;
			wtp = ((CWall)sel).getWallType();
			if (wtp == ObjectTypes.E_WALL_TYPE.CROSS)
			{
				return false;
			}
			return true;
		}
		else if (sel.getType() == ObjectTypes.E_OBJECT_TYPE.DOOR)
		{
			return true;
		}
		else if (sel.getType() == ObjectTypes.E_OBJECT_TYPE.BRICK)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Makes lvlObj the selection, sets its touch area from its own rectangle at factor 1.0, snaps
	/// it when getSelFixed says so, puts it into edit mode and enters OBJECT_SELECTED. objTouched
	/// is not changed here.
	/// </summary>
	void		addObject(ILevelObject lvlObj)
	{
		selObject = lvlObj;
		selFixed = getSelFixed(selObject);
		
		
		if (selObject.getTouch() != null)
		{
			selObject.getTouch().setSelect(selObject.getTouch().getRectSelectData(1.0f));
		}
		if (selFixed)
		{
			selObject.getObject().setPositeX(ResConfig.locateCoord(selObject.getObject().getPositeX()));
			selObject.getObject().setPositeY(ResConfig.locateCoord(selObject.getObject().getPositeY()));
		}
		lvlObj.enableEdit();
		state = E_STATE.OBJECT_SELECTED;
	}
	
	/// <summary>
	/// Runs addObject on each object, so afterwards the last object is selected and the state is
	/// OBJECT_SELECTED; callers that do not want that reset the state next.
	/// </summary>
	void		prepareAllObjects()
	{
		int i;

		for (i = 0; i < LevelMgr.getObjectsCount(); i++)
		{
			addObject(LevelMgr.getObject(i));
		}

	}
	
	/// <summary>
	/// Calls enableEdit on each object; used right after a level is read back from the stream.
	/// </summary>
	void		freezeAllObjects()
	{
		int i;
		
		for (i = 0; i < LevelMgr.getObjectsCount(); i++)
		{
			LevelMgr.getObject(i).enableEdit();
		}
		
	}
	
	/// <summary>
	/// Calls disableEdit on each object; used before a test starts or restarts.
	/// </summary>
	void		unfreezeAllObjects()
	{
		int i;
		
		for (i = 0; i < LevelMgr.getObjectsCount(); i++)
		{
			LevelMgr.getObject(i).disableEdit();
		}
		
	}
	
	/// <summary>
	/// Leaves test mode by rebuilding the editable level from the copy startTest saved, then
	/// releasing that copy and restoring camera and zoom.
	/// </summary>
	void		endTest()
	{
		LevelMgr.destroyLevel();
		LevelMgr.beginConstructLevel(lvlSet);
		LevelMgr.getBackgr().showed = false;
		// Rewinds before reading; the zero-offset Seek from Current leaves the position at 0.
		tmpStream.Position = 0;
		tmpStream.Seek (0, System.IO.SeekOrigin.Current);
		
		System.IO.BinaryReader	br;
		br = new System.IO.BinaryReader(tmpStream);
		LevelMgr.loadFromReader(br);
		freezeAllObjects();
		prepareAllObjects();
		
		// The copy is released, so tmpStream is null until the next startTest or saveToTmp creates
		// another.
		tmpStream.Dispose();
		tmpStream.Close();
		
		tmpStream = null;
		
		clearState();
		Camera2D.setPosite(tmpCamPosite);
		
		// changeScale runs only for a zoom other than 1, since startTest left the renderer at 1.
		sceneScale = tmpSceneScale;
		if (sceneScale != 1)
		{
			changeScale(sceneScale);
		}
	}
	
	/// <summary>
	/// Restarts the running test from the same saved copy, keeping tmpStream open for later
	/// restarts; as in startTest the level is finished with endConstructLevel and shown with its
	/// background.
	/// </summary>
	void	refreshTest()
	{
		LevelMgr.destroyLevel();
		LevelMgr.beginConstructLevel(lvlSet);
		
		tmpStream.Position = 0;
		tmpStream.Seek (0, System.IO.SeekOrigin.Current);
		
		System.IO.BinaryReader	br;
		br = new System.IO.BinaryReader(tmpStream);
		LevelMgr.loadFromReader(br);
		LevelMgr.endConstructLevel();
		unfreezeAllObjects();
		LevelMgr.getBackgr().showed = true;
	}
	
	/// <summary>
	/// Needs a pig in the level; records camera and zoom, writes the level to a new memory stream,
	/// finishes it for play, shows the background, forces zoom 1 and enters TEST.
	/// </summary>
	void		startTest()
	{
		if (LevelMgr.pigIsExist())
		{
			tmpCamPosite = Camera2D.getPosite();
			
			tmpStream = new System.IO.MemoryStream();
			
			// Objects leave edit mode before the level is written and played.
			unfreezeAllObjects();
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter(tmpStream);
			LevelMgr.saveToWriter (bw, true);
			// The writer is not closed, so the stream stays open for endTest and refreshTest to
			// read.
			LevelMgr.endConstructLevel();
			tmpStream.Position = 0;
			tmpStream.Seek (0, System.IO.SeekOrigin.Current);
			LevelMgr.getBackgr().showed = true;
			
			tmpSceneScale = sceneScale;
			if (sceneScale != 1)
			{
				changeScale(1);
			}
			
			state = E_STATE.TEST;
		}
		else
		{
			showMessage("Нельзя начать проверку без свинки");
		}
	}
	
	/// <summary>
	/// Stashes the level in tmpStream and destroys it, but only when there are objects; otherwise
	/// tmpStream is left as it was.
	/// </summary>
	void		saveToTmp()
	{
		if (LevelMgr.getObjectsCount() > 0)
		{
			tmpStream = new System.IO.MemoryStream();
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter(tmpStream);
			LevelMgr.saveToWriter (bw, true);
			
			tmpStream.Position = 0;
			tmpStream.Seek (0, System.IO.SeekOrigin.Current);
			LevelMgr.destroyLevel();
		}
	}
	
	/// <summary>
	/// Rebuilds the editable level from tmpStream with the editor theme, hidden background and
	/// snapped objects, then releases the stream and sets it to null.
	/// </summary>
	void		loadFromTmp()
	{
		tmpStream.Position = 0;
		tmpStream.Seek (0, System.IO.SeekOrigin.Current);
		
		System.IO.BinaryReader	br;
		br = new System.IO.BinaryReader(tmpStream);
		
		LevelMgr.beginConstructLevel(lvlSet);
		LevelMgr.loadFromReader(br);
		LevelMgr.getBackgr().showed = false;
		freezeAllObjects();
		prepareAllObjects();

		tmpStream.Dispose();
		tmpStream.Close();
		
		tmpStream = null;
	}
	
	/// <summary>
	/// Switches the resource set to resWidth: stashes the level, sets the new width, reinitialises
	/// ResConfig, starts caching the listed assets and enters LOAD_RESOURCES, where Update restores
	/// the level once caching is done. Picking the current width again only shows a message unless
	/// firstChange is set.
	/// </summary>
	void		changeResolution(float resWidth, bool firstChange = false)
	{
		if (ResourcesMgr.getResoScreenWidth() == resWidth && !firstChange)
		{
			showMessage("Это разрешение установлено сейчас");
		}
		else
		{
			saveToTmp();
			ResourcesMgr.setScreenWidth(resWidth);
			ResConfig.reinit();
			// These are the assets ResourcesMgr caches for the new width, and Update waits on
			// isCacheDone for them before rebuilding the level.
			ResourcesMgr.cacheFiles
			(
				new string[]
				{
					ResConfig.PIG_SPRITE_FILENAME,
					ResConfig.PIG_IMAGE_FILENAME,
					ResConfig.WALL_MATERIAL_NAME,
					ResConfig.PIG_MATERIAL_NAME,
					ResConfig.BRICK_MATERIAL_NAME,
					
					ResConfig.OBJECTS_SPRITE_FILENAME,
					ResConfig.OBJECTS_IMAGE_FILENAME,
					
					ResConfig.ROT_OBJECTS_SPRITE_FILENAME,
					ResConfig.ROT_OBJECTS_IMAGE_FILENAME,
					
					lvlSet.wallsSpriteName,
					lvlSet.wallsTextureName,
					lvlSet.backgrTextureName,
					
					
					ResConfig.TOUCH_PIG_SPRITE_FILENAME,
					ResConfig.TOUCH_PIG_IMAGE_FILENAME,
					
					ResConfig.BUTTONS_LEVEL_SPRITE_FILENAME,
					ResConfig.BUTTONS_LEVEL_IMAGE_FILENAME,
					
					ResConfig.ICE_MATERIAL_NAME,
					
					ResConfig.SOUND_STONE_FALL,
					ResConfig.SOUND_STONE_BREAK,
					ResConfig.SOUND_STONE_CRACK,
					ResConfig.SOUND_FAN_ON,
					ResConfig.SOUND_FAN_OFF,
					ResConfig.SOUND_FAN_WORK,
					ResConfig.SOUND_DOOR_ON,
					ResConfig.SOUND_RAT_CATCH,
					ResConfig.SOUND_PIG_ELECTRO,
					ResConfig.SOUND_BEE_COLLIS,
					ResConfig.SOUND_STARS_CATCH,
					ResConfig.SOUND_SPRING,
					ResConfig.SOUND_BUBBLE_GUM,
					ResConfig.SOUND_PIG_COLLID,
					ResConfig.SOUND_PIG_COLLID2,
					ResConfig.SOUND_PIG_COLLID3,
					ResConfig.SOUND_CELL_FALL,
					ResConfig.SOUND_HONEY,
					ResConfig.SOUND_PIG_JUMP,
					ResConfig.SOUND_PIG_JUMP2,
					ResConfig.SOUND_LVL_WIN,
					ResConfig.SOUND_LVL_LOSE,
					ResConfig.SOUND_PIG_IDLE1,
					ResConfig.JUMPED_PIG_MATERIAL_NAME,
					ResConfig.PIG_SPRITE2_FILENAME,
					ResConfig.PIG_IMAGE2_FILENAME,
					ResConfig.SOUND_PIG_MAXY,
					ResConfig.SOUND_BONUS_TAKED,
					ResConfig.SOUND_PIG_MANYS,
					ResConfig.SOUND_PIG_ICE_ON,
					ResConfig.SOUND_PIG_ICE_OFF,
					ResConfig.SOUND_PIG_SNIF,
					ResConfig.SOUND_PIG_STRETCH,
					ResConfig.SOUND_BUTTON,
					ResConfig.SOUND_LEVER,
					ResConfig.SOUND_ELECTRO_OFF,
					ResConfig.SOUND_ELECTRO_ON,
					ResConfig.SOUND_COBWEB,
					ResConfig.SOUND_CLOCKS,
					
					lvlSet.frontDecorSpriteName,
					lvlSet.frontDecorImageName,
					ResConfig.FRONT_BRICKS_SPRITE_FILENAME,
					ResConfig.FRONT_BRICKS_IMAGE_FILENAME,
					
					ResConfig.GUI_LEVEL_IMAGE_FILENAME,
					ResConfig.GUI_LEVEL_SPRITE_FILENAME,
					
				}
			);
			
			// Entering this state also hides the main menu actions from the hotkeys until caching
			// finishes.
			state = E_STATE.LOAD_RESOURCES;
		}
	}
	
	/// <summary>
	/// Writes the level to fileName, then shows a message that returns the editor to idle.
	/// </summary>
	void		fastSave(string fileName)
	{
		LevelMgr.saveToFile(fileName, true); 
		showMessage("Сохранение завершено");
	}
	
	/// <summary>
	/// Opens the file dialog in save mode for .lvs files; Update polls it in SAVE_SELECT_FILE.
	/// </summary>
	void		saveLevel()
	{
		state = E_STATE.SAVE_SELECT_FILE;
		EditGuiSelectFile.selectFile(true, "*.lvs");
	}
	
	/// <summary>
	/// Draws the level after the camera renders, then a green outline of the selected object's
	/// touch area scaled by the object's scale and inset 2 pixels per side, and outside test mode
	/// red outlines of the maximum and minimum level sizes from the origin.
	/// </summary>
	void OnPostRender()
	{
		RenderMgr.beginRender();
		LevelMgr.draw();
		if (state == E_STATE.OBJECT_SELECTED || state == E_STATE.OBJECT_MENU)
		{
			if (selObject != null)
			{
				RenderMgr.drawRect(new Rect(selObject.getTouch().getMinX() * selObject.getObject().getScaleX() + selObject.getTouch().getPositeX() + 2, 
				                            selObject.getTouch().getMinY() * selObject.getObject().getScaleY() + selObject.getTouch().getPositeY() + 2, 
				                            selObject.getTouch().getWidth() * selObject.getObject().getScaleX() - 4, 
				                            selObject.getTouch().getHeight() * selObject.getObject().getScaleY() - 4), new Color(0f, 1f, 0f, 1.0f));
			}
		}
		if (state != E_STATE.TEST)
		{
			RenderMgr.drawRect(new Rect(0, 0, ResConfig.getMaxLevelWidth(), ResConfig.getMaxLevelHeight()), new Color(1f, 0f, 0f, 1.0f));
			RenderMgr.drawRect(new Rect(0, 0, ResConfig.getMinLevelWidth(), ResConfig.getMinLevelHeight()), new Color(1f, 0f, 0f, 1.0f));
		}
	}
	
	void OnGUI()
	{
		Utils.setDefaultGUI();
		
		// The zoom popup shows for SHOW_SCALE_TIME seconds after each change.
		if (Time.time - startScaleTime < SHOW_SCALE_TIME)
		{
			scaleRect = GUI.Window (0, scaleRect, windowScale, "Масштаб");
		}
		
		#region Menu
		if (state == E_STATE.TEST)
		{
			// sy also starts at B_START_X, so the first button sits 10 pixels from the top.
			float sx = B_START_X;
			float sy = B_START_X;
			Rect btnRect;
			
			btnRect = new Rect(sx, sy, B_WIDTH, B_HEIGHT);
			if (GUI.Button (btnRect, "Редактор"))
			{
				endTest();
			}
			// At supported widths the buttons stack 40 pixels apart downwards; otherwise they run
			// in a row 140 pixels apart.
			if (ResourcesMgr.isSupportedResWidth((int)RenderMgr.getWidth()))
			{
				btnRect.y += 40;
			}
			else
			{
				btnRect.x += 140;
			}

			if (GUI.Button (btnRect, "Рефреш"))
			{
				refreshTest();
			}
		}
		else
		{
			float sx = B_START_X;
			float sy = B_START_X;
			Rect btnRect;

			btnRect = new Rect(sx, sy, B_WIDTH, B_HEIGHT);
			if (GUI.Button (btnRect, "Новый"))
			{
				// clearState first, then clearLevel, which may switch to the confirmation window.
				clearState();
				clearLevel();
			}
			if (ResourcesMgr.isSupportedResWidth((int)RenderMgr.getWidth()))
			{
				btnRect.y += 40;
			}
			else
			{
				btnRect.x += 140;
			}
			
			if (GUI.Button (btnRect, "Ресурсы"))
			{
				state = E_STATE.SELECT_RESOURCES;
				centrateWindow(ref resourcesRect);
			}
			if (ResourcesMgr.isSupportedResWidth((int)RenderMgr.getWidth()))
			{
				btnRect.y += 40;
			}
			else
			{
				btnRect.x += 140;
			}
			if (GUI.Button (btnRect, "Сохранить"))
			{
				saveLevel();
			}
			if (ResourcesMgr.isSupportedResWidth((int)RenderMgr.getWidth()))
			{
				btnRect.y += 40;
			}
			else
			{
				btnRect.x += 140;
			}
			if (GUI.Button (btnRect, "Загрузить"))
			{
				state = E_STATE.LOAD_SELECT_FILE;
				EditGuiSelectFile.selectFile(false, "*.lvs");
			}
			if (ResourcesMgr.isSupportedResWidth((int)RenderMgr.getWidth()))
			{
				btnRect.y += 40;
			}
			else
			{
				btnRect.x += 140;
			}
			if (GUI.Button (btnRect, "Проверка"))
			{
				startTest();
			}
			
			btnRect.x = B_START_X;
			// The file name box sits 10 pixels above the bottom edge: y = height - 10 - 30.
			btnRect.y = RenderMgr.getHeight() - B_START_X - B_HEIGHT;
			if (levelName.Length > 0)
			{
				GUI.TextArea(btnRect, "Файл: " + Utils.getOnlyFileName(levelName));
			}
		}
		#endregion
		// Only one modal window is drawn per frame, chosen by state; the loading box is rebuilt at
		// a fixed centred 150 by 70 rectangle every frame.
		if (state == E_STATE.LOAD_RESOURCES)
		{
			GUI.Window( 0, new Rect(RenderMgr.getWidth() / 2 - 75, RenderMgr.getHeight() / 2 - 35, 150, 70), windowLoadResources, "Сообщение");
		}
		else if (state == E_STATE.CONFIRM_NEW_LEVEL)
		{
			newLevelRect = GUI.Window( 0, newLevelRect, windowNewLevel, "Внимание");
		}
		else if (state == E_STATE.JOINT_PROPERTIES)
		{
			if (selObject.getJoint() != null)
			{
				propJointRect = GUI.Window(0, propJointRect, windowJointProperties, "Свойства");
			}
		}
		else if (state == E_STATE.SWITCHER_PROPERTIES)
		{
			if (selObject.getSwitcher() != null)
			{
				// Not drawn while EditGuiIntList reports it is in progress.
				if (!EditGuiIntList.isProcess())
				{
					propSwitcherRect = GUI.Window(0, propSwitcherRect, windowSwitcherProperties, "Свойства");
				}
			}
		}
		else if (state == E_STATE.OBJECT_PROPERTIES)
		{
			if (selObject.getType() == ObjectTypes.E_OBJECT_TYPE.WALL)
			{
				propWallRect = GUI.Window(0, propWallRect, windowWallProperties, "Свойства");
			}
			else if (selObject.getType() == ObjectTypes.E_OBJECT_TYPE.ROTATER)
			{
				propRotaterRect = GUI.Window(0, propRotaterRect, windowRotaterProperties, "Свойства");
			}
			else if (selObject.getType() == ObjectTypes.E_OBJECT_TYPE.HONEY)
			{
				propHoneyRect = GUI.Window(0, propHoneyRect, windowHoneyProperties, "Свойства");
			}
			else if (selObject.getType() == ObjectTypes.E_OBJECT_TYPE.RAT)
			{
				propRatRect = GUI.Window(0, propRatRect, windowRatProperties, "Свойства");
			}
			else if (selObject.getType() == ObjectTypes.E_OBJECT_TYPE.BRICK)
			{
				propBrickRect = GUI.Window(0, propBrickRect, windowBrickProperties, "Свойства");
			}
		}
		else if (state == E_STATE.MAKE_BORDERS)
		{
			makeBordersRect = GUI.Window(0, makeBordersRect, windowMakeBorders, "Границы уровня");
		}
		else if (state == E_STATE.SELECT_NEW_OBJECT)
		{
			newObjecrRect = GUI.Window(0, newObjecrRect, windowNewObject, "Действие");
		}
		else if (state == E_STATE.OBJECT_MENU)
		{
			menuObjectRect = GUI.Window(0, menuObjectRect, windowMenuObject, "Id: " + selObject.getId().ToString());
		}
		else if (state == E_STATE.MESSAGE)
		{
			messageRect = GUI.Window(0, messageRect, windowMessage, "Сообщение");
		}
		else if (state == E_STATE.SELECT_RESOURCES)
		{
			resourcesRect = GUI.Window(0, resourcesRect, windowResources, "Выбирете ресурсы");
		}
	}
	
	/// <summary>
	/// One button per supported screen width, each calling changeResolution, plus a final cancel
	/// row at index Length.
	/// </summary>
	void		windowResources( int winId)
	{
		int y;
		Rect	rc;
		
		Utils.setDefaultGUI();
		y = B_START_Y;
		for (int i = 0; i < ResourcesMgr.RES_SCREEN_WIDTHS.Length + 1; i++)
		{
			if (i == ResourcesMgr.RES_SCREEN_WIDTHS.Length)
			{
				rc = new Rect(B_START_X, y, B_WIDTH, B_HEIGHT);
				if (GUI.Button (rc, "Отмена"))
				{
					clearState();
				}
			}
			else
			{
				rc = new Rect(B_START_X, y, B_WIDTH, B_HEIGHT);
				if (GUI.Button (rc, "x" + ResourcesMgr.RES_SCREEN_WIDTHS[i].ToString()))
				{
					changeResolution(ResourcesMgr.RES_SCREEN_WIDTHS[i]);
				}
			}
			y += 40;
		}
	}
	
	/// <summary>
	/// Yes replaces the level with an empty one; No returns to idle and keeps the objects.
	/// </summary>
	void		windowNewLevel( int winId)
	{
		Utils.setDefaultGUI();
		GUI.Label(new Rect(B_START_X, B_START_Y, B_WIDTH * 2 + B_DELTA, B_HEIGHT), "Удалить все объекты?");
		if (GUI.Button (new Rect(B_START_X, B_START_Y + 40, B_WIDTH, B_HEIGHT), "Да"))
		{
			clearState();
			newLevel();
		}
		if (GUI.Button (new Rect(B_START_X + 140, B_START_Y + 40, B_WIDTH, B_HEIGHT), "Нет"))
		{
			clearState();
		}
	}
	
	/// <summary>
	/// Shows the zoom truncated to one decimal: 1.37 becomes (int)13.7 = 13, shown as 1.3.
	/// </summary>
	void		windowScale(int winID)
	{
		Utils.setDefaultGUI();
		GUI.Label (new Rect(B_START_X, B_START_Y, 65, B_HEIGHT), " х " + ((int)(sceneScale * 10) / 10f).ToString());
	}
	
	void		windowMessage(int winID)
	{
		Utils.setDefaultGUI();
		int y;
		
		y = B_START_Y;
		GUI.Label (new Rect(B_START_X, y, B_WIDTH, B_HEIGHT * 2), message);
		y += B_HEIGHT + B_DELTA;
		if (GUI.Button (new Rect(B_START_X, y, B_WIDTH, B_HEIGHT), "OK"))
		{
			// showMessage already cleared the selection, so setting NONE is enough to close.
			state = E_STATE.NONE;
		}
		
	}
	
	void		windowLoadResources( int winID)
	{
		Utils.setDefaultGUI();
		int y;
		
		y = B_START_Y;
		GUI.Label (new Rect(B_START_X, y, B_WIDTH, B_HEIGHT), "Загрузка ресурсов");
	}
	
	/// <summary>
	/// Crack closes the window when crack returns true and shows a message when it returns false.
	/// </summary>
	void		windowBrickProperties(int winID)
	{
		if (selObject != null)
		{
			Utils.setDefaultGUI();
			
			int x;
			int y;
			
			x = B_START_X;
			y = B_START_Y;
			if (GUI.Button (new Rect(x, y, B_WIDTH, B_HEIGHT), "Сломать"))
			{
				if (((CBrick)selObject).crack())
				{
					clearState();
				}
				else
				{
					showMessage("Нельзя сломать");
				}
			}
			y += B_HEIGHT + B_DELTA;
			
			if (GUI.Button (new Rect(x, y, B_WIDTH, B_HEIGHT), "ОК"))
			{
				clearState();
			}
		}
	}
	
	/// <summary>
	/// Edits the two rat timers held in tmpString[0] and [1]; each value is stored as soon as it
	/// parses, so a bad maximum leaves a new minimum already applied.
	/// </summary>
	void		windowRatProperties(int winID)
	{
		if (selObject != null)
		{
			Utils.setDefaultGUI();
			int x;
			int y;
			
			x = B_START_X;
			y = B_START_Y;
			GUI.Label(new Rect(x, y, B_WIDTH, B_HEIGHT), "Минимальное время");
			x+= B_WIDTH + B_DELTA;
			GUI.Label(new Rect(x, y, B_WIDTH, B_HEIGHT), "Максимальное время");
			
			x = B_START_X;
			y += B_HEIGHT + B_DELTA;
			tmpString[0] = GUI.TextField(new Rect(x, y, B_WIDTH, B_HEIGHT), tmpString[0]);
			x+= B_WIDTH + B_DELTA;
			tmpString[1] = GUI.TextField(new Rect(x, y, B_WIDTH, B_HEIGHT), tmpString[1]);
			y += B_HEIGHT + B_DELTA;

			if (GUI.Button (new Rect(x, y, B_WIDTH, B_HEIGHT), "ОК"))
			{
				string	msg = "Неизвестная ошибка";
				try 
				{
					CRat	t;
					float	v;
					
					t = ((CRat)selObject);
					msg = "Неверно задано время";
					v = float.Parse(tmpString[0]);
					t.minTime = v;
					msg = "Неверно задано время";
					v = float.Parse(tmpString[1]);
					t.maxTime = v;

					clearState();
				} 
				catch 
				{
					showMessage(msg);
				}
			}
		}
	}
	
	/// <summary>
	/// Edits six bee settings held in tmpString[0] to [5], parsed and stored one by one on OK; the
	/// first parse failure stops there and shows its message.
	/// </summary>
	void		windowHoneyProperties(int winID)
	{
		if (selObject != null)
		{
			Utils.setDefaultGUI();
			int x;
			int y;
			
			x = B_START_X;
			y = B_START_Y;
			GUI.Label(new Rect(x, y, B_WIDTH, B_HEIGHT), "Число пчел");
			x+= B_WIDTH + B_DELTA;
			GUI.Label(new Rect(x, y, B_WIDTH, B_HEIGHT), "Ширина эллипса");
			
			x = B_START_X;
			y += B_HEIGHT + B_DELTA;
			tmpString[0] = GUI.TextField(new Rect(x, y, B_WIDTH, B_HEIGHT), tmpString[0]);
			x+= B_WIDTH + B_DELTA;
			tmpString[1] = GUI.TextField(new Rect(x, y, B_WIDTH, B_HEIGHT), tmpString[1]);
			y += B_HEIGHT + B_DELTA;
			
			x = B_START_X;
			GUI.Label(new Rect(x, y, B_WIDTH, B_HEIGHT), "Высота эллипса");
			x+= B_WIDTH + B_DELTA;
			GUI.Label(new Rect(x, y, B_WIDTH, B_HEIGHT), "Время оборота x");
			
			x = B_START_X;
			y += B_HEIGHT + B_DELTA;
			tmpString[2] = GUI.TextField(new Rect(x, y, B_WIDTH, B_HEIGHT), tmpString[2]);
			x+= B_WIDTH + B_DELTA;
			tmpString[3] = GUI.TextField(new Rect(x, y, B_WIDTH, B_HEIGHT), tmpString[3]);
			y += B_HEIGHT + B_DELTA;
			
			x = B_START_X;
			GUI.Label(new Rect(x, y, B_WIDTH, B_HEIGHT), "Время оборота y");
			x+= B_WIDTH + B_DELTA;
			GUI.Label(new Rect(x, y, B_WIDTH, B_HEIGHT), "Смещение угла");
			
			x = B_START_X;
			y += B_HEIGHT + B_DELTA;
			tmpString[4] = GUI.TextField(new Rect(x, y, B_WIDTH, B_HEIGHT), tmpString[4]);
			x+= B_WIDTH + B_DELTA;
			tmpString[5] = GUI.TextField(new Rect(x, y, B_WIDTH, B_HEIGHT), tmpString[5]);
			y += B_HEIGHT + B_DELTA;
			
			if (GUI.Button (new Rect(x, y, B_WIDTH, B_HEIGHT), "ОК"))
			{
				string	msg = "Неизвестная ошибка";
				try 
				{
					CHoney	t;
					int		c;
					float	v;
					
					t = ((CHoney)selObject);
					msg = "Неверно задано число пчел";
					c = int.Parse(tmpString[0]);
					t.beesCount = c;
					
					msg = "Неверно задана ширина";
					v = float.Parse(tmpString[1]);
					t.beesRadius.x = v;
					msg = "Неверно задана высота";
					v = float.Parse(tmpString[2]);
					t.beesRadius.y = v;
					
					msg = "Неверно задано время x";
					v = float.Parse(tmpString[3]);
					t.beesTime.x = v;
					msg = "Неверно задано время y";
					v = float.Parse(tmpString[4]);
					t.beesTime.y = v;
					
					msg = "Неверно задано смещение угла";
					v = float.Parse(tmpString[5]);
					// The angle is typed in degrees and stored in radians: 90 becomes about
					// 1.5708, and the object menu converts it back for display.
					t.beesDeltaAngle = Mathf.Deg2Rad * v;

					clearState();
				} 
				catch 
				{
					showMessage(msg);
				}
			}
		}
	}
	
	/// <summary>
	/// Edits turnover time and angle from tmpString[0] and [1]; the extra button switches to the
	/// joint window for the same object.
	/// </summary>
	void		windowRotaterProperties(int winID)
	{
		if (selObject != null)
		{
			Utils.setDefaultGUI();
			int x;
			int y;
			
			x = B_START_X;
			y = B_START_Y;
			GUI.Label(new Rect(x, y, B_WIDTH, B_HEIGHT), "Время оборота");
			y += B_HEIGHT + B_DELTA;
			tmpString[0] = GUI.TextField(new Rect(x, y, B_WIDTH, B_HEIGHT), tmpString[0]);
			
			y = B_START_Y;
			x += B_WIDTH + B_DELTA;
			GUI.Label(new Rect(x, y, B_WIDTH, B_HEIGHT), "Угол");
			y += B_HEIGHT + B_DELTA;
			tmpString[1] = GUI.TextField(new Rect(x, y, B_WIDTH, B_HEIGHT), tmpString[1]);
			
			y = B_START_Y;
			x += B_WIDTH + B_DELTA;
			if (GUI.Button (new Rect(x, y, B_WIDTH, B_HEIGHT), "Еще"))
			{
				coordinateWindow(ref propJointRect, TouchMgr.toGUICoords(mousePosite));
				state = E_STATE.JOINT_PROPERTIES;
				CJoint	cj = selObject.getJoint();
				
				// Overwrites the time buffer because the joint window reads its delay from
				// tmpString[0].
				tmpString[0] = cj.energyTime.ToString();
			}
			y += B_HEIGHT + B_DELTA;
			
			if (GUI.Button (new Rect(x, y, B_WIDTH, B_HEIGHT), "ОК"))
			{
				string	msg = "Неизвестная ошибка";
				try 
				{
					msg = "Время должно быть числом";
					// Turnover time is stored and updateRotate applied before the angle is parsed,
					// so a bad angle still keeps the new time.
					float	fv = float.Parse(tmpString[0]);
					((CRotater)selObject).turnoverTime = fv;
					((CRotater)selObject).updateRotate();
					
					msg = "Время должно быть числом";
					fv = float.Parse(tmpString[1]);
					((CRotater)selObject).getFix().setRotate(fv);
					
					clearState();
				} 
				catch 
				{
					showMessage(msg);
				}
			}
		}
	}
	/// <summary>
	/// Joint settings: the state button calls doAction, the type button cycles ONCE, SWITCH, ALL_ON
	/// and back to ONCE, and OK parses the delay from tmpString[0].
	/// </summary>
	void		windowJointProperties(int winID)
	{
		if (selObject != null)
		{
			Utils.setDefaultGUI();
			CJoint	cj;
			string	msg;
			int		x;
			int		y;
			
			cj = selObject.getJoint();
			x = B_START_X;
			y = B_START_Y;
			GUI.Label(new Rect(x, y, B_WIDTH, B_HEIGHT), "Состояние");
			y += B_HEIGHT + B_DELTA;
			
			if (cj.isActionDo())
			{
				msg = "Включено";
			}
			else 
			{
				msg = "Выключено";
			}
			if (GUI.Button(new Rect(x, y, B_WIDTH, B_HEIGHT), msg))
			{
				cj.doAction();
			}
			
			y = B_START_Y;
			x += B_WIDTH + B_DELTA;
			GUI.Label(new Rect(x, y, B_WIDTH, B_HEIGHT), "Тип");
			y += B_HEIGHT + B_DELTA;
			if (cj.switchType == ObjectTypes.E_SWITCH_TYPE.ONCE)
			{
				msg = "Единожды";
			}
			else if (cj.switchType == ObjectTypes.E_SWITCH_TYPE.SWITCH)
			{
				msg = "Переключаемый";
			}
			else if (cj.switchType == ObjectTypes.E_SWITCH_TYPE.ALL_ON)
			{
				msg = "Включаемый";
			}
			if (GUI.Button(new Rect(x, y, B_WIDTH, B_HEIGHT), msg))
			{
				if (cj.switchType == ObjectTypes.E_SWITCH_TYPE.ONCE)
				{
					cj.switchType = ObjectTypes.E_SWITCH_TYPE.SWITCH;
				}
				else if (cj.switchType == ObjectTypes.E_SWITCH_TYPE.SWITCH)
				{
					cj.switchType = ObjectTypes.E_SWITCH_TYPE.ALL_ON;
				}
				else if (cj.switchType == ObjectTypes.E_SWITCH_TYPE.ALL_ON)
				{
					cj.switchType = ObjectTypes.E_SWITCH_TYPE.ONCE;
				}
			}
			
			y = B_START_Y;
			x += B_WIDTH + B_DELTA;
			GUI.Label(new Rect(x, y, B_WIDTH, B_HEIGHT), "Задержка выкл.");
			y += B_HEIGHT + B_DELTA;
			tmpString[0] = GUI.TextField(new Rect(x, y, B_WIDTH, B_HEIGHT), tmpString[0]); 
			y += B_HEIGHT + B_DELTA;
			
			if (GUI.Button (new Rect(x, y, B_WIDTH, B_HEIGHT), "ОК"))
			{
				try 
				{
					float	fv = float.Parse(tmpString[0]);
					selObject.getJoint().energyTime = fv;
					
					clearState();
				} 
				catch 
				{
					showMessage("Время должно быть числом");
				}
			}
		}
	}
	/// <summary>
	/// Switcher settings: the links button hands jointIds to the id list editor, whose result
	/// Update handles; the second button flips unpushed.
	/// </summary>
	void		windowSwitcherProperties(int winID)
	{
		if (selObject != null)
		{
			Utils.setDefaultGUI();
			CSwitcher	sw;
			string		msg;
			int		x;
			
			sw = selObject.getSwitcher();
			x = B_START_X;
			if (GUI.Button (new Rect(x, B_START_Y, B_WIDTH, B_HEIGHT), "Связи"))
			{
				EditGuiIntList.editList(selObject.getSwitcher().jointIds, "Связать с объектами по id");
			}
			x += B_WIDTH + B_DELTA;
			
			if (sw.unpushed)
			{
				msg = "Многоразовая";
			}
			else 
			{
				msg = "Одноразовая";
			}
			if (GUI.Button(new Rect(x, B_START_Y, B_WIDTH, B_HEIGHT), msg))
			{
				sw.unpushed = !sw.unpushed;
			}
			x += B_WIDTH + B_DELTA;
			if (GUI.Button (new Rect(x, B_START_Y, B_WIDTH, B_HEIGHT), "ОК"))
			{
				clearState();
			}
		}
	}
	/// <summary>
	/// Plus calls pushDown and minus calls pushUp; the layer box only displays the value because
	/// its returned text is not kept. Exit goes back to OBJECT_SELECTED with the wall still
	/// selected.
	/// </summary>
	void		windowWallProperties(int winID)
	{
		if (selObject != null)
		{
			
			Utils.setDefaultGUI();
			int y;

			y = B_START_Y;
			GUI.Label (new Rect(B_START_X, y, 120, B_HEIGHT), "Z координата");
			y += B_HEIGHT;
			if (GUI.Button (new Rect(B_START_X, y, 30, B_HEIGHT), "+"))
			{
				((CWall)selObject).pushDown();
			}
			GUI.TextField (new Rect(B_START_X + 40, y, 30, B_HEIGHT), selObject.getLayer().ToString());
			if (GUI.Button (new Rect(B_START_X + 80, y, 30, B_HEIGHT), "-"))
			{
				((CWall)selObject).pushUp();
			}
			
			
			if (GUI.Button (new Rect(55, y + 50, 65, B_HEIGHT), "Выход"))
			{
				state = E_STATE.OBJECT_SELECTED;
			}
		}
	}
	
	/// <summary>
	/// Edits the border size text; Create runs addBorders, which validates it and builds the walls
	/// or shows an error.
	/// </summary>
	void		windowMakeBorders(int winID)
	{
		Utils.setDefaultGUI();
		
		int y;
		
		y = B_START_Y;
		GUI.Label (new Rect(B_START_X, y, B_WIDTH / 2, B_HEIGHT), "Ширина");
		
		bordersWidth = GUI.TextField (new Rect(B_START_X + B_WIDTH / 2 + B_DELTA, y, B_WIDTH / 2, B_HEIGHT), bordersWidth);
		y += B_HEIGHT + B_DELTA;
		GUI.Label (new Rect(B_START_X, y, B_WIDTH / 2, B_HEIGHT), "Высота");
		
		bordersHeight = GUI.TextField (new Rect(B_START_X + B_WIDTH / 2 + B_DELTA, y, B_WIDTH / 2, B_HEIGHT), bordersHeight);
		y += B_HEIGHT + B_DELTA * 2;

		if (GUI.Button (new Rect(B_START_X, y, B_WIDTH / 2, B_HEIGHT), "Отмена"))
		{
			clearState();
		}
	
		// The Create button is right-aligned inside the window using its own width.
		if (GUI.Button (new Rect(makeBordersRect.width - B_START_X - B_WIDTH / 2, y, B_WIDTH / 2, B_HEIGHT), "Создать"))
		{
			addBorders();
		}
	}
	
	/// <summary>
	/// Cancel keeps the object selected, Delete removes it, and Properties fills tmpString from the
	/// object and opens the window for its type. Type checks come before the switcher and joint
	/// checks, so walls, rotaters, honey, rats and bricks never reach those windows.
	/// </summary>
	void		windowMenuObject(int winID)
	{
		Utils.setDefaultGUI();
		int y;
		
		y = B_START_Y;
		for (int i = 0; i < menuObjectNames.Length; i++)
		{
			if (GUI.Button (new Rect(B_START_X, y, B_WIDTH, B_HEIGHT), menuObjectNames[i]))
			{
				if (i == 0)
				{
					state = E_STATE.OBJECT_SELECTED;
				}
				else if(i == 1)
				{
					LevelMgr.removeObject(selObject);
					clearState();
				}
				else if(i == 2)
				{
					if (selObject.getType() == ObjectTypes.E_OBJECT_TYPE.WALL)
					{
						state = E_STATE.OBJECT_PROPERTIES;
						coordinateWindow(ref propWallRect, TouchMgr.toGUICoords(mousePosite));
					}
					else if (selObject.getType() == ObjectTypes.E_OBJECT_TYPE.ROTATER)
					{
						coordinateWindow(ref propRotaterRect, TouchMgr.toGUICoords(mousePosite));
						tmpString[0] = ((CRotater)selObject).turnoverTime.ToString();
						tmpString[1] = ((CRotater)selObject).getFix().getRotate().ToString();
						state = E_STATE.OBJECT_PROPERTIES;
					}
					else if (selObject.getType() == ObjectTypes.E_OBJECT_TYPE.HONEY)
					{
						coordinateWindow(ref propHoneyRect, TouchMgr.toGUICoords(mousePosite));
						state = E_STATE.OBJECT_PROPERTIES;
						CHoney	sh = (CHoney)selObject;
						tmpString[0] = sh.beesCount.ToString();
						tmpString[1] = sh.beesRadius.x.ToString();
						tmpString[2] = sh.beesRadius.y.ToString();
						tmpString[3] = sh.beesTime.x.ToString();
						tmpString[4] = sh.beesTime.y.ToString();
						tmpString[5] = (Mathf.Rad2Deg * sh.beesDeltaAngle).ToString();
					}
					else if (selObject.getType() == ObjectTypes.E_OBJECT_TYPE.RAT)
					{
						coordinateWindow(ref propRatRect, TouchMgr.toGUICoords(mousePosite));
						state = E_STATE.OBJECT_PROPERTIES;
						CRat	ptr = (CRat)selObject;
						tmpString[0] = ptr.minTime.ToString();
						tmpString[1] = ptr.maxTime.ToString();
					}
					else if (selObject.getType() == ObjectTypes.E_OBJECT_TYPE.BRICK)
					{
						coordinateWindow(ref propBrickRect, TouchMgr.toGUICoords(mousePosite));
						state = E_STATE.OBJECT_PROPERTIES;
					}
					else if (selObject.getSwitcher() != null)
					{
						coordinateWindow(ref propSwitcherRect, TouchMgr.toGUICoords(mousePosite));
						state = E_STATE.SWITCHER_PROPERTIES;
					}
					else if (selObject.getJoint() != null)
					{
						coordinateWindow(ref propJointRect, TouchMgr.toGUICoords(mousePosite));
						state = E_STATE.JOINT_PROPERTIES;
						
						CJoint	cj = selObject.getJoint();
						tmpString[0] = cj.energyTime.ToString();
					}
					else
					{
						showMessage("Объект не имеет свойств");
					}
				}
			}
			y += B_HEIGHT + B_DELTA;
		}
	}
	
	/// <summary>
	/// Lays out the buttons column by column, 21 per column: index 25 lands at x = 10 + 1 * 140 =
	/// 150, y = 30 + 4 * 40 = 190. A click creates the chosen object with a fresh id at the
	/// right-click point in camera coordinates and selects it through addObject.
	/// </summary>
	void		windowNewObject(int winID)
	{
		Utils.setDefaultGUI();
		int y;
		int x;
		for (int i = 0; i < newObjectNames.Length; i++)
		{
			x = B_START_X + i / NEWOBJ_MENU_ROWS_COUNT * (B_WIDTH + B_DELTA);
			y = B_START_Y + i % NEWOBJ_MENU_ROWS_COUNT * (B_HEIGHT + B_DELTA);
			if (GUI.Button (new Rect(x, y, B_WIDTH, B_HEIGHT), newObjectNames[i]))
			{
				Vector2	tmp = TouchMgr.toCameraCoords(mousePosite);
				
				if (i == 0)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.HORIZ2, tmp));
				}
				else if(i == 1)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.HORIZ3, tmp));
				}
				else if(i == 2)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.HORIZ4, tmp));
				}
				else if(i == 3)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.HORIZ5, tmp));
				}
				else if(i == 4)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.HORIZ6, tmp));
				}
				else if(i == 5)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.HORIZ7, tmp));
				}
				else if(i == 6)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.HORIZ8, tmp));
				}
				else if(i == 7)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.HORIZ9, tmp));
				}
				else if(i == 8)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.HORIZ10, tmp));
				}
				else if(i == 9)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.HORIZ11, tmp));
				}
				else if(i == 10)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.HORIZ12, tmp));
				}
				else if(i == 11)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.HORIZ13, tmp));
				}
				else if(i == 12)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.HORIZ14, tmp));
				}
				else if(i == 13)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.VERT2, tmp));
				}
				else if(i == 14)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.VERT3, tmp));
				}
				else if(i == 15)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.VERT4, tmp));
				}
				else if(i == 16)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.VERT5, tmp));
				}
				else if(i == 17)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.VERT6, tmp));
				}
				else if(i == 18)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.VERT7, tmp));
				}
				else if(i == 19)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.VERT8, tmp));
				}
				else if(i == 20)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.VERT9, tmp));
				}
				else if(i == 21)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.VERT10, tmp));
				}
				else if(i == 22)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.VERT11, tmp));
				}
				else if(i == 23)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.VERT12, tmp));
				}
				else if(i == 24)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.VERT13, tmp));
				}
				else if(i == 25)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.VERT14, tmp));
				}
				else if(i == 26)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.ANGLE_UL, tmp));
				}
				else if(i == 27)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.ANGLE_UR, tmp));
				}
				else if(i == 28)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.ANGLE_DL, tmp));
				}
				else if(i == 29)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.ANGLE_DR, tmp));
				}
				else if(i == 30)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.CROSS, tmp));
				}
				else if(i == 31)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.BORD_HORIZ, tmp));
				}
				else if(i == 32)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.BORD_VERT_L, tmp));
				}
				else if(i == 33)
				{
					addObject(LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.BORD_VERT_R, tmp));
				}
				else if(i == 34)
				{
					// The border entry opens the size dialog centred instead of adding an object.
					clearState();
					makeBordersRect.x = (RenderMgr.getWidth() - makeBordersRect.width) / 2;
					makeBordersRect.y = (RenderMgr.getHeight() - makeBordersRect.height) / 2;
					state = E_STATE.MAKE_BORDERS;
				}
				else if(i == 35)
				{
					// Only one pig is allowed per level; startTest also refuses to run without
					// one.
					if (LevelMgr.pigIsExist())
					{
						showMessage("Свинья уже создана");
					}
					else
					{
						addObject(LevelMgr.addPig(LevelMgr.genId(), tmp));
					}
				}
				else if(i == 36)
				{
					addObject(LevelMgr.addSpring(LevelMgr.genId(), tmp));
				}
				else if(i == 37)
				{
					addObject(LevelMgr.addButton(LevelMgr.genId(), ObjectTypes.E_BUTTON_TYPE.RED, tmp));
				}
				else if(i == 38)
				{
					addObject(LevelMgr.addButton(LevelMgr.genId(), ObjectTypes.E_BUTTON_TYPE.BLUE, tmp));
				}
				else if(i == 39)
				{
					addObject(LevelMgr.addButton(LevelMgr.genId(), ObjectTypes.E_BUTTON_TYPE.GREEN_LEFT, tmp));
				}
				else if(i == 40)
				{
					addObject(LevelMgr.addButton(LevelMgr.genId(), ObjectTypes.E_BUTTON_TYPE.GREEN_RIGHT, tmp));
				}
				else if(i == 41)
				{
					addObject(LevelMgr.addButton(LevelMgr.genId(), ObjectTypes.E_BUTTON_TYPE.BLUE_LEFT, tmp));
				}
				else if(i == 42)
				{
					addObject(LevelMgr.addButton(LevelMgr.genId(), ObjectTypes.E_BUTTON_TYPE.BLUE_RIGHT, tmp));
				}
				else if(i == 43)
				{
					addObject(LevelMgr.addButton(LevelMgr.genId(), ObjectTypes.E_BUTTON_TYPE.GREEN_UP, tmp));
				}
				else if(i == 44)
				{
					addObject(LevelMgr.addButton(LevelMgr.genId(), ObjectTypes.E_BUTTON_TYPE.BLUE_UP, tmp));
				}
				else if(i == 45)
				{
					addObject(LevelMgr.addLighting(LevelMgr.genId(), ObjectTypes.E_LIGHTING_TYPE.HORIZONTAL, tmp));
				}
				else if(i == 46)
				{
					addObject(LevelMgr.addLighting(LevelMgr.genId(), ObjectTypes.E_LIGHTING_TYPE.VERTECAL, tmp));
				}
				else if(i == 47)
				{
					addObject(LevelMgr.addLever(LevelMgr.genId(), ObjectTypes.E_LEVER_TYPE.DOWN, tmp));
				}
				else if(i == 48)
				{
					addObject(LevelMgr.addLever(LevelMgr.genId(), ObjectTypes.E_LEVER_TYPE.LEFT, tmp));
				}
				else if(i == 49)
				{
					addObject(LevelMgr.addLever(LevelMgr.genId(), ObjectTypes.E_LEVER_TYPE.RIGHT, tmp));
				}
				else if(i == 50)
				{
					addObject(LevelMgr.addLever(LevelMgr.genId(), ObjectTypes.E_LEVER_TYPE.UP, tmp));
				}
				else if(i == 51)
				{
					addObject(LevelMgr.addDoor(LevelMgr.genId(), ObjectTypes.E_DOOR_TYPE.NORMAL, tmp));
				}
				else if(i == 52)
				{
					addObject(LevelMgr.addDoor(LevelMgr.genId(), ObjectTypes.E_DOOR_TYPE.MIRROR, tmp));
				}
				else if(i == 53)
				{
					addObject(LevelMgr.addDoor(LevelMgr.genId(), ObjectTypes.E_DOOR_TYPE.VERTECAL_1, tmp));
				}
				else if(i == 54)
				{
					addObject(LevelMgr.addDoor(LevelMgr.genId(), ObjectTypes.E_DOOR_TYPE.VERTECAL_2, tmp));
				}
				else if(i == 55)
				{
					addObject(LevelMgr.addRotater(LevelMgr.genId(), ObjectTypes.E_ROTATER_TYPE.HORIZONTAL, tmp));
				}
				else if(i == 56)
				{
					addObject(LevelMgr.addRotater(LevelMgr.genId(), ObjectTypes.E_ROTATER_TYPE.VERTECAL, tmp));
				}
				else if(i == 57)
				{
					addObject(LevelMgr.addVelcro(LevelMgr.genId(), ObjectTypes.E_VELCRO_TYPE.DOWN, tmp));
				}
				else if(i == 58)
				{
					addObject(LevelMgr.addVelcro(LevelMgr.genId(), ObjectTypes.E_VELCRO_TYPE.UP, tmp));
				}
				else if(i == 59)
				{
					addObject(LevelMgr.addVelcro(LevelMgr.genId(), ObjectTypes.E_VELCRO_TYPE.LEFT, tmp));
				}
				else if(i == 60)
				{
					addObject(LevelMgr.addVelcro(LevelMgr.genId(), ObjectTypes.E_VELCRO_TYPE.RIGHT, tmp));
				}
				else if(i == 61)
				{
					addObject(LevelMgr.addCobweb(LevelMgr.genId(), ObjectTypes.E_COBWEB_TYPE.UP_LEFT, tmp));
				}
				else if(i == 62)
				{
					addObject(LevelMgr.addCobweb(LevelMgr.genId(), ObjectTypes.E_COBWEB_TYPE.UP_RIGHT, tmp));
				}
				else if(i == 63)
				{
					addObject(LevelMgr.addCobweb(LevelMgr.genId(), ObjectTypes.E_COBWEB_TYPE.DOWN_LEFT, tmp));
				}
				else if(i == 64)
				{
					addObject(LevelMgr.addCobweb(LevelMgr.genId(), ObjectTypes.E_COBWEB_TYPE.DOWN_RIGHT, tmp));
				}
				else if(i == 65)
				{
					addObject(LevelMgr.addFan(LevelMgr.genId(), ObjectTypes.E_FAN_TYPE.RIGHT, tmp));
				}
				else if(i == 66)
				{
					addObject(LevelMgr.addFan(LevelMgr.genId(), ObjectTypes.E_FAN_TYPE.LEFT, tmp));
				}
				else if(i == 67)
				{
					addObject(LevelMgr.addBrick(LevelMgr.genId(), ObjectTypes.E_BRICK_TYPE.WHITE, tmp));
				}
				else if(i == 68)
				{
					addObject(LevelMgr.addBrick(LevelMgr.genId(), ObjectTypes.E_BRICK_TYPE.RED, tmp));
				}
				else if(i == 69)
				{
					addObject(LevelMgr.addBrick(LevelMgr.genId(), ObjectTypes.E_BRICK_TYPE.RED2, tmp));
				}
				else if(i == 70)
				{
					addObject(LevelMgr.addBrick(LevelMgr.genId(), ObjectTypes.E_BRICK_TYPE.VERT_WHITE, tmp));
				}
				else if(i == 71)
				{
					addObject(LevelMgr.addBrick(LevelMgr.genId(), ObjectTypes.E_BRICK_TYPE.VERT_RED, tmp));
				}
				else if(i == 72)
				{
					addObject(LevelMgr.addBrick(LevelMgr.genId(), ObjectTypes.E_BRICK_TYPE.VERT_RED2, tmp));
				}
				else if(i == 73)
				{
					addObject(LevelMgr.addHoney(LevelMgr.genId(), tmp));
				}
				else if(i == 74)
				{
					addObject(LevelMgr.addRat(LevelMgr.genId(), ObjectTypes.E_RAT_TYPE.LEFT, tmp));
				}
				else if(i == 75)
				{
					addObject(LevelMgr.addRat(LevelMgr.genId(), ObjectTypes.E_RAT_TYPE.RIGHT, tmp));
				}
				else if(i == 76)
				{
					addObject(LevelMgr.addTrap(LevelMgr.genId(), tmp));
				}
				else if(i == 77)
				{
					addObject(LevelMgr.addSunlight(LevelMgr.genId(), tmp));
				}
				else if(i == 78)
				{
					addObject(LevelMgr.addStar(LevelMgr.genId(), tmp));
				}
				else if(i == 79)
				{
					addObject(LevelMgr.addBonus(LevelMgr.genId(), ObjectTypes.E_BONUS_TYPE.ICE, tmp));
				}
				else if(i == 80)
				{
					addObject(LevelMgr.addBonus(LevelMgr.genId(), ObjectTypes.E_BONUS_TYPE.JELLY, tmp));
				}
				else if(i == 81)
				{
					addObject(LevelMgr.addBonus(LevelMgr.genId(), ObjectTypes.E_BONUS_TYPE.BOLETUS, tmp));
				}
				else if(i == 82)
				{
					addObject(LevelMgr.addBonus(LevelMgr.genId(), ObjectTypes.E_BONUS_TYPE.RESETOR, tmp));
				}
			}
		}
	}
}
