/*
 * A fan that, while running, pushes the main pig and every mini pig horizontally in the direction
 * it faces, with a push that falls off linearly with distance. Its state machine ramps
 * currentSpeed, the timing given to animation 5, between LOW_SPEED and NORMAL_SPEED when doAction
 * switches it, and the push is scaled by that ramp. onEndConstructLevel must run after the level
 * is built, because it raycasts for the nearest wall to set limitDistance, which bounds both the
 * push and the particle scale distance. A start sound plays first, and process swaps it for a
 * looping work sound when it ends.
 */
using UnityEngine;
using System.IO;

public class CFan : CJoint, ILevelObject
{
	/// <summary>
	/// SPEED_UP and SPEED_DOWN ramp currentSpeed in process; isActionDo treats SPEED_UP and ON as
	/// running.
	/// </summary>
	enum E_STATE
	{
		OFF,
		SPEED_UP,
		ON,
		SPEED_DOWN
	}

	/// <summary>
	/// currentSpeed changes by 0.07 per second, so a full ramp between 0.1 and 0.03 takes (0.1 −
	/// 0.03) / 0.07 = 1 second.
	/// </summary>
	const float DELTA_SPEED  = 0.07f;
	const float LOW_SPEED    = 0.1f;
	const float NORMAL_SPEED = 0.03f;
	
	public float maxDistX;
	public float maxDistY;
	int id;
	bool editMode;
	
	ObjectTypes.E_FAN_TYPE fanType;
	E_STATE state;
	
	float currentSpeed;
	/// <summary>
	/// Distance to the nearest wall in the facing direction. It stays 0 until onEndConstructLevel
	/// runs, which leaves the push range empty, and is infinity if no wall is hit.
	/// </summary>
	float limitDistance;
	
	CParticles partis;
	CSound loopSound;
	CSound onSound;
	bool pauseLoop;
	
	public CFan()
	{
	}
	
	public ObjectTypes.E_OBJECT_TYPE getType()
	{
		return ObjectTypes.E_OBJECT_TYPE.FAN;
	}
	
