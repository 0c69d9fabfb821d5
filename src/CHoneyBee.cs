/*
 * Moves one bee along a path around a fixed center and bounces the pig off it. Each frame, process
 * advances two angles and places the bee at center plus (radius.x·cos angle.x, radius.y·sin
 * angle.y). It also flips the sprite to face its motion. When the bee overlaps a non-kinematic
 * pig, it pushes the pig away and starts a short shake that offsets the bee away from the pig. The
 * collision radius is a static value shared by every bee, and saveToWriter scales distances by
 * ResConfig.getScaleKoef().
 */
using System;
using System.IO;
using UnityEngine;

public class CHoneyBee : CQuadSprite, ILevelObject
{
	private enum E_SHAKE_STATE
	{
		NONE,
		TO_MAX,
		TO_MIN
	}

	/// <summary>
	/// Minimum seconds between two achievement reports while the pig keeps touching the bee.
	/// </summary>
	private const float COLLIS_TIME_LIMIT = 0.5f;

	private Vector2 rotateAngle;

	private Vector2 centerPosite;

	private Vector2 rotateRadius;

	private Vector2 rotateTime;

	private float lastPosX;

	private float colTime;

	private int id;

	private bool editMode;

	private CHoneyBee.E_SHAKE_STATE shakeState;

	private float shakeDistance;

	private Vector2 shakeDirection;

	/// <summary>
	/// create sets this to the mean of half the width and half the height, so 60 by 40 gives 25.
	/// The last created bee sets the value for all bees.
	/// </summary>
	private static float globalRadius;

	public CHoneyBee()
	{
	}

	public ObjectTypes.E_OBJECT_TYPE getType()
	{
		return ObjectTypes.E_OBJECT_TYPE.HONEY_BEE;
	}

