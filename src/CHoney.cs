/*
 * Spawns a set of orbiting bees around a honey object and plays a looping sound at the honey's
 * center. The loader calls create(bin, version) or create(id, pos), then onEndConstructLevel. That
 * method checks the stored bee ids against LevelMgr and spawns a fresh set when any bee is
 * missing. saveToWriter writes the fields in the order create(bin) reads them. The loop sound is
 * paused and resumed with the game and stopped in release.
 */
using System.IO;
using UnityEngine;

public class CHoney : CQuadSprite, ILevelObject
{
	public int		beesCount = 8;
	public Vector2	beesRadius = new Vector2(300f, 150f);
	public Vector2	beesTime = new Vector2(6f, 6f);
	public float	beesDeltaAngle;

	private int		id;
	private bool	editMode;
	private int[]	bees;
	private CSound	loopSound;


	public CHoney()
	{
	}

	public ObjectTypes.E_OBJECT_TYPE getType()
	{
		return ObjectTypes.E_OBJECT_TYPE.HONEY;
	}

	public void create(int _id, Vector2 posite)
	{
		id = _id;
		editMode = false;
		debugName = "Honey_id" + id.ToString();
		enableGameObject();
		enableColliders();
		createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME);
		setFrame(21);
		addBoxCollider(1f, 1f);
		setPosite(posite.x, posite.y);
		// An empty id list makes onEndConstructLevel spawn new bees.
		bees = new int[0];
		loopSound = null;
	}

	public override void release()
	{
		base.release();
		if (loopSound != null)
		{
			loopSound.stop();
			loopSound = null;
		}
	}

	public void create(BinaryReader bin, int rmsVersion)
	{
		Vector2 posite;
		int _id = bin.ReadInt32();
		// Distances are stored multiplied by ResConfig.getScaleKoef() and divided back here; times
		// and the angle offset are stored unscaled.
		posite.x = (float) (bin.ReadDouble() / ResConfig.getScaleKoef());
		posite.y = (float) (bin.ReadDouble() / ResConfig.getScaleKoef());
		create(_id, posite);
		beesRadius.x = (float) bin.ReadDouble() / ResConfig.getScaleKoef();
		beesRadius.y = (float) bin.ReadDouble() / ResConfig.getScaleKoef();
		beesTime.x = (float) bin.ReadDouble();
		beesTime.y = (float) bin.ReadDouble();
		beesDeltaAngle = (float) bin.ReadDouble();
		beesCount = bin.ReadInt32();
		// Versions 4 to 11 carry one boolean that is read and dropped. The bee id list exists only
		// from version 12, so older data leaves bees empty and gets new bees.
		if (rmsVersion >= 4 && rmsVersion < 12)
		{
			bin.ReadBoolean();
		}
		if (rmsVersion >= 12)
		{
			bees = Utils.readIntArray(bin);
		}
	}

	public void saveToWriter(BinaryWriter bin)
	{
		bin.Write(getId());
		bin.Write((double) getPositeX() * ResConfig.getScaleKoef());
		bin.Write((double) getPositeY() * ResConfig.getScaleKoef());
		bin.Write((double) beesRadius.x * ResConfig.getScaleKoef());
		bin.Write((double) beesRadius.y * ResConfig.getScaleKoef());
		bin.Write((double) beesTime.x);
		bin.Write((double) beesTime.y);
		bin.Write((double) beesDeltaAngle);
		bin.Write(beesCount);
		Utils.writeIntArray(bin, bees);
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

	public void postDraw()
	{
	}

	public void onPause()
	{
		if (loopSound != null)
		{
			loopSound.pause();
		}
	}

	public void onResume()
	{
		if (loopSound != null)
		{
			loopSound.resume();
		}
	}

	public void onEndConstructLevel()
	{
		bool allFound = true;
		for (int i = 0; i < bees.Length; i++)
		{
			if (LevelMgr.findObject(ObjectTypes.E_OBJECT_TYPE.HONEY_BEE, bees[i]) == null)
			{
				allFound = false;
				break;
			}
		}
		// Bees are spread evenly round the circle: bee j starts with x angle 2π·j/beesCount and y
		// angle that plus beesDeltaAngle, so with 8 bees bee 2 starts at π/2. A beesCount of 0
		// runs no loop and no division.
		if (bees.Length == 0 || !allFound)
		{
			bees = new int[beesCount];
			for (int j = 0; j < beesCount; j++)
			{
				bees[j] = LevelMgr.addHoneyBee(LevelMgr.genId(), getCenter() + getPosite(), beesRadius, beesTime, new Vector2((6.28318548f * j) / beesCount, ((6.28318548f * j) / beesCount) + beesDeltaAngle)).getId();
			}
		}
		// An earlier loop is stopped first, so repeated calls never leave two loops playing.
		if (loopSound != null)
		{
			loopSound.stop();
		}
		loopSound = SoundsMgr.loopSound(ResConfig.SOUND_HONEY, getPosite() + getCenter());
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
}