	/// <summary>
	/// Builds the sprite, mirrored for LEFT fans, and the particle emitter. Particles spawn between
	/// 0.3 and 0.9 of the fan height above getMinY and fly within 10 degrees of the facing
	/// direction. The push area is 3 fan heights wide and 1.5 high, and the particle scale distance
	/// set here holds only until onEndConstructLevel.
	/// </summary>
	public void create(int _id, ObjectTypes.E_FAN_TYPE _fanType, Vector2 posite)
	{
		id = _id;
		create();
		fanType = _fanType;
		editMode = false;
		debugName = "Fan_id" + id.ToString();
		
		partis = new CParticles();
		partis.debugName = "Fan_id" + id.ToString() + "_particles";
		enableGameObject();
		enableLocate();
		enableColliders();
		
		if (fanType == ObjectTypes.E_FAN_TYPE.RIGHT)
		{
			createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME);
		}
		else
		{
			createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.MIRROR);
		}
		
		setAnimate(6);
		addBoxCollider(1.0f, 1.0f);
		setPosite(posite.x, posite.y);
		
		partis.create(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME, 21, false);
		partis.setParticlesCount(40);
		partis.setMinVelos(400.0f * ResConfig.getKoef());
		partis.setMaxVelos(600.0f * ResConfig.getKoef());
		partis.setMinSize(0, getMinY() + getHeight() * 0.5f - getHeight() * 0.2f);
		partis.setMaxSize(0, getMinY() + getHeight() * 0.5f + getHeight() * 0.4f);
		
		if (fanType == ObjectTypes.E_FAN_TYPE.RIGHT)
		{
			partis.setMinAngle(-10.0f);
			partis.setMaxAngle(10.0f);
		}
		else
		{
			partis.setMinAngle(170.0f);
			partis.setMaxAngle(190.0f);
		}
		
		partis.setMinScale(1.2f);
		partis.setMaxScale(1.5f);
		partis.setMinPerSecond(20.0f);
		partis.setMaxPerSecond(30.0f);
		
		maxDistX = getHeight() * 3.0f;
		maxDistY = getHeight() * 1.5f;
		
		currentSpeed = LOW_SPEED;
		state = E_STATE.OFF;
		loopSound = null;
		onSound = null;
		partis.setScaleByDistance(true);
		partis.setScaleDistance(Mathf.Min(maxDistX, ResConfig.fanParticlesLimitDistance));
	}
	
	/// <summary>
	/// Field order matches saveToWriter. switchOn runs from the OFF state that create left, using
	/// the loaded currentSpeed, to restart animation and sound; the saved state then overwrites
	/// whatever state switchOn chose.
	/// </summary>
	public override void create(BinaryReader bin, int rmsVersion)
	{
		Vector2 posite;
		
		int _id             = bin.ReadInt32();
		fanType             = (ObjectTypes.E_FAN_TYPE)bin.ReadInt32();
		posite.x            = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
		posite.y            = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
		
		create(_id, fanType, posite);
		
		currentSpeed        = (float)(bin.ReadDouble());
		maxDistX            = (float)bin.ReadDouble() / ResConfig.getScaleKoef();
		maxDistY            = (float)bin.ReadDouble() / ResConfig.getScaleKoef();
		bool thisOn         = bin.ReadBoolean();
		
		if (thisOn == true)
		{
			switchOn();
		}
		
		state = (E_STATE)bin.ReadInt32();
		base.create(bin, rmsVersion);
	}
	
	public override void release()
	{
		partis.release();
		base.release();
		
		if (loopSound != null)
		{
			loopSound.stop();
			loopSound = null;
		}
	}
	
	public override void saveToWriter(BinaryWriter bin)
	{
		bin.Write(id);
		bin.Write((int)fanType);
		bin.Write( (double)getPositeX() * ResConfig.getScaleKoef() );
		bin.Write( (double)getPositeY() * ResConfig.getScaleKoef() );
		bin.Write((double)currentSpeed);
		bin.Write((double)maxDistX * ResConfig.getScaleKoef() );
		bin.Write((double)maxDistY * ResConfig.getScaleKoef() );
		// Stores whether the fan counts as running (ON or SPEED_UP), which the loader uses to
		// decide whether to call switchOn.
		bin.Write(isActionDo() );
        bin.Write((int)state);
		
		
		base.saveToWriter(bin);
	}
	
	public bool isSaveded()
	{
		return true;
	}
	
	public void enableEdit()
	{
		editMode = true;
	}
	
	public void disableEdit()
	{
		editMode = false;
	}
	
	/// <summary>
	/// Casts a ray from the fan's centre height along its facing direction and keeps the shortest
	/// hit whose collider has a ComPhysicCaller whose object is a WALL. The particle scale distance
	/// becomes the smallest of maxDistX, that wall distance and
	/// ResConfig.fanParticlesLimitDistance: with maxDistX 6, a wall at 4 and a limit of 5, it is 4.
	/// </summary>
	public void onEndConstructLevel()
	{
		limitDistance = float.PositiveInfinity;
		
        RaycastHit[] hits;
		
		if (fanType == ObjectTypes.E_FAN_TYPE.LEFT)
		{
        	hits = Physics.RaycastAll(new Vector3(getPositeX(), getPositeY() + getCenterY(), 0.0f), new Vector3(-1.0f, 0.0f, 0.0f));
		}
		else
		{
        	hits = Physics.RaycastAll(new Vector3(getPositeX(), getPositeY() + getCenterY(), 0.0f), new Vector3(1.0f, 0.0f, 0.0f));
		}
		
        for (int i = 0; i < hits.Length; i++)
        {
            RaycastHit hit = hits[i];
			ComPhysicCaller callComponent = hit.collider.GetComponent<ComPhysicCaller>();
			
            if (hit.distance < limitDistance && callComponent != null && ((ILevelObject)callComponent.callObj).getType() == ObjectTypes.E_OBJECT_TYPE.WALL)
            {
                limitDistance = hit.distance;
            }
        }
		
		float _scaleDist;
		
		if (limitDistance < ResConfig.fanParticlesLimitDistance)
		{
			_scaleDist = Mathf.Min(maxDistX, limitDistance);
		}
		else
		{
			_scaleDist = Mathf.Min(maxDistX, ResConfig.fanParticlesLimitDistance);
		}
		
		partis.setScaleDistance(_scaleDist);
	}
	
	public override bool isActionDo()
	{
		return state == E_STATE.ON || state == E_STATE.SPEED_UP;
	}
	
	public override void doAction()
	{
		if (isActionDo() == true)
		{
			switchOff();
		}
		else
		{
			switchOn();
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
		return this;
	}
	
	public override void draw()
	{
		base.draw();
	}
	
	public void postDraw()
	{
		partis.draw();
		getTimer().draw();
	}
	
	public override void onPause()
	{
		base.onPause();
		
		if (loopSound != null)
		{
			loopSound.pause();
		}
	}
	
	public override void onResume()
	{
		base.onResume();
		
		if (loopSound != null)
		{
			loopSound.resume();
		}
	}
	
	/// <summary>
	/// The ramps move currentSpeed toward the target by DELTA_SPEED per second and clamp on
	/// arrival; finishing SPEED_DOWN also switches back to animation 6.
	/// </summary>
	public override void process()
	{
		base.process();
		partis.process();
		
		if (state == E_STATE.SPEED_UP)
		{
			currentSpeed -= Time.deltaTime * DELTA_SPEED;
			
			if (currentSpeed <= NORMAL_SPEED)
			{
				state = E_STATE.ON;
				currentSpeed = NORMAL_SPEED;
			}
			
			setAnimateTime(5, currentSpeed);
		}
		else if (state == E_STATE.SPEED_DOWN)
		{
			currentSpeed += Time.deltaTime * DELTA_SPEED;
			
			if (currentSpeed >= LOW_SPEED)
			{
				state = E_STATE.OFF;
				currentSpeed = LOW_SPEED;
				setAnimate(6);
			}
			
			setAnimateTime(5, currentSpeed);
		}
		
		// Particles run in every state except OFF. Pigs are pushed only if the main pig exists and
		// is not ICED, and that check also stops the push on mini pigs.
		if (state == E_STATE.ON || state == E_STATE.SPEED_UP || state == E_STATE.SPEED_DOWN)
		{		
			partis.setEnable(true);
			CPig pig = LevelMgr.getPig();
			
			if (pig != null && pig.getState() != CPigContainer.E_STATE.ICED)
			{
				CQuadSprite pigCommon;
				
				// Loops one step past the mini pig count so the last pass handles the main pig;
				// kinematic pigs are skipped.
				for(int i = 0; i < LevelMgr.getObjectsCount(ObjectTypes.E_OBJECT_TYPE.MINI_PIG) + 1; i++)
				{
					if (i < LevelMgr.getObjectsCount(ObjectTypes.E_OBJECT_TYPE.MINI_PIG))
					{
						pigCommon = (CMiniPig)LevelMgr.getObject(ObjectTypes.E_OBJECT_TYPE.MINI_PIG, i);
					}
					else
					{
						pigCommon = pig;
					}
					
					if (pigCommon.getKinematic() == false)
					{
						Vector2 pPos = pigCommon.getPosite();
						float pushDistY = Mathf.Abs(getPositeY() - pPos.y);
						float pushDistX = Mathf.Abs(getPositeX() - pPos.x);
						
						if (pushDistY < maxDistY && pushDistX < maxDistX)
						{
							// The pig must also be in front of the fan: past half its width and no
							// farther than limitDistance on the facing side.
							if ((fanType == ObjectTypes.E_FAN_TYPE.RIGHT && pPos.x >= getPositeX() + getWidth() / 2.0f && pPos.x <= getPositeX() + limitDistance )
							|| (fanType == ObjectTypes.E_FAN_TYPE.LEFT && pPos.x <= getPositeX() - getWidth() / 2.0f && pPos.x >= getPositeX() - limitDistance))
							{
								// Squaring the root through the two linear falloffs gives
								// fanPushVelos × (1 − dY/maxDistY) × (1 − dX/maxDistX): the full
								// value at the fan and 0 at the area's edges. At half distance in
								// both axes it is a quarter.
								float maxPushValue = Mathf.Pow(ResConfig.fanPushVelos, 0.5f);
								float pushValue = (pushDistY * ( -maxPushValue / maxDistY ) + maxPushValue) * (pushDistX * ( -maxPushValue / maxDistX ) + maxPushValue);
								pushValue *= Time.deltaTime;
								
								// During a ramp the push is scaled by (LOW_SPEED − currentSpeed) /
								// DELTA_SPEED, which is 0 at 0.1, 1 at 0.03 and 0.5 at 0.065.
								if (state == E_STATE.SPEED_UP || state == E_STATE.SPEED_DOWN)
								{
									pushValue = pushValue * (LOW_SPEED - currentSpeed) / DELTA_SPEED;
								}
								
								if (fanType == ObjectTypes.E_FAN_TYPE.RIGHT)
								{
									pigCommon.addVelocity(new Vector2(pushValue, 0.0f));
								}
								else if (fanType == ObjectTypes.E_FAN_TYPE.LEFT)
								{
									pigCommon.addVelocity(new Vector2(-pushValue, 0.0f));
								}
							}
						}
					}
				}
			}
		}
		else
		{
			partis.setEnable(false);
		}
		
		// When the start sound from switchOn ends, the looping work sound replaces it.
		if (onSound != null && onSound.isPlaying() == false)
		{
			onSound = null;
			loopSound = SoundsMgr.loopSound(ResConfig.SOUND_FAN_WORK, getPosite() + getCenter());
		}
	}
	
	/// <summary>
	/// Particles follow the fan, and the timer is centred horizontally with its minimum Y at the
	/// fan's maximum Y.
	/// </summary>
	protected override void onChangePosite()
	{
		base.onChangePosite();
		partis.setPosite(getPosite());
		getTimer().setPositeX(getPositeX() + getCenterX());
		getTimer().setPositeY(getPositeY() + getMaxY() - getTimer().getMinY());
	}
	
	/// <summary>
	/// Acts only on a running fan. Below LOW_SPEED it keeps animation 5 and ramps down; otherwise
	/// it jumps to OFF with animation 6. In both cases the start and loop sounds are stopped.
	/// </summary>
	void switchOff()
	{
		if (state == E_STATE.ON || state == E_STATE.SPEED_UP)
		{
			if (currentSpeed < LOW_SPEED)
			{
				setAnimateTime(5, currentSpeed);
				setAnimate(5);
				playAnimate(true, true);
				state = E_STATE.SPEED_DOWN;
			}
			else
			{
				currentSpeed = LOW_SPEED;
				state = E_STATE.OFF;
				setAnimate(6);
			}
			
			SoundsMgr.playSound(ResConfig.SOUND_FAN_OFF, getPosite() + getCenter());
			
			if (loopSound != null)
			{
				loopSound.stop();
				loopSound = null;
			}
			
			if (onSound != null)
			{
				onSound.stop();
				onSound = null;
			}
		}
	}
	
	/// <summary>
	/// Acts only on a stopped or slowing fan. Above NORMAL_SPEED it ramps up from the current value
	/// and plays the start sound; otherwise it goes straight to ON and starts the loop sound. Any
	/// existing loop sound is stopped first.
	/// </summary>
	void switchOn()
	{
		if (state == E_STATE.OFF || state == E_STATE.SPEED_DOWN)
		{
			if (currentSpeed > NORMAL_SPEED)
			{
				setAnimateTime(5, currentSpeed);
				setAnimate(5);
				playAnimate(true, true);
				onSound = SoundsMgr.playSound(ResConfig.SOUND_FAN_ON, getPosite() + getCenter());
				
				if (loopSound != null)
				{
					loopSound.stop();
				}
				
				state = E_STATE.SPEED_UP;
			}
			else
			{
				currentSpeed = NORMAL_SPEED;
				setAnimateTime(5, currentSpeed);
				setAnimate(5);
				playAnimate(true, true);
				
				state = E_STATE.ON;
				
				if (loopSound != null)
				{
					loopSound.stop();
				}
	
				loopSound = SoundsMgr.loopSound(ResConfig.SOUND_FAN_WORK, getPosite() + getCenter());				
			}
		}
	}
}
