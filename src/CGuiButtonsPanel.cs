using UnityEngine;

/// <summary>
/// The level's own GUI: pause, refresh and sight buttons along the top of the screen, and a
/// "loading" plate. A restart goes through the plate: refresh (or a lost level) asks the scene,
/// the scene calls show, the plate is drawn, and two frames later the panel sends the scene the
/// action that reloads the level. The panel's black shade also lies behind the exit dialog.
/// </summary>
public class CGuiButtonsPanel : CGuiPanel, IActionReceiver
{
	// frames of gui common @/level_interface.bin and gui common @/level_buttons.bin
	private const int PLATE_FRAME = 4;
	private const int PAUSE_UP_FRAME = 0;
	private const int PAUSE_DOWN_FRAME = 1;
	private const int REFRESH_UP_FRAME = 4;
	private const int REFRESH_DOWN_FRAME = 5;
	private const int SIGHT_ON_UP_FRAME = 18;
	private const int SIGHT_ON_DOWN_FRAME = 19;
	private const int SIGHT_OFF_UP_FRAME = 20;
	private const int SIGHT_OFF_DOWN_FRAME = 21;

	/// <summary>
	/// Gap between the buttons and the screen edges, as a share of the screen width.
	/// </summary>
	private const float BORDER = 0.02f;
	/// <summary>
	/// The reload action is sent this many frames after show, so the plate is drawn first.
	/// </summary>
	private const int WAIT_FRAMES = 2;

	private int waitFrames;		// frames left until waitAction goes to the scene; 0: none waits
	private int waitAction;
	private IActionReceiver scene;
	private CGuiButton pause;
	private CGuiButton refresh;
	private CGuiButton sight;
	private CGuiLabel loadingText;
	private CGuiLabel levelInfo;

	public CGuiButtonsPanel()
	{
	}

	/// <summary>
	/// The buttons start shown and selectable; the plate starts hidden.
	/// </summary>
	public void create(IActionReceiver _scene)
	{
		scene = _scene;

		loadingText = new CGuiLabel();
		loadingText.create();
		levelInfo = new CGuiLabel();
		levelInfo.create();
		levelInfo.setAlign(CText.E_ALIGN.LEFT);

		pause = new CGuiButton();
		pause.create(scene, CSceneLevel.ACTION_PAUSE, ResConfig.BUTTONS_LEVEL_SPRITE_FILENAME,
			ResConfig.BUTTONS_LEVEL_IMAGE_FILENAME, PAUSE_UP_FRAME, PAUSE_DOWN_FRAME, true);
		refresh = new CGuiButton();
		refresh.create(scene, CSceneLevel.ACTION_LOAD_REFRESH, ResConfig.BUTTONS_LEVEL_SPRITE_FILENAME,
			ResConfig.BUTTONS_LEVEL_IMAGE_FILENAME, REFRESH_UP_FRAME, REFRESH_DOWN_FRAME, true);
		sight = new CGuiButton();
		sight.create(scene, CSceneLevel.ACTION_SIGHT, ResConfig.BUTTONS_LEVEL_SPRITE_FILENAME,
			ResConfig.BUTTONS_LEVEL_IMAGE_FILENAME, SIGHT_ON_UP_FRAME, SIGHT_ON_DOWN_FRAME, true);
		updateSight();

		// pause in the top left corner, refresh in the top right one, sight left of refresh
		float border = RenderMgr.getWidth() * BORDER;
		pause.setPosite(border - pause.getMinX(), RenderMgr.getHeight() - border - pause.getMaxY());
		refresh.setPosite(RenderMgr.getWidth() - border - refresh.getMaxX(), RenderMgr.getHeight() - border - refresh.getMaxY());
		sight.setPosite(refresh.getPositeX() + refresh.getMinX() - border - sight.getMaxX(), RenderMgr.getHeight() - border - sight.getMaxY());
		levelInfo.setPosite(border, pause.getPositeY() + pause.getMinY() - border);

		createFromFiles(ResConfig.GUI_LEVEL_SPRITE_FILENAME, ResConfig.GUI_LEVEL_IMAGE_FILENAME);
		setFrame(PLATE_FRAME);
		ignoreCamera = true;

		waitFrames = 0;
		deactivate();
	}

	public override void release()
	{
		pause.release();
		refresh.release();
		sight.release();
		loadingText.release();
		levelInfo.release();
		base.release();
	}

	public override void process()
	{
		base.process();
		pause.process();
		refresh.process();
		sight.process();
		if (waitFrames > 0)
		{
			waitFrames--;
			if (waitFrames == 0)
			{
				scene.onAction(waitAction);
			}
		}
	}

	/// <summary>
	/// The shade and the plate first, then the buttons and labels over them.
	/// </summary>
	public override void draw()
	{
		base.draw();
		pause.draw();
		refresh.draw();
		sight.draw();
		loadingText.draw();
		levelInfo.draw();
	}

	/// <summary>
	/// Shows the plate in the middle of the screen (the "loading" text only on a slow device) and
	/// starts the wait for the reload: after a lost level when lose is true, else after refresh.
	/// </summary>
	public void show(bool lose)
	{
		disableButtons();
		if (!Device.isFast)
		{
			setPosite(RenderMgr.getHalfWidth() - getCenterX(), RenderMgr.getHalfHeight() - getCenterY());
			loadingText.setText(Localization.getLocText("loading"));
			activate();
		}
		if (lose)
		{
			waitAction = CSceneLevel.ACTION_LOSE;
		}
		else
		{
			waitAction = CSceneLevel.ACTION_REFRESH;
		}
		waitFrames = WAIT_FRAMES;
	}

	public void enableButtons()
	{
		pause.selEnable = true;
		refresh.selEnable = true;
		sight.selEnable = true;
	}

	public void disableButtons()
	{
		pause.selEnable = false;
		refresh.selEnable = false;
		sight.selEnable = false;
	}

	public CGuiButton getRefresh()
	{
		return refresh;
	}

	public void setLevelInfo(string info)
	{
		levelInfo.setText(info);
		levelInfo.showText = true;
	}

	/// <summary>
	/// The sight button shows whether the sight is on.
	/// </summary>
	public void updateSight()
	{
		if (Store.isSightEnable())
		{
			sight.setPushFrames(SIGHT_ON_UP_FRAME, SIGHT_ON_DOWN_FRAME);
		}
		else
		{
			sight.setPushFrames(SIGHT_OFF_UP_FRAME, SIGHT_OFF_DOWN_FRAME);
		}
	}

	/// <summary>
	/// A lost level asks the scene for the reload plate; the scene answers with show(true).
	/// </summary>
	public void onAction(int action)
	{
		if (action == CSceneLevel.ACTION_LOSE)
		{
			scene.onAction(CSceneLevel.ACTION_LOAD_LOSE);
		}
	}

	public override void activate()
	{
		base.activate();
		loadingText.showText = true;
	}

	/// <summary>
	/// Hides only the plate; the buttons stay.
	/// </summary>
	public override void deactivate()
	{
		base.deactivate();
		loadingText.showText = false;
	}

	protected override void onChangePosite()
	{
		base.onChangePosite();
		loadingText.setPosite(getPositeX() + getCenterX(),
			getPositeY() + getCenterY() + loadingText.getFontHeight() / 2.0f);
	}
}
