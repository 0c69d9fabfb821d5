/*
 * Holds resource paths, sound and music paths, layer indices and tuning values, and derives the
 * screen-scaled numbers from ResourcesMgr.getResoScreenWidth. reinit must run before the scaled
 * fields, the level size limits or the grid sizes are read. It sets them all from the width, with
 * most speeds and distances a fixed figure times width/768, and it also sets Unity's gravity and
 * sleep thresholds. reloadFonts picks the font pair for the current language and loads it through
 * ResourcesMgr. locateCoord and the getters read back what reinit stored.
 */
using UnityEngine;

public class ResConfig
{
	/// <summary>
	/// Save file names; Settings and Store append theirs to Platform.getSavePath with a slash
	/// between.
	/// </summary>
	public const string SAVE_LEVELSDATA_FILENAME = "levels.dat";
	public const string SAVE_LEVEL_FILENAME = "last_level.dat";
	public const string SAVE_RATEME_FILENAME = "rateme.dat";
	public const string SAVE_STORE_FILENAME = "store.dat";
	public const string SAVE_SETTINGS_FILENAME = "settings.dat";
	public const string SAVE_LEVELSRATE_FILENAME = "levelsrate.dat";
	public const string SAVE_ACHIEVEMENTS_FILENAME = "achievements.dat";
	public const string SAVE_GAMECENTER_FILENAME = "gamecenter.dat";
	public const string SAVE_ANALITYC_FILENAME = "analitycs.dat";
	public const string WALL_MATERIAL_NAME = "wall_mat.material";
	public const string ICE_MATERIAL_NAME = "ice_mat.material";
	public const string PIG_MATERIAL_NAME = "pig_mat.material";
	public const string JUMPED_PIG_MATERIAL_NAME = "jumped_pig_mat.material";
	public const string BRICK_MATERIAL_NAME = "brick_mat.material";
	/// <summary>
	/// Sprites come as pairs of a .bin path and an image path. Some image strings carry a trailing
	/// " -bilinear" after the path, and it is part of the string handed to the loader, so keep it
	/// when editing a path.
	/// </summary>
	public const string PIG_SPRITE_FILENAME = "@x/hero.bin";
	public const string PIG_IMAGE_FILENAME = "@x/hero.png -bilinear";
	public const string PIG_SPRITE2_FILENAME = "@x/hero_2.bin";
	public const string PIG_IMAGE2_FILENAME = "@x/hero_2.png -bilinear";
	public const string TOUCH_PIG_SPRITE_FILENAME = "@x/touch_hero.bin";
	public const string TOUCH_PIG_IMAGE_FILENAME = "@x/touch_hero.png -bilinear";
	public const string OBJECTS_SPRITE_FILENAME = "@x/objects.bin";
	public const string OBJECTS_IMAGE_FILENAME = "@x/objects.png";
	public const string ROT_OBJECTS_SPRITE_FILENAME = "@x/filter_objects.bin";
	public const string ROT_OBJECTS_IMAGE_FILENAME = "@x/filter_objects.png -bilinear";
	public const string GUI_BACKGR_IMAGE_FILENAME = "gui @x@/back.png";
	public const string GUI_BACKGR_SPRITE_FILENAME = "gui @x@/back.bin";
	public const string LOGO_FILENAME = "gui @x@/logo.jpg";
	public const string SPLASH_IMAGE_FILENAME = "gui @x@/splash.png";
	public const string SPLASH_SPRITE_FILENAME = "gui @x@/splash.bin";
	public const string GD_IMAGE_FILENAME = "gui common @/rekl_gd.png";
	public const string GD_SPRITE_FILENAME = "gui common @/rekl_gd.bin";
	public const string GDICON_IMAGE_FILENAME = "gui common @/gd_icon.png";
	public const string GDICON_SPRITE_FILENAME = "gui common @/gd_icon.bin";
	public const string GUI_LOAD_IMAGE_FILENAME = "gui common @/progress.png -bilinear";
	public const string GUI_LOAD_SPRITE_FILENAME = "gui common @/progress.bin";
	public const string GUI_BALL_IMAGE_FILENAME = "gui common @/ball.png -bilinear";
	public const string GUI_BALL_SPRITE_FILENAME = "gui common @/ball.bin";
	public const string GUI_IMAGE_FILENAME = "gui common @/interface.png";
	public const string GUI_SPRITE_FILENAME = "gui common @/interface.bin";
	public const string GUI_LEVEL_IMAGE_FILENAME = "gui common @/level_interface.png";
	public const string GUI_LEVEL_SPRITE_FILENAME = "gui common @/level_interface.bin";
	public const string BUTTONS_IMAGE_FILENAME = "gui common @/buttons.png -bilinear";
	public const string BUTTONS_SPRITE_FILENAME = "gui common @/buttons.bin";
	public const string BUTTONS_LEVEL_IMAGE_FILENAME = "gui common @/level_buttons.png -bilinear";
	public const string BUTTONS_LEVEL_SPRITE_FILENAME = "gui common @/level_buttons.bin";
	public const string TUTORIAL_IMAGE_FILENAME = "gui common @/tutorial.png";
	public const string TUTORIAL_SPRITE_FILENAME = "gui common @/tutorial.bin";
	public const string DIALOG_IMAGE_FILENAME = "gui common @/dialog_back.png";
	public const string DIALOG_SPRITE_FILENAME = "gui common @/dialog_back.bin";
	public const string FULL_VERSION_IMAGE_FILENAME = "gui common @/full_version.png";
	public const string FULL_VERSION_SPRITE_FILENAME = "gui common @/full_version.bin";
	public const string GUI_ZONE_BACKGR_SPRITE_FILENAME = "gui common @/view_back.bin";
	public const string GUI_ZONE_BACKGR_IMAGE_FILENAME = "gui common @/view_back.jpg -bilinear";
	public const string FRONT_BRICKS_SPRITE_FILENAME = "gui common @/front_decor/bricks.bin";
	public const string FRONT_BRICKS_IMAGE_FILENAME = "gui common @/front_decor/bricks.jpg";
	public const string GIFT_SPRITE_FILENAME = "gui common @/gift.bin";
	public const string GIFT_IMAGE_FILENAME = "gui common @/gift.png -bilinear";
	public const string COMIX_BACK_SPRITE_FILENAME = "gui common @/comics/comics_back.bin";
	public const string COMIX_BACK_IMAGE_FILENAME = "gui common @/comics/comics_back.jpg -bilinear";
	public const string COMIX_OBJECTS_SPRITE_FILENAME = "gui common @/comics/comics_objects.bin";
	public const string COMIX_OBJECTS_IMAGE_FILENAME = "gui common @/comics/comics_objects.png -bilinear";
	public const string COMIX_SUN_SPRITE_FILENAME = "gui common @/comics/comics_sun.bin";
	public const string COMIX_SUN_IMAGE_FILENAME = "gui common @/comics/comics_sun.png -bilinear";
	public const string FINAL_COMIX_BACK_SPRITE_FILENAME = "gui common @/comics/final_comics_back.bin";
	public const string FINAL_COMIX_BACK_IMAGE_FILENAME = "gui common @/comics/final_comics_back.jpg -bilinear";
	public const string FINAL_COMIX_BACK2_SPRITE_FILENAME = "gui common @/comics/final_comics_back_2.bin";
	public const string FINAL_COMIX_BACK2_IMAGE_FILENAME = "gui common @/comics/final_comics_back_2.png -bilinear";
	public const string FINAL_COMIX_OBJECTS_SPRITE_FILENAME = "gui common @/comics/final_comics_objects.bin";
	public const string FINAL_COMIX_OBJECTS_IMAGE_FILENAME = "gui common @/comics/final_comics_objects.png -bilinear";
	/// <summary>
	/// Normal-size font files per language; reloadFonts chooses among these.
	/// </summary>
	public const string NORMAL_FONT_EN = "gui common @/fonts/en.fnt";
	public const string NORMAL_FONT_RU = "gui common @/fonts/ru.fnt";
	public const string NORMAL_FONT_CH = "gui common @/fonts/ch.fnt";
	public const string NORMAL_FONT_KO = "gui common @/fonts/ko.fnt";
	public const string NORMAL_FONT_KO_EN = "gui common @/fonts/ko en.fnt";
	public const string NORMAL_FONT_HE = "gui common @/fonts/he.fnt";
	public const string NORMAL_FONT_DE = "gui common @/fonts/de.fnt";
	public const string NORMAL_FONT_FR = "gui common @/fonts/fr.fnt";
	public const string SMALL_FONT_EN = "gui common @/fonts/en small.fnt";
	public const string SMALL_FONT_RU = "gui common @/fonts/ru small.fnt";
	public const string SMALL_FONT_CH = "gui common @/fonts/ch small.fnt";
	public const string SMALL_FONT_KO = "gui common @/fonts/ko small.fnt";
	public const string SMALL_FONT_KO_EN = "gui common @/fonts/ko en small.fnt";
	public const string SMALL_FONT_HE = "gui common @/fonts/he small.fnt";
	public const string SMALL_FONT_DE = "gui common @/fonts/de small.fnt";
	public const string SMALL_FONT_FR = "gui common @/fonts/fr small.fnt";
	public const string GUI_TABLE_KO_IMAGE_FILENAME = "gui common @/table_ko.png";
	public const string GUI_TABLE_KO_SPRITE_FILENAME = "gui common @/table_ko.bin";
    public const float DEFAULT_BACKGR_SCALE = 1.2f;
    public const float DEFAULT_LEVEL_SCALE = 3.0f;
    /// <summary>
    /// Layer indices; each of them, from 2 to 25, lies below LAYERS_COUNT.
    /// </summary>
    public const int LAYERS_COUNT = 30;
    public const int LAYER_OBJECTS = 10;
    public const int LAYER_PIG = 5;
    public const int LAYER_WALLS = 20;
    public const int LAYER_SPLINTERS = 2;
	public const int LAYER_EFFECTS = 25;
	public const int LAYER_COBWEB = 6;
	public const float SOUNDS_DELAY = 0.1f;
	/// <summary>
	/// Sound and music paths are relative and lack the "gui" folder prefix that the image paths
	/// use.
	/// </summary>
	public const string SOUND_STONE_FALL = "sounds/stone_fall.wav";
	public const string SOUND_STONE_BREAK = "sounds/stone_break.wav";
	public const string SOUND_STONE_CRACK = "sounds/stone_crack.wav";
	public const string SOUND_FAN_ON = "sounds/fan_on.wav";
	public const string SOUND_FAN_OFF = "sounds/fan_off.wav";
	public const string SOUND_FAN_WORK = "sounds/fan_work.wav";
	public const string SOUND_DOOR_ON = "sounds/door_on.wav";
	public const string SOUND_RAT_CATCH = "sounds/rat_catch.wav";
	public const string SOUND_PIG_ELECTRO = "sounds/pig_electro.wav";
	public const string SOUND_HONEY = "sounds/honey.wav";
	public const string SOUND_BEE_COLLIS = "sounds/bee_collis.wav";
	public const string SOUND_CELL_FALL = "sounds/cell_fall.wav";
	public const string SOUND_STARS_CATCH = "sounds/stars_catch.wav";
	public const string SOUND_SPRING = "sounds/spring.wav";
	public const string SOUND_BUBBLE_GUM = "sounds/bubble-gum.wav";
	public const string SOUND_PIG_COLLID = "sounds/pig_collid.wav";
	public const string SOUND_PIG_COLLID2 = "sounds/pig_collid2.wav";
	public const string SOUND_PIG_COLLID3 = "sounds/pig_collid3.wav";
	public const string SOUND_PIG_JUMP = "sounds/pig_jump.wav";
	public const string SOUND_PIG_JUMP2 = "sounds/pig_jump2.wav";
	public const string SOUND_LVL_WIN = "sounds/lvl_exit.wav";
	public const string SOUND_LVL_LOSE = "sounds/lvl_exit_sad.wav";
	public const string SOUND_BUTTON_ACTIVATE = "sounds/button_activate.wav";
	public const string SOUND_PIG_IDLE1 = "sounds/pig_stay.wav";
	public const string SOUND_PIG_MAXY = "sounds/pig_one.wav";
	public const string SOUND_BONUS_TAKED = "sounds/pig_collid_bonus.wav";
	public const string SOUND_PIG_MANYS = "sounds/pig_many.wav";
	public const string SOUND_PIG_ICE_ON = "sounds/pig_ice.wav";
	public const string SOUND_PIG_ICE_OFF = "sounds/pig_ne_ice.wav";
	public const string SOUND_PIG_SNIF = "sounds/pig_sniff.wav";
	public const string SOUND_PIG_STRETCH = "sounds/stretch_pig.wav";
	public const string SOUND_BUTTON = "sounds/button_ingame.wav";
	public const string SOUND_LEVER = "sounds/lever_move.wav";
	public const string SOUND_ELECTRO_OFF = "sounds/electro_off.wav";
	public const string SOUND_ELECTRO_ON = "sounds/electro_on.wav";
	public const string SOUND_COBWEB = "sounds/in_net.wav";
	public const string SOUND_CLOCKS = "sounds/tik_tak.wav";
	public const string SOUND_SCORE_STAR = "sounds/win_star.wav";
	public const string SOUND_SCORE_STAMP = "sounds/win_stamp.wav";