	public void create(int _id, Vector2 _centerPosite, Vector2 _rotateRadius, Vector2 _rotateTime, Vector2 _rotateAngle)
	{
		id = _id;
		editMode = false;
		debugName = "HoneyBee_id" + id.ToString();
		rotateAngle = _rotateAngle;
		centerPosite = _centerPosite;
		rotateRadius = _rotateRadius;
		rotateTime = _rotateTime;
		createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME);
		setAnimate(7);
		setPosite(centerPosite.x, centerPosite.y);
		playAnimate(true, true);
		colTime = 0f;
		CHoneyBee.globalRadius = (getWidth() + getHeight()) / 4f;
		shakeState = CHoneyBee.E_SHAKE_STATE.NONE;
	}

	public void create(BinaryReader bin, int rmsVersion)
	{
		int _id = bin.ReadInt32();
		this.centerPosite.x = (float) (bin.ReadDouble() / ResConfig.getScaleKoef());
		this.centerPosite.y = (float) (bin.ReadDouble() / ResConfig.getScaleKoef());
		this.rotateRadius.x = (float) (bin.ReadDouble() / ResConfig.getScaleKoef());
		this.rotateRadius.y = (float) (bin.ReadDouble() / ResConfig.getScaleKoef());
		this.rotateTime.x = (float) bin.ReadDouble();
		this.rotateTime.y = (float) bin.ReadDouble();
		this.rotateAngle.x = (float) bin.ReadDouble();
		this.rotateAngle.y = (float) bin.ReadDouble();
		shakeState = (CHoneyBee.E_SHAKE_STATE) bin.ReadInt32();
		shakeDistance = (float) bin.ReadDouble() / ResConfig.getScaleKoef();
		shakeDirection.x = (float) (bin.ReadDouble() / ResConfig.getScaleKoef());
		shakeDirection.y = (float) (bin.ReadDouble() / ResConfig.getScaleKoef());
		create(_id, this.centerPosite, this.rotateRadius, this.rotateTime, this.rotateAngle);

	}

	public void saveToWriter(BinaryWriter bin)
	{
		bin.Write(id);
		bin.Write((double) centerPosite.x * ResConfig.getScaleKoef());
		bin.Write((double) centerPosite.y * ResConfig.getScaleKoef());
		bin.Write((double) rotateRadius.x * ResConfig.getScaleKoef());
		bin.Write((double) rotateRadius.y * ResConfig.getScaleKoef());
		bin.Write((double) rotateTime.x);
		bin.Write((double) rotateTime.y);
		bin.Write((double) rotateAngle.x);
		bin.Write((double) rotateAngle.y);
		bin.Write((int) shakeState);
		bin.Write((double) shakeDistance * ResConfig.getScaleKoef());
		bin.Write((double) shakeDirection.x * ResConfig.getScaleKoef());
		bin.Write((double) shakeDirection.y * ResConfig.getScaleKoef());
	}

	public bool isSaveded()
	{
		return false;
	}

	public void enableEdit()
	{
		editMode = true;
	}

	public void disableEdit()
	{
		editMode = false;
	}

	public void onEndConstructLevel()
	{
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

	public void postDraw()
	{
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
		if (colTime < float.PositiveInfinity)
		{
			colTime += Time.deltaTime;
		}
		if (!editMode)
		{
			// The step is 2π·deltaTime/rotateTime, one full turn per rotateTime seconds: with 6 s
			// and 0.02 s frames it is about 0.021 rad. A negative time turns the bee backwards,
			// and the second wrap branch keeps the angle in [0, 2π).
			this.rotateAngle.x += 6.28318548f / (this.rotateTime.x / Time.deltaTime);
			if (this.rotateAngle.x >= 6.28318548f)
			{
				this.rotateAngle.x -= 6.28318548f;
			}
			else if (this.rotateAngle.x < 0f)
			{
				this.rotateAngle.x += 6.28318548f;
			}
			this.rotateAngle.y += 6.28318548f / (this.rotateTime.y / Time.deltaTime);
			if (this.rotateAngle.y >= 6.28318548f)
			{
				this.rotateAngle.y -= 6.28318548f;
			}
			else if (this.rotateAngle.y < 0f)
			{
				this.rotateAngle.y += 6.28318548f;
			}
			// With equal x and y times the bee traces an ellipse, and different times give a
			// looping figure. The orbit position is set fresh each frame, so the shake offset
			// added later never accumulates.
			setPosite(new Vector2(centerPosite.x + (rotateRadius.x * Mathf.Cos(rotateAngle.x)), centerPosite.y + (rotateRadius.y * Mathf.Sin(rotateAngle.y))));
			// Moving right, with x growing, mirrors the sprite.
			if (lastPosX - getPositeX() < 0f)
			{
				setTransform(Spriter.E_TRANSFORM.MIRROR);
			}
			else
			{
				setTransform(Spriter.E_TRANSFORM.NONE);
			}
			lastPosX = getPositeX();
			CPig pig = LevelMgr.getPig();
			if (pig != null && !pig.getKinematic())
			{
				// delta points from the bee's center to the pig's center, and overlap is judged as
				// two circles.
				Vector2 delta = (pig.getTouch().getPosite() + pig.getTouch().getCenter()) - (getPosite() + getCenter());
				if (delta.magnitude < CHoneyBee.globalRadius + pig.getRadius())
				{
					if (colTime > COLLIS_TIME_LIMIT)
					{
						colTime = 0f;
						Achievements.onBeeCollis();
					}
					// The pig gets a push of length beePushVelos along delta on every frame of
					// overlap, not only on the first.
					delta.Normalize();
					delta *= ResConfig.beePushVelos;
					pig.addVelocity(delta);
					// A running shake is not restarted, so the collision sound plays once per
					// shake.
					if (shakeState == CHoneyBee.E_SHAKE_STATE.NONE)
					{
						shakeState = CHoneyBee.E_SHAKE_STATE.TO_MAX;
						shakeDistance = 0f;
						// The bee shakes in the direction away from the pig.
						shakeDirection = -delta;
						shakeDirection.Normalize();
						SoundsMgr.playSound(ResConfig.SOUND_BEE_COLLIS, getPosite() + getCenter());
					}
				}
			}
			// The offset grows at beeShakeVelos per second up to beeShakeDistance, then shrinks
			// back to zero and returns to NONE. Only in NONE can a new hit start another shake.
			if (shakeState == CHoneyBee.E_SHAKE_STATE.TO_MAX)
			{
				float shakeStep = ResConfig.beeShakeVelos * Time.deltaTime;
				if (shakeDistance + shakeStep >= ResConfig.beeShakeDistance)
				{
					shakeDistance = ResConfig.beeShakeDistance;
					shakeState = CHoneyBee.E_SHAKE_STATE.TO_MIN;
				}
				else
				{
					shakeDistance += shakeStep;
				}
				setPosite(getPosite() + (shakeDirection * shakeDistance));
			}
			else if (shakeState == CHoneyBee.E_SHAKE_STATE.TO_MIN)
			{
				float shakeStep = ResConfig.beeShakeVelos * Time.deltaTime;
				if (shakeDistance - shakeStep <= 0f)
				{
					shakeDistance = 0;
					shakeState = CHoneyBee.E_SHAKE_STATE.NONE;
				}
				else
				{
					shakeDistance -= shakeStep;
				}
				setPosite(getPosite() + (shakeDirection * shakeDistance));
			}
		}
	}
}
