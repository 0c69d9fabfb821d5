/*
 * Runs one playable level as a scene: it builds the HUD panels and star sprites, loads the saved
 * or last level, and turns LevelMgr, Store and panel callbacks into changes of a single E_STATE.
 * Player and level events arrive through onAction and the receiver callbacks, and most of them
 * only set state, queue achievements or set loadState. process then acts on those flags each
 * frame, one step at a time. Reloads take two frames: WANT loads the level file and WAIT starts
 * the game. Wins, skips and the exit dialog update LevelsData before makeNext or a scene switch.
 */
using System.Collections;
using System;
using UnityEngine;

public class CSceneLevel : CObject, IScene, IActionReceiver, IStoreActionReceiver, ILevelReceiver
{
	/// <summary>
	/// Action codes that the panels pass back to onAction; code 1 is not defined, so it falls
	/// through to the unknown-action error.
	/// </summary>
	public const int ACTION_PAUSE = 0;

	public const int ACTION_REFRESH = 2;
	public const int ACTION_SKIP = 3;
	public const int ACTION_MENU = 4;
	public const int ACTION_NEXT = 5;
	public const int ACTION_SELECT = 6;
	public const int ACTION_REPLAY = 7;
	public const int ACTION_CONTINUE = 8;
	public const int ACTION_SIGHT = 9;

	public const int ACTION_LOAD_REFRESH = 10;

	public const int ACTION_LOSE = 11;
	public const int ACTION_LOAD_LOSE = 12;

	enum E_STATE
	{
		GAME,
		PAUSE,
		WIN,
		TUTORIAL,
		BUYING
	}
	/// <summary>
	/// Current scene mode; onAction uses it to decide which actions are honoured.
	/// </summary>
	E_STATE state;
	enum E_NEXT_TYPE
	{
		NORMAL,
		RELOAD_RES,
		FINAL
	}
	/// <summary>
	/// Chosen on win or skip; makeNext uses it to reload in place, go to zone selection, or end the
	/// game.
	/// </summary>
	E_NEXT_TYPE nextType;
	enum E_LOAD_STATE
	{
		NONE,
		WANT,
		WAIT
	}
	/// <summary>
	/// Reload handshake: WANT loads the level file on the next process call, WAIT starts the game
	/// one call later, and NONE is idle.
	/// </summary>
	E_LOAD_STATE loadState;
	CGuiPausePanel pausePanel;
	CGuiButtonsPanel buttonsPanel;
	CGuiWinPanel winPanel;
	CGuiTutorialPanel tutorial;
	CGuiAchievementPanel achievement;
	CGuiDialog exitDialog;
	CQuadSprite[] stars;
	CQuadSprite[] starsBacks;
	string levelFileName;
	bool notLoadLevel;

	/// <summary>
	/// Pending achievement popups as CAchiInfo; process shows the last entry, and ACTION_CONTINUE
	/// removes that same entry, so popups appear newest first.
	/// </summary>
	ArrayList achis;
	struct CAchiInfo
	{
		public string text;
		public int iconIndex;
		public CAchiInfo(string _text, int _iconIndex)
		{
			text = _text;
			iconIndex = _iconIndex;
		}
	}

	/// <summary>
	/// Set when a reload begins; the WAIT step measures the load time against it.
	/// </summary>
	DateTime startTime;
	/// <summary>
	/// Set on win when "last" was moved to the next level; replay then moves it back.
	/// </summary>
	bool nextLevelUnlock;

	/// <summary>
	/// Set by startGame so that process skips panel updates for exactly one frame after a level
	/// starts.
	/// </summary>
	bool waitPanel;

	/// <summary>
	/// Passing true makes create load the last level fresh even when a saved level exists.
	/// </summary>
	public CSceneLevel(bool _notLoadLevel = false)
	{
		notLoadLevel = _notLoadLevel;
	}

