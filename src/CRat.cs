/*
 * Runs a rat hazard that hides and periodically pops out with a separate animated sprite, ratSpr;
 * if the pig is within reach, the rat grabs it and the level is lost. process runs a WAIT, SHOW,
 * then HIDE or TAKE cycle: a countdown chooses when to show, and the end of the show animation
 * decides between grab and hide. During TAKE the pig is pinned to the rat's reach edge. This
 * object draws a fixed frame, while ratSpr follows its position and is drawn in postDraw.
 */
using System;
using System.IO;
using UnityEngine;

public class CRat : CQuadSprite, ILevelObject
{
    /// <summary>
    /// Bounds, in seconds, for the random wait before each appearance; both values are saved and
    /// reloaded.
    /// </summary>
    public float minTime = 2.0f;
    public float maxTime = 5.0f;

    public CRat()
    {
    }

    // ILevelObject
    #region ILevelObject

    public ObjectTypes.E_OBJECT_TYPE getType() //! vars
    {
        return ObjectTypes.E_OBJECT_TYPE.RAT;
    }

    /// <summary>
    /// Non-LEFT types load their sprites mirrored. ratSpr starts hidden in WAIT with a random first
    /// delay between minTime and maxTime.
    /// </summary>
    public void create(int _id, ObjectTypes.E_RAT_TYPE _ratType, Vector2 posite) //! vars
    {
        id = _id;
        ratType = _ratType;

        editMode = false;
        debugName = "Rat_id" + id;

        ratSpr = new CTmpPart();

        if (ratType == ObjectTypes.E_RAT_TYPE.LEFT)
        {
            createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME);
        }
        else
        {
            createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.MIRROR);
        }
        setFrame(37);
        setPosite(posite.x, posite.y);

        if (ratType == ObjectTypes.E_RAT_TYPE.LEFT)
        {
            ratSpr.createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME);
        }
        else
        {
            ratSpr.createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.MIRROR);
        }
        ratSpr.setFrame(29);
        // activeWidth is the x extent of frame 29, taken before any animation: the right edge for
        // LEFT rats, the left edge for mirrored ones. detectPig and the TAKE pinning both measure
        // from ratSpr x plus this offset.
        if (ratType == ObjectTypes.E_RAT_TYPE.LEFT)
        {
            activeWidth = ratSpr.getMaxX();
        }
        else
        {
            activeWidth = ratSpr.getMinX();
        }
        ratSpr.setPosite(posite.x, posite.y);
        ratSpr.debugName = "Rat_id" + id + "_tmp";

        lastTime = UnityEngine.Random.Range(minTime, maxTime);

        resetState();
    }

    /// <summary>
    /// Reads fields in saveToWriter's order. create runs first and resets to WAIT, so the loaded
    /// state, timers and pigY overwrite its defaults.
    /// </summary>
    public void create(BinaryReader bin, int rmsVersion)
    {
        // ID
        int _id = bin.ReadInt32();
        ratType = (ObjectTypes.E_RAT_TYPE)bin.ReadInt32();

        // constructor
        Vector2 posite;
        posite.x = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
        posite.y = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
        create(_id, ratType, posite);

        // param
        int frame;
        bool looped, playing, fronted;

        frame = bin.ReadInt32();
        // Files older than version 16 store a frame that is replaced with 2.
        if (rmsVersion < 16)
        {
            frame = 2;
        }
        playing = bin.ReadBoolean();
        looped = bin.ReadBoolean();
        fronted = bin.ReadBoolean();

        state = (E_STATE)bin.ReadInt32();
        lastTime = (float)bin.ReadDouble();
        minTime = (float)bin.ReadDouble();
        maxTime = (float)bin.ReadDouble();

        pigY = (float)bin.ReadDouble();


        // Chooses the animation matching the state (9 for grab, 10 for hide, 8 otherwise), then
        // restores the playback position from the saved frame and flags.
        if (state != E_STATE.WAIT)
        {
            ratSpr.showed = true;
        }

        if (state == E_STATE.TAKE)
        {
            ratSpr.setAnimate(9);
        }
        else if (state == E_STATE.HIDE)
        {
            ratSpr.setAnimate(10);
        }
        else
        {
            ratSpr.setAnimate(8);
        }

        // A rat saved mid-grab loses the level as soon as it is loaded.
        if (state == E_STATE.TAKE)
        {
            LevelMgr.loseLevel(LevelMgr.E_LOSE_TYPE.RAT);
        }

        if (playing)
        {
            ratSpr.playAnimate(frame, fronted, looped);
        }
        else
        {
            ratSpr.setAnimateFrame(frame);
        }
    }

    /// <summary>
    /// ratSpr belongs to this object and is released before the base.
    /// </summary>
    public override void release()
    {
        ratSpr.release();
        base.release();
    }

    public void saveToWriter(BinaryWriter bin) //! vars
    {
        // ID
        bin.Write(id);
        bin.Write((int)ratType);

        // constructor
        bin.Write((double)getPositeX() * ResConfig.getScaleKoef());
        bin.Write((double)getPositeY() * ResConfig.getScaleKoef());

        // param
        bin.Write(ratSpr.getCurrentAnimateFrame());
        bin.Write(ratSpr.isAnimatePlaying());
        bin.Write(ratSpr.isAnimateLooped());
        bin.Write(ratSpr.isAnimateFronted());

        bin.Write((int)state);
        bin.Write((double)lastTime);
        bin.Write((double)minTime);
        bin.Write((double)maxTime);
        bin.Write((double)pigY);
    }

    public bool isSaveded() //! vars
    {
        return true;
    }

    public void enableEdit() //! vars
    {
        editMode = true;
    }
    public void disableEdit() //! vars
    {
        editMode = false;
    }

    public void onEndConstructLevel() //! vars
    {
    }

    public int getLayer() //! vars
    {
        return ResConfig.LAYER_OBJECTS;
    }

    public int getId() //! vars
    {
        return id;
    }

    public bool isEditing() //! vars
    {
        return editMode;
    }

    public CObject2D getObject() //! vars
    {
        return this;
    }

    public CTouch getTouch() //! vars
    {
        return this;
    }

    public CSwitcher getSwitcher() //! vars
    {
        return null;
    }

    public CJoint getJoint() //! vars
    {
        return null;
    }

    #endregion

    public override void draw()
    {
        base.draw();
    }

    public void postDraw()
    {
        ratSpr.draw();
    }

    public void onPause()
    {
    }

    public void onResume()
    {
    }

    public override void process()
    {
        base.process();
        ratSpr.process();

        // The timer counts down in every state and stops once it reaches zero or below. It is
        // reset when the rat appears, not when it hides, so the show and hide animations eat into
        // the next wait: if 3 s is picked and the animations take 1 s, WAIT lasts 2 s more. If the
        // time has already run out when HIDE ends, the rat shows again on the next frame.
        if (lastTime > 0.0f)
        {
            lastTime -= Time.deltaTime;
        }

        if (state == E_STATE.WAIT)
        {
            if (lastTime <= 0.0f)
            {
                ratSpr.setAnimate(8);
                state = E_STATE.SHOW;
                ratSpr.showed = true;
                ratSpr.playAnimate();

                lastTime = UnityEngine.Random.Range(minTime, maxTime);
            }
        }
        else if (state == E_STATE.SHOW)
        {
            if (ratSpr.isAnimateEnded())
            {
                // The grab decision is made once, when the show animation ends; pigY freezes the
                // pig's height for the drag.
                if (detectPig())
                {
                    ratSpr.setAnimate(9);
                    state = E_STATE.TAKE;
                    ratSpr.playAnimate();

                    CPig pig = LevelMgr.getPig();
                    pig.stateRatBlock();
                    pigY = pig.getObject().getPositeY();

                    Achievements.onRat();
                }
                else
                {
                    ratSpr.setAnimate(10);
                    state = E_STATE.HIDE;
                    ratSpr.playAnimate();
                }
            }
        }
        else if (state == E_STATE.HIDE)
        {
            if (ratSpr.isAnimateEnded())
            {
                resetState();
            }
        }
        else if (state == E_STATE.TAKE)
        {
            if (ratSpr.isAnimateEnded())
            {
                CPig pig = LevelMgr.getPig();

                // After the grab animation, the level is lost only once pig.stateRat() returns
                // true; until then this check repeats every frame.
                if (pig.stateRat())
                {
                    ratSpr.showed = false;
                    LevelMgr.loseLevel(LevelMgr.E_LOSE_TYPE.RAT);
                }
            }
            else
            {
                // While the grab animation plays, the pig's x follows ratSpr's reach edge each
                // frame and its y stays at pigY.
                CPig pig = LevelMgr.getPig();
                if (ratType == ObjectTypes.E_RAT_TYPE.LEFT)
                {
                    pig.getObject().setPosite(ratSpr.getPositeX() + ratSpr.getMaxX(),
                                              pigY);
                }
                else
                {
                    pig.getObject().setPosite(ratSpr.getPositeX() + ratSpr.getMinX(),
                                              pigY);
                }
            }
        }
    }

    protected override void onChangePosite()
    {
        base.onChangePosite();

        ratSpr.setPosite(getPosite());
    }

    private void resetState()
    {
        state = E_STATE.WAIT;
        ratSpr.showed = false;
    }

    /// <summary>
    /// Returns true when the pig is not being edited, is not BOLETUS, and its origin lies above
    /// ratSpr's bottom while its top lies below ratSpr's top. It must also overlap horizontally the
    /// span between ratSpr x and x plus activeWidth; the mirrored branch swaps which pig edge is
    /// compared with each end.
    /// </summary>
    private bool detectPig()
    {
        CPig pig = LevelMgr.getPig();
        if (pig != null && pig.isEditing() == false &&
            pig.getState() != CPigContainer.E_STATE.BOLETUS &&
            pig.getObject().getPositeY() >
            (ratSpr.getPositeY() + ratSpr.getMinY()) &&
            (pig.getObject().getPositeY() +
            pig.getMaxY()) < (ratSpr.getPositeY() +
            ratSpr.getMaxY()))
        {
            if (ratType == ObjectTypes.E_RAT_TYPE.LEFT)
            {
                if ((pig.getObject().getPositeX() + pig.getMaxX()) > ratSpr.getPositeX() &&
                    (pig.getObject().getPositeX() + pig.getMinX()) < (ratSpr.getPositeX() + activeWidth))
                {
                    return true;
                }
            }
            else
            {
                if ((pig.getObject().getPositeX() + pig.getMinX()) < ratSpr.getPositeX() &&
                    (pig.getObject().getPositeX() + pig.getMaxX()) > (ratSpr.getPositeX() + activeWidth))
                {
                    return true;
                }
            }
        }

        return false;
    }

    private int id;
    private bool editMode;
    private ObjectTypes.E_RAT_TYPE ratType;

    private E_STATE state;
    /// <summary>
    /// Seconds left until the next appearance; see process.
    /// </summary>
    private float lastTime;
    private float pigY;

    private float activeWidth;

    private CTmpPart ratSpr;

    private enum E_STATE
    {
        WAIT,
        SHOW,
        HIDE,
        TAKE
    }
}
