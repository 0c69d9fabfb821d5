using UnityEngine;
using System.IO;

/// <summary>
/// Laser fence: a beam that strikes the pig when it touches it and throws it back. It is a joint,
/// so buttons and levers switch the beam on and off.
/// </summary>
public class CLighting : CJoint, ILevelObject
{
	enum E_STATE
	{
		OFF,
		ON
	}

	// animation sets of @x/objects.bin
	const int ON_ANIMATE = 17;
	const int OFF_ANIMATE = 18;

	int id;
	bool editMode;

	ObjectTypes.E_LIGHTING_TYPE lightingType;
	E_STATE state;

	public CLighting()
	{
	}

	public ObjectTypes.E_OBJECT_TYPE getType()
	{
		return ObjectTypes.E_OBJECT_TYPE.LIGHTING;
	}

	/// <summary>
	/// A new laser starts switched on. The vertical type is the horizontal frame turned by 90
	/// degrees.
	/// </summary>
	public void create(int _id, ObjectTypes.E_LIGHTING_TYPE _lightingType, Vector2 posite)
	{
		id = _id;
		create();
		lightingType = _lightingType;
		editMode = false;
		debugName = "Lighting_id" + id.ToString();

		if (lightingType == ObjectTypes.E_LIGHTING_TYPE.HORIZONTAL)
		{
			createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME);
		}
		else
		{
			createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.ROT90);
		}

		setPosite(posite.x, posite.y);

		state = E_STATE.ON;
		setAnimate(ON_ANIMATE);
		playAnimate(true, true);
	}

	/// <summary>
	/// Record: id, type, x, y, on, then the joint data. The saved beam state is applied before the
	/// joint data, without the switch sound.
	/// </summary>
	public override void create(BinaryReader bin, int rmsVersion)
	{
		Vector2 posite;

		int _id = bin.ReadInt32();
		lightingType = (ObjectTypes.E_LIGHTING_TYPE)bin.ReadInt32();
		posite.x = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
		posite.y = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());

		create(_id, lightingType, posite);

		bool thisOn = bin.ReadBoolean();
		if (thisOn != isActionDo())
		{
			switchBeam(thisOn);
		}

		base.create(bin, rmsVersion);
	}

	public override void saveToWriter(BinaryWriter bin)
	{
		bin.Write(id);
		bin.Write((int)lightingType);
		bin.Write((double)getPositeX() * ResConfig.getScaleKoef());
		bin.Write((double)getPositeY() * ResConfig.getScaleKoef());
		bin.Write(isActionDo());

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

	public void onEndConstructLevel()
	{
	}

	public override bool isActionDo()
	{
		return state == E_STATE.ON;
	}

	public override void doAction()
	{
		switchBeam(!isActionDo());
		if (isActionDo())
		{
			SoundsMgr.playSound(ResConfig.SOUND_ELECTRO_ON, getPosite() + getCenter());
		}
		else
		{
			SoundsMgr.playSound(ResConfig.SOUND_ELECTRO_OFF, getPosite() + getCenter());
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

	public void postDraw()
	{
		getTimer().draw();
	}

	/// <summary>
	/// While the beam is on, a pig that reaches it is struck and thrown back to the side it came
	/// from: up or down from a horizontal beam, left or right from a vertical one. The pig takes
	/// the strike only in flight or at rest.
	/// </summary>
	public override void process()
	{
		base.process();

		CPig pig = LevelMgr.getPig();
		if (state == E_STATE.ON && !editMode && pig != null && !pig.isEditing() && isPigCross(pig))
		{
			Vector2 pigCenter = pig.getPosite() + pig.getCenter();
			bool fromUp = pigCenter.y > getPositeY() + getCenterY();
			bool fromRight = pigCenter.x > getPositeX() + getCenterX();
			// A pig thrown off the beam is still on it in the frame of the throw: it is struck
			// again only when it comes back.
			bool away = lightingType == ObjectTypes.E_LIGHTING_TYPE.HORIZONTAL ?
				(fromUp ? pig.getVelocity().y > 0f : pig.getVelocity().y < 0f) :
				(fromRight ? pig.getVelocity().x > 0f : pig.getVelocity().x < 0f);

			if (!away && pig.stateLighting(fromUp, fromRight, lightingType == ObjectTypes.E_LIGHTING_TYPE.HORIZONTAL))
			{
				Achievements.onLighting();
			}
		}
	}

	protected override void onChangePosite()
	{
		base.onChangePosite();
		getTimer().setPositeX(getPositeX() + getCenterX());
		getTimer().setPositeY(getPositeY() + getMaxY() - getTimer().getMinY());
	}

	void switchBeam(bool on)
	{
		if (on)
		{
			state = E_STATE.ON;
			setAnimate(ON_ANIMATE);
			playAnimate(true, true);
		}
		else
		{
			state = E_STATE.OFF;
			setAnimate(OFF_ANIMATE);
		}
	}
}
