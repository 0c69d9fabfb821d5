/*
 * A one-shot particle burst placed in a level. create picks the sprite frame, particle count,
 * speeds and emission angles from the effect type, and process removes the object from LevelMgr
 * once the emitter stops working. Particles are drawn only in postDraw. Effects do not persist:
 * isSaveded returns false, and a loaded effect is removed at once.
 */
using UnityEngine;
using System.IO;

public class CEffect : CParticles, ILevelObject
{
	int id;
	bool editMode;
	
	ObjectTypes.E_EFFECT_TYPE effectType;
	
	public CEffect()
	{
	}
	
	public ObjectTypes.E_OBJECT_TYPE getType()
	{
		return ObjectTypes.E_OBJECT_TYPE.EFFECT;
	}
	
	/// <summary>
	/// The type groups depend on enum order. Values below JELLY_LEFT form the collision group,
	/// which uses frame 20; values from JELLY_LEFT up to PIG_EXPLODE form the jelly group, which
	/// uses frame 27.
	/// </summary>
	public void create(int _id, ObjectTypes.E_EFFECT_TYPE _effectType, Vector2 posite)
	{
		id = _id;
		editMode = false;
		debugName = "Effect_id" + id.ToString();
		effectType = _effectType;
		
		if (effectType < ObjectTypes.E_EFFECT_TYPE.JELLY_LEFT)
		{
			create(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME, 20, true);
			setParticlesCount(4);
			setMinVelos(200.0f * ResConfig.getKoef());
			setMaxVelos(400.0f * ResConfig.getKoef());
			setMinScale(1.0f);
			setMaxScale(1.0f);
			setMinScaleVelos(2.0f);
			setMaxScaleVelos(2.0f);
			setMinPerSecond(0.0f);
			setMaxPerSecond(0.0f);
			
			// Angles are in degrees: DOWN gets 180 to 360, LEFT −90 to 90, UP 0 to 180, and any
			// other type in the group 90 to 270.
			if (effectType == ObjectTypes.E_EFFECT_TYPE.COLLIS_DOWN)
			{
				setMinAngle(180.0f);
				setMaxAngle(360.0f);
			}
			else if (effectType == ObjectTypes.E_EFFECT_TYPE.COLLIS_LEFT)
			{
				setMinAngle(-90.0f);
				setMaxAngle(90.0f);
			}
			else if (effectType == ObjectTypes.E_EFFECT_TYPE.COLLIS_UP)
			{
				setMinAngle(0.0f);
				setMaxAngle(180.0f);
			}
			else
			{
				setMinAngle(90.0f);
				setMaxAngle(270.0f);
			}
		}
		else if (effectType < ObjectTypes.E_EFFECT_TYPE.PIG_EXPLODE)
		{
			create(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME, 27, false);
			setParticlesCount(4);
			setMinVelos(200.0f * ResConfig.getKoef());
			setMaxVelos(400.0f * ResConfig.getKoef());
			setMinScale(1.0f);
			setMaxScale(1.0f);
			setMinScaleVelos(2.0f);
			setMaxScaleVelos(2.0f);
			setMinPerSecond(0.0f);
			setMaxPerSecond(0.0f);
			
			// Uses the same angle spans as the collision group, matched to the jelly types.
			if (effectType == ObjectTypes.E_EFFECT_TYPE.JELLY_DOWN)
			{
				setMinAngle(180.0f);
				setMaxAngle(360.0f);
			}
			else if (effectType == ObjectTypes.E_EFFECT_TYPE.JELLY_LEFT)
			{
				setMinAngle(-90.0f);
				setMaxAngle(90.0f);
			}
			else if (effectType == ObjectTypes.E_EFFECT_TYPE.JELLY_UP)
			{
				setMinAngle(0.0f);
				setMaxAngle(180.0f);
			}
			else
			{
				setMinAngle(90.0f);
				setMaxAngle(270.0f);
			}
		}
		else if (effectType == ObjectTypes.E_EFFECT_TYPE.PIG_EXPLODE)
		{
			// Both explosion types spawn 20 particles on a circle of radius 40, scaled by getKoef,
			// over the full 360 degrees. The push variant uses frame 27 and a wider velocity range
			// that starts at 50.
			create(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME, 25, false);
			setParticlesCount(20);
			setMinRadius(40.0f * ResConfig.getKoef());
			setMaxRadius(40.0f * ResConfig.getKoef());
			setMinVelos(100.0f * ResConfig.getKoef());
			setMaxVelos(150.0f * ResConfig.getKoef());
			setMinScale(1.0f);
			setMaxScale(1.0f);
			setMinScaleVelos(1.0f);
			setMaxScaleVelos(1.0f);
			setMinPerSecond(0.0f);
			setMaxPerSecond(0.0f);
			setCreateType(E_CREATE_TYPE.BY_RADIUS);
			setMinAngle(0.0f);
			setMaxAngle(360.0f);
		}
		else if (effectType == ObjectTypes.E_EFFECT_TYPE.PUSH_EXPLODE)
		{
			create(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME, 27, false);
			setParticlesCount(20);
			setMinRadius(40.0f * ResConfig.getKoef());
			setMaxRadius(40.0f * ResConfig.getKoef());
			setMinVelos(50.0f * ResConfig.getKoef());
			setMaxVelos(150.0f * ResConfig.getKoef());
			setMinScale(1.0f);
			setMaxScale(1.0f);
			setMinScaleVelos(1.0f);
			setMaxScaleVelos(1.0f);
			setMinPerSecond(0.0f);
			setMaxPerSecond(0.0f);
			setCreateType(E_CREATE_TYPE.BY_RADIUS);
			setMinAngle(0.0f);
			setMaxAngle(360.0f);
		}
		
		// Velocities and radii in every branch are scaled by ResConfig.getKoef; the emitter is
		// enabled at once and marked one-use.
		setEnable(true);
		setOneUse(true);
		
		setPosite(posite);
	}
	
	/// <summary>
	/// Reads the same four fields that saveToWriter writes, builds the effect, then removes it from
	/// LevelMgr at once, so a saved effect never reappears.
	/// </summary>
	public void create(BinaryReader bin, int rmsVersion)
	{
		Vector2 posite;
		
		int _id         = bin.ReadInt32();
		effectType      = (ObjectTypes.E_EFFECT_TYPE)bin.ReadInt32();
		posite.x        = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
		posite.y        = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
		
		create(_id, effectType, posite);
		LevelMgr.removeObject(this);
	}
	
	public void saveToWriter(BinaryWriter bin)
	{
		bin.Write(id);
		bin.Write((int)effectType);
		bin.Write((double)getPositeX() * ResConfig.getScaleKoef() );
		bin.Write((double)getPositeY() * ResConfig.getScaleKoef() );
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
	
	/// <summary>
	/// Effects take no touch or joint role, so these return null.
	/// </summary>
	public CTouch getTouch()
	{
		return null;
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
		base.draw();
	}
	
	public void onPause()
	{
	}
	
	public void onResume()
	{
	}
	
	/// <summary>
	/// Draws nothing; the particles are drawn in postDraw through base.draw.
	/// </summary>
	public override void draw()
	{
	}
	
	/// <summary>
	/// Removes the effect from LevelMgr on the first frame where isWorked reports false after
	/// base.process.
	/// </summary>
	public override void process()
	{
		base.process();
		if (isWorked() == false)
		{
			LevelMgr.removeObject(this);
		}
	}
}
