/*
 * Shows the level selection screen for one zone: a grid of level buttons over the background
 * board, a label with the zone name and a back button. A click on a level reaches onSelectLevel,
 * which saves the choice and switches to the comic or level scene. Back returns to zone selection
 * for the same zone. activate must be called with a zone index before use, since it fills the
 * stars and the name from that zone's data.
 */
using UnityEngine;

public class CGuiSelectLevel: CObject, IActionReceiver {
    private const int ACTION_BACK = 0;
    private CGuiBackgr backgr;
    private CGuiButton backButton;
    private CSceneMenu scene;
    private CGuiLevel[] levels;
    private CGuiLabel zoneName;
    private int viewZone;
    public CGuiSelectLevel() {}
    public void create(CSceneMenu _scene) {
        scene = _scene;
        backButton = new CGuiButton();
        backButton.create(this, ACTION_BACK,
            ResConfig.BUTTONS_SPRITE_FILENAME, 
            ResConfig.BUTTONS_IMAGE_FILENAME, 0, 1, false);
        backButton.setPosite(backButton.getWidth() * 0.58f,
            backButton.getHeight() * 0.58f);
        backgr = new CGuiBackgr();
        backgr.create();
        backgr.getUpLabel().showed = true;
        // The board's lower-left corner comes from the left edge of the top-left piece and the
        // bottom edge of the bottom-right piece.
        float boardX = backgr.getUpLeft().getPositeX() +
            backgr.getUpLeft().getMinX();
        float boardY = backgr.getDownRight().getPositeY() +
            backgr.getDownRight().getMinY();
        float boardWidth = backgr.getBoardWidth();
        float boardHeight = backgr.getBoardHeight();
        // zone name
        zoneName = new CGuiLabel();
        zoneName.create();
        // The label sits below the GUI screen's top by a quarter of the space the board leaves
        // free, plus half a font height. It is shifted up by however much the real screen is
        // taller than the GUI screen.
        zoneName.setPosite(RenderMgr.getHalfWidth(), zoneName.getFontHeight() / 2.0f +
            ResourcesMgr.getGuiScreenHeight() - (ResourcesMgr.getGuiScreenHeight() - 
            boardHeight) / 4.0f + (RenderMgr.getHeight() - ResourcesMgr.getGuiScreenHeight()));
        // creating levels
        float gapX = -1.0f;
        float gapY = -1.0f;
        float lpw = LevelsData.getLevelsPerWidth();
        float lph = LevelsData.getLevelsPerHeight();
        levels = new CGuiLevel[LevelsData.getLevelsPerZone()];
        for (int i = 0; i < levels.Length; i++) {
            levels[i] = new CGuiLevel();
            levels[i].create(this, i);
            levels[i].hide();
            // set positions
            if (gapX < 0.0f) {
                gapX = (boardWidth - lpw*levels[i].getWidth()) /
                    (lpw+1.0f);
            }
            if (gapY < 0.0f) {
                gapY = (boardHeight - lph*levels[i].getHeight()) /
                    (lph+1.0f);
            }
            // The column is i % lpw and the row (int)(i/lpw), with rows counted down from the
            // board's top; with five per row, level 7 is column 2, row 1.
            levels[i].setPosite(boardX +
                levels[i].getWidth()/2.0f + gapX + (gapX+levels[i].getWidth()) * (i % lpw),
                boardY + boardHeight - levels[i].getHeight()/2.0f - gapY -
                (gapY+levels[i].getHeight()) * (int)(i/lpw));
            
        }
    }
    public override void release() {
        base.release();
        backgr.release();
        backButton.release();
        zoneName.release();
        for (int i = 0; i < levels.Length; i++) {
            levels[i].release();
        }
    }
    public void draw() {
        backgr.draw();
        backButton.draw();
        // drawing levels
        for (int i = 0; i < levels.Length; i++) {
            levels[i].draw();
        }
        zoneName.draw();
    }
    public void process() {
        // processing buttons
        backButton.process();
        backgr.process();
        if (Platform.pushBack()) { onAction(ACTION_BACK); }
    }
    /// <summary>
    /// Back returns to zone selection showing the zone this screen was activated with.
    /// </summary>
    public void onAction(int action) {
        if (action == ACTION_BACK) {
            // back to menu
            scene.modeSelectZone(viewZone);
        }
    }
    public void activate(int _viewZone) {
        viewZone = _viewZone;
        for (int i = 0; i < levels.Length; i++) {
            levels[i].setStarsCount(
                LevelsData.getLevelData(viewZone, i).starsCount);
        }
        backButton.selEnable = true;
        zoneName.setText(
            Localization.getLocText(LevelsData.getZoneData(viewZone).name));
        zoneName.showText = true;
    }
    public void deactivate() {
        for (int i = 0; i < levels.Length; i++) {
            levels[i].hide();
        }
        backButton.selEnable = false; 
        zoneName.showText = false;
    }
    public void onSelectLevel(int lvlNum) {
        // The analytics skip event is sent unless this is a fresh start: last position at zone 0,
        // level 0, and level 1 of zone 0 with a negative star count.
        if ((LevelsData.getLastZone() != 0 ||
            LevelsData.getLastLevel() != 0) ||
            (LevelsData.getLevelData(0, 1).starsCount >= 0)) {
            
            Analityc.finishLevel(Analityc.E_LEVEL_END.SKIP);
        }
        
        LevelsData.setLast(viewZone, lvlNum);
        LevelsData.saveData();
        // Zone 0, level 0 opens the comic scene first; every other level goes straight to the
        // level scene.
        if (LevelsData.getLastLevel() == 0 && LevelsData.getLastZone() == 0) {
            ScenesMgr.switchScene(new CSceneBeginComix(true));
        } else {
            ScenesMgr.switchScene(new CSceneLevel(true));
        }
    }
}
