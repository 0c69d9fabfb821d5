/*
 * Handles one small piece of the level's pig (CPig) that appears while the pig is in the BOLETUS
 * state. The piece rolls under physics, then either shrinks away or grows back into the full pig.
 * It runs a four-value state machine: create and load set it up, process drives the shrink and
 * grow animations and tap handling, onStabilSleep reacts when the body comes to rest, and
 * bigPigFromHere or the last piece to settle switches to TO_MAX. When growth reaches full size,
 * makePig moves the shared CPig to this spot and hands over velocity or the velcro hold. Sibling
 * mini pigs are found through the ids in pig.miniPigs, looked up via LevelMgr.
 */
using System.IO;
using UnityEngine;

public class CMiniPig : CQuadSprite, ILevelObject
{
    /// <summary>
    /// Scale change per second during TO_MIN and TO_MAX; growing from MIN_SCALE 0.5 to 1.0 takes
    /// 0.5 / 2 = 0.25 s.
    /// </summary>
    private const float SCALE_VELOS = 2f;
    private const float MIN_SCALE = 0.5f;

    public CMiniPig()
    {
    }

    // ILevelObject
    #region ILevelObject

    public ObjectTypes.E_OBJECT_TYPE getType() //! vars
    {
        return ObjectTypes.E_OBJECT_TYPE.MINI_PIG;
    }

    /// <summary>
    /// Builds a fresh mini pig at posite with sprite, physics and collider, then leaves it
    /// deactivated (hidden, kinematic, no collisions) at MIN_SCALE until activate is called.
    /// </summary>
    public void create(int _id, Vector2 posite) //! vars
    {
        id = _id;

        editMode = false;
        debugName = "MiniPig_id" + id;

        enableGameObject();
        enableLocate();
        enableColliders();
        enablePhysic();
        setAutoSleep(false);

        transformType = E_TRANSFORM_TYPE.TFM_TSR;

        createFromFiles(ResConfig.PIG_SPRITE_FILENAME, ResConfig.PIG_IMAGE_FILENAME);
        setFrame(0);

        // The collider centre is nudged right by 6.5% of the width and down by 1.5% of the height.
        // The radius is 0.875 of a quarter of the mean side; for width = height = 2 it is 0.875 *
        // 4 / 8 = 0.4375.
        addSphereCollider(new Vector2(getCenter().x + getWidth() * 0.065f, getCenter().y - getHeight() * 0.015f),
                          0.875f * (getWidth() + getHeight()) / 8.0f);
        getCollider().material = ResourcesMgr.getResource(ResConfig.PIG_MATERIAL_NAME).physicMaterial;
        getRigidbody().angularDrag = 5.0f;
        getRigidbody().mass = 1.0f;
        getRigidbody().collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;

        setSelect(getCircleSelectData(1.0f));

        deactivate();

        setPosite(posite);
        // deactivate leaves scale untouched, so the hidden piece waits here at half size.
        setScale(MIN_SCALE, MIN_SCALE);
    }

    /// <summary>
    /// Positions are stored multiplied by getScaleKoef and divided back here; the field layout
    /// depends on rmsVersion.
    /// </summary>
    public void create(BinaryReader bin, int rmsVersion) //! vars
    {
        // ID
        int _id = bin.ReadInt32();

        // constructor
        Vector2 posite;
        posite.x = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
        posite.y = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
        create(_id, posite);

        // param
        Vector2 velo;
        // Version 5 and older use an earlier field order with a different position for voidFrame;
        // the velocity read here is not applied to the body.
        if (rmsVersion <= 5)
        {
            state = (E_STATE)bin.ReadInt32();
            bin.ReadDouble(); // velo.x
            voidFrame = bin.ReadBoolean();

            velo.x = (float)bin.ReadDouble() / ResConfig.getScaleKoef();
            velo.y = (float)bin.ReadDouble() / ResConfig.getScaleKoef();
            setRotate((float)bin.ReadDouble());
            setRotateUp(bin.ReadBoolean());
        }
        else
        {
            state = (E_STATE)bin.ReadInt32();
            voidFrame = bin.ReadBoolean();

            // Versions 6 to 12 carry two doubles that are read and dropped so the following fields
            // stay aligned. Version 13 and later store the kinematic flag, followed by linear and
            // angular velocity only for a dynamic body.
            if (rmsVersion < 13)
            {
                bin.ReadDouble();
                bin.ReadDouble();
            }
            else
            {
                setKinematic(bin.ReadBoolean());
                if (getKinematic() == false)
                {
                    velo.x = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
                    velo.y = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
                    setVelocity(velo);
                    setAngularVelocity((float)bin.ReadDouble());
                }
            }

            setRotate((float)bin.ReadDouble());
            setRotateUp(bin.ReadBoolean());

            Vector2 scale;
            scale.x = (float)bin.ReadDouble();
            scale.y = (float)bin.ReadDouble();
            setScale(scale);
        }

        // Reapplies the saved state. activate forces state back to ACTIVE and resets scale to
        // MIN_SCALE, voidFrame, wallCol and velcroId, so TO_MIN and TO_MAX are written again after
        // it.
        if (state == E_STATE.ACTIVE)
        {
            activate();
        }
        else if (state == E_STATE.DEACTIVE)
        {
            deactivate();
        }
        else if (state == E_STATE.TO_MIN)
        {
            activate();
            state = E_STATE.TO_MIN;
        }
        else if (state == E_STATE.TO_MAX)
        {
            activate();
            state = E_STATE.TO_MAX;
        }
    }