	public const string MUSIC_MENU = "music/menu_music.mp3";
	public const string MUSIC_VIDEO1 = "music/ipig_r1.mp3";
	public const string MUSIC_VIDEO2 = "music/ipig_r2.mp3";

	/// <summary>
	/// Screen-scaled tuning values are zero until reinit runs. reinit sets all but actBonusScale
	/// and pigTouchSoundVelos directly as a figure times width/768; for example, gravitationY is
	/// 990 at width 768 and 495 at width 384.
	/// </summary>
	public static float crackBrickVelosProject;
	public static float trapVelos;
	public static float cameraShakeAmplitude;
	public static float beeShakeVelos;
	public static float beeShakeDistance;
	public static float panelGarmonicVelos;
	public static float panelVelos;
	public static float panelAmplitude;
	public static float panelDeltaAmplitude;
	public static float viewZoneVelos;
    public static float starVelos;
    public static float starMaxRadius;
    public static float pigTouchRadius;
	public static float cameraInRadius;
	public static float pigDirectionMaxRadius;
	public static float pigDirectionMinRadius;
	public static float pigScaleLimitVelos;
	public static float trapMinPigVelos;
	public static float pigScaleMinVelosProject;
	public static float pigStarsMinVelosProject;
	public static float pigJellyMinVelos;
	public static float pigTouchStopVelos;
	public static float cameraScrollAccel;
	public static float maxGravitationX;
	public static float gravitationY;
	public static float pigTouchMaxVelos;
	public static float springPushVelos;
	public static float beePushVelos;
	public static float fanPushVelos;
	public static float minSoundVelosProject;
	public static float fanParticlesLimitDistance;
	public static float miniPigVelos;
	public static float pigTouchMinVelos;
	public static float actBonusScale;
	public static float sightMinVelos;
	public static float pigTouchSoundVelos;
	public static float toucCameraDistance;

