/*
 * Plays the opening comic before the level scene. A timed state machine zooms in, cross-fades the
 * scene image into the sun, swaps OBJ_CRY_PIG for OBJ_SMILE_PIG with a shadow, zooms out, squashes
 * that sprite and launches it until it passes the background height, then switches to CSceneLevel.
 * The countdown and zoom fields come from CComix. A touch or back press skips to the level scene
 * at any point, and release restores the camera position saved in create and sets scale 1.
 */
using UnityEngine;

public class CSceneBeginComix : CComix, IScene
{
    private enum E_STATE
    {
        WAIT,
        TRANSFORM,
        SHOW_SUN,
        TRANSFORM2,
        WAIT2,
        TOUCH,
        JUMP,
        WAIT3,
        NONE
    }
    private const float WAIT_TIME = 1.5f;
    private const float WAIT2_TIME = 1.0f;
    private const float WAIT3_TIME = 1.0f;
    private const float SUN_TIME = 2f;
    private const float TOUCH_TIME = 0.3f;
    private const float SHADOW_TIME = 0.5f;
    private const float TRANSFORM_TIME = 2.0f;
    /// <summary>
    /// Frame indices in the shared objects sheet; create loads frame i into sprites[i], so each
    /// constant is both the frame number and the array slot.
    /// </summary>
    private const int OBJ_IMAGE = 0;
    private const int OBJ_CRY_PIG = 1;
    private const int OBJ_SMILE_PIG = 3;
    private const int OBJ_SHADOW = 2;

    private Vector2 velos;
    private E_STATE state;
    private Vector2 initCamPos;
    private CQuadSprite backgr;
    private CQuadSprite sun;
    private CQuadSprite[] sprites;
    /// <summary>
    /// Passed unchanged to CSceneLevel on every exit path.
    /// </summary>
    private bool notLoadLevel;

    public CSceneBeginComix(bool _notLoadLevel)
    {
        notLoadLevel = _notLoadLevel;
    }

