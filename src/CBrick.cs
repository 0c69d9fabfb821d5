/*
 * A physics brick that cracks or gets knocked loose, in white and red kinds with red "2" variants
 * that use mirrored frames. A strong pig hit cracks a red brick, and a second one removes it and
 * flings its five pre-made splinters; a white brick is instead knocked loose and simulated. The
 * state (PASSIVE, ACTIVE, HOLD, CRACKED, DESTROYED) decides both collision handling and whether
 * the rigidbody is kinematic. onEndConstructLevel turns physics on, applies a one-time shift at
 * screen width 354 and makes sure the splinters exist; save and load round-trip the state with
 * version-dependent fields.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class CBrick : CQuadSprite, ILevelObject
{
	public CBrick()
	{
	}

	/// <summary>
	/// Kinematic in PASSIVE, HOLD and CRACKED; only ACTIVE is simulated.
	/// </summary>
	enum E_STATE
	{
		PASSIVE,
		ACTIVE,
		HOLD,
		CRACKED,
		DESTROYED
	}

	/// <summary>
	/// Cooldown after a counted pig hit, during which further hits neither crack nor move the
	/// brick.
	/// </summary>
	const float WAIT_TIME = 0.5f;

	bool editMode;
	int id;
	E_STATE state;
	ObjectTypes.E_BRICK_TYPE brickType;
	float leftTime;
	/// <summary>
	/// Ids of this brick's splinters, so they can be found again after a load.
	/// </summary>
	ArrayList splintersIds;
	/// <summary>
	/// Whether physics was on when editing began, so disableEdit restores it only then.
	/// </summary>
	bool freezBody;
	/// <summary>
	/// Set once the one-time shift for screen width 354 is applied; it is saved so a reloaded level
	/// is not shifted again.
	/// </summary>
	bool downed;
	float soundTime;
	bool isWhite;

	public ObjectTypes.E_OBJECT_TYPE getType()
	{
		return ObjectTypes.E_OBJECT_TYPE.BRICK;
	}

	public ObjectTypes.E_BRICK_TYPE getBrickType()
	{
		return brickType;
	} 

	public void create(int _id, ObjectTypes.E_BRICK_TYPE _brickType, Vector2 posite)
	{
		{
			id = _id;
			brickType = _brickType;
			editMode = false;
			debugName = "Brick_id" + id.ToString();
			enableGameObject();
			enableColliders();
			enableLocate();
			splintersIds = new ArrayList();
			downed = false;
			// Both white orientations share one behaviour: they are knocked loose instead of
			// cracking, and they get no splinters.
			if (brickType == ObjectTypes.E_BRICK_TYPE.WHITE || brickType == ObjectTypes.E_BRICK_TYPE.VERT_WHITE)
			{
				isWhite = true;
			}
			else
			{
				isWhite = false;
			}
			if (brickType == ObjectTypes.E_BRICK_TYPE.WHITE)
			{
			    createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME);
				setFrame((int)ObjectTypes.E_ATLAS_SPRITE.BRICK_WHITE);
			}
			else if (brickType == ObjectTypes.E_BRICK_TYPE.RED ||
						(ResourcesMgr.getResoScreenWidth() == 354 && brickType == ObjectTypes.E_BRICK_TYPE.RED2))
			{
			    // At screen width 354 the RED2 variants use the plain red frame and the splinters
			    // of RED; elsewhere they use a mirrored frame.
			    createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME);
				setFrame((int)ObjectTypes.E_ATLAS_SPRITE.BRICK_RED);
			}
			else if (brickType == ObjectTypes.E_BRICK_TYPE.RED2)
			{
			    createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.MIRROR);
				setFrame((int)ObjectTypes.E_ATLAS_SPRITE.BRICK_RED);
			}
			else if (brickType == ObjectTypes.E_BRICK_TYPE.VERT_WHITE)
			{
			    createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.ROT90);
				setFrame((int)ObjectTypes.E_ATLAS_SPRITE.BRICK_WHITE);
			}
			else if (brickType == ObjectTypes.E_BRICK_TYPE.VERT_RED ||
						(ResourcesMgr.getResoScreenWidth() == 354 && brickType == ObjectTypes.E_BRICK_TYPE.VERT_RED2))
			{
			    createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.ROT90);
				setFrame((int)ObjectTypes.E_ATLAS_SPRITE.BRICK_RED);
			}
			else if (brickType == ObjectTypes.E_BRICK_TYPE.VERT_RED2)
			{
			    createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.MIRROR_ROT90);
				setFrame((int)ObjectTypes.E_ATLAS_SPRITE.BRICK_RED);
			}
			// Every brick gets a box collider with the shared brick physic material.
			addBoxCollider(1, 1);
			getCollider().material = ResourcesMgr.getResource(ResConfig.BRICK_MATERIAL_NAME).physicMaterial;
			setPosite(posite.x, posite.y);
			state = E_STATE.PASSIVE;
			leftTime = 0;
			soundTime = 0;
		}
	}

	public void create(BinaryReader bin, int rmsVersion)
	{
		// Reads in saveToWriter's order; create is called before the state fields are read because
		// it resets state, leftTime, splintersIds and downed.
		int _id = bin.ReadInt32();
		brickType = (ObjectTypes.E_BRICK_TYPE)bin.ReadInt32();
		Vector2 posite;
		posite.x = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
		posite.y = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
		create(_id, brickType, posite);
		// Older streams differ: rotation data exists from version 2, versions up to 7 carry an
		// extra boolean that is read and dropped to keep alignment, and downed exists from 18.
		// Saving always writes the newest layout.
		if (rmsVersion >= 2)
		{
			setRotate((float)bin.ReadDouble());
			setRotateUp(bin.ReadBoolean());
		}
		state = (E_STATE)bin.ReadInt32();
		leftTime = (float)bin.ReadDouble();
		splintersIds = Utils.readIntList(bin);
		if (rmsVersion <= 7)
		{
			bin.ReadBoolean();
		}
		if (rmsVersion >= 18)
		{
			downed = bin.ReadBoolean();
		}
		// create does not restore the cracked frame, so it is set here from the loaded state.
		if (state == E_STATE.CRACKED)
		{
			setFrame((int)ObjectTypes.E_ATLAS_SPRITE.BRICK_RED_CRACK);
		}
		else if (state == E_STATE.DESTROYED)
		{
			LevelMgr.removeObject(this);
		}
	}

	public void saveToWriter(BinaryWriter bin)
	{
		bin.Write(id);
		bin.Write((int)brickType);
		bin.Write((double)getPositeX() * ResConfig.getScaleKoef());
		bin.Write((double)getPositeY() * ResConfig.getScaleKoef());
		bin.Write((double)getRotate());
		bin.Write(getRotateUp());
		bin.Write((int)state);
		bin.Write((double)leftTime);
		Utils.writeIntList(bin, splintersIds);
		bin.Write(downed);
	}

	public bool isSaveded()
	{
		return true;
	}

	/// <summary>
	/// Physics is paused while editing so the simulation does not move the brick.
	/// </summary>
	public void enableEdit()
	{
		freezBody = isPhysicEnabled();
		if (freezBody == true)
		{
			disablePhysic();
		}
		editMode = true;
	}

	public void disableEdit()
	{
		if (freezBody == true)
		{
			if (isPhysicEnabled() == false)
			{
				enablePhysic();
			}
		}
		editMode = false;
	}

	public void onEndConstructLevel()
	{
		// Physics is enabled for the four live states, and the kinematic flag is set from the
		// state.
		if (state == E_STATE.PASSIVE || state == E_STATE.ACTIVE || state == E_STATE.HOLD || state == E_STATE.CRACKED)
		{
			if (isPhysicEnabled() == false)
			{
				enablePhysic();
			}
			getRigidbody().isKinematic = (state == E_STATE.PASSIVE) || (state == E_STATE.HOLD) || (state == E_STATE.CRACKED);
		}
		// One-time shift at screen width 354: RED2 variants first move left by width − 1, then
		// both coordinates of every brick drop by 1. For example, width 20 at x 100 gives 100 − 20
		// + 1 = 81, then 80.
		if (downed == false && ResourcesMgr.getResoScreenWidth() == 354)
		{
			if (brickType == ObjectTypes.E_BRICK_TYPE.RED2 || brickType == ObjectTypes.E_BRICK_TYPE.VERT_RED2)
			{
				setPositeX(getPositeX() - getWidth() + 1);
			}
			setPosite(getPositeX() - 1, getPositeY() - 1);	
			downed = true;
		}
		// Splinters are checked or made last, after any shift, so new ones start at the final
		// position.
		generateSplinters();
	}

	public override void process()
	{
		base.process();
		// leftTime is the hit cooldown and soundTime spaces out fall sounds; both only count down
		// while positive.
		if (leftTime > 0)
		{
			leftTime -= Time.deltaTime;
		}
		if (soundTime > 0)
		{
			soundTime -= Time.deltaTime;
		}
	}

	public int getLayer()
	{
		return ResConfig.LAYER_OBJECTS;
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

	public void hold()
	{
		if (state != E_STATE.HOLD)
		{
			state = E_STATE.HOLD;
			getRigidbody().isKinematic = true;
		}
	}

	public void postDraw()
	{
	}

	public void onPause()
	{
	}

	public void onResume()
	{
	}

	public override void onCollisionEnter(Collision collision, CPhysicObject2D callObj)
	{
		// Every object that collides with a brick is cast to ILevelObject, so it must implement
		// it.
		ILevelObject lvlObj = (ILevelObject)callObj;
		if (state == E_STATE.ACTIVE)
		{
			// While moving, a wall hit plays a fall sound if this brick's last speed along the
			// contact's dominant axis exceeds minSoundVelosProject. A mostly vertical normal
			// checks y speed, otherwise x, and soundTime then blocks repeats for SOUNDS_DELAY.
			if (soundTime <= 0)
			{
				if (lvlObj.getType() == ObjectTypes.E_OBJECT_TYPE.WALL)
				{
					bool play = false;
					foreach (ContactPoint point in collision.contacts)
					{
						if (Mathf.Abs(point.normal.y) > Mathf.Abs(point.normal.x))
						{
							if (Mathf.Abs(getLastVelocity().y) > ResConfig.minSoundVelosProject)
							{
								play = true;	
							}
						}
						else
						{
							if (Mathf.Abs(getLastVelocity().x) > ResConfig.minSoundVelosProject)
							{
								play = true;	
							}
						}
					}
					if (play == true)
					{
						soundTime = ResConfig.SOUNDS_DELAY;
						SoundsMgr.playSound(ResConfig.SOUND_STONE_FALL, getPosite() + getCenter());
					}
				}
			}
		}
		else if (state == E_STATE.PASSIVE || state == E_STATE.CRACKED)
		{	
			// For a resting or cracked brick the other object's last speed is tested instead,
			// along the axis the contact normal mostly points; any one contact over
			// crackBrickVelosProject counts.
			bool isCrackVelos = false;
			foreach (ContactPoint point in collision.contacts)
			{
				if (Mathf.Abs(point.normal.x) > Mathf.Abs(point.normal.y))
				{
					if (Mathf.Abs(callObj.getLastVelocity().x) > ResConfig.crackBrickVelosProject)
					{
						isCrackVelos = true;
					}
				}
				else
				{
					if (Mathf.Abs(callObj.getLastVelocity().y) > ResConfig.crackBrickVelosProject)
					{
						isCrackVelos = true;
					}
				}
			}
			// Only a pig with a rigidbody, hitting hard enough outside the cooldown, has an
			// effect, and the cooldown starts then whatever the brick type.
			if (leftTime <= 0)
			{
				if (lvlObj.getType() == ObjectTypes.E_OBJECT_TYPE.PIG)
				{
					if (getRigidbody() != null && collision.rigidbody != null)
					{
						if (isCrackVelos == true)
						{
							leftTime = WAIT_TIME;
							if (isWhite == true)
							{
								getRigidbody().isKinematic = false;
								// The white brick turns dynamic with the pig's velocity negated
								// and scaled by pig mass over brick mass: a pig moving at (4, 0,
								// 0) with mass 1 against a brick of mass 2 gives (−2, 0, 0).
								getRigidbody().velocity = new Vector3(
                                    -collision.rigidbody.velocity.x * collision.rigidbody.mass / getRigidbody().mass,
                                    -collision.rigidbody.velocity.y * collision.rigidbody.mass / getRigidbody().mass,
                                    -collision.rigidbody.velocity.z * collision.rigidbody.mass / getRigidbody().mass);
								state = E_STATE.ACTIVE;
								SoundsMgr.playSound(ResConfig.SOUND_STONE_CRACK, getPosite() + getCenter());
							}
							else if (state == E_STATE.PASSIVE)
							{
								// A red brick cracks on the first counted hit and breaks on a
								// second one at least WAIT_TIME later.
								state = E_STATE.CRACKED;
								setFrame((int)ObjectTypes.E_ATLAS_SPRITE.BRICK_RED_CRACK);
								SoundsMgr.playSound(ResConfig.SOUND_STONE_CRACK, getPosite() + getCenter());
							}
							else if (state == E_STATE.CRACKED)
							{
								LevelMgr.removeObject(this);
								state = E_STATE.DESTROYED;
								activateSplinters();
								Achievements.onBrickCracked();
								SoundsMgr.playSound(ResConfig.SOUND_STONE_BREAK, getPosite() + getCenter());
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Cracks a passive red brick from outside a collision, with the same frame and sound as a pig
	/// hit; it returns false for white bricks and any other state, and starts no cooldown.
	/// </summary>
	public bool crack()
	{
		if (state == E_STATE.PASSIVE)
		{
			if (isWhite == false)
			{
				state = E_STATE.CRACKED;
				setFrame((int)ObjectTypes.E_ATLAS_SPRITE.BRICK_RED_CRACK);
				SoundsMgr.playSound(ResConfig.SOUND_STONE_CRACK, getPosite() + getCenter());
				return true;
			}
		}
		return false;
	}

	void generateSplinters()
	{
		bool allFound = true;
		// The lookup stops at the first recorded id that no longer exists in the level.
		for (int i = 0; i < splintersIds.Count; i++)
		{
			if (LevelMgr.findObject(ObjectTypes.E_OBJECT_TYPE.SPLINTER, (int)splintersIds[i]) == null)
			{
				allFound = false;
				break;
			}
		}
		// Splinters are made again if none were recorded or if any recorded one is missing, and
		// the new ids replace the recorded ones. White bricks never get splinters.
		if (splintersIds.Count == 0 || allFound == false)
		{
			if (isWhite == false)
			{
				splintersIds.Clear();
				// Each red variant gets five splinters of its own shapes at the brick's position,
				// and their ids are recorded so a saved level can find them again.
				CSplinter[] splinters = new CSplinter[5];
				if (brickType == ObjectTypes.E_BRICK_TYPE.RED ||
					(ResourcesMgr.getResoScreenWidth() == 354 && brickType == ObjectTypes.E_BRICK_TYPE.RED2))
				{
					splinters[0] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.NUM1, getPosite());
					splinters[1] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.NUM2, getPosite());
					splinters[2] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.NUM3, getPosite());
					splinters[3] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.NUM4, getPosite());
					splinters[4] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.NUM5, getPosite());
				}
				else if (brickType == ObjectTypes.E_BRICK_TYPE.RED2)
				{
					splinters[0] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.NUM6, getPosite());
					splinters[1] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.NUM7, getPosite());
					splinters[2] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.NUM8, getPosite());
					splinters[3] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.NUM9, getPosite());
					splinters[4] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.NUM10, getPosite());
				}
				if (brickType == ObjectTypes.E_BRICK_TYPE.VERT_RED ||
					(ResourcesMgr.getResoScreenWidth() == 354 && brickType == ObjectTypes.E_BRICK_TYPE.VERT_RED2))
				{
					splinters[0] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.VERT_NUM1, getPosite());
					splinters[1] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.VERT_NUM2, getPosite());
					splinters[2] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.VERT_NUM3, getPosite());
					splinters[3] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.VERT_NUM4, getPosite());
					splinters[4] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.VERT_NUM5, getPosite());
				}
				else if (brickType == ObjectTypes.E_BRICK_TYPE.VERT_RED2)
				{
					splinters[0] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.VERT_NUM6, getPosite());
					splinters[1] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.VERT_NUM7, getPosite());
					splinters[2] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.VERT_NUM8, getPosite());
					splinters[3] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.VERT_NUM9, getPosite());
					splinters[4] = LevelMgr.addSplinter(LevelMgr.genId(), ObjectTypes.E_SPLINTER_TYPE.VERT_NUM10, getPosite());
				}
				for (int i = 0; i < splinters.Length; i++)
				{
					splintersIds.Add(splinters[i].getId());
				}
			}
		}
	}

	void activateSplinters()
	{
		if (splintersIds.Count > 0)
		{
			CSplinter[] splinters = new CSplinter[splintersIds.Count];
			for (int i = 0; i < splintersIds.Count; i++)
			{
				splinters[i] = (CSplinter)LevelMgr.findObject(ObjectTypes.E_OBJECT_TYPE.SPLINTER, (int)splintersIds[i]);
			}
			// Splinters leave alternately left and right, starting on a random side.
			bool toLeft = Utils.randomBool();
			for (int i = 0; i < splinters.Length; i++)
			{
				if (splinters[i] == null)
				{
					Debugger.addError("BrickSplinter is null");
				}
				else
				{
					splinters[i].setPosite(getPosite());		
					splinters[i].activate();
					Vector2 velos;
					// The direction is a unit vector 30° to 90° from the x axis: y = 0.6 gives x =
					// √(1 − 0.36) = 0.8. It is then scaled to a speed of 225–400 times getKoef.
					velos.y = Random.Range(0.5f, 1.0f);
					velos.x = Mathf.Pow(1 - Mathf.Pow(velos.y, 2), 0.5f);
					velos *= Random.Range(225 * ResConfig.getKoef(), 400 * ResConfig.getKoef());
					if (toLeft == true)
					{
						velos.x = -velos.x;
					}
					toLeft = !toLeft;
					splinters[i].getRigidbody().velocity = new Vector3(velos.x, velos.y, 0);
				}
			}
			// Ids are cleared so the same splinters are never activated twice.
			splintersIds.Clear();
		}
	}
}