	/// <summary>
	/// A 240 by 320 proportion. reinit uses its ratio to make the maximum level height 320/240 of
	/// the three-screen maximum width, which is four times the screen width.
	/// </summary>
	private const float PROP_MAX_RES_WIDTH = 240;
	private const float PROP_MAX_RES_HEIGHT = 320;

	/// <summary>
	/// Level size limits, in the units of the screen width, set by reinit. The two maxima are
	/// rounded down to whole multiples of the integer part of cellSize.
	/// </summary>
	private static int maxLevelWidth;
	private static int maxLevelHeight;
	private static int minLevelWidth;
	private static int minLevelHeight;

	/// <summary>
	/// cellSize splits the screen width into 24 cells, and stepSize is a quarter of a cell; both
	/// stay zero until reinit.
	/// </summary>
	private static float cellSize;
	private static float stepSize;

	/// <summary>
	/// Chooses fonts by language code. Most languages pass English first and their own font second.
	/// Korean uses NORMAL_FONT_KO_EN in place of the English font. German passes its font first and
	/// English second. Any other code loads English alone with null as the second font.
	/// </summary>
	public static void reloadFonts()
	{
		if (Localization.getLanguageString() == "ru")
		{
			ResourcesMgr.loadNormalFont(NORMAL_FONT_EN, NORMAL_FONT_RU);
		}
		else if (Localization.getLanguageString() == "fr")
		{
			ResourcesMgr.loadNormalFont(NORMAL_FONT_EN, NORMAL_FONT_FR);
		}
		else if (Localization.getLanguageString() == "ch")
		{
			ResourcesMgr.loadNormalFont(NORMAL_FONT_EN, NORMAL_FONT_CH);
		}
		else if (Localization.getLanguageString() == "ko")
		{
			ResourcesMgr.loadNormalFont(NORMAL_FONT_KO_EN, NORMAL_FONT_KO);
		}
		else if (Localization.getLanguageString() == "he")
		{
			ResourcesMgr.loadNormalFont(NORMAL_FONT_EN, NORMAL_FONT_HE);
		}
		else if (Localization.getLanguageString() == "de")
		{
			ResourcesMgr.loadNormalFont(NORMAL_FONT_DE, NORMAL_FONT_EN);
		}
		else
		{
			ResourcesMgr.loadNormalFont(NORMAL_FONT_EN, null);
		} // else if (de)

		ResourcesMgr.loadSmallFont(NORMAL_FONT_EN, null);

		// Runs only after both font loads have been issued.
		ResourcesMgr.onReloadFonts();
	} // reloadFonts()

