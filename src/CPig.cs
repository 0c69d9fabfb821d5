/*
 * Builds and drives a pig level object. The first create assembles its sprites, sphere collider,
 * rigidbody, smoke particles, finger, direction GUI and bonus GUI, then starts it idle. The reader
 * overload restores a saved pig by calling that create and then applying the saved physics, bonus
 * and state, and saveToWriter writes the fields in the order the reader expects.
 * onEndConstructLevel must run after every level object exists, because it resolves saved
 * splinter, mini-pig and velcro ids through LevelMgr. The state methods guard moves between state
 * objects held by CPigContainer, while process, collision and sleep callbacks feed those states
 * and keep companion sprites, timers and the velcro lock in step.
 */
using UnityEngine;
using System.IO;

public class CPig : CPigContainer, ILevelObject
{
    /// <summary>
    /// Returned by getId and written first by saveToWriter.
    /// </summary>
    private int id;
    /// <summary>
    /// Set by enableEdit; while true, process skips the timers, the velcro release check, the
    /// states and both GUIs.
    /// </summary>
    private bool editMode;

    public CPig()
    {
    }

    public ObjectTypes.E_OBJECT_TYPE getType()
    {
        return ObjectTypes.E_OBJECT_TYPE.PIG;
    }

    /// <summary>
    /// Order matters here: the sprite is loaded before the collider and smoke are sized from
    /// getWidth and getHeight, and updateCollider adds the SphereCollider whose material, radius
    /// and select circle are read below.
    /// </summary>
    public void create(int _id, Vector2 posite)
    {
        id = _id;
        editMode = false;
        debugName = "Pig_id" + id.ToString();
        guiDirect = new CPigDirection();
        guiDirect.debugName = "Pig_id" + id.ToString() + "_tmp";
        enableGameObject();
        enableLocate();
        enableColliders();
        enablePhysic();
        setAutoSleep(false);
        createFromFiles(ResConfig.PIG_SPRITE_FILENAME, ResConfig.PIG_IMAGE_FILENAME);
        transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TSR;

        // sprite2 and touchSprite are alternative looks; setViewMode shows exactly one of them or
        // the main sprite, and touchSprite starts hidden.
        sprite2 = new CQuadSprite();
        sprite2.createFromFiles(ResConfig.PIG_SPRITE2_FILENAME, ResConfig.PIG_IMAGE2_FILENAME);
        sprite2.transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TSR;

        touchSprite = new CPigSprite();
        touchSprite.pig = this;
        touchSprite.createFromFiles(ResConfig.TOUCH_PIG_SPRITE_FILENAME, ResConfig.TOUCH_PIG_IMAGE_FILENAME);
        touchSprite.setFrame(0);
        touchSprite.showed = false;

        updateCollider();
        getCollider().material = ResourcesMgr.getResource(ResConfig.PIG_MATERIAL_NAME).physicMaterial;
        // High angular drag damps spinning, and continuous dynamic detection keeps a fast pig from
        // passing through thin colliders.
        getRigidbody().angularDrag = 20f;
        setSelect(getCircleSelectData(1f));
        getRigidbody().collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;

        guiDirect.create();

        // The smoke holds 20 particles emitted at 40 per second between angles 105 and 75, with
        // speeds scaled by ResConfig.getKoef(); it starts disabled, and every collision disables
        // it again.
        smoke = new CParticles();
        smoke.create(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME, 23, false);
        smoke.setParticlesCount(20);
        smoke.setMinVelos(120 * ResConfig.getKoef());
        smoke.setMaxVelos(160 * ResConfig.getKoef());
        smoke.setMinScale(0.75f);
        smoke.setMaxScale(1.25f);
        smoke.setMinAngle(95 + 10);
        smoke.setMaxAngle(75);
        smoke.setMinPerSecond(40f);
        smoke.setMaxPerSecond(40f);
        smoke.setEnable(false);
        smoke.setScaleByDistance(true);
        // Particle scale is spread over three pig heights, so the pig sprite must already be
        // loaded at this point.
        smoke.setScaleDistance(getHeight() * 3f);
        smoke.setMaxAlphaVelos(0.75f);
        smoke.setMinAlphaVelos(0.4f);

        finger = new CPigFinger();
        finger.create(this);

        // soundTime starts at 0, so the first collision sound waits for SOUNDS_DELAY; starsTime
        // starts at infinity, and process only advances finite timers, so it stays idle until
        // other code sets it.
        soundTime = 0f;
        starsTime = Mathf.Infinity;
        // Cached radius used by the velcro release distance and by the raycast probes in
        // CPigContainer.
        radius = ((SphereCollider)getCollider()).radius;
        accelerom = Device.isAccelEnabled();

        // On a fresh pig curState is still null, so changeState runs no onEnd before starting
        // idle.
        CPigStateIdle newState = new CPigStateIdle();
        changeState(newState);

        curBonus = ObjectTypes.E_BONUS_TYPE.NONE;
        // Empty id lists make onEndConstructLevel create new splinters and mini pigs unless a save
        // fills these lists first.
        iceSplinters = new int[0];
        miniPigs = new int[0];

        bonusesGui = new CBonusesGui();
        bonusesGui.create();
        bonusesGui.pig = this;

        setPosite(posite);
        // With velcroReset true and lastVelcroId -1, no velcro is locked out, so the first
        // stateVelcro call from a non-velcro state passes the id check.
        velcroReset = true;
        lastVelcroId = -1;
        springTime = 0f;
    }