    /// <summary>
    /// Writes the newest layout, the one read by the rmsVersion 13+ branch of create. The order is:
    /// id, scaled position, state, voidFrame, kinematic flag, the velocity triple only when not
    /// kinematic, rotation, rotate-up flag and both scale axes.
    /// </summary>
    public void saveToWriter(BinaryWriter bin) //! vars
    {
        // ID
        bin.Write(id);

        // constructor
        bin.Write((double)getPositeX() * ResConfig.getScaleKoef());
        bin.Write((double)getPositeY() * ResConfig.getScaleKoef());

        // param
        bin.Write((int)state);
        bin.Write(voidFrame);
        bin.Write(getKinematic());
        if (getKinematic() == false)
        {
            bin.Write((double)getVelocity().x * ResConfig.getScaleKoef());
            bin.Write((double)getVelocity().y * ResConfig.getScaleKoef());
            bin.Write((double)getAngularVelocity());
        }
        bin.Write((double)getRotate());
        bin.Write(getRotateUp());
        bin.Write((double)getScaleX());
        bin.Write((double)getScaleY());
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

    public void onEndConstructLevel() //! vars
    {
        // Makes every pair of listed mini pigs ignore each other's colliders. Both orders are
        // passed, so 3 mini pigs yield 6 calls.
        CPig pig = LevelMgr.getPig();
        if (pig != null)
        {
            CMiniPig[] objs = new CMiniPig[pig.miniPigs.Length];
            for (int i = 0; i < pig.miniPigs.Length; i++)
                objs[i] = (CMiniPig)LevelMgr.findObject(ObjectTypes.E_OBJECT_TYPE.MINI_PIG, pig.miniPigs[i]);

            for (int i = 0; i < objs.Length; i++)
                for (int j = 0; j < objs.Length; j++)
                    if (i != j)
                        Physics.IgnoreCollision(objs[i].getCollider(), objs[j].getCollider());
        }
    }

    public void onPause() //! vars
    {
    }

    public void onResume() //! vars
    {
    }

    public int getLayer() //! vars
    {
        return ResConfig.LAYER_PIG;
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

    /// <summary>
    /// Shows the piece, restores physics and resets per-life flags. voidFrame false makes the next
    /// process skip tap handling once, wallCol false re-arms the in-air achievement check, and
    /// velcroId -1 means no velcro is held.
    /// </summary>
    public void activate()
    {
        showed = true;
        setScale(MIN_SCALE, MIN_SCALE);
        getRigidbody().isKinematic = false;
        getRigidbody().detectCollisions = true;
        state = E_STATE.ACTIVE;
        voidFrame = false;
        wallCol = false;
        velcroId = -1;
    }
    /// <summary>
    /// Hides and freezes the piece; scale and position are left as they are.
    /// </summary>
    public void deactivate()
    {
        showed = false;
        getRigidbody().isKinematic = true;
        getRigidbody().detectCollisions = false;
        state = E_STATE.DEACTIVE;
    }
    public override void process()
    {
        base.process();

        // Shrinking: x scale drops by SCALE_VELOS per second and y copies x to keep it uniform, so
        // from 0.5 it reaches 0 after 0.25 s and the piece deactivates. These scale steps run
        // before the voidFrame check, so they also advance on the skipped frame.
        if (state == E_STATE.TO_MIN)
        {
            setScaleX(getScaleX() - SCALE_VELOS * Time.deltaTime);
            setScaleY(getScaleX());

            if (getScaleX() <= 0.0f)
            {
                deactivate();
            }
        }

        // Growing: once x scale reaches 1 it is clamped to exactly 1, makePig transfers position
        // and motion to the full pig, and this piece hides.
        if (state == E_STATE.TO_MAX)
        {
            setScaleX(getScaleX() + SCALE_VELOS * Time.deltaTime);
            setScaleY(getScaleX());

            if (getScaleX() >= 1.0f)
            {
                setScale(1.0f, 1.0f);
                makePig();
                deactivate();
            }
        }

        // чтобы не было автоматического срабатывания
        // физики происходят в апдейте, а не в физ апдейте :(
        if (voidFrame == false)
        {
            voidFrame = true;
            return;
        }

        // Only pieces that are ACTIVE or shrinking test the tap. Every such piece sees the same
        // tap, but the merge itself targets the nearest piece.
        if (state == E_STATE.ACTIVE || state == E_STATE.TO_MIN)
        {
            if (TouchMgr.isTouchDown())
            {
                CPig pig = LevelMgr.getPig();
                if (pig != null)
                {
                    // A tap only counts while the full pig is split and lands within a 2 x 2 box
                    // scaled by the bonus factor; the merge then happens at the shown mini pig
                    // nearest the tap, not necessarily this one.
                    if (pig.getState() == CPigContainer.E_STATE.BOLETUS &&
                        isSelected(TouchMgr.toCameraCoords(TouchMgr.getTouchPosite()),
                                   new Vector2(2.0f * ResConfig.actBonusScale, 2.0f * ResConfig.actBonusScale)))
                    {
                        Vector2 mPos = TouchMgr.toCameraCoords(TouchMgr.getTouchPosite());

                        // This piece starts as the candidate, and others replace it only when
                        // strictly closer, so ties keep this one. Deactivated pieces are skipped,
                        // and distances use position plus sprite centre.
                        CMiniPig find = this;

                        Vector2 myPos = getPosite() + getCenter() - mPos;
                        float dist = myPos.magnitude;

                        for (int i = 0; i < pig.miniPigs.Length; i++)
                        {
                            CMiniPig it = (CMiniPig)LevelMgr.findObject(ObjectTypes.E_OBJECT_TYPE.MINI_PIG, pig.miniPigs[i]);
                            if (it != null && it != this && it.state != E_STATE.DEACTIVE)
                            {
                                Vector2 pos = it.getPosite() + it.getCenter() - mPos;
                                float dist1 = pos.magnitude;
                                if (dist1 < dist)
                                {
                                    dist = dist1;
                                    find = it;
                                }
                            }
                        }

                        find.bigPigFromHere();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts growing this piece into the full pig. It plays the sound, kicks a dynamic body upward
    /// by 200 * getKoef, hides every other listed mini pig and reports success to pig.finger. The
    /// achievement fires only if no wall or velcro was touched since activate.
    /// </summary>
    public void bigPigFromHere()
    {
        CPig pig = LevelMgr.getPig();
        if (pig != null)
        {
            state = E_STATE.TO_MAX;

            SoundsMgr.playSound(ResConfig.SOUND_PIG_MAXY,
                                getPosite() + getCenter());

            if (getKinematic() == false)
            {
                addVelocity(new Vector2(0.0f, 200.0f * ResConfig.getKoef()));
            }

            for (int i = 0; i < pig.miniPigs.Length; i++)
            {
                CMiniPig obj = (CMiniPig)LevelMgr.findObject(ObjectTypes.E_OBJECT_TYPE.MINI_PIG, pig.miniPigs[i]);
                if (obj != null && obj != this)
                {
                    obj.deactivate();
                }
            }

            if (wallCol == false)
            {
                Achievements.onMiniPigAir();
            }

            pig.finger.success();
        }
    }

    /// <summary>
    /// An ACTIVE piece that comes to rest starts shrinking. If the pig is BOLETUS and every listed
    /// mini pig is missing or not isActive (this one counts, being TO_MIN now), it grows instead;
    /// with 3 listed, two already shrinking or hidden and this one settling, count is 3 and the
    /// state becomes TO_MAX. Unlike bigPigFromHere, this path neither hides the others nor calls
    /// finger.success.
    /// </summary>
    public override void onStabilSleep()
    {
        if (state == E_STATE.ACTIVE)
        {
            state = E_STATE.TO_MIN;

            CPig pig = LevelMgr.getPig();
            int count = 0;
            if (pig != null && pig.getState() == CPigContainer.E_STATE.BOLETUS)
            {
                for (int i = 0; i < pig.miniPigs.Length; i++)
                {
                    CMiniPig obj = (CMiniPig)LevelMgr.findObject(ObjectTypes.E_OBJECT_TYPE.MINI_PIG, pig.miniPigs[i]);
                    if (obj != null)
                    {
                        if (obj.isActive() == false)
                        {
                            count++;
                        }
                    }
                    else
                    {
                        count++;
                    }
                }

                if (count == pig.miniPigs.Length)
                {
                    state = E_STATE.TO_MAX;

                    SoundsMgr.playSound(ResConfig.SOUND_PIG_MAXY,
                                        getPosite() + getCenter());

                    if (getKinematic() == false)
                    {
                        addVelocity(new Vector2(0.0f, 200.0f * ResConfig.getKoef()));
                    }
                }
            }
        }
    }

    /// <summary>
    /// TO_MAX counts as active, so a growing piece stops onStabilSleep from concluding that all
    /// pieces are gone.
    /// </summary>
    public bool isActive()
    {
        return state == E_STATE.ACTIVE || state == E_STATE.TO_MAX;
    }

    /// <summary>
    /// Remembers the velcro id even when the body is already kinematic; returns true only when this
    /// call switched the body to kinematic.
    /// </summary>
    public bool stateVelcro(CVelcro velcro)
    {
        velcroId = velcro.getId();
        if (getKinematic() == false)
        {
            setKinematic(true);
            return true;
        }

        return false;
    }

    /// <summary>
    /// callObj must implement ILevelObject or the casts throw InvalidCastException. Wall and velcro
    /// contacts set wallCol, which blocks the achievement in bigPigFromHere.
    /// </summary>
    public override void onCollisionEnter(Collision collision, CPhysicObject2D callObj)
    {
        if (((ILevelObject)callObj).getType() == ObjectTypes.E_OBJECT_TYPE.WALL ||
            ((ILevelObject)callObj).getType() == ObjectTypes.E_OBJECT_TYPE.VELCRO)
        {
            wallCol = true;
        }
    }

    /// <summary>
    /// Keeps pig.finger on this piece while this is the finger's current mini id and isPigCon()
    /// returns false.
    /// </summary>
    protected override void onChangePosite()
    {
        base.onChangePosite();

        if (LevelMgr.getPig() != null)
        {
            CPig pig = LevelMgr.getPig();
            if (pig.finger.getCurMiniId() == id && pig.finger.isPigCon() == false)
            {
                pig.finger.setPosite(getPosite());
            }
        }
    }

    /// <summary>
    /// Places the full pig here, raised by half its radius, and copies rotation. A dynamic piece
    /// passes its velocity and puts the pig into CPigStateIdle. A kinematic piece passes its
    /// transform and the velcro it held (null when the id no longer resolves or none was held),
    /// then clears velcroId.
    /// </summary>
    private void makePig()
    {
        CPig pig = LevelMgr.getPig();
        if (pig != null)
        {
            LevelMgr.getCamera().modeToMove();

            pig.setPosite(getPositeX(), getPositeY() + pig.getRadius() * 0.5f);
            pig.setRotateUp(getRotateUp());
            pig.setRotate(getRotate());

            if (getKinematic() == false)
            {
                pig.changeState(new CPigStateIdle());
                pig.setVelocity(getVelocity());
            }
            else
            {
                pig.setTransform(getTransform());

                if (velcroId >= 0)
                {
                    CVelcro velcro = (CVelcro)LevelMgr.findObject(velcroId);
                    if (velcro != null)
                    {
                        pig.stateVelcro(velcro);
                    }
                    else
                    {
                        pig.stateVelcro(null);
                    }
                    velcroId = -1;
                }
                else
                {
                    pig.stateVelcro(null);
                }
            }
        }
    }

    private int id;
    private bool editMode;
    private E_STATE state;
    /// <summary>
    /// When false, the next process returns before tap handling and sets it to true.
    /// </summary>
    private bool voidFrame;
    private bool wallCol;
    private int velcroId;

    /// <summary>
    /// Values are written as ints by saveToWriter, so reordering the members changes how saved data
    /// is read.
    /// </summary>
    private enum E_STATE
    {
        DEACTIVE = 0,
        ACTIVE,
        TO_MIN,
        TO_MAX
    }
}