	public void create()
	{
		// The buttons panel must be built before the star backs, because their Y position is read
		// from its refresh button.
		buttonsPanel = new CGuiButtonsPanel();
		buttonsPanel.create(this);
		buttonsPanel.setPosite(RenderMgr.getWidth() * 0.5f, 0.0f);
		buttonsPanel.enableBlack = true;
		buttonsPanel.deactivate();

		pausePanel = new CGuiPausePanel();
		pausePanel.create(this);
		pausePanel.setPosite(RenderMgr.getWidth() * 0.5f, 0);
		pausePanel.deactivate();
		pausePanel.enableBlack = true;

		winPanel = new CGuiWinPanel();
		winPanel.create(this);
		winPanel.setPosite(RenderMgr.getWidth() * 0.5f, 0);
		winPanel.enableBlack = true;
		winPanel.deactivate();

		tutorial = new CGuiTutorialPanel();
		tutorial.create(this);
		tutorial.setPosite(RenderMgr.getWidth() * 0.5f, 0);
		tutorial.enableBlack = true;
		tutorial.deactivate();

		achievement = new CGuiAchievementPanel();
		achievement.create(this);
		achievement.setPosite(RenderMgr.getWidth() * 0.5f, 0);
		achievement.enableBlack = true;
		achievement.deactivate();

		starsBacks = new CQuadSprite[3];
		// Places the three star slots around the screen centre, 1.5 sprite widths apart: slot 1 is
		// centred, slot 0 is to its left and slot 2 to its right.
		for (int i = 0; i < starsBacks.Length; i++)
		{
			starsBacks[i] = new CQuadSprite();
			starsBacks[i].createFromFiles(ResConfig.GUI_LEVEL_SPRITE_FILENAME, ResConfig.GUI_LEVEL_IMAGE_FILENAME);
			starsBacks[i].setFrame(2);
			starsBacks[i].ignoreCamera = true;

			if (i == 1)
			{
				starsBacks[i].setPositeX(RenderMgr.getHalfWidth() + starsBacks[i].getCenterX());
			}
			else if (i == 0)
			{
				starsBacks[i].setPositeX(RenderMgr.getHalfWidth() + starsBacks[i].getCenterX() - starsBacks[i].getWidth() * 1.5f);
			}
			else if (i == 2)
			{
				starsBacks[i].setPositeX(RenderMgr.getHalfWidth() + starsBacks[i].getCenterX() + starsBacks[i].getWidth() * 1.5f);
			}
			starsBacks[i].setPositeY(buttonsPanel.getRefresh().getPositeY() + buttonsPanel.getRefresh().getCenterY());
		}

		stars = new CQuadSprite[3];
		for (int i = 0; i < stars.Length; i++)
		{
			stars[i] = new CQuadSprite();
			stars[i].createFromFiles(ResConfig.GUI_LEVEL_SPRITE_FILENAME, ResConfig.GUI_LEVEL_IMAGE_FILENAME);
			stars[i].setFrame(3);
			stars[i].ignoreCamera = true;
			// The filled stars sit exactly over their backs and are hidden or shown by
			// onStarTaked.
			stars[i].setPosite(starsBacks[i].getPosite());
		}

		// Receivers are registered before the level loads, so callbacks raised during loading and
		// play reach this scene.
		LevelMgr.receiver = this;
		Store.receiver = this;
		achis = new ArrayList();

		waitPanel = false;

		// A saved level in progress is resumed with newLev false (achievements continue);
		// otherwise the last level's file is loaded fresh.
		if (notLoadLevel == false && LevelsData.isSaveLevelExist())
		{
			LevelMgr.loadFromFile(LevelsData.getSaveLevelFileName(), false, LevelsData.getLastZoneData().theme);
			startGame(LevelsData.getLastLevelData().tutorial, LevelsData.getLastLevelData().tutorialDescr, false);
		}
		else
		{
			LevelsData.SLevelData lev = LevelsData.getLastLevelData();
			LevelMgr.loadFromFile(lev.fileName, true, LevelsData.getLastZoneData().theme);
			startGame(LevelsData.getLastLevelData().tutorial, LevelsData.getLastLevelData().tutorialDescr, true);
		}

		nextType = E_NEXT_TYPE.NORMAL;
	}

