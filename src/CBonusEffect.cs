/*
 * A one-shot burst played where a bonus is taken: a central glow and eight rotating ray sprites
 * grow in, hold and shrink away while a one-use particle emitter throws out fifteen particles.
 * process runs a timed state machine SHOW → LIFE → HIDE → WAIT → DELETE, with the first three
 * states lasting 0.25 s each. The object is removed only after the emitter reports it is neither
 * enabled nor working. The effect is never saved, and one read from a stream is removed as soon as
 * it is built.
 */
using UnityEngine;
using System.IO;

public class CBonusEffect : CQuadSprite, ILevelObject
{
	public CBonusEffect()
	{
	}

	enum E_STATE
	{
        SHOW,
        LIFE,
        HIDE,
        WAIT,
        DELETE
	}

	/// <summary>
	/// A ray sprite plus the random scale it grows to during SHOW.
	/// </summary>
	class CRay
	{
		public CQuadSprite sprite;
		public float maxScale;
	}

	const float SHOW_TIME = 0.25f;
	const float LIFE_TIME = 0.25f;
	const float HIDE_TIME = 0.25f;
	const float ROTATE_VELOS = 110;
	const float MIN_SCALE = 0.4f;
	const float MAX_SCALE = 0.7f;
	const float BALL_SCALE = 0.4f;
	int id;
	bool editMode;
	E_STATE state;
	CRay[] rays;
	CParticles parts;
	float leftTime;

	public ObjectTypes.E_OBJECT_TYPE getType()
	{
		return ObjectTypes.E_OBJECT_TYPE.BONUS_EFFECT;
	}