    /// <summary>
    /// Reads the layout written by saveToWriter; positions and velocities are stored multiplied by
    /// ResConfig.getScaleKoef() and divided back here. Files below version 13 stop after the two id
    /// arrays and leave the rest as create made it.
    /// </summary>
    public void create(BinaryReader bin, int rmsVersion)
    {
        id = bin.ReadInt32();
        Vector2 posite = Vector2.zero;
        posite.x = (float)bin.ReadDouble() / ResConfig.getScaleKoef();
        posite.y = (float)bin.ReadDouble() / ResConfig.getScaleKoef();
        
        // create resets the id arrays to empty and the state to idle, so the saved arrays and
        // state have to be applied after it.
        create(id, posite);

        iceSplinters = Utils.readIntArray(bin);
        miniPigs = Utils.readIntArray(bin);

        if (rmsVersion >= 13)
        {
            // Velocity and spin are only present for a non-kinematic pig, matching saveToWriter.
            setKinematic(bin.ReadBoolean());

            if (!getKinematic())
            {
                Vector2 velocity = Vector2.zero;
                velocity.x = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
                velocity.y = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
                setVelocity(velocity);
                setAngularVelocity((float)bin.ReadDouble());
            }

            curBonus = (ObjectTypes.E_BONUS_TYPE)bin.ReadInt32();
            bonusesGui.updateBonus();
            // The bonus GUI data sits between the bonus value and the state value in the stream,
            // so this read must stay in this position.
            bonusesGui.loadFromReader(bin, rmsVersion);
            // The state is read as the CPigContainer.E_STATE value that saveToWriter wrote.
            E_STATE state = (CPigContainer.E_STATE)bin.ReadInt32();

            // Boletus and iced resume through continueState plus onContinue: this ends the idle
            // state from create but skips onStart. Fly restarts fully through changeState.
            if (state == E_STATE.BOLETUS)
            {
                CPigStateBoletus boletusState = new CPigStateBoletus();
                continueState(boletusState);
                boletusState.onContinue();
            }
            else if (state == E_STATE.ICED)
            {
                CPigStateIced icedState = new CPigStateIced();
                continueState(icedState);
                icedState.onContinue();
            }
            else if (state == E_STATE.FLY)
            {
                changeState(new CPigStateFly());
            }
            else if (state == E_STATE.VELCRO && rmsVersion >= 14)
            {
                lastVelcroId = bin.ReadInt32();
            }
            else
            {
                changeState(new CPigStateIdle());
            }
        }
    }

