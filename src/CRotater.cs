/*
 * Provides a toggleable rotating device in which this object is the fixed base and the CTmpPart
 * fix is the spinning part, sharing its position. If PublicRelations.isMotorsSupport() is true,
 * fix is a physics body joined to the base by a motor-driven HingeJoint; otherwise process turns
 * fix by hand each frame. doAction switches between ROTATE and STOP. The state is saved together
 * with CJoint's joint data and reloaded.
 */
using System.IO;
using UnityEngine;

public class CRotater : CJoint, ILevelObject
{
    /// <summary>
    /// Seconds per full turn; a value of 5 gives 360 / 5 = 72 degrees per second. Zero means no
    /// turning in either mode.
    /// </summary>
    public float turnoverTime;


    public CRotater()
    {
    }

    // ILevelObject
    #region ILevelObject

    public ObjectTypes.E_OBJECT_TYPE getType() //! vars
    {
        return ObjectTypes.E_OBJECT_TYPE.ROTATER;
    }

    /// <summary>
    /// The base CJoint create runs before sprite setup, and VERTECAL loads both sprites rotated 90
    /// degrees. fix gets mass 100 and starts kinematic, and the final rotate leaves a new rotater
    /// in ROTATE.
    /// </summary>
    public void create(int _id, ObjectTypes.E_ROTATER_TYPE _rotaterType, Vector2 posite) //! vars
    {
        id = _id;
        editMode = false;
        rotaterType = _rotaterType;

        debugName = "Rotater_id" + id;

        create();

        fix = new CTmpPart();
        if (rotaterType == ObjectTypes.E_ROTATER_TYPE.HORIZONTAL)
        {
            createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME);
            fix.createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME);
        }
        else if (rotaterType == ObjectTypes.E_ROTATER_TYPE.VERTECAL)
        {
            createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.ROT90);
            fix.createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.ROT90);
        }
        fix.setFrame(0);
        fix.debugName = "Rotater_id" + id + "_tmp";
        fix.enableGameObject();
        fix.enableLocate();
        fix.enableColliders();
        fix.addBoxCollider(1.0f, 1.0f);
        if (PublicRelations.isMotorsSupport())
        {
            fix.enablePhysic();
            fix.setKinematic(true);
            fix.getRigidbody().mass = 100.0f;
        }

        setFrame(1);
        enableGameObject();
        enableLocate();
        enableColliders();
        addBoxCollider(1.0f, 1.0f);
        if (PublicRelations.isMotorsSupport())
        {
            enablePhysic();
            setKinematic(true);
        }
        setPosite(posite);

        turnoverTime = 5.0f;
        // Cleared so that the first rotate adds a HingeJoint; later calls reuse it.
        fixJoint = null;
        rotate();
    }

    /// <summary>
    /// create already starts rotation. Files from version 10 on also store state and CJoint data,
    /// and updateRotate then reapplies the saved state; older files just rotate. Version 2 added
    /// fix's rotate-up flag.
    /// </summary>
    public override void create(BinaryReader bin, int rmsVersion) //! vars
    {
        // ID
        int _id = bin.ReadInt32();

        // constructor
        Vector2 posite;
        posite.x = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
        posite.y = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
        rotaterType = (ObjectTypes.E_ROTATER_TYPE)bin.ReadInt32();
        create(_id, rotaterType, posite);

        // param
        turnoverTime = (float)bin.ReadDouble();

        fix.setRotate((float)bin.ReadDouble());
        if (rmsVersion >= 2)
        {
            fix.setRotateUp(bin.ReadBoolean());
        }

        if (rmsVersion >= 10)
        {
            state = (E_STATE)bin.ReadInt32();
            base.create(bin, rmsVersion);
            updateRotate();
        }
        else
        {
            rotate();
        }
    }

    public override void release()
    {
        fix.release();
        base.release();
    }

    public override void saveToWriter(BinaryWriter bin) //! vars
    {
        // ID
        bin.Write(id);

        // constructor
        bin.Write((double)getPositeX() * ResConfig.getScaleKoef());
        bin.Write((double)getPositeY() * ResConfig.getScaleKoef());
        bin.Write((int)rotaterType);

        // param
        bin.Write((double)turnoverTime);

        // Field order must match create(BinaryReader), with the CJoint data last.
        bin.Write((double)fix.getRotate());
        bin.Write(fix.getRotateUp());

        bin.Write((int)state);

        base.saveToWriter(bin);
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

    /// <summary>
    /// Reapplies the current state: rotate re-arms the hinge motor, and stop makes fix kinematic
    /// when motors are supported.
    /// </summary>
    public void updateRotate()
    {
        if (state == E_STATE.ROTATE)
        {
            rotate();
        }
        else if (state == E_STATE.STOP)
        {
            stop();
        }
    }

    public void onEndConstructLevel() //! vars
    {
        updateRotate();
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
        return this;
    }

    #endregion

    public override void process()
    {
        base.process();

        fix.process();
        if (PublicRelations.isMotorsSupport() == false)
        {
            // Manual turning: with turnoverTime 5 and a 1/60 s frame, each step adds 1.2 degrees.
            if (state == E_STATE.ROTATE && turnoverTime != 0.0f)
            {
                fix.setRotate(fix.getRotate() + 360.0f / turnoverTime * Time.deltaTime);
            }
        }
    }

    public override void draw()
    {
        fix.draw();
        base.draw();
    }

    public void postDraw()
    {
    }

    public override bool isActionDo()
    {
        return state == E_STATE.ROTATE;
    }

    public override void doAction()
    {
        if (isActionDo())
        {
            stop();
        }
        else
        {
            rotate();
        }
    }

    public override void onPause()
    {
        base.onPause();
    }

    public override void onResume()
    {
        base.onResume();
    }

    public CPhysicObject2D getFix()
    {
        return fix;
    }

    /// <summary>
    /// With motors, fix follows the base only while kinematic (stopped); while it spins, its
    /// position is left to the hinge. Without motors it always follows.
    /// </summary>
    protected override void onChangePosite()
    {
        base.onChangePosite();

        if (PublicRelations.isMotorsSupport() == true)
        {
            if (fix.getKinematic() == true)
            {
                fix.setPosite(getPosite());
            }
        }
        else
        {
            fix.setPosite(getPosite());
        }
    }

    /// <summary>
    /// With motors, fix becomes dynamic and the z-axis hinge links it to the base rigidbody. A very
    /// large motor force drives it at -360 / turnoverTime degrees per second, which is -72 for a
    /// value of 5.
    /// </summary>
    private void rotate()
    {
        if (PublicRelations.isMotorsSupport())
        {
            fix.setKinematic(false);
            if (fixJoint == null)
            {
                fixJoint = fix.getGameObject().AddComponent<HingeJoint>();
            }

            fixJoint.connectedBody = getRigidbody();
            fixJoint.axis = new Vector3(0.0f, 0.0f, 1.0f);

            fixJoint.useMotor = true;
            fixJoint.useLimits = false;

            JointMotor motor = new JointMotor();
            motor.force = 999999.0f;
            motor.freeSpin = false;
            if (turnoverTime != 0.0f)
            {
                motor.targetVelocity = -360.0f / turnoverTime;
            }
            else
            {
                motor.targetVelocity = 0.0f;
            }
            fixJoint.motor = motor;
        }

        state = E_STATE.ROTATE;
    }

    /// <summary>
    /// With motors, making fix kinematic halts it while the hinge stays attached; without motors,
    /// the state change alone stops process from turning it.
    /// </summary>
    private void stop()
    {
        if (PublicRelations.isMotorsSupport())
        {
            fix.setKinematic(true);
        }

        state = E_STATE.STOP;
    }

    private int id;
    private bool editMode;
    private ObjectTypes.E_ROTATER_TYPE rotaterType;

    private E_STATE state;
    private CTmpPart fix;
    private HingeJoint fixJoint;

    /// <summary>
    /// Saved as an int.
    /// </summary>
    private enum E_STATE
    {
        ROTATE = 0,
        STOP
    }
}
