using System.Collections;

/// <summary>
/// Menu scene: owns the main menu, options, zone and level screens and shows one of them at a time.
/// Only the active screen is processed and drawn, and the others stay deactivated so their buttons
/// take no touches.
/// </summary>
public class CSceneMenu : CObject, IScene
{
	/// <summary>
	/// Screen to open on create: NONE opens the main menu, SEL_ZONE and SEL_LEVEL open the zone or
	/// level list of the last played zone.
	/// </summary>
	public enum E_MODE
	{
		NONE,
		SEL_LEVEL,
		SEL_ZONE,
	}

	/// <summary>
	/// The active screen. GAMECENTER waits for the Game Center view with the main menu shown behind
	/// it, deactivated.
	/// </summary>
	private enum E_STATE
	{
		MAIN_MENU,
		OPTIONS,
		SEL_ZONE,
		SEL_LEVEL,
		GAMECENTER,
	}

	private E_MODE startMode;
	private E_STATE state;

	private CGuiMainMenu mainMenu;
	private CGuiOptions options;
	private CGuiSelectZone selectZone;
	private CGuiSelectLevel selectLevel;

	/// <summary>
	/// Which Game Center view was asked for, and whether authentication is still being waited for.
	/// </summary>
	private bool gamecenterAchis;
	private bool gamecenterAutent;

	/// <summary>
	/// Only stores the mode: ScenesMgr builds the first menu before anything is cached.
	/// </summary>
	public CSceneMenu(E_MODE _startMode)
	{
		startMode = _startMode;
	}

	/// <summary>
	/// Every file the four screens and their dialogs create, each once, with the same options that
	/// createFromFiles uses. The optional buttons follow the flags that decide whether they exist.
	/// </summary>
	public string[] getCacheList()
	{
		ArrayList list = new ArrayList();

		list.Add(ResConfig.GUI_BACKGR_IMAGE_FILENAME);
		list.Add(ResConfig.GUI_BACKGR_SPRITE_FILENAME);
		list.Add(ResConfig.SPLASH_IMAGE_FILENAME);
		list.Add(ResConfig.SPLASH_SPRITE_FILENAME);

		list.Add(ResConfig.BUTTONS_SPRITE_FILENAME);
		list.Add(ResConfig.BUTTONS_IMAGE_FILENAME);
		list.Add(ResConfig.GUI_SPRITE_FILENAME);
		list.Add(ResConfig.GUI_IMAGE_FILENAME);
		list.Add(ResConfig.GUI_ZONE_BACKGR_SPRITE_FILENAME);
		list.Add(ResConfig.GUI_ZONE_BACKGR_IMAGE_FILENAME);
		list.Add(ResConfig.DIALOG_SPRITE_FILENAME);
		list.Add(ResConfig.DIALOG_IMAGE_FILENAME);

		if (PublicRelations.isGiftSupport())
		{
			list.Add(ResConfig.GIFT_SPRITE_FILENAME);
			list.Add(ResConfig.GIFT_IMAGE_FILENAME);
		}
		if (Reklama.is_now && Reklama.ENABLED)
		{
			list.Add(ResConfig.GDICON_SPRITE_FILENAME);
			list.Add(ResConfig.GDICON_IMAGE_FILENAME);
			// The promotion picture is shown only once its data is there.
			if (Reklama.is_done)
			{
				list.Add(ResConfig.GD_SPRITE_FILENAME);
				list.Add(ResConfig.GD_IMAGE_FILENAME);
			}
		}
		if (Config.PARTNER == Config.E_PARTNER.KOREA)
		{
			list.Add(ResConfig.GUI_TABLE_KO_SPRITE_FILENAME);
			list.Add(ResConfig.GUI_TABLE_KO_IMAGE_FILENAME);
		}

		string[] files = new string[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			files[i] = (string)list[i];
		}
		return files;
	}