    /// <summary>
    /// Always writes the version 13+ layout: id, scaled position, the two id arrays, kinematic
    /// flag, optional scaled velocity and raw angular velocity, bonus, bonus GUI data, then the
    /// state.
    /// </summary>
    public void saveToWriter(BinaryWriter bin)
    {
        bin.Write(id);
        bin.Write((double)getPositeX() * ResConfig.getScaleKoef());
        bin.Write((double)getPositeY() * ResConfig.getScaleKoef());
        
        Utils.writeIntArray(bin, iceSplinters);
        Utils.writeIntArray(bin, miniPigs);

        bin.Write(getKinematic());
        if (!getKinematic())
        {
            bin.Write((double)getVelocity().x * ResConfig.getScaleKoef());
            bin.Write((double)getVelocity().y * ResConfig.getScaleKoef());
            bin.Write((double)getAngularVelocity());
        }

        bin.Write((int)getCurrentBonus());

        bonusesGui.saveToWriter(bin);

        // Boletus, iced, fly and velcro are saved as they are; any other state as idle.
        if (getState() == E_STATE.BOLETUS)
        {
            bin.Write((int)E_STATE.BOLETUS);
        }
        else if (getState() == E_STATE.ICED)
        {
            bin.Write((int)E_STATE.ICED);
        }
        else if (getState() == E_STATE.FLY)
        {
            bin.Write((int)E_STATE.FLY);
        }
        else if (getState() == E_STATE.VELCRO)
        {
            bin.Write((int)E_STATE.VELCRO);
            // The velcro id follows its state value, the order the reader relies on.
            bin.Write(lastVelcroId);
        }
        else
        {
            bin.Write((int)E_STATE.IDLE);
        }
    }

    public bool isSaveded()
    {
        return true;
    }

    /// <summary>
    /// Frees the base sprite first, then every companion made in create, and stops any sound still
    /// held in the shared sound field.
    /// </summary>
    public override void release()
    {
        base.release();

        touchSprite.release();
        guiDirect.release();
        smoke.release();
        bonusesGui.release();
        sprite2.release();
        finger.release();

        if (sound != null)
        {
            sound.stop();
        }
    }

    /// <summary>
    /// Edit mode freezes physics by making the body kinematic; disableEdit undoes this and wakes
    /// the body so simulation resumes at once.
    /// </summary>
    public void enableEdit()
    {
        getRigidbody().isKinematic = true;
        editMode = true;
    }
    public void disableEdit()
    {
        getRigidbody().isKinematic = false;

        editMode = false;
        getRigidbody().WakeUp();
    }