	/// <summary>
	/// Reciprocal of the screen width, for example 1/768 at width 768; a zero width gives infinity.
	/// </summary>
	public static float getScaleKoef()
	{
		return 1f / ResourcesMgr.getResoScreenWidth();
	} // getScaleKoef()

	/// <summary>
	/// Every value set here comes from the width at call time, so a new width needs another call.
	/// At width 768, cellSize is 32, stepSize is 8, maxLevelWidth is 2304 and maxLevelHeight is
	/// 3072.
	/// </summary>
	public static void reinit()
	{
		cellSize = ResourcesMgr.getResoScreenWidth() / 24f;
		stepSize = cellSize / 4f;

		// The maximum level is three screens wide.
		maxLevelWidth = (int)(ResourcesMgr.getResoScreenWidth() * 3f);
		// Mathematically this is four times the width. Any fractional part left by float
		// arithmetic is rounded up rather than truncated: 3072.0 stays 3072, but 3072.2 becomes
		// 3073.
		float res = PROP_MAX_RES_HEIGHT * ResourcesMgr.getResoScreenWidth() / PROP_MAX_RES_WIDTH * 3;
		if ((int)res != res)
		{
			maxLevelHeight = (int)res + 1;
		}
		else
		{
			maxLevelHeight = (int)res;
		}

		// The minimum width is one screen, truncated to an integer, and the minimum height is
		// zero.
		minLevelWidth = (int)ResourcesMgr.getResoScreenWidth();
		minLevelHeight = 0;

		// Integer division rounds both maxima down to whole cells of the truncated cell size.
		// Width 1000 gives cellSize 41.67, so the 3000 maximum width becomes 73 × 41 = 2993. A
		// width below 24 truncates the cell size to 0, and this division then throws.
		maxLevelWidth = maxLevelWidth / (int)cellSize * (int)cellSize;
		maxLevelHeight = maxLevelHeight / (int)cellSize * (int)cellSize;

		// Each speed and distance is a figure for a 768-wide screen scaled by width/768, so
		// proportions hold on every width. For example, trapVelos is 2000 at width 768 and 1000 at
		// width 384.
		crackBrickVelosProject = ResourcesMgr.getResoScreenWidth() * 500 / 768f;
		trapVelos = ResourcesMgr.getResoScreenWidth() * 2000 / 768f;
		cameraShakeAmplitude = ResourcesMgr.getResoScreenWidth() * 30 / 768f;
		beeShakeVelos = ResourcesMgr.getResoScreenWidth() * 500 / 768f;
		beeShakeDistance = ResourcesMgr.getResoScreenWidth() * 50 / 768f;
		panelGarmonicVelos = ResourcesMgr.getResoScreenWidth() * 1500 / 768f;
		panelVelos = ResourcesMgr.getResoScreenWidth() * 2500 / 768f;
		panelAmplitude = ResourcesMgr.getResoScreenWidth() * 35 / 768f;
		panelDeltaAmplitude = ResourcesMgr.getResoScreenWidth() * 17 / 768f;
		viewZoneVelos = ResourcesMgr.getResoScreenWidth() * 25 / 768f;
		starVelos = ResourcesMgr.getResoScreenWidth() * 200 / 768f;
		pigTouchRadius = ResourcesMgr.getResoScreenWidth() * 130 / 768f;
		cameraInRadius = ResourcesMgr.getResoScreenWidth() * 150 / 768f;
		pigDirectionMaxRadius = ResourcesMgr.getResoScreenWidth() * 190 / 768f;
		pigDirectionMinRadius = ResourcesMgr.getResoScreenWidth() * 70 / 768f;
		starMaxRadius = ResourcesMgr.getResoScreenWidth() * 20 / 768f;
		pigScaleLimitVelos = ResourcesMgr.getResoScreenWidth() * 850 / 768f;
		trapMinPigVelos = ResourcesMgr.getResoScreenWidth() * 20 / 768f;
		pigScaleMinVelosProject = ResourcesMgr.getResoScreenWidth() * 500 / 768f;
		pigStarsMinVelosProject = ResourcesMgr.getResoScreenWidth() * 230 / 768f;
		pigTouchStopVelos = ResourcesMgr.getResoScreenWidth() * 90 / 768f;
		cameraScrollAccel = ResourcesMgr.getResoScreenWidth() * 2000 / 768f;
		pigJellyMinVelos = ResourcesMgr.getResoScreenWidth() * 300 / 768f;
		gravitationY = ResourcesMgr.getResoScreenWidth() * 990 / 768f;
		maxGravitationX = ResourcesMgr.getResoScreenWidth() * 1500 / 768f;
		pigTouchMaxVelos = ResourcesMgr.getResoScreenWidth() * 1130 / 768f;
		pigTouchMinVelos = ResourcesMgr.getResoScreenWidth() * 150 / 768f;
		springPushVelos = ResourcesMgr.getResoScreenWidth() * 1500 / 768f;
		beePushVelos = ResourcesMgr.getResoScreenWidth() * 100 / 768f;
		fanPushVelos = ResourcesMgr.getResoScreenWidth() * 6000 / 768f;
		minSoundVelosProject = ResourcesMgr.getResoScreenWidth() * 150 / 768f;
		fanParticlesLimitDistance = ResourcesMgr.getResoScreenWidth() * 600 / 768f;
		miniPigVelos = ResourcesMgr.getResoScreenWidth() * 600 / 768f;
		sightMinVelos = ResourcesMgr.getResoScreenWidth() * 300 / 768f;
		toucCameraDistance = ResourcesMgr.getResoScreenWidth() * 300 / 768f;

		// Derived from pigTouchMaxVelos, so this line must stay below it; at width 768 it is
		// 847.5. actBonusScale and the angular sleep threshold are the only values here that
		// ignore the width.
		pigTouchSoundVelos = pigTouchMaxVelos * 0.75f;
		actBonusScale = 2;

		// Unity's linear sleep threshold scales like the other speeds, giving 40 at width 768.
		Physics.sleepVelocity = 40 * getKoef();
		Physics.sleepAngularVelocity = 5;

		// Built from gravitationY, so it must follow that assignment; gravity points along
		// negative y.
		Physics.gravity = new Vector3(0, -gravitationY, 0);
	} // reinit()