	/// <summary>
	/// Detaches the receivers, saves LevelsData and destroys the level before freeing the GUI
	/// objects. The star loop uses starsBacks.Length for both arrays, which are both size 3.
	/// </summary>
	public override void release()
	{
		Store.receiver = null;
		LevelsData.saveData();
		LevelMgr.receiver = null;
		LevelMgr.destroyLevel();
		buttonsPanel.release();
		pausePanel.release();
		winPanel.release();
		tutorial.release();
		achievement.release();
		if (exitDialog != null)
		{
			exitDialog.release();
		}

		for (int i = 0; i < starsBacks.Length; i++)
		{
			stars[i].release();
			starsBacks[i].release();
		}
		LevelsRate.reset();
		base.release();
	}

	/// <summary>
	/// Shows the first takedStarsCount stars and hides the rest. For example, 2 shows stars 0 and 1
	/// and hides 2; 5 shows all three; 0 hides all.
	/// </summary>
	public void onStarTaked(int takedStarsCount)
	{
		for (int i = 0; i < takedStarsCount; i++)
		{
			if (i < stars.Length)
			{
				stars[i].showed = true;
			}
		}
		for (int i = takedStarsCount; i < stars.Length; i++)
		{
			stars[i].showed = false;
		}
	}

	public void onLevelPreWin()
	{
		buttonsPanel.disableButtons();
	}

	/// <summary>
	/// Records the score before the "last" pointers move, so setLastLevelScore applies to the
	/// finished level; its return value drives the win panel's high score.
	/// </summary>
	public void onLevelWin(int score)
	{
		LevelMgr.pauseObjects();
		state = E_STATE.WIN;
		buttonsPanel.disableButtons();
		nextType = E_NEXT_TYPE.NORMAL;
		// Leaving the zone needs a resource reload; FINAL overrides this when the finished level
		// is the last level of the last zone.
		if (LevelsData.getNextZone() != LevelsData.getLastZone())
		{
			nextType = E_NEXT_TYPE.RELOAD_RES;
		}

		if (LevelsData.getLastZone() == LevelsData.getZonesCount() - 1 && LevelsData.getLastLevel() == LevelsData.getLevelsPerZone() - 1)
		{
			nextType = E_NEXT_TYPE.FINAL;
		}

		winPanel.hightScore = LevelsData.setLastLevelScore(score, LevelMgr.getLevelStarsCount(), LevelMgr.getLevelTime(), LevelMgr.getLevelsPigTouches());
		Analityc.finishLevel(Analityc.E_LEVEL_END.WIN);

		nextLevelUnlock = false;

		// The next level unlocks automatically within the same zone; crossing into a new zone
		// needs the total star count to reach that zone's unlockStarsCount.
		if (LevelsData.getLastZone() == LevelsData.getNextZone())
		{
			nextLevelUnlock = true;	// на одной карте
		}
		else
		{
			if (LevelsData.getSumStarsCount() >= LevelsData.getZoneData(LevelsData.getNextZone()).unlockStarsCount)
			{
				nextLevelUnlock = true;	// набрали нужное количество звезд
			}
		}

		if (nextLevelUnlock)
		{
			LevelsData.setLast(LevelsData.getNextZone(), LevelsData.getNextLevel());
			LevelsData.unlockLevel(LevelsData.getLastZone(), LevelsData.getLastLevel());
		}

		LevelsData.saveData();
		Achievements.winLevel();

		winPanel.starsCount = LevelMgr.getLevelStarsCount();
		winPanel.score = score;
		// If achievements are queued, the win panel waits until ACTION_CONTINUE drains the queue.
		// With level rating, a true result from rateLevel defers the panel until process sees
		// LevelsRate.isRated().
		if (achis.Count == 0)
		{
			if (PublicRelations.isLevelsRateSupport())
			{
				if (LevelsRate.rateLevel(LevelsData.getPrevZone(), LevelsData.getPrevLevel()) == false)
				{
					winPanel.show();
				}
			}
			else
			{
				winPanel.show();
			}
		}
	}

