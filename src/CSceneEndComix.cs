/// <summary>
/// Plays a timed cutscene: the camera zooms onto the OBJ_PIG sprite, a UFO flies in along a fixed
/// path, a ray fades in, the pig shrinks and rises away, then the ray fades and the UFO leaves
/// before the menu scene is opened. create loads the two background layers and fourteen object
/// sprites, saves the camera position and sets the zoom, and release restores both. process runs
/// each frame, advancing a state machine whose steps share the leftTime countdown, and it sways the
/// first ten sprites. A touch or the back button on any frame skips straight to the menu.
/// </summary>
public class CSceneEndComix : CComix, IScene {
    //////////////////Ресурсы и константы//////////////////
    private const int OBJ_UFO = 12;
    private const int OBJ_PIG = 11;
    private const int OBJ_RAY = 13;
    private const int OBJ_SHADOW = 10;
    /// <summary>
    /// Durations in seconds, counted down in leftTime by Time.deltaTime; WAIT5_TIME is 0, so WAIT5
    /// ends on its first frame.
    /// </summary>
    private const float WAIT_TIME = 0.5f;
    private const float WAIT2_TIME = 1.0f;
    private const float WAIT3_TIME = 1.0f;
    private const float WAIT4_TIME = 1.0f;
    private const float WAIT5_TIME = 0.0f;
    private const float WAIT6_TIME = 1.0f;
    private const float WAIT05_TIME = 1.0f;
    private const float TRANSFORM_TIME = 3.0f;
    /// <summary>
    /// The UFO_ON size formula uses 1 - leftTime as segment progress, which equals 1 - leftTime /
    /// UFO_MOVE_TIME only while this stays 1.
    /// </summary>
    private const float UFO_MOVE_TIME = 1.0f;
    private const float RAY_ON_TIME = 1.0f;
    private const float RAY_OFF_TIME = 0.5f;
    private const float TAKE_TIME = 1.0f;

    /// <summary>
    /// Sway width, set in create to 10 * ResConfig.getKoef().
    /// </summary>
    private float windSize;

    /// <summary>
    /// Four UFO points: UFO_ON walks 0→1→2→3, and UFO_OFF goes straight from the last point back to
    /// the first.
    /// </summary>
    private UnityEngine.Vector2[] ufoPath;
    /// <summary>
    /// Index of the point the current UFO segment starts from.
    /// </summary>
    private int curPath;
    /// <summary>
    /// Pig Y captured when TAKE starts, so the rise is added to a fixed base rather than
    /// compounding each frame.
    /// </summary>
    private float pigY;

    /// <summary>
    /// Rest X of one swaying sprite and its phase, kept in [0, 1).
    /// </summary>
    private struct SLeaf {
        public float posX;
        public float tm;
    }

    SLeaf[] leafs;
    private UnityEngine.Vector2 initCamPos;

    private enum E_STATE {
        WAIT,
        TRANSFORM,
        WAIT05,
        UFO_ON,
        WAIT2,
        RAY_ON,
        WAIT3,
        TAKE,
        WAIT4,
        RAY_OFF,
        WAIT5,
        UFO_OFF,
        WAIT6,
        NONE
    };
    private E_STATE state;

    /****************графика******************/
    private CQuadSprite backgr;
    private CQuadSprite backgr2;
    private CQuadSprite[] sprites;

    /****************инициализация**********/
    public CSceneEndComix() {
    }

