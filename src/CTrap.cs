using UnityEngine;
using System.IO;

/// <summary>
/// Trap (a sprung jaw) that catches a pig entering its frame: the pig is held, drawn into the jaws,
/// the jaws shut and the level is lost.
/// </summary>
public class CTrap : CQuadSprite, ILevelObject
{
	enum E_STATE
	{
		WAIT,
		PULL,
		CLOSE,
		CLOSED
	}

	// animation set of @x/objects.bin: the jaws shutting, from open to closed
	const int CLOSE_ANIMATE = 20;

	int id;
	bool editMode;
	E_STATE state;

	public CTrap()
	{
	}

	public ObjectTypes.E_OBJECT_TYPE getType()
	{
		return ObjectTypes.E_OBJECT_TYPE.TRAP;
	}

	public void create(int _id, Vector2 posite)
	{
		id = _id;
		editMode = false;
		debugName = "Trap_id" + id.ToString();

		createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME);
		setAnimate(CLOSE_ANIMATE);

		setPosite(posite);
		state = E_STATE.WAIT;
	}

	/// <summary>
	/// Record: id, x, y, state, animation frame and flags. A trap saved while catching starts the
	/// catch again on load.
	/// </summary>
	public void create(BinaryReader bin, int rmsVersion)
	{
		Vector2 posite;
		int _id = bin.ReadInt32();
		posite.x = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
		posite.y = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
		create(_id, posite);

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

		if (state != E_STATE.WAIT)
		{
			state = E_STATE.PULL;
			setAnimateFrame(0);
		}
	}

	public void saveToWriter(BinaryWriter bin)
	{
		bin.Write(id);
		bin.Write((double)getPositeX() * ResConfig.getScaleKoef());
		bin.Write((double)getPositeY() * ResConfig.getScaleKoef());

		bin.Write((int)state);
		bin.Write(getCurrentAnimateFrame());
		bin.Write(isAnimatePlaying());
		bin.Write(isAnimateLooped());
		bin.Write(isAnimateFronted());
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

	/// <summary>
	/// WAIT: a free pig touching the frame is taken (statePreBlock freezes it). PULL: the pig is
	/// drawn to the middle of the jaws at trapVelos. CLOSE: the jaws shut; when they are closed the
	/// pig is trapped and the level lost.
	/// </summary>
	public override void process()
	{
		base.process();

		CPig pig = LevelMgr.getPig();
		if (editMode || pig == null || pig.isEditing())
		{
			return;
		}

		if (state == E_STATE.WAIT)
		{
			if (LevelMgr.isPlaying() && CSunlight.isPigFree(pig) && isPigCross(pig))
			{
				if (pig.statePreBlock())
				{
					state = E_STATE.PULL;
				}
			}
		}
		else if (state == E_STATE.PULL)
		{
			if (pig.getState() != CPigContainer.E_STATE.PREBLOCK)
			{
				pig.statePreBlock();
			}

			Vector2 delta = getPosite() + getCenter() - (pig.getPosite() + pig.getCenter());
			float step = ResConfig.trapVelos * Time.deltaTime;
			if (delta.magnitude <= step)
			{
				pig.setPosite(pig.getPosite() + delta);

				state = E_STATE.CLOSE;
				playAnimate(0, true, false);
				SoundsMgr.playSound(ResConfig.SOUND_CELL_FALL, getPosite() + getCenter());
			}
			else
			{
				delta.Normalize();
				pig.setPosite(pig.getPosite() + delta * step);
			}
		}
		else if (state == E_STATE.CLOSE)
		{
			if (isAnimateEnded())
			{
				state = E_STATE.CLOSED;
				if (pig.stateTrap())
				{
					Achievements.onTrap();
					LevelMgr.loseLevel(LevelMgr.E_LOSE_TYPE.TRAP);
					LevelMgr.getCamera().modeShake();
				}
			}
		}
	}
}