	public void onLevelLose()
	{
		buttonsPanel.onAction(ACTION_LOSE);
	}

	/// <summary>
	/// Queues an achievement popup. Objects are paused only during GAME, since a win has already
	/// paused them. process displays the popup when the achievement panel is hidden.
	/// </summary>
	public void onAchievement(string text, int iconIndex)
	{
		if (state == E_STATE.GAME)
		{
			LevelMgr.pauseObjects();
		}
		achis.Add(new CAchiInfo(text, iconIndex));
	}

	public void onStoreAction(Store.E_ACTION action)
	{
		if (action == Store.E_ACTION.SIGHT_CHANGE)
		{
			buttonsPanel.updateSight();
		}
	}

	/// <summary>
	/// Dispatches panel actions by code, and each branch returns. Most branches act only in
	/// specific states, so stray presses in other states are ignored.
	/// </summary>
	public void onAction(int action)
	{
		if (action == ACTION_CONTINUE)
		{
			buttonsPanel.enableButtons();
			if (state == E_STATE.TUTORIAL)
			{
				tutorial.hide();
				state = E_STATE.GAME;
				LevelMgr.resumeObjects();
				return;
			}

			if (state == E_STATE.PAUSE)
			{
				pausePanel.hide();
				state = E_STATE.GAME;
				LevelMgr.resumeObjects();
				return;
			}

			// Dismisses the shown achievement. When the queue empties, play resumes (GAME) or the
			// deferred win panel or rating appears (WIN). Otherwise the next popup is shown by
			// process.
			if (state == E_STATE.GAME || state == E_STATE.WIN)
			{
				if (achis.Count > 0)
				{
					achis.RemoveAt(achis.Count - 1);
					if (achis.Count == 0)
					{
						if (state == E_STATE.GAME)
						{
							LevelMgr.resumeObjects();
						}
						else if (state == E_STATE.WIN)
						{
							buttonsPanel.disableButtons();
							if (PublicRelations.isLevelsRateSupport())
							{
								if (LevelsRate.rateLevel(LevelsData.getPrevZone(), LevelsData.getPrevLevel()) == false)
								{
									winPanel.show();
								}
							}
							else
							{
								winPanel.show();
							}
						}
					}
					achievement.hide();
				}
			}
			return;
		}
		if (action == ACTION_PAUSE)
		{
			if (state == E_STATE.GAME)
			{
				state = E_STATE.PAUSE;
				buttonsPanel.disableButtons();
				pausePanel.show();
				LevelMgr.pauseObjects();
			}
			return;
		}

		// Only asks the buttons panel to show, flagging a loss. The reload itself happens on
		// ACTION_REFRESH or ACTION_LOSE.
		if (action == ACTION_LOAD_REFRESH || action == ACTION_LOAD_LOSE)
		{
			// During a pause, the pause panel must report isStabil before reload actions are
			// accepted.
			if (state == E_STATE.GAME || (state == E_STATE.PAUSE && pausePanel.isStabil()))
			{
				buttonsPanel.show(action == ACTION_LOAD_LOSE);
			}
			return;
		}

		if (action == ACTION_REFRESH || action == ACTION_LOSE)
		{
			if (state == E_STATE.GAME || (state == E_STATE.PAUSE && pausePanel.isStabil()))
			{
				if (action == ACTION_LOSE)
				{
					Analityc.finishLevel(Analityc.E_LEVEL_END.LOSE);
				}
				else
				{
					Analityc.finishLevel(Analityc.E_LEVEL_END.REFRESH);
				}

				buttonsPanel.deactivate();
				buttonsPanel.whiteFlash();
				pausePanel.deactivate();
				pausePanel.disableBack();
				winPanel.deactivate();
				winPanel.disableBack();
				// Hands the reload to process, which loads the last level on its next call.
				loadState = E_LOAD_STATE.WANT;
				LevelsRate.reset();
			}
			return;
		}
		if (action == ACTION_REPLAY)
		{
			if (state == E_STATE.WIN && winPanel.isStabil())
			{
				// When the win moved "last" forward, replay points it back at the finished
				// level.
				if (nextLevelUnlock)
				{
					LevelsData.setLast(LevelsData.getPrevZone(), LevelsData.getPrevLevel());
				}
				buttonsPanel.deactivate();
				buttonsPanel.whiteFlash();
				pausePanel.deactivate();
				pausePanel.disableBack();
				winPanel.deactivate();
				winPanel.disableBack();
				loadState = E_LOAD_STATE.WANT;
				LevelsRate.reset();
			}
			return;
		}
		if (action == ACTION_MENU)
		{
			ScenesMgr.switchScene(new CSceneMenu(CSceneMenu.E_MODE.NONE));
			return;
		}
		if (action == ACTION_SELECT)
		{
			ScenesMgr.switchScene(new CSceneMenu(CSceneMenu.E_MODE.SEL_LEVEL));
			return;
		}
		if (action == ACTION_NEXT)
		{
			// For this one finished zone/level pair, a true RateMe.make hides the win panel and
			// defers makeNext until process sees RateMe selected.
			if (LevelsData.getPrevZone() == 2 && LevelsData.getPrevLevel() == 0 && RateMe.make(true))
			{
				winPanel.deactivate();
				return;
			}
			makeNext();
			return;
		}
		// Skip repeats the win unlock rule but has no FINAL check, so nextType here is only NORMAL
		// or RELOAD_RES. When the level unlocks, the score is stored as a skip.
		if (action == ACTION_SKIP)
		{
			nextType = E_NEXT_TYPE.NORMAL;
			if (LevelsData.getNextZone() != LevelsData.getLastZone())
			{
				nextType = E_NEXT_TYPE.RELOAD_RES;
			}
			Analityc.finishLevel(Analityc.E_LEVEL_END.SKIP);
			LevelsRate.skipLevel(LevelsData.getLastZone(), LevelsData.getLastLevel());
			// This local flag keeps the skip result separate from the field that replay reads.
			bool nextLevelUnlock = false;

			if (LevelsData.getLastZone() == LevelsData.getNextZone())
			{
				nextLevelUnlock = true;	// на одной карте
			}
			else
			{
				if (LevelsData.getSumStarsCount() >= LevelsData.getZoneData(LevelsData.getNextZone()).unlockStarsCount)
				{
					nextLevelUnlock = true; // набрали нужное количество звезд
				}
			}
			if (nextLevelUnlock)
			{
				LevelsData.setLast(LevelsData.getNextZone(), LevelsData.getNextLevel());
				LevelsData.setLastScoreAsSkip();
			}
			LevelsData.saveData();

			if (LevelsData.getPrevZone() == 2 && LevelsData.getPrevLevel() == 0 && RateMe.make(true))
			{
				pausePanel.deactivate();
				return;
			}
			makeNext();
			return;
		}

		if (action == ACTION_SIGHT)
		{
			if (state == E_STATE.GAME)
			{
				Store.switchSight();
			}
			return;
		}
		// Reached by any code not handled above, including the undefined code 1.
		Debugger.addError("Unknown action index");
	}

