using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Lever on a floor, ceiling or wall. A hit by the pig or a brick throws the handle over and
/// switches the linked joints on; a reusable lever is thrown back by the next hit and switches
/// them off again.
/// </summary>
public class CLever : CSwitcher, ILevelObject
{
	private enum E_STATE
	{
		OFF = 0,
		TO_ON,
		ON,
		TO_OFF
	}

	// animation set of @x/objects.bin: the handle going over, from off to on
	private const int LEVER_ANIMATE = 19;

	private int id;
	private bool editMode;

	private ObjectTypes.E_LEVER_TYPE leverType;
	private E_STATE state;

	public CLever()
	{
	}

	public ObjectTypes.E_OBJECT_TYPE getType()
	{
		return ObjectTypes.E_OBJECT_TYPE.LEVER;
	}

	/// <summary>
	/// The type is the side the lever is mounted on: DOWN is the plain frame, UP is turned by 180,
	/// LEFT by 90 and RIGHT by 270 degrees.
	/// </summary>
	public void create(int _id, ObjectTypes.E_LEVER_TYPE _leverType, Vector2 posite)
	{
		id = _id;
		editMode = false;
		leverType = _leverType;

		debugName = "Lever_id" + id.ToString();
		create();
		enableGameObject();
		enableColliders();

		if (leverType == ObjectTypes.E_LEVER_TYPE.DOWN)
		{
			createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME);
		}
		else if (leverType == ObjectTypes.E_LEVER_TYPE.UP)
		{
			createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.ROT180);
		}
		else if (leverType == ObjectTypes.E_LEVER_TYPE.LEFT)
		{
			createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.ROT90);
		}
		else
		{
			createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.ROT270);
		}
		setAnimate(LEVER_ANIMATE);

		addBoxCollider(1.0f, 1.0f);

		setPosite(posite.x, posite.y);

		state = E_STATE.OFF;
	}

	/// <summary>
	/// Record: id, type, x, y, state, animation frame and flags, then the switcher data.
	/// </summary>
	override public void create(BinaryReader bin, int rmsVersion)
	{
		Vector2 posite;
		int _id = bin.ReadInt32();
		leverType = (ObjectTypes.E_LEVER_TYPE)bin.ReadInt32();
		posite.x = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
		posite.y = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
		create(_id, leverType, posite);

		state = (E_STATE)bin.ReadInt32();

		bool isLoop, isFronted, isPlaying;
		int frame = bin.ReadInt32();
		isPlaying = bin.ReadBoolean();
		isLoop = bin.ReadBoolean();
		isFronted = bin.ReadBoolean();
		if (isPlaying)
		{
			playAnimate(frame, isFronted, isLoop);
		}
		else
		{
			setAnimateFrame(frame);
		}

		base.create(bin, rmsVersion);
	}

	override public void saveToWriter(BinaryWriter bin)
	{
		bin.Write(id);
		bin.Write((int)leverType);
		bin.Write((double)getPositeX() * ResConfig.getScaleKoef());
		bin.Write((double)getPositeY() * ResConfig.getScaleKoef());

		bin.Write((int)state);
		bin.Write(getCurrentAnimateFrame());
		bin.Write(isAnimatePlaying());
		bin.Write(isAnimateLooped());
		bin.Write(isAnimateFronted());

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
		catJoints();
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
		return this;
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

	/// <summary>
	/// The joints are switched when the handle has come over, not on the hit itself.
	/// </summary>
	public override void process()
	{
		base.process();

		if (state == E_STATE.TO_ON)
		{
			if (isAnimateEnded())
			{
				state = E_STATE.ON;
				onBeginSwitch();
			}
		}
		else if (state == E_STATE.TO_OFF)
		{
			if (isAnimateEnded())
			{
				state = E_STATE.OFF;
				onEndSwitch();
			}
		}
	}

	/// <summary>
	/// Any side of the lever takes the hit; while the handle is moving further hits are ignored.
	/// </summary>
	override public void onCollisionEnter(Collision collision, CPhysicObject2D callObj)
	{
		ILevelObject lvlObj = (ILevelObject)callObj;
		if (editMode || lvlObj == null || lvlObj.isEditing())
		{
			return;
		}
		if (lvlObj.getType() != ObjectTypes.E_OBJECT_TYPE.PIG && lvlObj.getType() != ObjectTypes.E_OBJECT_TYPE.BRICK)
		{
			return;
		}

		if (state == E_STATE.OFF)
		{
			state = E_STATE.TO_ON;
			playAnimate(0, true, false);
			SoundsMgr.playSound(ResConfig.SOUND_LEVER, getPosite() + getCenter());
		}
		else if (state == E_STATE.ON && unpushed)
		{
			state = E_STATE.TO_OFF;
			playAnimate(getCurrentAnimateFramesCount() - 1, false, false);
			SoundsMgr.playSound(ResConfig.SOUND_LEVER, getPosite() + getCenter());
		}
	}
}