    public void create() {
        backgr = new CQuadSprite();
        backgr.createFromFiles(ResConfig.FINAL_COMIX_BACK_SPRITE_FILENAME, ResConfig.FINAL_COMIX_BACK_IMAGE_FILENAME);
        backgr.setFrame(0);
        backgr.setPositeY(backgr.getHeight());

        backgr2 = new CQuadSprite();
        backgr2.createFromFiles(ResConfig.FINAL_COMIX_BACK2_SPRITE_FILENAME, ResConfig.FINAL_COMIX_BACK2_IMAGE_FILENAME);
        backgr2.setFrame(0);
        backgr2.setPositeY(backgr.getHeight());

        // Sprite i shows frame i of the objects sheet, so array index and frame always match.
        sprites = new CQuadSprite[14];
        for (int i = 0; i < 14; i++) {
            sprites[i] = new CQuadSprite();
            sprites[i].createFromFiles(ResConfig.FINAL_COMIX_OBJECTS_SPRITE_FILENAME, ResConfig.FINAL_COMIX_OBJECTS_IMAGE_FILENAME);
            sprites[i].setFrame(i);
            sprites[i].setPositeY(backgr.getHeight());
        }
        // Positions use a 1024-unit reference grid scaled to the real background; for a 2048-wide
        // background, X = 230 * 2048 / 1024 = 460.
        sprites[OBJ_PIG].setPosite(230f * backgr.getWidth() / 1024f, 250f * backgr.getHeight() / 1024f);
        sprites[OBJ_SHADOW].setPosite(sprites[OBJ_PIG].getPosite());

        sprites[OBJ_UFO].showed = false;
        sprites[OBJ_RAY].showed = false;
        // Set on the two sprites whose scale process() animates.
        sprites[OBJ_UFO].transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TSR;
        sprites[OBJ_PIG].transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TSR;

        // Kept so release can put the camera back.
        initCamPos = Camera2D.getPosite();
        ufoPath = new UnityEngine.Vector2[4];
        // Y is mirrored from the reference grid; for a 1024-tall background the first point gets Y
        // = 1024 - 576 = 448.
        ufoPath[0] = new UnityEngine.Vector2(421f * backgr.getWidth() / 1024f, backgr.getHeight() - 576f * backgr.getHeight() / 1024f);
        ufoPath[1] = new UnityEngine.Vector2(161f * backgr.getWidth() / 1024f, backgr.getHeight() - 432f * backgr.getHeight() / 1024f);
        ufoPath[2] = new UnityEngine.Vector2(403f * backgr.getWidth() / 1024f, backgr.getHeight() - 260f * backgr.getHeight() / 1024f);
        ufoPath[3] = new UnityEngine.Vector2(135f * backgr.getWidth() / 1024f, backgr.getHeight() + 100f * backgr.getHeight() / 1024f);

        // Only sprites 0 to 9 sway, so the shadow, pig, UFO and ray keep fixed X.
        leafs = new SLeaf[OBJ_SHADOW];
        for (int i = 0; i < leafs.Length; i++) {
            // The sway writes X around this rest position.
            leafs[i].posX = sprites[i].getPositeX();
            // A random start phase keeps the sprites from swaying in step.
            leafs[i].tm = UnityEngine.Random.Range(0f, 1.0f);
        }
        leftTime = WAIT_TIME;
        state = E_STATE.WAIT;
        windSize = 10.0f * ResConfig.getKoef();
        // Zooms so three quarters of the background height fills the screen height plus 2; for a
        // 766-high screen and 1024-high background, 768 / 768 = 1.0.
        RenderMgr.setScale((RenderMgr.getHeight() + 2f) / (backgr.getHeight() * 0.75f));
        // The camera is centred on the pig through limitePosite, using the scale just set.
        Camera2D.setPosite(limitePosite(sprites[OBJ_PIG].getPosite(), RenderMgr.getScale(), backgr));

        MusicMgr.loopMusic(ResConfig.MUSIC_VIDEO2);
    }

    public override void release() {
        // Base resources are freed first, then this scene's layers and sprites.
        base.release();
        backgr.release();
        backgr2.release();
        for (int i = 0; i < sprites.Length; i++) {
            sprites[i].release();
        }
        // Undoes the camera and scale changes made in create.
        Camera2D.setPosite(initCamPos);
        RenderMgr.setScale(1.0f);
    }