	public void process()
	{
		// Skips the panels for the frame right after startGame, then clears the flag.
		if (waitPanel)
		{
			waitPanel = false;
		}
		else
		{
			pausePanel.process();
			winPanel.process();
			buttonsPanel.process();
			tutorial.process();
			achievement.process();
		}

		if (RateMe.isShowed())
		{
			RateMe.process();
			// Completes the next-level step that ACTION_NEXT or ACTION_SKIP deferred while RateMe
			// was shown.
			if (RateMe.isSelected())
			{
				RateMe.reset();
				makeNext();
			}
		}

		if (state == E_STATE.GAME || state == E_STATE.WIN)
		{
			// The level, the exit dialog and Achievements.process run only when no achievement
			// popup is pending.
			if (achis.Count == 0)
			{
				if (state == E_STATE.WIN && LevelsRate.isRating())
				{
					if (LevelsRate.isRated())
					{
						LevelsRate.reset();

						winPanel.show();
					}
					else
					{
						LevelsRate.process();
					}
				}


				if (state == E_STATE.GAME)
				{
					// The back button opens a yes/no exit dialog and pauses physics. Index 1
					// closes it and restores play; index 0 saves all data and exits.
					if (exitDialog == null)
					{
						LevelMgr.process();
						RateMe.process();
						if (Platform.pushBack())
						{
							string[] texts = { Localization.getLocText("exit"), Localization.getLocText("yes"), Localization.getLocText("no") };
							exitDialog = new CGuiDialog();
							exitDialog.create(CGuiDialog.E_TYPE.YES_NO, texts);
							buttonsPanel.disableButtons();
							exitDialog.show();
							Utils.pausePhysic();
							buttonsPanel.doBlack();
						}
					}
					else
					{
						exitDialog.process();
						if (exitDialog.getIndex() == 1)
						{
							exitDialog.release();
							exitDialog = null;
							buttonsPanel.enableButtons();
							Utils.resumePhysic();
							buttonsPanel.undoBlack();
						}
						else if (exitDialog.getIndex() == 0)
						{
							GameLoaderCom.saveAllData();
							Utils.exit();
						}
					}
				}

				Achievements.process();
			}
			else if (achievement.isHide())
			{
				achievement.text = ((CAchiInfo)achis[achis.Count - 1]).text;
				achievement.iconIndex = ((CAchiInfo)achis[achis.Count - 1]).iconIndex;
				achievement.show();
				buttonsPanel.disableButtons();
				LevelMgr.pauseObjects();
			}
		}

		// Load step 1: notes the time, loads the current "last" level and returns, so the game
		// starts on the next call.
		if (loadState == E_LOAD_STATE.WANT)
		{
			startTime = DateTime.Now;
			loadState = E_LOAD_STATE.WAIT;
			LevelsData.SLevelData lev = LevelsData.getLastLevelData();
			LevelMgr.loadFromFile(lev.fileName, true, LevelsData.getLastZoneData().theme);
			return;
		}

		if (loadState == E_LOAD_STATE.WAIT)
		{
			TimeSpan elapsed = DateTime.Now - startTime;
			// Marks the device fast when the reload plus one frame took under 1.5 s. For example,
			// 1 s and 200 ms gives 1.2, so the flag is true.
			Device.isFast = elapsed.Milliseconds / 1000.0f + (DateTime.Now - startTime).Seconds < 1.5f;
			buttonsPanel.enableButtons();
			// startGame sets loadState back to NONE, which ends the reload cycle.
			startGame(LevelsData.getLastLevelData().tutorial, LevelsData.getLastLevelData().tutorialDescr, true);
		}
	}