	/// <summary>
	/// Snaps a coordinate to the stepSize grid by truncation, which moves positive values down and
	/// negative values up toward zero. With stepSize 8, 21 becomes 16 and -5 becomes 0. reinit must
	/// run first, since stepSize is zero before then.
	/// </summary>
	public static float locateCoord(float coord)
	{
		return (int)(coord / stepSize) * stepSize;
	} // locateCoord(float)

	/// <summary>
	/// These getters return 0 until reinit runs.
	/// </summary>
	public static int getMaxLevelWidth()
	{
		return maxLevelWidth;
	} // getMaxLevelWidth()

	public static int getMaxLevelHeight()
	{
		return maxLevelHeight;
	} // getMaxLevelHeight()

	public static int getMinLevelWidth()
	{
		return minLevelWidth;
	} // getMinLevelWidth()

	public static int getMinLevelHeight()
	{
		return minLevelHeight;
	} // getMinLevelHeight()

	/// <summary>
	/// Width relative to the 768 reference that reinit's scaled values use: 1 at width 768, 0.5 at
	/// width 384.
	/// </summary>
	public static float getKoef()
	{
		return ResourcesMgr.getResoScreenWidth() / 768f;
	} // getKoef()

	public static float getCellSize()
	{
		return cellSize;
	} // getCellSize()

	public static float getStepSize()
	{
		return stepSize;
	} // getStepSize()
} // class ResConfig
