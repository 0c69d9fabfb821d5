/*
 * Manages debris pieces that stay hidden and inert until activate, then fall under physics for
 * LIFE_TIME seconds, fade out over DESTROY_TIME and finish. Types before ICE_NUM1 are removed from
 * the level when done; later types return to DISABLED so they can be activated again. process
 * drives the timers. State and remaining time are saved so that a load resumes the same phase, and
 * onEndConstructLevel makes the pig ignore each piece's collider.
 */
using System.IO;
using UnityEngine;

public class CSplinter : CQuadSprite, ILevelObject
{
    public CSplinter()
    {
    }

    // ILevelObject
    #region ILevelObject

    public ObjectTypes.E_OBJECT_TYPE getType() //! vars
    {
        return ObjectTypes.E_OBJECT_TYPE.SPLINTER;
    }

    public void create(int _id, ObjectTypes.E_SPLINTER_TYPE _splinterType, Vector2 posite) //! vars
    {
        id = _id;
        splinterType = _splinterType;

        editMode = false;
        debugName = "Splinter_id" + id;

        enableGameObject();
        enableLocate();
        enableColliders();
        enablePhysic();

        // The type selects the sprite transform and frame. Types before VERT_NUM1 use frames from
        // 7, VERT_NUM1 up to ICE_NUM1 use the 90-degree sheet from frame 7, ice types start at 29
        // and types from TRAP_NUM1 at 50. Each type is offset by its distance from its group's
        // first type; VERT_NUM1 + 2 gives frame 9.
        if (splinterType < ObjectTypes.E_SPLINTER_TYPE.VERT_NUM1)
        {
            createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME);
            setFrame(7 + (int)splinterType);
        }
        else if (splinterType < ObjectTypes.E_SPLINTER_TYPE.VERT_NUM1)
        {
            createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.MIRROR);
            setFrame(7 + (int)(splinterType - ObjectTypes.E_SPLINTER_TYPE.VERT_NUM1));
        }
        else if (splinterType < ObjectTypes.E_SPLINTER_TYPE.ICE_NUM1)
        {
            createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.ROT90);
            setFrame(7 + (int)(splinterType - ObjectTypes.E_SPLINTER_TYPE.VERT_NUM1));
        }
        else if (splinterType < ObjectTypes.E_SPLINTER_TYPE.ICE_NUM1)
        {
            createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.MIRROR_ROT90);
            setFrame(7 + (int)(splinterType - ObjectTypes.E_SPLINTER_TYPE.ICE_NUM1));
        }
        else if (splinterType < ObjectTypes.E_SPLINTER_TYPE.TRAP_NUM1)
        {
            createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME);
            setFrame(29 + (int)(splinterType - ObjectTypes.E_SPLINTER_TYPE.ICE_NUM1));
        }
        else
        {
            createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME);
            setFrame(50 + (int)(splinterType - ObjectTypes.E_SPLINTER_TYPE.TRAP_NUM1));
        }

        addBoxCollider(0.5f, 0.5f);
        // Types before ICE_NUM1 get the brick material; all later types get the
        // ice material.
        if (splinterType < ObjectTypes.E_SPLINTER_TYPE.ICE_NUM1)
        {
            getCollider().material = ResourcesMgr.getResource(ResConfig.BRICK_MATERIAL_NAME).physicMaterial;
        }
        else
        {
            getCollider().material = ResourcesMgr.getResource(ResConfig.ICE_MATERIAL_NAME).physicMaterial;
        }
        // A light body, kept kinematic with collisions off until activate.
        getRigidbody().mass = 0.1f;
        getRigidbody().isKinematic = true;
        getRigidbody().detectCollisions = false;

        showed = false;
        setPosite(posite.x, posite.y);
        state = E_STATE.DISABLED;
        leftTime = 0.0f;
    }

    /// <summary>
    /// Reads fields in saveToWriter's order; version 2 added the rotate-up flag. A piece saved as
    /// DESTROYED is removed right after loading.
    /// </summary>
    public void create(BinaryReader bin, int rmsVersion) //! vars
    {
        // ID
        int _id = bin.ReadInt32();
        splinterType = (ObjectTypes.E_SPLINTER_TYPE)bin.ReadInt32();

        // constructor
        Vector2 posite;
        posite.x = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
        posite.y = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
        create(_id, splinterType, posite);

        // param
        setRotate((float)bin.ReadDouble());
        if (rmsVersion >= 2)
        {
            setRotateUp(bin.ReadBoolean());
        }
        state = (E_STATE)bin.ReadInt32();
        leftTime = (float)bin.ReadDouble();

        if (state == E_STATE.DESTROYED)
        {
            LevelMgr.removeObject(this);
        }
    }

    public void saveToWriter(BinaryWriter bin) //! vars
    {
        // ID
        bin.Write(id);
        bin.Write((int)splinterType);

        // constructor
        bin.Write((double)getPositeX() * ResConfig.getScaleKoef());
        bin.Write((double)getPositeY() * ResConfig.getScaleKoef());

        // param
        bin.Write((double)getRotate());
        bin.Write(getRotateUp());
        bin.Write((int)state);
        bin.Write((double)leftTime);
    }

    public bool isSaveded() //! vars
    {
        return false;
    }

    public void enableEdit() //! vars
    {
        editMode = true;
    }
    public void disableEdit() //! vars
    {
        editMode = false;
    }

    /// <summary>
    /// Shows the piece at full opacity, enables physics and starts a one-second life.
    /// </summary>
    public void activate()
    {
        showed = true;
        alphaColor = 1.0f;
        getRigidbody().isKinematic = false;
        getRigidbody().detectCollisions = true;

        state = E_STATE.LIFE;
        leftTime = LIFE_TIME;
    }

    /// <summary>
    /// Hides and freezes the piece without resetting alpha; activate restores alpha.
    /// </summary>
    public void deactivate()
    {
        showed = false;
        getRigidbody().isKinematic = true;
        getRigidbody().detectCollisions = false;

        state = E_STATE.DISABLED;
    }

    /// <summary>
    /// The pig's collider ignores this splinter, so the two pass through each other.
    /// </summary>
    public void onEndConstructLevel() //! vars
    {
        CPig pig = LevelMgr.getPig();

        if (pig != null)
        {
            Physics.IgnoreCollision(pig.getCollider(),
                                    getCollider());
        }
    }

    public int getLayer() //! vars
    {
        return ResConfig.LAYER_SPLINTERS;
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

    public void postDraw() //! vars
    {
    }

    #endregion

    public void onPause()
    {
    }

    public void onResume()
    {
    }

    public override void process()
    {
        base.process();

        // The timer counts down before the state is checked, so a phase ends on the frame the time
        // reaches zero or below.
        if (leftTime > 0.0f)
        {
            leftTime -= Time.deltaTime;
        }

        if (state == E_STATE.DESTROING)
        {
            // Brick types (0 up to, but not including, ICE_NUM1) are removed from the level; other
            // types go back to DISABLED for reuse.
            if (leftTime <= 0.0f)
            {
                if (splinterType < ObjectTypes.E_SPLINTER_TYPE.ICE_NUM1 &&
                    splinterType >= 0)
                {
                    state = E_STATE.DESTROYED;
                    LevelMgr.removeObject(this);
                }
                else
                {
                    deactivate();
                }
            }
            else
            {
                // Opacity tracks the time left: with DESTROY_TIME 1 and 0.25 s remaining, alpha is
                // 0.25.
                alphaColor = leftTime / DESTROY_TIME;
            }
        }
        else if (state == E_STATE.LIFE)
        {
            if (leftTime <= 0.0f)
            {
                // The end of life starts the fade with a full DESTROY_TIME.
                state = E_STATE.DESTROING;
                leftTime = DESTROY_TIME;
            }
        }
    }

    /// <summary>
    /// Saved as an int, and DESTROYED is acted on when loading.
    /// </summary>
    private enum E_STATE
    {
        DISABLED = 0,
        LIFE,
        DESTROING,
        DESTROYED
    }

    private const float DESTROY_TIME = 1.0f;
    private const float LIFE_TIME = 1.0f;

    private int id;
    private bool editMode;
    private ObjectTypes.E_SPLINTER_TYPE splinterType;
    private E_STATE state;
    private float leftTime;
}