	/// <summary>
	/// Draws back to front: level, buttons, star backs under the filled stars, panels, exit dialog,
	/// level rating, then RateMe on top.
	/// </summary>
	public void draw()
	{
		LevelMgr.draw();
		buttonsPanel.draw();
		for (int i = 0; i < stars.Length; i++)
		{
			starsBacks[i].draw();
			stars[i].draw();
		}
		pausePanel.draw();
		winPanel.draw();
		tutorial.draw();
		achievement.draw();
		if (exitDialog != null)
		{
			exitDialog.draw();
		}
		if (state == E_STATE.WIN && LevelsRate.isRating())
		{
			LevelsRate.draw();
		}

		if (RateMe.isShowed())
		{
			RateMe.draw();
		}
	}

	/// <summary>
	/// Resources to cache for this scene; the theme entries follow the current last zone at the
	/// time of the call.
	/// </summary>
	public string[] getCacheList()
	{
		string[] a = new string[] 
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

			ResConfig.GUI_LEVEL_SPRITE_FILENAME,

			ResConfig.GUI_LEVEL_IMAGE_FILENAME,
			ResConfig.FRONT_BRICKS_IMAGE_FILENAME,

			LevelsData.getLastZoneData().theme.wallsTextureName,
			LevelsData.getLastZoneData().theme.wallsSpriteName,
			LevelsData.getLastZoneData().theme.backgrTextureName,

			ResConfig.TOUCH_PIG_SPRITE_FILENAME,
			ResConfig.TOUCH_PIG_IMAGE_FILENAME,

			ResConfig.BUTTONS_LEVEL_SPRITE_FILENAME,
			ResConfig.BUTTONS_LEVEL_IMAGE_FILENAME,

			ResConfig.ICE_MATERIAL_NAME,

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

			ResConfig.SOUND_STONE_FALL,
			ResConfig.SOUND_STONE_BREAK,
			ResConfig.SOUND_STONE_CRACK,
			ResConfig.SOUND_BUTTON_ACTIVATE,
			ResConfig.SOUND_PIG_IDLE1,

			ResConfig.JUMPED_PIG_MATERIAL_NAME,

			ResConfig.TUTORIAL_IMAGE_FILENAME, ResConfig.TUTORIAL_SPRITE_FILENAME,
			
			ResConfig.PIG_SPRITE2_FILENAME,
			ResConfig.PIG_IMAGE2_FILENAME,

			ResConfig.DIALOG_IMAGE_FILENAME, ResConfig.DIALOG_SPRITE_FILENAME,

			ResConfig.BUTTONS_IMAGE_FILENAME, ResConfig.BUTTONS_SPRITE_FILENAME,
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

			LevelsData.getLastZoneData().theme.frontDecorImageName,
			LevelsData.getLastZoneData().theme.frontDecorSpriteName,
			ResConfig.SOUND_SCORE_STAR,
			ResConfig.SOUND_SCORE_STAMP, ResConfig.FRONT_BRICKS_SPRITE_FILENAME,
		};