    public void process() {
        backgr.process();
        backgr2.process();
        for (int i = 0; i < sprites.Length; i++) {
            sprites[i].process();
        }
        if (state == E_STATE.WAIT) {
            leftTime -= UnityEngine.Time.deltaTime;
            if (leftTime <= 0) {
                state = E_STATE.TRANSFORM;
                leftTime = TRANSFORM_TIME;
                startScale = RenderMgr.getScale();
                // The zoom target is the larger of the two ratios, so the background covers the
                // screen on both axes; a 1280x720 screen on a 1024x1024 background gives
                // max(1282/1024, 722/1024) ≈ 1.252.
                endScale = UnityEngine.Mathf.Max((RenderMgr.getWidth() + 2f) / backgr.getWidth(), (RenderMgr.getHeight() + 2f) / backgr.getHeight());
                startTarget = Camera2D.getPosite();
                endTarget = limitePosite(sprites[OBJ_PIG].getPosite(), endScale, backgr);
            }
        } else if (state == E_STATE.TRANSFORM) {
            // Once processTransform reports completion, the UFO appears at the first path point at
            // zero size and grows as it moves.
            if (processTransform(TRANSFORM_TIME)) {
                sprites[OBJ_UFO].showed = true;
                sprites[OBJ_UFO].setScale(0f, 0f);
                sprites[OBJ_UFO].setPosite(ufoPath[0]);
                curPath = 0;
                leftTime = WAIT05_TIME;
                state = E_STATE.WAIT05;
            }
        } else if (state == E_STATE.WAIT05) {
            leftTime -= UnityEngine.Time.deltaTime;
            if (leftTime <= 0) {
                leftTime = UFO_MOVE_TIME;
                state = E_STATE.UFO_ON;
            }
        } else if (state == E_STATE.UFO_ON) {
            leftTime -= UnityEngine.Time.deltaTime;
            if (leftTime <= 0) {
                curPath++;
                leftTime = UFO_MOVE_TIME;
                // curPath rises after each segment; when it reaches 3 there is no next point, so
                // after segments 0→1, 1→2 and 2→3 the UFO is fixed at full size 1.5.
                if (curPath + 1 >= ufoPath.Length) {
                    state = E_STATE.WAIT2;
                    leftTime = WAIT2_TIME;
                    sprites[OBJ_UFO].setScale(1.5f, 1.5f);
                }
            } else {
                sprites[OBJ_UFO].setPosite(ufoPath[curPath] + (ufoPath[curPath + 1] - ufoPath[curPath]) * (1 - leftTime / UFO_MOVE_TIME));
                // Size grows linearly over the whole path; with curPath 1 and leftTime 0.5, size =
                // 1.5 * (0.5 + 1) / 3 = 0.75.
                float newSize = 1.5f * (1f - leftTime + (1f * curPath)) / (1f * (ufoPath.Length - 1));
                sprites[OBJ_UFO].setScale(newSize, newSize);
            }
        } else if (state == E_STATE.WAIT2) {
            leftTime -= UnityEngine.Time.deltaTime;
            if (leftTime <= 0) {
                state = E_STATE.RAY_ON;
                leftTime = RAY_ON_TIME;
                sprites[OBJ_RAY].showed = true;
                sprites[OBJ_RAY].alphaColor = 0f;
            }
        } else if (state == E_STATE.RAY_ON) {
            leftTime -= UnityEngine.Time.deltaTime;
            if (leftTime <= 0) {
                state = E_STATE.WAIT3;
                leftTime = WAIT3_TIME;
                sprites[OBJ_RAY].alphaColor = 1f;
            } else {
                // The ray alpha rises from 0 to 1 over RAY_ON_TIME.
                sprites[OBJ_RAY].alphaColor = 1 - leftTime / RAY_ON_TIME;
            }
        } else if (state == E_STATE.WAIT3) {
            leftTime -= UnityEngine.Time.deltaTime;
            if (leftTime <= 0) {
                state = E_STATE.TAKE;
                leftTime = TAKE_TIME;
                pigY = sprites[OBJ_PIG].getPositeY();
            }
        } else if (state == E_STATE.TAKE) {
            leftTime -= UnityEngine.Time.deltaTime;
            if (leftTime <= 0) {
                state = E_STATE.WAIT4;
                leftTime = WAIT4_TIME;
                sprites[OBJ_PIG].showed = false;
                sprites[OBJ_SHADOW].showed = false;
            } else {
                // Progress p = 1 - leftTime / TAKE_TIME shrinks the pig to scale 1 - p, lifts it
                // by up to six pig heights and fades the shadow; at leftTime 0.25 the scale is
                // 0.25 and the lift is 4.5 heights.
                sprites[OBJ_PIG].setScale(leftTime / TAKE_TIME, leftTime / TAKE_TIME);
                sprites[OBJ_PIG].setPositeY(pigY + sprites[OBJ_PIG].getHeight() * 6f * (1 - leftTime / TAKE_TIME));
                sprites[OBJ_SHADOW].alphaColor = leftTime / TAKE_TIME;
            }
        } else if (state == E_STATE.WAIT4) {
            leftTime -= UnityEngine.Time.deltaTime;
            if (leftTime <= 0) {
                state = E_STATE.RAY_OFF;
                leftTime = RAY_OFF_TIME;
            }
        } else if (state == E_STATE.RAY_OFF) {
            leftTime -= UnityEngine.Time.deltaTime;
            if (leftTime <= 0) {
                state = E_STATE.WAIT5;
                leftTime = WAIT5_TIME;
                sprites[OBJ_RAY].showed = false;
            } else {
                // The ray alpha falls from 1 to 0, then the ray is hidden.
                sprites[OBJ_RAY].alphaColor = leftTime / RAY_OFF_TIME;
            }
        } else if (state == E_STATE.WAIT5) {
            leftTime -= UnityEngine.Time.deltaTime;
            if (leftTime <= 0) {
                state = E_STATE.UFO_OFF;
                leftTime = UFO_MOVE_TIME;
            }
        } else if (state == E_STATE.UFO_OFF) {
            leftTime -= UnityEngine.Time.deltaTime;
            if (leftTime <= 0) {
                curPath++;
                leftTime = UFO_MOVE_TIME;
                if (curPath + 1 >= ufoPath.Length) {
                    state = E_STATE.WAIT6;
                    leftTime = WAIT6_TIME;
                    sprites[OBJ_UFO].showed = false;
                }
            } else {
                // curPath enters UFO_OFF as 3, so the first increment makes it 4 and ends the
                // state; the flight is a single segment from the last point to the first,
                // shrinking from 1.5 to 0.
                sprites[OBJ_UFO].setPosite(ufoPath[ufoPath.Length - 1] + (ufoPath[0] - ufoPath[ufoPath.Length - 1]) * (1 - leftTime / UFO_MOVE_TIME));
                float newSize = 1.5f * leftTime / UFO_MOVE_TIME;
                sprites[OBJ_UFO].setScale(newSize, newSize);
            }
        } else if (state == E_STATE.WAIT6) {
            leftTime -= UnityEngine.Time.deltaTime;
            if (leftTime <= 0) {
                // The music is silenced once the menu scene switch is requested.
                ScenesMgr.switchScene(new CSceneMenu(CSceneMenu.E_MODE.NONE));
                MusicMgr.silenceMusic();
            }
        }
        // Each phase runs 0 to 1 and wraps, giving a triangle wave between posX - windSize / 2 and
        // posX; with windSize 10, tm 0.25 gives posX - 2.5 and tm 0.75 gives the same X on the way
        // back.
        for (int i = 0; i < leafs.Length; i++) {
            leafs[i].tm += UnityEngine.Time.deltaTime;
            if (leafs[i].tm >= 1) {
                leafs[i].tm = 0;
            }
            if (leafs[i].tm < 0.5f) {
                sprites[i].setPositeX(leafs[i].posX - windSize / 2 + leafs[i].tm * windSize);
            } else {
                sprites[i].setPositeX(leafs[i].posX - windSize / 2 + (1 - leafs[i].tm) * windSize);
            }
        }
        // Checked every frame regardless of state, so the cutscene can be skipped at any point.
        if (TouchMgr.isTouchDown() || Platform.pushBack()) {
            ScenesMgr.switchScene(new CSceneMenu(CSceneMenu.E_MODE.NONE));
            MusicMgr.silenceMusic();
        }
    }

    public void draw() {
        backgr.draw();
        // The UFO is drawn between the two background layers so backgr2 covers it; the loop below
        // skips it so it is not drawn twice.
        sprites[OBJ_UFO].draw();
        backgr2.draw();
        for (int i = 0; i < sprites.Length; i++) {
            if (i != OBJ_UFO) {
                sprites[i].draw();
            }
        }
    }

    public string[] getCacheList() {
        // Lists the same six sprite and image files that create loads.
        string[] res = new string[6];
        res[0] = ResConfig.FINAL_COMIX_BACK_SPRITE_FILENAME;
        res[1] = ResConfig.FINAL_COMIX_BACK_IMAGE_FILENAME;
        res[2] = ResConfig.FINAL_COMIX_OBJECTS_SPRITE_FILENAME;
        res[3] = ResConfig.FINAL_COMIX_OBJECTS_IMAGE_FILENAME;
        res[4] = ResConfig.FINAL_COMIX_BACK2_SPRITE_FILENAME;
        res[5] = ResConfig.FINAL_COMIX_BACK2_IMAGE_FILENAME;
        return res;
    }
}