	/// <summary>
	/// Every screen registers its buttons with TouchMgr as it is built, so all four are deactivated
	/// before the start screen is opened.
	/// </summary>
	public void create()
	{
		mainMenu = new CGuiMainMenu();
		mainMenu.create(this);
		options = new CGuiOptions();
		options.create(this);
		selectZone = new CGuiSelectZone();
		selectZone.create(this);
		selectLevel = new CGuiSelectLevel();
		selectLevel.create(this);

		mainMenu.deactivate();
		options.deactivate();
		selectZone.deactivate();
		selectLevel.deactivate();

		// The same track CGuiOptions restarts when music is switched back on.
		MusicMgr.loopMusic(ResConfig.MUSIC_MENU);

		state = E_STATE.MAIN_MENU;
		if (startMode == E_MODE.SEL_ZONE)
		{
			modeSelectZone(LevelsData.getLastZone());
		}
		else if (startMode == E_MODE.SEL_LEVEL)
		{
			modeSelectLevel(LevelsData.getLastZone());
		}
		else
		{
			modeMainMenu();
		}
	}

	/// <summary>
	/// Called from inside a button callback when a screen starts a level, so the screens must stay
	/// safe to touch for the rest of the frame.
	/// </summary>
	public override void release()
	{
		mainMenu.release();
		options.release();
		selectZone.release();
		selectLevel.release();
		base.release();
	}

	/// <summary>
	/// The active screen is chosen once per call. A screen that switches the mode is not followed
	/// by the new one in the same frame, so one back key press leaves only one screen.
	/// </summary>
	public void process()
	{
		if (state == E_STATE.MAIN_MENU)
		{
			mainMenu.process();
		}
		else if (state == E_STATE.OPTIONS)
		{
			options.process();
		}
		else if (state == E_STATE.SEL_ZONE)
		{
			selectZone.process();
		}
		else if (state == E_STATE.SEL_LEVEL)
		{
			selectLevel.process();
		}
		else if (state == E_STATE.GAMECENTER)
		{
			// The view is done (or failed) once Game Center stops executing; after a successful
			// authentication the asked-for view is opened.
			if (!GameCenter.isExecuting())
			{
				GameCenter.resetState();
				if (gamecenterAutent && GameCenter.isAutented())
				{
					presentGamecenter();
				}
				else
				{
					modeMainMenu();
				}
			}
		}
	}

	public void draw()
	{
		if (state == E_STATE.MAIN_MENU || state == E_STATE.GAMECENTER)
		{
			mainMenu.draw();
		}
		else if (state == E_STATE.OPTIONS)
		{
			options.draw();
		}
		else if (state == E_STATE.SEL_ZONE)
		{
			selectZone.draw();
		}
		else if (state == E_STATE.SEL_LEVEL)
		{
			selectLevel.draw();
		}
	}

	/// <summary>
	/// The options screen changes settings without saving them, so they are saved when it is left.
	/// activate may open the rate-me prompt instead of enabling the buttons.
	/// </summary>
	public void modeMainMenu()
	{
		if (state == E_STATE.OPTIONS)
		{
			Settings.saveData();
		}
		deactivateMode();
		state = E_STATE.MAIN_MENU;
		mainMenu.activate();
	}

	public void modeOptions()
	{
		deactivateMode();
		state = E_STATE.OPTIONS;
		options.activate();
	}

	public void modeSelectZone(int zone)
	{
		deactivateMode();
		state = E_STATE.SEL_ZONE;
		selectZone.activate(zone);
	}

	public void modeSelectLevel(int zone)
	{
		deactivateMode();
		state = E_STATE.SEL_LEVEL;
		selectLevel.activate(zone);
	}

	/// <summary>
	/// Shows all achievements (true) or all leaderboards (false), authenticating first if needed;
	/// process returns to the main menu when Game Center is done.
	/// </summary>
	public void modeGamecenter(bool achis)
	{
		deactivateMode();
		state = E_STATE.GAMECENTER;
		gamecenterAchis = achis;
		if (GameCenter.isAutented())
		{
			presentGamecenter();
		}
		else
		{
			gamecenterAutent = true;
			GameCenter.startAutent();
		}
	}

	private void presentGamecenter()
	{
		gamecenterAutent = false;
		if (gamecenterAchis)
		{
			GameCenter.presentAllAchis();
		}
		else
		{
			GameCenter.presentAllBoards();
		}
	}

	private void deactivateMode()
	{
		if (state == E_STATE.MAIN_MENU)
		{
			mainMenu.deactivate();
		}
		else if (state == E_STATE.OPTIONS)
		{
			options.deactivate();
		}
		else if (state == E_STATE.SEL_ZONE)
		{
			selectZone.deactivate();
		}
		else if (state == E_STATE.SEL_LEVEL)
		{
			selectLevel.deactivate();
		}
	}
}