		return a;
	}

	void resetStars()
	{
		for (int i = 0; i < stars.Length; i++)
		{
			stars[i].showed = false;
		}
	}

	/// <summary>
	/// A non-negative tutIndex enters TUTORIAL with objects paused and buttons off until
	/// ACTION_CONTINUE. An empty description skips the localization lookup. newLev chooses between
	/// starting and continuing achievement tracking.
	/// </summary>
	void startGame(int tutIndex, string descrText, bool newLev)
	{
		waitPanel = true;
		if (tutIndex >= 0)
		{
			buttonsPanel.disableButtons();
			LevelMgr.pauseObjects();
			if (descrText.Length > 0)
			{
				tutorial.show(tutIndex, Localization.getLocText(descrText));
			}
			else
			{
				tutorial.show(tutIndex, string.Empty);
			}
			state = E_STATE.TUTORIAL;
		}
		else
		{
			state = E_STATE.GAME;
		}

		if (newLev)
		{
			Achievements.beginLevel();
			LevelMgr.scrollLevel();
		}
		else
		{
			Achievements.continueLevel();
		}
		if (PublicRelations.SHOW_LEVEL_INFO)
		{
			// Shows the level number counting from 1. For example, zone 0, level 4 shows "1-5".
			buttonsPanel.setLevelInfo((LevelsData.getLastZone() + 1).ToString() + "-" + (LevelsData.getLastLevel() + 1).ToString());
		}

		MusicMgr.loopMusic(LevelsData.getLastZoneData().theme.musicName);
		loadState = E_LOAD_STATE.NONE;
	}

	/// <summary>
	/// NORMAL reloads inside this scene through loadState; FINAL opens the ending scene; RELOAD_RES
	/// returns to the menu's zone selection.
	/// </summary>
	void makeNext()
	{
		if (nextType == E_NEXT_TYPE.NORMAL)
		{
			loadState = E_LOAD_STATE.WANT;
			winPanel.hide();
			pausePanel.hide();
			return;
		}
		if (nextType == E_NEXT_TYPE.FINAL)
		{
			ScenesMgr.switchScene(new CSceneEndComix());
			return;
		}
		if (nextType == E_NEXT_TYPE.RELOAD_RES)
		{
			ScenesMgr.switchScene(new CSceneMenu(CSceneMenu.E_MODE.SEL_ZONE));
			return;
		}
	}
}