    public void create()
    {
        backgr = new CQuadSprite();
        backgr.createFromFiles(ResConfig.COMIX_BACK_SPRITE_FILENAME, ResConfig.COMIX_BACK_IMAGE_FILENAME);
        backgr.setFrame(0);
        backgr.setPositeY(backgr.getHeight());
        sun = new CQuadSprite();
        sun.createFromFiles(ResConfig.COMIX_SUN_SPRITE_FILENAME, ResConfig.COMIX_SUN_IMAGE_FILENAME);
        sun.setFrame(0);
        sun.setPositeY(backgr.getHeight());
        sun.showed = false;
        sprites = new CQuadSprite[4];
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i] = new CQuadSprite();
            sprites[i].createFromFiles(ResConfig.COMIX_OBJECTS_SPRITE_FILENAME, ResConfig.COMIX_OBJECTS_IMAGE_FILENAME);
            sprites[i].setFrame(i);
            sprites[i].setPositeY(backgr.getHeight());
        }
        sprites[OBJ_SMILE_PIG].showed = false;
        sprites[OBJ_SHADOW].showed = false;
        // Placed at 400/1024 and 80/1024 of the background size, so the spot follows the
        // background's dimensions.
        sprites[OBJ_SMILE_PIG].setPosite(400 * backgr.getWidth() / 1024, 80 * backgr.getHeight() / 1024);
        sprites[OBJ_SMILE_PIG].transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TSR;
        initCamPos = Camera2D.getPosite();
        state = E_STATE.NONE;
        leftTime = WAIT_TIME;
        state = E_STATE.WAIT;
        // The starting zoom fits three quarters of the background height, plus two units, onto the
        // screen; the camera then centers on OBJ_SMILE_PIG, clamped inside the background.
        RenderMgr.setScale((RenderMgr.getHeight() + 2) / (backgr.getHeight() * 0.75f));
        Camera2D.setPosite(limitePosite(sprites[OBJ_SMILE_PIG].getPosite(), RenderMgr.getScale(), backgr));
        MusicMgr.loopMusic(ResConfig.MUSIC_VIDEO1);
    }

    /// <summary>
    /// Releases this scene's sprites, then puts back the camera position and scale that the scene
    /// changed.
    /// </summary>
    public override void release()
    {
        base.release();
        sun.release();
        backgr.release();
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].release();
        }
        Camera2D.setPosite(initCamPos);
        RenderMgr.setScale(1f);
    }

    /// <summary>
    /// Runs one frame: updates every sprite, advances the current state's countdown, then checks
    /// for a skip.
    /// </summary>
    public void process()
    {
        backgr.process();
        sun.process();
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].process();
        }
        if (state == E_STATE.WAIT)
        {
            leftTime -= Time.deltaTime;
            if (leftTime <= 0)
            {
                state = E_STATE.TRANSFORM;
                leftTime = TRANSFORM_TIME;
                startScale = RenderMgr.getScale();
                // Zooms until the screen height covers the background height minus 1.3 pig
                // heights; the target puts the view's left edge and its edge at y equal to the
                // background height one unit inside the background.
                endScale = (RenderMgr.getHeight() + 2) / (backgr.getHeight() - sprites[OBJ_SMILE_PIG].getHeight() * 1.3f); 
                startTarget = Camera2D.getPosite();
                endTarget = new Vector2(1 + RenderMgr.getHalfWidth() / endScale, -1 + backgr.getHeight() - RenderMgr.getHalfHeight() / endScale);
            }
        }
        else if (state == E_STATE.TRANSFORM)
        {
            if (processTransform(TRANSFORM_TIME))
            {
                state = E_STATE.SHOW_SUN;
                leftTime = SUN_TIME;
                sun.showed = true;
                sun.alphaColor = 0f;
            }
        }
        else if (state == E_STATE.SHOW_SUN)
        {
            leftTime -= Time.deltaTime;
            if (leftTime <= 0)
            {
                sprites[OBJ_IMAGE].showed = false;
                sprites[OBJ_CRY_PIG].showed = false;
                sprites[OBJ_SHADOW].showed = true;
                sprites[OBJ_SMILE_PIG].showed = true;
                // Forces full sun alpha, because the last fade step always stops short of 1.
                sun.alphaColor = 1;
                leftTime = TRANSFORM_TIME;
                startScale = RenderMgr.getScale();
                // The larger of the two ratios is the smallest zoom at which the background still
                // covers the whole screen in both directions.
                endScale = Mathf.Max((RenderMgr.getWidth() + 2) / backgr.getWidth(), (RenderMgr.getHeight() + 2) / backgr.getHeight()); 
                startTarget = Camera2D.getPosite();
                endTarget = limitePosite(sprites[OBJ_SMILE_PIG].getPosite(), endScale, backgr);
                state = E_STATE.TRANSFORM2;
            }
            else
            {
                // Cross-fade: with leftTime 0.5 of 2, the image alpha is 0.25 and the sun's is
                // 0.75.
                sprites[OBJ_IMAGE].alphaColor = leftTime / SUN_TIME;
                sun.alphaColor = 1 - leftTime / SUN_TIME;
            }
        }
        else if (state == E_STATE.TRANSFORM2)
        {
            if (processTransform(TRANSFORM_TIME))
            {
                state = E_STATE.WAIT2;
                leftTime = WAIT2_TIME;
            }
        }
        else if (state == E_STATE.WAIT2)
        {
            leftTime -= Time.deltaTime;
            if (leftTime <= 0)
            {
                state = E_STATE.TOUCH;
                leftTime = TOUCH_TIME;
            }
        }
        else if (state == E_STATE.TOUCH)
        {
            leftTime -= Time.deltaTime;
            if (leftTime <= 0)
            {
                state = E_STATE.JUMP;
                // Launch direction (1, 3) normalized and scaled to 2600 times ResConfig.getKoef(),
                // which makes the vertical part about 2467 times that factor.
                velos = new Vector2(1, 3);
                velos.Normalize();
                velos *= 2600 * ResConfig.getKoef();
                leftTime = SHADOW_TIME;
                // Undoes the squash from TOUCH before the jump starts.
                sprites[OBJ_SMILE_PIG].setScale(1, 1);
            }
            else
            {
                // Squash over TOUCH_TIME: height scale goes from 1 to 0.75 while width scale goes
                // from 1 to 1.25.
                sprites[OBJ_SMILE_PIG].setScaleY(0.75f + 0.25f * leftTime / TOUCH_TIME);   
                sprites[OBJ_SMILE_PIG].setScaleX(1f + 0.25f * (1 - leftTime / TOUCH_TIME));
            }
        }
        else if (state == E_STATE.JUMP)
        {
            // Constant downward acceleration of 1500 times the factor per second; meanwhile the
            // shadow fades over SHADOW_TIME and is then hidden.
            velos.y -= 1500 * ResConfig.getKoef() * Time.deltaTime;
            sprites[OBJ_SMILE_PIG].setPosite(sprites[OBJ_SMILE_PIG].getPosite() + velos * Time.deltaTime);
            if (leftTime > 0)
            {
                leftTime -= Time.deltaTime;
            }
            if (leftTime <= 0)
            {
                sprites[OBJ_SHADOW].showed = false;
            }
            else
            {
                sprites[OBJ_SHADOW].alphaColor = leftTime / SHADOW_TIME;
            }
            // Leaves only once the sprite's lowest point has reached the background height and the
            // shadow fade has finished.
            if (sprites[OBJ_SMILE_PIG].getPositeY() + sprites[OBJ_SMILE_PIG].getMinY() >= backgr.getHeight() && leftTime <= 0)
            {
                state = E_STATE.WAIT3;
                leftTime = WAIT3_TIME;
            }
        }
        else if (state == E_STATE.WAIT3)
        {
            // leftTime is no longer decremented once it reaches zero, and from then on the level
            // scene switch is made.
            if (leftTime > 0)
            {
                leftTime -= Time.deltaTime;
            }
            if (leftTime <= 0)
            {
                MusicMgr.silenceMusic();
                ScenesMgr.switchScene(new CSceneLevel(notLoadLevel));
            }
        }
        // Checked every frame after the state step, so a touch or back press in any state skips
        // the rest of the comic.
        if (TouchMgr.isTouchDown() || Platform.pushBack())
        {
            MusicMgr.silenceMusic();
            ScenesMgr.switchScene(new CSceneLevel(notLoadLevel));
        }
    }

    public void draw()
    {
        backgr.draw();
        sun.draw();
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].draw();
        }
    }

    /// <summary>
    /// Lists the same six sprite and image files that create loads.
    /// </summary>
    public string[] getCacheList()
    {
        string[] list = new string[6];
        list[0] = ResConfig.COMIX_BACK_SPRITE_FILENAME;
        list[1] = ResConfig.COMIX_BACK_IMAGE_FILENAME;
        list[2] = ResConfig.COMIX_OBJECTS_SPRITE_FILENAME;
        list[3] = ResConfig.COMIX_OBJECTS_IMAGE_FILENAME;
        list[4] = ResConfig.COMIX_SUN_SPRITE_FILENAME;
        list[5] = ResConfig.COMIX_SUN_IMAGE_FILENAME;
        return list;
    }
}
