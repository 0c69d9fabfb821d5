/*
 * Runs the options menu: sound and music toggles, an about box, a progress reset, an optional
 * language switch and a back button, plus a tilt calibration flow. Each button reports its click
 * to onAction. onAction either changes a setting and rebuilds the labels through activate, or
 * opens a CGuiDialog, calls deactivate and moves state away from NONE. process then drives that
 * state each frame. It polls dialog.getIndex() until an answer appears, replaces or releases the
 * dialog, and ends back in NONE with activate. create must run before any other method.
 */
using UnityEngine;

/// <summary>
/// Passes itself as the IActionReceiver to every button it creates, so each click arrives here as
/// one of the ACTION_ codes below.
/// </summary>
public class CGuiOptions: CObject, IActionReceiver {
    // actions
    public const int ACTION_SOUND = 0;
    public const int ACTION_ABOUT = 1;
    public const int ACTION_RESET = 2;
    public const int ACTION_BACK = 3;
    public const int ACTION_LANGUAGE = 4;
    public const int ACTION_ACCELEROM = 5;
    public const int ACTION_MUSIC = 6;
    
    /// <summary>
    /// NONE means no dialog is open and the menu buttons are in use; every other value is set
    /// together with a non-null dialog, which process relies on when it calls dialog.getIndex()
    /// without a null check. The calibration values are visited in the order listed.
    /// </summary>
    private enum E_STATE {NONE, ABOUT, RESET, RESET_SUCCESS, 
            CALIBRATE, PRE_TURN_LEFT, TURN_LEFT, PRE_TURN_RIGHT,
            TURN_RIGHT, CALIBRATE_SUCCESS};
    private E_STATE state; 
    private CGuiBackgr backgr;
    private CGuiMenuButton sound;
    private CGuiMenuButton music;
    private CGuiMenuButton about;
    private CGuiMenuButton reset;
    private CGuiMenuButton language;
    private CQuadSprite infoTable;
    private CGuiButton backButton;
    private CGuiDialog dialog;
    private CSceneMenu scene;
    // calibrate
    private float leftTime;
    /// <summary>
    /// Sum of Input.acceleration samples taken while turned left, divided into a mean at the end of
    /// the right phase; accelLeftCount is the number of samples summed.
    /// </summary>
    private Vector3 accelLeft;
    private int accelLeftCount;
    private Vector3 accelRight;
    private int accelRightCount;
    /// <summary>
    /// Localized prompt kept so the countdown suffix can be appended to it each frame.
    /// </summary>
    private string turnText;
    // consts
    private const float B_START_Y = 0.6f;
    private const float B_DELTA_Y = 0.12f;
    private const float I_START_Y = 0.25f;
    private const float I_DELTA_X = 0.12f;
    /// <summary>
    /// Samples are taken only once leftTime has dropped to TURN_TIME - 2.0, so with 3.0 only the
    /// final second of each phase is averaged.
    /// </summary>
    private const float TURN_TIME = 3.0f;
    public CGuiOptions() {}
    /// <summary>
    /// Layout depends on the language count. With more than one language, a language button is
    /// added and the five rows sit at 74, 62, 50, 38 and 26 percent of screen height. Otherwise
    /// four rows sit at 68, 56, 44 and 32 percent. In both cases the rows are 12 percent apart, and
    /// getCenterY is subtracted from each height.
    /// </summary>
    public void create(CSceneMenu _scene) {
        scene = _scene;
        backgr = new CGuiBackgr();
        backgr.create();
        sound = new CGuiMenuButton();
        sound.create(this, ACTION_SOUND);
        music = new CGuiMenuButton();
        music.create(this, ACTION_MUSIC);
        about = new CGuiMenuButton();
        about.create(this, ACTION_ABOUT);
        reset = new CGuiMenuButton();
        reset.create(this, ACTION_RESET);
        backButton = new CGuiButton();
        backButton.create(this, ACTION_BACK,
            ResConfig.BUTTONS_SPRITE_FILENAME, 
            ResConfig.BUTTONS_IMAGE_FILENAME, 0, 1, false);
        if (Localization.LANGUAGES.Length > 1) {
            language = new CGuiMenuButton();
            language.create(this, ACTION_LANGUAGE);
            sound.setPosite(RenderMgr.getWidth() * 0.50f, 
                RenderMgr.getHeight() * 0.74f - sound.getCenterY());
            music.setPosite(RenderMgr.getWidth() * 0.50f,
                RenderMgr.getHeight() * 0.62f - sound.getCenterY());
            about.setPosite(RenderMgr.getWidth() * 0.50f, 
                RenderMgr.getHeight() * 0.50f - about.getCenterY());
            language.setPosite(RenderMgr.getWidth() * 0.50f, 
                RenderMgr.getHeight() * 0.38f - language.getCenterY());
            reset.setPosite(RenderMgr.getWidth() * 0.50f, 
                RenderMgr.getHeight() * 0.26f - reset.getCenterY());
            // Placed at 0.58 of its own width and height from the origin, so the margin from the
            // corner scales with the sprite.
            backButton.setPosite(backButton.getWidth() * 0.58f,
                backButton.getHeight() * 0.58f);            
        } else {
            language = null;
            sound.setPosite(RenderMgr.getWidth() * 0.50f, 
                RenderMgr.getHeight() * 0.68f - sound.getCenterY());
            music.setPosite(RenderMgr.getWidth() * 0.50f,
                RenderMgr.getHeight() * 0.56f - sound.getCenterY());
            about.setPosite(RenderMgr.getWidth() * 0.50f, 
                RenderMgr.getHeight() * 0.44f - about.getCenterY());
            reset.setPosite(RenderMgr.getWidth() * 0.50f, 
                RenderMgr.getHeight() * 0.32f - reset.getCenterY());
            backButton.setPosite(backButton.getWidth() * 0.58f, 
                backButton.getHeight() * 0.58f);
        }
        // The info table sprite exists only for the KOREA partner setting; elsewhere it stays null
        // and each use of it is null-checked.
        if (Config.PARTNER == Config.E_PARTNER.KOREA) {
            infoTable = new CQuadSprite();
            infoTable.createFromFiles(ResConfig.GUI_TABLE_KO_SPRITE_FILENAME,
                                ResConfig.GUI_TABLE_KO_IMAGE_FILENAME);
        } else {
            infoTable = null;
        }
        // Starts with no dialog and in state NONE, the only state in which the back key is
        // handled.
        dialog = null;
        state = E_STATE.NONE;
    }
    /// <summary>
    /// language, infoTable and dialog can be null and are checked; dialog is non-null here only if
    /// the menu is released while a dialog is still open.
    /// </summary>
    public override void release() {
        sound.release();
        about.release();
        reset.release();
        backgr.release();
        backButton.release();
        music.release();
        if (language != null) language.release();
        base.release();
        if (infoTable != null) { infoTable.release(); }
        if (dialog != null) { dialog.release(); }
    }
    /// <summary>
    /// An open dialog replaces the menu buttons on screen, with the background under either; the
    /// info table is drawn on top only during the about box.
    /// </summary>
    public void draw() {
        backgr.draw();
        if (dialog != null) {
            dialog.draw();
        } else {
            sound.draw();
            about.draw();
            reset.draw();
            music.draw();
            backButton.draw();
            if (language != null) language.draw();
        }
        if (state == E_STATE.ABOUT && infoTable != null) {
            infoTable.draw();
        }
    }
    /// <summary>
    /// Each frame the open dialog is processed first, or, with none open and state NONE, the back
    /// key is checked. Then the state machine reacts to dialog answers. Last, the background and
    /// all buttons are processed, even while deactivated.
    /// </summary>
    public void process() {
        if (dialog != null) {
            dialog.process();
        } else {
            // The back key is ignored while any dialog flow runs, so it cannot leave the screen
            // halfway through a reset or calibration.
            if (state == E_STATE.NONE && Platform.pushBack()) {
                onAction(ACTION_BACK);
            }
        }
        if (state == E_STATE.ABOUT) {
            // wait while dialog end work
            if (dialog.getIndex() >= 0) {
                dialog.release(); dialog = null;
                state = E_STATE.NONE;
                activate();
            }
            if (infoTable != null) {
                infoTable.process();
            }
        // wait reset answer
        } else if (state == E_STATE.RESET) {
            if (dialog.getIndex() >= 0) {
                // Index 0 is the first button given to create, here yes. Yes wipes and saves level
                // data, resets achievements and shows an OK dialog reporting it. No releases the
                // dialog and returns to the menu.
                if (dialog.getIndex() == 0) {
                    LevelsData.resetData();
                    LevelsData.saveData();
                    Achievements.resetAchisAndScore();
                    dialog.release();
                    dialog = null;
                    dialog = new CGuiDialog();
                    dialog.create(CGuiDialog.E_TYPE.OK, 
                        Localization.getLocText("reset success"),
                        Localization.getLocText("ok"));
                    dialog.show();
                    state = E_STATE.RESET_SUCCESS;
                } else {
                    dialog.release();
                    dialog = null;
                    state = E_STATE.NONE;
                    activate();
                }
            }
        // wait if reset successfull done
        } else if (state == E_STATE.RESET_SUCCESS) {
            if (dialog.getIndex() >= 0) {
                dialog.release(); dialog = null;
                activate();
                state = E_STATE.NONE;
                // Level rates are cleared only after the success message has been confirmed.
                LevelsRate.clearData();
            }
        } else if (state == E_STATE.CALIBRATE) {
            if (dialog.getIndex() >= 0) {
                // The answer is read before the dialog is released; yes leads to the turn-left
                // prompt, no returns to the menu.
                int result = dialog.getIndex();
                dialog.release();
                dialog = null;
                if (result == 0) {
                    dialog = new CGuiDialog();
                    dialog.create(CGuiDialog.E_TYPE.OK, 
                        Localization.getLocText("turn left"),
                        Localization.getLocText("ok"));
                    dialog.show();
                    state = E_STATE.PRE_TURN_LEFT;
                } else {
                    activate();
                    state = E_STATE.NONE;
                }
            }
        } else if (state == E_STATE.PRE_TURN_LEFT) {
            // After confirmation a message dialog replaces the prompt, and the left sums and
            // counter are zeroed before the countdown starts.
            if (dialog.getIndex() >= 0) {
                dialog.release();
                dialog = new CGuiDialog();
                dialog.create(CGuiDialog.E_TYPE.MESSAGE, 
                    turnText = (Localization.getLocText("calibrate do")));
                dialog.show();
                state = E_STATE.TURN_LEFT;
                leftTime = TURN_TIME;
                accelLeft = Vector3.zero;
                accelLeftCount = 0;
            }
        } else if (state == E_STATE.TURN_LEFT) {
            leftTime -= Time.deltaTime;
            // When the left phase ends, the left sums are kept as they are and the user is asked
            // to turn right.
            if (leftTime <= 0.0f) {
                dialog.release();
                dialog = new CGuiDialog();
                dialog.create(CGuiDialog.E_TYPE.OK, 
                    Localization.getLocText("turn right"),
                    Localization.getLocText("ok"));
                dialog.show();
                state = E_STATE.PRE_TURN_RIGHT;
            } else {
                // Shows whole seconds remaining, rounded up: with TURN_TIME 3.0, leftTime 2.5
                // shows 3 and 0.4 shows 1.
                dialog.changeMainText(turnText + "... " +
                    ((int)leftTime+1).ToString());
                // One sample is added per frame once leftTime is at or below 1.0, so the first two
                // seconds of the phase are not counted.
                if (leftTime <= TURN_TIME - 2.0f) {
                    accelLeftCount++;
                    accelLeft += Input.acceleration;
                }
            }
        } else if (state == E_STATE.PRE_TURN_RIGHT) {
            if (dialog.getIndex() >= 0) {
                dialog.release();
                dialog = new CGuiDialog();
                dialog.create(CGuiDialog.E_TYPE.MESSAGE, 
                    turnText = (Localization.getLocText("calibrate do")));
                dialog.show();
                state = E_STATE.TURN_RIGHT;
                leftTime = TURN_TIME;
                accelRight = Vector3.zero;
                accelRightCount = 0;
            }
        } else if (state == E_STATE.TURN_RIGHT) {
            leftTime -= Time.deltaTime;
            if (leftTime <= 0.0f) {
                // Sums become mean vectors, and each side's axis is whichever of |x| and |y| is
                // larger, with a tie giving NONE. Example: left mean (-0.6, 0.2) and right mean
                // (0.5, -0.1) both give X, so left limit -0.6 and right limit 0.5 are stored. If
                // one side gave Y instead, the result is a failure and Device is left unchanged.
                accelLeft /= accelLeftCount;
                accelRight /= accelRightCount;
                Device.E_ACCEL_TYPE typeLeft = Device.E_ACCEL_TYPE.NONE;
                Device.E_ACCEL_TYPE typeRight = Device.E_ACCEL_TYPE.NONE;
                if (Mathf.Abs(accelLeft.x) > Mathf.Abs(accelLeft.y)) {
                    typeLeft = Device.E_ACCEL_TYPE.X;
                } else if (Mathf.Abs(accelLeft.y) > Mathf.Abs(accelLeft.x)) {
                    typeLeft = Device.E_ACCEL_TYPE.Y;
                }
                if (Mathf.Abs(accelRight.x) > Mathf.Abs(accelRight.y)) {
                    typeRight = Device.E_ACCEL_TYPE.X;
                } else if (Mathf.Abs(accelRight.y) > Mathf.Abs(accelRight.x)) {
                    typeRight = Device.E_ACCEL_TYPE.Y;
                }
                bool success = false;
                // Success needs both sides on the same axis; Device then gets the axis, both
                // limits and the screen orientation at this moment.
                if (typeRight == typeLeft && typeRight != Device.E_ACCEL_TYPE.NONE) {
                    success = true;
                    Device.accelType = typeLeft;
                    if (typeLeft == Device.E_ACCEL_TYPE.X) {
                        Device.setLeftAccelLimit(accelLeft.x);
                        Device.setRightAccelLimit(accelRight.x);
                    } else if (typeLeft == Device.E_ACCEL_TYPE.Y) {
                        Device.setLeftAccelLimit(accelLeft.y);
                        Device.setRightAccelLimit(accelRight.y);
                    } else {
                        Device.setLeftAccelLimit(accelLeft.z);
                        Device.setRightAccelLimit(accelRight.z);
                    }
                    Device.accelOrient = RenderMgr.getOrientation();
                }
                // Either outcome ends in an OK dialog and state CALIBRATE_SUCCESS, which handles
                // the fail message the same way.
                dialog.release();
                dialog = new CGuiDialog();
                if (success) {
                    dialog.create(CGuiDialog.E_TYPE.OK,
                        Localization.getLocText("calibrate success"),
                        Localization.getLocText("ok"));
                } else {
                    dialog.create(CGuiDialog.E_TYPE.OK,
                        Localization.getLocText("calibrate fail"),
                        Localization.getLocText("ok"));
                }
                dialog.show();
                state = E_STATE.CALIBRATE_SUCCESS;
            } else {
                dialog.changeMainText(turnText + "... " +
                    ((int)leftTime+1).ToString());
                if (leftTime <= TURN_TIME - 2.0f) {
                    accelRightCount++;
                    accelRight += Input.acceleration;
                }
            }
        } else if (state == E_STATE.CALIBRATE_SUCCESS) {
            if (dialog.getIndex() >= 0) {
                dialog.release();
                dialog = null;
                state = E_STATE.NONE;
                activate();
            }
        }
        backgr.process();
        sound.process();
        about.process();
        reset.process();
        music.process();
        backButton.process();
        if (language != null) language.process();
    }
    /// <summary>
    /// Makes every menu button show text and accept selection again, and rebuilds each label from
    /// the current settings and language; it runs after each toggle or language change and whenever
    /// a dialog closes.
    /// </summary>
    public void activate() {
        sound.showText = true;
        music.showText = true;
        about.showText = true;
        reset.showText = true;
        if (language != null) language.showText = true;
        sound.selEnable = true;
        music.selEnable = true;
        about.selEnable = true;
        reset.selEnable = true;
        backButton.selEnable = true;
        if (language != null) language.selEnable = true;
        if (SoundsMgr.isEnabled()) {
            sound.setText(Localization.getLocText("sound") +": "+
                Localization.getLocText("on"));
        } else {
            sound.setText(Localization.getLocText("sound") +": "+
                Localization.getLocText("off"));
        }
        if (MusicMgr.isEnabled()) {
            music.setText(Localization.getLocText("music") +": "+
                Localization.getLocText("on"));
        } else {
            music.setText(Localization.getLocText("music") +": "+
                Localization.getLocText("off"));
        }
        about.setText(Localization.getLocText("about game"));
        reset.setText(Localization.getLocText("reset"));
        if (language != null) {
            language.setText(Localization.getLocText("language") +": "+
                Localization.getLanguageString());
        }
    }
    /// <summary>
    /// Hides labels and blocks selection on all buttons while a dialog is open; process still calls
    /// their process each frame.
    /// </summary>
    public void deactivate() {
        sound.showText = false;
        music.showText = false;
        about.showText = false;
        reset.showText = false;
        if (language != null) language.showText = false;
        sound.selEnable = false;
        music.selEnable = false;
        about.selEnable = false;
        reset.selEnable = false;
        backButton.selEnable = false;
        if (language != null) language.selEnable = false;
    }
    public void onAction(int action) {
        if (action == ACTION_SOUND) {
            // Each toggle flips its manager and rebuilds labels; turning music on also restarts
            // the menu loop.
            SoundsMgr.setEnable(!SoundsMgr.isEnabled());
            activate();
        } else if (action == ACTION_MUSIC) {
            MusicMgr.setEnable(!MusicMgr.isEnabled());
            activate();
            if (MusicMgr.isEnabled()) {
                MusicMgr.loopMusic(ResConfig.MUSIC_MENU);
            }
        } else if (action == ACTION_ABOUT) {
            // create dialog from shell
            dialog = new CGuiDialog();
            dialog.create(CGuiDialog.E_TYPE.OK,
                Localization.getLocText("about game text"),
                Localization.getLocText("ok"));
            dialog.show();
            // Spreads the dialog and info table evenly in height. dy is half the space left after
            // the table and 1.6 dialog heights. For a screen of 960, a table of 400 and a dialog
            // of 200, dy is 120. That puts the dialog at 840 and the table at 520.
            if (infoTable != null) {
                // correct positions on real screen
                float dy = (RenderMgr.getHeight() -
                    infoTable.getHeight() - dialog.getHeight()*1.6f) / 2.0f;
                dialog.setPosite(RenderMgr.getHalfWidth(),
                    RenderMgr.getHeight() - dy);
                infoTable.setPosite(RenderMgr.getHalfWidth(),
                    infoTable.getHeight() + dy);
            }
            deactivate();
            state = E_STATE.ABOUT;
        } else if (action == ACTION_RESET) {
            // create reset dialog
            dialog = new CGuiDialog();
            dialog.create(CGuiDialog.E_TYPE.YES_NO,
                Localization.getLocText("reset dialog"),
                Localization.getLocText("yes"), 
                Localization.getLocText("no"));
            dialog.show();
            deactivate();
            state = E_STATE.RESET;
        } else if (action == ACTION_BACK) {
            // back to menu
           scene.modeMainMenu(); 
            
        } else if (action == ACTION_LANGUAGE) {
            // Steps to the next language and wraps around: with three languages, index 2 goes back
            // to 0. Fonts and texts are reloaded before activate, so the rebuilt labels use the
            // new language.
            if (Localization.getLanguage()+1 < Localization.getLanguagesCount()) {
                Localization.setLanguage(Localization.getLanguage()+1);
            } else {
                Localization.setLanguage(0);
            }
            ResConfig.reloadFonts();
            Localization.loadTexts();
            activate();
        } else if (action == ACTION_ACCELEROM) {
            // Flips tilt control; enabling it offers calibration through a yes/no dialog,
            // disabling it only refreshes the menu.
            Device.setAccelEnabled(!Device.isAccelEnabled());
            if (Device.isAccelEnabled()) {
                dialog = new CGuiDialog();
                dialog.create(CGuiDialog.E_TYPE.YES_NO,
                    Localization.getLocText("calibrate"),
                    Localization.getLocText("yes"),
                    Localization.getLocText("no"));
                dialog.show();
                deactivate();
                state = E_STATE.CALIBRATE;
            } else {
                activate();
            }
        }
    }
}