	public void create(int _id, Vector2 posite)
	{
		id = _id;
		editMode = false;
		debugName = "BonusEffect_id" + id.ToString();
		rays = new CRay[8];
		// With 8 rays dAngle is 45°, so ray i points at 45·i ± 22.5°; ray 2, for example, lands
		// between 67.5° and 112.5°.
		float dAngle = 360.0f / rays.Length;
		for (int i = 0; i < rays.Length; i++)
		{
			rays[i] = new CRay();
			rays[i].sprite = new CQuadSprite();
            rays[i].sprite.createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME);
			rays[i].sprite.transformType = E_TRANSFORM_TYPE.TFM_TRS;
			rays[i].sprite.setFrame((int)ObjectTypes.E_ATLAS_SPRITE.EFFECT_LONG_RAY );
			rays[i].sprite.setRotate(dAngle * (i % 8) + Random.Range(-dAngle / 2, dAngle / 2));
			rays[i].maxScale = Random.Range(MIN_SCALE, MAX_SCALE);
			// Rays and glow start at zero scale, so nothing is visible until SHOW grows them.
			rays[i].sprite.setScale(0, 0);
		}
		transformType = E_TRANSFORM_TYPE.TFM_TSR;
        createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME);
		setFrame((int)ObjectTypes.E_ATLAS_SPRITE.EFFECT_CENTER_GLOW);
		setScale(0, 0);
		leftTime = SHOW_TIME;
		state = E_STATE.SHOW;
		parts = new CParticles();
        parts.create(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME, 48, false);
		parts.setEnable(true);
		// Fifteen particles at one fixed speed, scaled by ResConfig.getKoef, go out in every
		// direction in a single use.
		parts.setParticlesCount(15);
		parts.setMinVelos(200 * ResConfig.getKoef());
		parts.setMaxVelos(200 * ResConfig.getKoef());
		parts.setMinAngle(0);
		parts.setMaxAngle(360);
		parts.setMinScaleVelos(1.25f);
		parts.setMaxScaleVelos(2.25f);
		parts.setMinScale(0.75f);
		parts.setMaxScale(1);
		parts.setMinPerSecond(40);
		parts.setMaxPerSecond(40);
		parts.setMinRotate(0);
		parts.setMaxRotate(360);
		parts.setMinRotateVelos(0);
		parts.setMaxRotateVelos(90);
		parts.setOneUse(true);
		setPosite(posite);
	}

	public override void release()
	{
		base.release();
		for (int i = 0; i < rays.Length; i++)
		{
			rays[i].sprite.release();
		}
		parts.release();
	}

	public void create(BinaryReader bin, int rmsVersion)
	{
		int _id = bin.ReadInt32();
		Vector2 posite;
		posite.x = (float)bin.ReadDouble() / ResConfig.getScaleKoef();
		posite.y = (float)bin.ReadDouble() / ResConfig.getScaleKoef();
		create(_id, posite);
		// The fields are read to keep the stream in step, then the effect is removed at once.
		LevelMgr.removeObject(this);
	}

	public void saveToWriter(BinaryWriter bin)
	{
		bin.Write(id);
		bin.Write((double)getPositeX() * ResConfig.getScaleKoef());
		bin.Write((double)getPositeY() * ResConfig.getScaleKoef());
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

	public void onPause()
	{

	}

	public void onResume()
	{
		
	}

	public override void process()
	{
		base.process();
		for (int i = 0; i < rays.Length; i++)
		{
			rays[i].sprite.process();
		}
		if (state == E_STATE.SHOW)
		{
			if (leftTime > 0)
			{
				leftTime -= Time.deltaTime;
				// When SHOW runs out the final scales are set exactly, since the last frame's
				// interpolation may stop short of them.
				if (leftTime <= 0)
				{
					setScale(MIN_SCALE, MIN_SCALE);
					for (int i = 0; i < rays.Length; i++)
					{
						rays[i].sprite.setScale(rays[i].maxScale, rays[i].maxScale);
					}
					state = E_STATE.LIFE;
					leftTime = LIFE_TIME;
				}
				else
				{
					// The glow grows linearly to 0.4: with leftTime 0.125 it is 0.4 − 0.4 × 0.5 =
					// 0.2, and a ray with maxScale 0.6 is at 0.3.
					float scale = MIN_SCALE - MIN_SCALE * (leftTime / SHOW_TIME);
					setScale(scale, scale);
					for (int i = 0; i < rays.Length; i++)
					{
						scale = rays[i].maxScale * (1 - leftTime / SHOW_TIME);
						rays[i].sprite.setScale(scale, scale);
					}
				}
			}
		}
		else if (state == E_STATE.LIFE)
		{
			leftTime -= Time.deltaTime;
			if (leftTime <= 0)
			{
				state = E_STATE.HIDE;
				leftTime = HIDE_TIME;
			}
		}
		else if (state == E_STATE.HIDE)
		{
			leftTime -= Time.deltaTime;
			if (leftTime <= 0)
			{
				state = E_STATE.WAIT;
				// The sprites are hidden but the object stays in WAIT so the particles already in
				// flight can finish.
				showed = false;
				for (int i = 0; i < rays.Length; i++)
				{
					rays[i].sprite.showed = false;
				}
			}
			else
			{
				// The glow shrinks from 0.4 to 0 in proportion to the time left; rays only lose
				// width, and their height stays at maxScale.
				setScale(MIN_SCALE * leftTime / HIDE_TIME, MIN_SCALE * leftTime / HIDE_TIME);
				for (int i = 0; i < rays.Length; i++)
				{
					rays[i].sprite.setScaleX(MIN_SCALE * leftTime / HIDE_TIME);
				}
			}
		}
		else if (state == E_STATE.WAIT)
		{
			if (parts.isEnable() == false && parts.isWorked() == false)
			{
				state = E_STATE.DELETE;
				LevelMgr.removeObject(this);
			}
		}
		// Rays turn at 110° per second in every state, scaled by frame time.
		float dAngle = ROTATE_VELOS * Time.deltaTime;
		for (int i = 0; i < rays.Length; i++)
		{
			rays[i].sprite.setRotate(rays[i].sprite.getRotate() + dAngle);
		}
		parts.process();
	}

	public override void draw()
	{
		// Rays are drawn first so the glow lies over them, and the particles over both.
		for (int i = 0; i < rays.Length; i++)
		{
			rays[i].sprite.draw();
		}
		base.draw();
		parts.draw();
	}

	public void postDraw()
	{
	}

	protected override void onChangePosite()
	{
		base.onChangePosite();
		for (int i = 0; i < rays.Length; i++)
		{
			rays[i].sprite.setPosite(getPosite());
		}
		parts.setPosite(getPosite());
	}
}
