/*
 * Runs the pause menu on a bouncing CGuiPanel. The resume and menu buttons send their actions
 * straight to the scene. The skip and refresh buttons send theirs to this panel. It may switch the
 * label to a loading text and forwards the action to the scene two process calls later. The
 * buttons become visible on activate but accept clicks only once the bounce reaches rest through
 * onStabilState, and deactivate turns both off. onChangePosite moves the buttons and label with
 * the panel whenever it moves.
 */
using UnityEngine;

public class CGuiPausePanel: CGuiPanel, IActionReceiver {
    private enum E_STATE {NONE, WAIT_SKIP, WAIT_SKIP2,
        WAIT_REFRESH, WAIT_REFRESH2}
    private E_STATE state;
    private IActionReceiver scene;
    private CGuiButton skip;
    private CGuiButton menu;
    private CGuiButton refresh;
    private CGuiButton resume;
    private CGuiLabel pauseText;
    public CGuiPausePanel() {}
    public void create(IActionReceiver _scene) {
        scene = _scene;
        createFromFiles(ResConfig.GUI_LEVEL_SPRITE_FILENAME, 
            ResConfig.GUI_LEVEL_IMAGE_FILENAME);
        setFrame(1); ignoreCamera = true;
        skip = new CGuiButton();
        skip.create(this, CSceneLevel.ACTION_SKIP, ResConfig.BUTTONS_LEVEL_SPRITE_FILENAME, 
            ResConfig.BUTTONS_LEVEL_IMAGE_FILENAME, 2, 3, true);
        menu = new CGuiButton();
        menu.create(scene, CSceneLevel.ACTION_MENU, ResConfig.BUTTONS_LEVEL_SPRITE_FILENAME, 
            ResConfig.BUTTONS_LEVEL_IMAGE_FILENAME, 6, 7, true);
        refresh = new CGuiButton();
        refresh.create(this, CSceneLevel.ACTION_REFRESH, ResConfig.BUTTONS_LEVEL_SPRITE_FILENAME, 
            ResConfig.BUTTONS_LEVEL_IMAGE_FILENAME, 4, 5, true);
        resume = new CGuiButton();
        resume.create(scene, CSceneLevel.ACTION_CONTINUE, ResConfig.BUTTONS_LEVEL_SPRITE_FILENAME, 
            ResConfig.BUTTONS_LEVEL_IMAGE_FILENAME, 8, 9, true);
        pauseText = new CGuiLabel();
        pauseText.create();
        state = E_STATE.NONE;
        // Starts hidden and unselectable; show from the base class brings it in.
        deactivate();
    }
    public override void release() {
        skip.release(); menu.release();
        refresh.release(); resume.release();
        base.release(); pauseText.release();
    }
    public override void process() {
        base.process();
        // processing level buttons
        skip.process(); menu.process();
        refresh.process(); resume.process();
        // A skip or refresh click waits two process calls. WAIT_SKIP moves to WAIT_SKIP2, and only
        // the following call resets state and forwards the action. So the label change and the
        // scene's work happen in different frames.
        if (state == E_STATE.WAIT_SKIP) {
            state = E_STATE.WAIT_SKIP2;
        } else if (state == E_STATE.WAIT_SKIP2) {
            state = E_STATE.NONE;
            scene.onAction(CSceneLevel.ACTION_SKIP);
        } else if (state == E_STATE.WAIT_REFRESH) {
            state = E_STATE.WAIT_REFRESH2;
        } else if (state == E_STATE.WAIT_REFRESH2) {
            state = E_STATE.NONE;
            scene.onAction(CSceneLevel.ACTION_REFRESH);
        }
    }
    public override void draw() {
        base.draw();
        skip.draw(); menu.draw();
        refresh.draw(); resume.draw();
        pauseText.draw();
    }
    public override void activate() {
        base.activate();
        skip.showed = true; menu.showed = true;
        refresh.showed = true; resume.showed = true;
        pauseText.showText = true;
        pauseText.setText(Localization.getLocText("pause"));
    }
    public override void deactivate() {
        base.deactivate();
        skip.selEnable = false; menu.selEnable = false;
        refresh.selEnable = false; resume.selEnable = false;
        skip.showed = false; menu.showed = false;
        refresh.showed = false; resume.showed = false;
        pauseText.showText = false;
    }
    public void onAction(int action) {
        if (action == CSceneLevel.ACTION_SKIP) {
            // On devices not flagged fast, the label switches to the loading text before the
            // delayed action runs.
            if (!Device.isFast) {
                pauseText.setText(Localization.getLocText("loading"));
            }
            state = E_STATE.WAIT_SKIP;
        } else if (action == CSceneLevel.ACTION_REFRESH) {
            if (!Device.isFast) {
                pauseText.setText(Localization.getLocText("loading"));
            }
            state = E_STATE.WAIT_REFRESH;
        }
    }
    // handlers
    protected override void onChangePosite() {
        base.onChangePosite();
        // Buttons are placed from the panel's top-left corner. x is the left edge plus
        // u*width/512, and y is the top edge minus v*height/246. For resume, u is 256, the
        // horizontal middle, and v is 1. A separate set of offsets applies on Android when the GUI
        // screen width is 480.
        if (Platform.isAndroid() &&
            ResourcesMgr.getGuiScreenWidth() == 480) {
            resume.setPosite(getPositeX()+getMinX()+(256.0f-3.0f)*getWidth()/512.0f,
                getPositeY()+getMaxY()-(1.0f)*getHeight()/246.0f);
            menu.setPosite(getPositeX()+getMinX()+(256.0f-3.0f)*getWidth()/512.0f,
                getPositeY()+getMaxY()-(1.0f+247.0f)*getHeight()/246.0f);
            refresh.setPosite(getPositeX()+getMinX()+(128.0f+1.0f+6.0f)*getWidth()/512.0f,
                getPositeY()+getMaxY()-(1.0f+240.0f)*getHeight()/246.0f);
            skip.setPosite(getPositeX()+getMinX()+(373.0f)*getWidth()/512.0f,
                getPositeY()+getMaxY()-(1.0f+240.0f)*getHeight()/246.0f);            
        } else {
            resume.setPosite(getPositeX()+getMinX()+(256.0f)*getWidth()/512.0f,
                getPositeY()+getMaxY()-(1.0f)*getHeight()/246.0f);
            menu.setPosite(getPositeX()+getMinX()+(256.0f-1.0f)*getWidth()/512.0f,
                getPositeY()+getMaxY()-(1.0f+247.0f)*getHeight()/246.0f);
            refresh.setPosite(getPositeX()+getMinX()+(137.0f)*getWidth()/512.0f,
                getPositeY()+getMaxY()-(1.0f+240.0f)*getHeight()/246.0f);
            skip.setPosite(getPositeX()+getMinX()+(375.0f)*getWidth()/512.0f,
                getPositeY()+getMaxY()-(1.0f+240.0f)*getHeight()/246.0f);
        }
        // The pause label sits at the panel's center, raised by half its font height.
        pauseText.setPosite(getPositeX()+getCenterX(),
            getPositeY()+getCenterY()+pauseText.getFontHeight()/2.0f);
    }
    /// <summary>
    /// Clicks become possible only after the bounce settles, so taps during the drop do nothing.
    /// </summary>
    protected override void onStabilState() {
        skip.selEnable = true; menu.selEnable = true;
        refresh.selEnable = true; resume.selEnable = true;
    }
}
