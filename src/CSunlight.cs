using UnityEngine;
using System.IO;

/// <summary>
/// Sun ray, the level exit: a pig whose centre enters the ray during play wins the level. The level
/// intro starts the camera on it and pans to the pig.
/// </summary>
public class CSunlight : CQuadSprite, ILevelObject
{
	// animation set of @x/objects.bin: the ray shimmering
	const int RAY_ANIMATE = 16;

	int id;
	bool editMode;

	public CSunlight()
	{
	}

	public ObjectTypes.E_OBJECT_TYPE getType()
	{
		return ObjectTypes.E_OBJECT_TYPE.SUNLIGHT;
	}

	public void create(int _id, Vector2 posite)
	{
		id = _id;
		editMode = false;
		debugName = "Sunlight_id" + id.ToString();

		createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME);
		setAnimate(RAY_ANIMATE);
		playAnimate(true, true);

		setPosite(posite);
	}

	/// <summary>
	/// Record: id, x, y; positions are stored multiplied by the scale factor.
	/// </summary>
	public void create(BinaryReader bin, int rmsVersion)
	{
		Vector2 posite;
		int _id = bin.ReadInt32();
		posite.x = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
		posite.y = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
		create(_id, posite);
	}

	public void saveToWriter(BinaryWriter bin)
	{
		bin.Write(id);
		bin.Write((double)getPositeX() * ResConfig.getScaleKoef());
		bin.Write((double)getPositeY() * ResConfig.getScaleKoef());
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

	/// <summary>
	/// Drawn in the effects layer, behind the walls, so the ray seems to fall through a gap.
	/// </summary>
	public int getLayer()
	{
		return ResConfig.LAYER_EFFECTS;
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
	/// The win is taken once: winLevel leaves the PLAY state, so isPlaying is false from then on.
	/// </summary>
	public override void process()
	{
		base.process();

		CPig pig = LevelMgr.getPig();
		if (!editMode && LevelMgr.isPlaying() && pig != null && !pig.isEditing() && isPigFree(pig) && isPigInside(pig))
		{
			if (pig.stateWin())
			{
				LevelMgr.winLevel();
			}
		}
	}

	/// <summary>
	/// A split, caught or held pig cannot leave the level (nor a trap take it).
	/// </summary>
	public static bool isPigFree(CPig pig)
	{
		CPigContainer.E_STATE state = pig.getState();
		return state != CPigContainer.E_STATE.WIN &&
			state != CPigContainer.E_STATE.BOLETUS &&
			state != CPigContainer.E_STATE.RAT_BLOCK &&
			state != CPigContainer.E_STATE.RATING &&
			state != CPigContainer.E_STATE.COBWEB &&
			state != CPigContainer.E_STATE.TRAP &&
			state != CPigContainer.E_STATE.PREBLOCK &&
			state != CPigContainer.E_STATE.BLOCK;
	}

	/// <summary>
	/// The pig's centre must lie inside the ray's frame.
	/// </summary>
	bool isPigInside(CPig pig)
	{
		Vector2 pigCenter = pig.getPosite() + pig.getCenter();
		return pigCenter.x >= getPositeX() + getMinX() && pigCenter.x <= getPositeX() + getMaxX() &&
			pigCenter.y >= getPositeY() + getMinY() && pigCenter.y <= getPositeY() + getMaxY();
	}
}
