using UnityEngine;

/// <summary>
/// Game host, the counterpart of LevelEditor in the game build: runs the start-up inits after
/// Framework, starts the first scene once its files are cached, drives ScenesMgr every frame, draws
/// in OnPostRender and saves every store of state when the application pauses or quits.
/// </summary>
public class GameLoaderCom : MonoBehaviour
{
	/// <summary>
	/// False until ScenesMgr.start has run; before that only the cache is waited for.
	/// </summary>
	private bool started;

	/// <summary>
	/// The order matters: the support flags are read by most of the inits below, Device sets the
	/// defaults that Settings then overrides, the texts and fonts must exist before any text is
	/// built, Analityc sizes its arrays from LevelsData, and ScenesMgr.init asks the first menu for
	/// its cache list, which reads the support flags.
	/// </summary>
	void Awake()
	{
		PublicRelations.init();
		// Screen-scaled values (panel speeds, gravity); ResourcesMgr has already picked the width.
		ResConfig.reinit();
		// One world unit is one screen pixel.
		RenderMgr.setScale(1.0f);
		LevelMgr.init();

		Device.init();
		Settings.init();
		// Settings loads the texts only when its file exists, so they are loaded here in any case.
		Localization.loadTexts();
		ResConfig.reloadFonts();

		Store.init();
		LevelsData.init();
		Achievements.init();
		LevelsRate.init();
		Analityc.init();
		Reklama.init();
		RateMe.init();

		ScenesMgr.init();
		started = false;
	}

	void Update()
	{
		if (started)
		{
			ScenesMgr.process();
		}
		else if (ScenesMgr.isReadyForStart())
		{
			// The first scene is created in this frame and processed from the next one.
			ScenesMgr.start();
			started = true;
		}

		Device.process();
		// Per-frame steps of the analytics sender and the ad banner; nothing else calls them.
		Analityc.process();
		Reklama.process();
		CDPBannerMgr.getBanner().process();
	}

	/// <summary>
	/// beginRender must come first in the frame: it builds the camera rectangles that every draw
	/// culls against. ScenesMgr draws nothing until the first scene has started.
	/// </summary>
	void OnPostRender()
	{
		RenderMgr.beginRender();
		ScenesMgr.draw();
	}

	void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			saveAllData();
		}
	}

	void OnApplicationQuit()
	{
		saveAllData();
	}

	/// <summary>
	/// Writes every save file. LevelsData also writes the level in progress when it can be resumed.
	/// </summary>
	public static void saveAllData()
	{
		Settings.saveData();
		Store.saveData();
		LevelsData.saveData();
		Achievements.saveData();
		LevelsRate.saveData();
		Analityc.saveData();
		RateMe.saveData();
		GameCenterSender.saveData();
	}
}