    /// <summary>
    /// Runs after the level is built. It keeps the saved splinter ids only if every one resolves to
    /// an existing object, and otherwise makes a full new set; the same check applies to mini pigs.
    /// </summary>
    public void onEndConstructLevel()
    {
        bool create = true;
        for (int i = 0; i < iceSplinters.Length; i++)
        {
            if (LevelMgr.findObject(ObjectTypes.E_OBJECT_TYPE.SPLINTER, iceSplinters[i]) == null)
            {
                create = false;
                break;
            }
        }
        // An empty list or a single missing id discards the whole list and creates 17 ice
        // splinters, one of each ICE_NUM type, parked at (-10000, -10000); saveToWriter stores
        // their ids.
        if (iceSplinters.Length == 0 || !create)
        {
            iceSplinters = new int[17];
            iceSplinters[0] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.ICE_NUM1, new Vector2(-10000f, -10000f)).getId();
            iceSplinters[1] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.ICE_NUM2, new Vector2(-10000f, -10000f)).getId();
            iceSplinters[2] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.ICE_NUM3, new Vector2(-10000f, -10000f)).getId();
            iceSplinters[3] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.ICE_NUM4, new Vector2(-10000f, -10000f)).getId();
            iceSplinters[4] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.ICE_NUM5, new Vector2(-10000f, -10000f)).getId();
            iceSplinters[5] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.ICE_NUM6, new Vector2(-10000f, -10000f)).getId();
            iceSplinters[6] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.ICE_NUM7, new Vector2(-10000f, -10000f)).getId();
            iceSplinters[7] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.ICE_NUM8, new Vector2(-10000f, -10000f)).getId();
            iceSplinters[8] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.ICE_NUM9, new Vector2(-10000f, -10000f)).getId();
            iceSplinters[9] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.ICE_NUM10, new Vector2(-10000f, -10000f)).getId();
            iceSplinters[10] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.ICE_NUM11, new Vector2(-10000f, -10000f)).getId();
            iceSplinters[11] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.ICE_NUM12, new Vector2(-10000f, -10000f)).getId();
            iceSplinters[12] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.ICE_NUM13, new Vector2(-10000f, -10000f)).getId();
            iceSplinters[13] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.ICE_NUM14, new Vector2(-10000f, -10000f)).getId();
            iceSplinters[14] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.ICE_NUM15, new Vector2(-10000f, -10000f)).getId();
            iceSplinters[15] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.ICE_NUM16, new Vector2(-10000f, -10000f)).getId();
            iceSplinters[16] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.ICE_NUM17, new Vector2(-10000f, -10000f)).getId();
        }

        create = true;
        for (int i = 0; i < miniPigs.Length; i++)
        {
            if (LevelMgr.findObject(ObjectTypes.E_OBJECT_TYPE.MINI_PIG, miniPigs[i]) == null)
            {
                create = false;
                break;
            }
        }

        // Six mini pigs are made the same way and parked at the same far point.
        if (miniPigs.Length == 0 || !create)
        {
            miniPigs = new int[6];
            miniPigs[0] = LevelMgr.addMiniPig(LevelMgr.genId(), new Vector2(-10000f, -10000f)).getId();
            miniPigs[1] = LevelMgr.addMiniPig(LevelMgr.genId(), new Vector2(-10000f, -10000f)).getId();
            miniPigs[2] = LevelMgr.addMiniPig(LevelMgr.genId(), new Vector2(-10000f, -10000f)).getId();
            miniPigs[3] = LevelMgr.addMiniPig(LevelMgr.genId(), new Vector2(-10000f, -10000f)).getId();
            miniPigs[4] = LevelMgr.addMiniPig(LevelMgr.genId(), new Vector2(-10000f, -10000f)).getId();
            miniPigs[5] = LevelMgr.addMiniPig(LevelMgr.genId(), new Vector2(-10000f, -10000f)).getId();
        }
        
        // Restores a velcro lock read from a save; velcroReset is still true from create, so
        // stateVelcro accepts that same velcro id.
        if (lastVelcroId >= 0)
        {
            CVelcro velcro = (CVelcro)LevelMgr.findObject(lastVelcroId);
            if (velcro != null)
            {
                stateVelcro(velcro);
            }
        }
    }

    public int getLayer()
    {
        return ResConfig.LAYER_PIG;
    }

    public int getId()
    {
        return id;
    }

    public bool isEditing()
    {
        return editMode;
    }

    public CObject2D getObject()
    {
        return this;
    }

    public CTouch getTouch()
    {
        return this;
    }

    public CSwitcher getSwitcher()
    {
        return null;
    }

    public CJoint getJoint()
    {
        return null;
    }
    

    /// <summary>
    /// Only the sound held in the shared sound field is paused and resumed.
    /// </summary>
    public void onPause()
    {
        if (sound != null)
        {
            sound.pause();
        }
    }

    public void onResume()
    {
        if (sound != null)
        {
            sound.resume();
        }
    }

    /// <summary>
    /// Fly is entered only when not already flying, so repeated forces during one flight go to the
    /// same fly state object instead of restarting it.
    /// </summary>
    public void stateFly(Vector2 forc)
    {
        if (getState() != E_STATE.FLY)
        {
            CPigStateFly newPigState = new CPigStateFly();
            changeState(newPigState);
        }

        ((CPigStateFly)curState).addVelocity(forc);
    }

    /// <summary>
    /// Lighting is entered only from fly or idle. prepare runs after changeState, so the state's
    /// onStart runs before it gets the direction flags. Returns whether the switch happened.
    /// </summary>
    public bool stateLighting(bool fromUp, bool fromRight, bool fromHoriz)
    {
        if (getState() == E_STATE.FLY || getState() == E_STATE.IDLE)
        {
            CPigStateLighting newPigState = new CPigStateLighting();
            changeState(newPigState);
            newPigState.prepare(fromUp, fromRight, fromHoriz);
            return true;
        }

        return false;
    }

    /// <summary>
    /// A spring fires only from fly or idle and only when more than STARS_MIN_LEFT_TIME (0.3 s) has
    /// passed since the last one. For example, with two springs 0.2 s apart the second returns
    /// false; on success springTime restarts at 0.
    /// </summary>
    public bool stateSpring()
    {
        if (getState() == E_STATE.FLY || getState() == E_STATE.IDLE)
        {
            if (springTime > STARS_MIN_LEFT_TIME)
            {
                springTime = 0f;
                CPigStateSpring newPigState = new CPigStateSpring();
                changeState(newPigState);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// This method and the similar ones below switch only when the pig is not already in that
    /// state, so a repeated trigger does not restart it; they return true when they switched.
    /// </summary>
    public bool stateRat()
    {
        if (getState() != E_STATE.RATING)
        {
            CPigStateRating newPigState = new CPigStateRating();
            changeState(newPigState);
            return true;
        }
        return false;
    }

    public bool stateWin()
    {
        if (getState() != E_STATE.WIN)
        {
            CPigStateWin newPigState = new CPigStateWin();
            changeState(newPigState);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Unlike lighting, the cobweb is handed to the state before changeState, so onStart can
    /// already use it.
    /// </summary>
    public bool stateCobweb(CCobweb cobweb)
    {
        if (getState() != E_STATE.COBWEB)
        {
            CPigStateCobweb newPigState = new CPigStateCobweb();
            newPigState.prepare(cobweb);
            changeState(newPigState);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Acts only while in the cobweb state and returns whether it did.
    /// </summary>
    public bool cancelCobwebShake()
    {
        if (getState() == E_STATE.COBWEB)
        {
            ((CPigStateCobweb)curState).cancelShake();
            return true;
        }

        return false;
    }

    public bool stateTrap()
    {
        if (getState() != E_STATE.TRAP)
        {
            CPigStateTrap newPigState = new CPigStateTrap();
            changeState(newPigState);
            return true;
        }
        return false;
    }

    public bool stateBlock()
    {
        if (getState() != E_STATE.BLOCK)
        {
            CPigStateBlock newPigState = new CPigStateBlock();
            changeState(newPigState);
            return true;
        }
        return false;
    }

    public bool stateRatBlock()
    {
        if (getState() != E_STATE.RAT_BLOCK)
        {
            CPigStateRatBlock newPigState = new CPigStateRatBlock();
            changeState(newPigState);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sticks the pig to a velcro unless it is already stuck, or the velcro is the last one used
    /// and the pig has not yet moved away from it (velcroReset false). A new velcro re-enables the
    /// previous one and is itself disabled until process sees the pig leave. A null velcro clears
    /// the lock and still enters the velcro state.
    /// </summary>
    public bool stateVelcro(CVelcro velcro)
    {
        if (getState() != E_STATE.VELCRO)
        {
            if (velcro == null || velcroReset
                || velcro.getId() != lastVelcroId)
            {
                if(velcro != null)
                {
                    // process measures the release distance from this point.
                    lastVelcroPosite = velcro.getPosite();
                    if (lastVelcroId >= 0 && lastVelcroId != velcro.getId())
                    {
                        CVelcro v = (CVelcro)LevelMgr.findObject(ObjectTypes.E_OBJECT_TYPE.VELCRO, lastVelcroId);
                        if (v != null)
                        {
                            v.enable();
                        }
                    }
                    lastVelcroId = velcro.getId();
                    velcro.disable();
                    velcroReset = false;
                }
                else
                {
                    lastVelcroId = -1;
                    velcroReset = true;
                }
                CPigStateVelcro newPigState = new CPigStateVelcro();
                changeState(newPigState);
                
                return true;
            }
        }
        return false;
    }

    public bool statePreBlock()
    {
        if (getState() != E_STATE.PREBLOCK)
        {
            CPigStatePreBlock newPigState = new CPigStatePreBlock();
            changeState(newPigState);
            return true;
        }
        return false;
    }

    private enum E_TEST
    {
        FALSE,
        TRUE,
        FALSE_MIR,
        TRUE_MIR,
        NONE
    }

    /// <summary>
    /// Companion sprites, smoke and finger animate even in edit mode; everything after the editMode
    /// check is skipped while editing.
    /// </summary>
    public override void process()
    {
        base.process();
        touchSprite.process();
        sprite2.process();
        smoke.process();
        finger.process();

        if (editMode)
        {
            return;
        }

        // Timers only count up while finite, so one left at infinity stays there.
        if (starsTime < Mathf.Infinity)
        {
            starsTime += Time.deltaTime;
        }
        if (soundTime < Mathf.Infinity)
        {
            soundTime += Time.deltaTime;
        }
        if (springTime < Mathf.Infinity)
        {
            springTime += Time.deltaTime;
        }

        // Releases the velcro lock once the pig is more than two radii from the velcro it stuck
        // to. For example, a radius of 28 releases past a distance of 56. The velcro is then
        // re-enabled and may catch the pig again.
        if (!velcroReset)
        {
            if ((getPosite() - lastVelcroPosite).magnitude > radius * 2f)
            {
                velcroReset = true;
                if (lastVelcroId >= 0)
                {
                    CVelcro v = (CVelcro)LevelMgr.findObject(ObjectTypes.E_OBJECT_TYPE.VELCRO, lastVelcroId);
                    if (v != null)
                    {
                        v.enable();
                    }
                }
            }
        }

        if (curState != null)
        {
            curState.process();
        }

        // Each maybe state gets a maybe() call every frame, after the current state has processed.
        for (int i = 0; i < maybeStates.Count; i++)
        {
            ((IPigState)maybeStates[i]).maybe();
        }

        guiDirect.process();
        bonusesGui.process();
    }

    /// <summary>
    /// Draws the direction GUI, the bonus GUI and the finger, separately from draw.
    /// </summary>
    public void postDraw()
    {
        guiDirect.draw();
        bonusesGui.draw();
        finger.draw();
    }

    /// <summary>
    /// Smoke is drawn before the pig sprites, and touchSprite and sprite2 after the base sprite;
    /// setViewMode keeps only one of the three visible.
    /// </summary>
    override public void draw()
    {
        smoke.draw();
        base.draw();
        touchSprite.draw();
        sprite2.draw();
    }

    /// <summary>
    /// When the body settles while flying, an unrotated pig goes idle and a rotated one goes to the
    /// jump state; in other states the sleep is ignored.
    /// </summary>
    public override void onStabilSleep()
    {
        if (getState() == E_STATE.FLY)
        {
            if (getRotate() == 0f)
            {
                changeState(new CPigStateIdle());
            }
            else
            {
                changeState(new CPigStateJump());
            }
        }
    }

    /// <summary>
    /// Restarting an active fly state makes a new CPigStateFly run onStart with the new bonus
    /// already set.
    /// </summary>
    public void takeBonus(ObjectTypes.E_BONUS_TYPE bonusType)
    {
        curBonus = bonusType;
        bonusesGui.updateBonus();

        if (getState() == E_STATE.FLY)
        {
            changeState(new CPigStateFly());
        }
    }

    public E_STATE getState()
    {
        if (curState == null)
        {
            return E_STATE.NONE;
        }

        return curState.getType();
    }

    /// <summary>
    /// In preblock every collision is ignored, including achievements, state callbacks and sound.
    /// callObj is cast to ILevelObject without a check, so it must be one.
    /// </summary>
    public override void onCollisionEnter(Collision collision, CPhysicObject2D callObj)
    {
        if (getState() == E_STATE.PREBLOCK)
        {
            return;
        }

        Achievements.onPigCollision(collision, (ILevelObject)callObj);

        if (curState != null)
        {
            curState.onCollisionEnter(collision, callObj);
        }

        for (int i = 0; i < maybeStates.Count; i++)
        {
            ((IPigState)maybeStates[i]).onCollisionEnter(collision, callObj);
        }

        // On a wall contact whose normal is mostly horizontal, the pig turns by the normal's sign:
        // positive x gives no transform and negative x gives mirror. updateCollider then shifts
        // the sphere centre to match.
        if (((ILevelObject)callObj).getType() == ObjectTypes.E_OBJECT_TYPE.WALL)
        {
            foreach (ContactPoint cp in collision.contacts)
            {
                if (Mathf.Abs(cp.normal.x) > Mathf.Abs(cp.normal.y))
                {
                    if (cp.normal.x > 0)
                    {
                        setTransform(Spriter.E_TRANSFORM.NONE);
                    }
                    else
                    {
                        setTransform(Spriter.E_TRANSFORM.MIRROR);
                    }
                    updateCollider();
                }
            }
        }

        // The collision sound is rate-limited by SOUNDS_DELAY. A mostly vertical contact tests the
        // last vertical speed and any other contact tests the last horizontal speed. The first
        // contact over minSoundVelosProject plays the sound and resets the timer.
        if (soundTime > ResConfig.SOUNDS_DELAY)
        {
            foreach (ContactPoint cp in collision.contacts)
            {
                if (Mathf.Abs(cp.normal.y) > Mathf.Abs(cp.normal.x))
                {
                    Vector2 tmpVelocity = getLastVelocity();
                    if (Mathf.Abs(tmpVelocity.y) > ResConfig.minSoundVelosProject)
                    {
                        SoundsMgr.playSound(ResConfig.SOUND_PIG_COLLID, getPosite() + getCenter());
                        soundTime = 0f;
                        break;
                    }
                }
                else if (Mathf.Abs(getLastVelocity().x) > ResConfig.minSoundVelosProject)
                {
                    SoundsMgr.playSound(ResConfig.SOUND_PIG_COLLID, getPosite() + getCenter());
                    soundTime = 0f;
                    break;
                }
            }
        }
        // Any collision that gets this far switches the smoke off, whatever the state.
        smoke.setEnable(false);
    }

    /// <summary>
    /// Keeps touchSprite, smoke and sprite2 at the pig position; the finger follows only while
    /// isPigCon() is true.
    /// </summary>
    override protected void onChangePosite()
    {
        base.onChangePosite();

        touchSprite.setPosite(getPosite());
        smoke.setPosite(getPosite());
        sprite2.setPosite(getPosite());
        
        if (finger.isPigCon())
        {
            finger.setPosite(getPosite());
        }
    }
    
    /// <summary>
    /// Only sprite2 copies the rotation; touchSprite does not.
    /// </summary>
    override protected void onChangeRotate()
    {
        base.onChangeRotate();

        sprite2.setRotate(getRotate());
        sprite2.setRotateUp(getRotateUp());
    }
}
