/*
 * Builds a sticky pad level object that faces one of four directions, saves and loads it as a
 * fixed binary record, and reacts when a pig or mini pig hits it. The direction picks the sprite's
 * rotation at creation and is kept so it can be saved. A loaded record goes through the same
 * create path as a pad placed in code. CWall.onEndConstructLevel reads these pads' positions and
 * sizes after a level is built to cut gaps in overlapping walls.
 */
using UnityEngine;

public class CVelcro : CQuadSprite, ILevelObject
{
	private int id = 0;
	private bool editMode = false;
	private ObjectTypes.E_VELCRO_TYPE velcroType;
	
	public CVelcro()
	{
		
	}
	
	public ObjectTypes.E_OBJECT_TYPE getType() { return ObjectTypes.E_OBJECT_TYPE.VELCRO; }
	/// <summary>
	/// The game object, locator, colliders and physics are switched on before the sprite is built
	/// from files. DOWN uses the sprite as drawn, while UP, LEFT and RIGHT rotate it by 180, 90 and
	/// 270 degrees. The body is made kinematic so the pad stays where it is placed, and the
	/// position is set last.
	/// </summary>
	public void create(int _id, ObjectTypes.E_VELCRO_TYPE _velcroType, Vector2 posite)
	{
		id = _id;
		editMode = false;
		debugName = "Velcro_id" + id.ToString();
		velcroType = _velcroType;
		enableGameObject();

		enableLocate();
		enableColliders();
		enablePhysic();

		if (velcroType == ObjectTypes.E_VELCRO_TYPE.DOWN)
			createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME);
		else if (velcroType == ObjectTypes.E_VELCRO_TYPE.UP)
			createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.ROT180);
		else if (velcroType == ObjectTypes.E_VELCRO_TYPE.LEFT)
			createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.ROT90);
		else if (velcroType == ObjectTypes.E_VELCRO_TYPE.RIGHT)
			createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.ROT270);

		setFrame(16);

		if (velcroType == ObjectTypes.E_VELCRO_TYPE.DOWN || velcroType == ObjectTypes.E_VELCRO_TYPE.UP)
			addBoxCollider(1, 1);
		else
			addBoxCollider(1, 1);

		setKinematic(true);

		setPosite(posite);
	}

	/// <summary>
	/// Reads fields in the order saveToWriter writes them: id, type as an int, then x and y as
	/// doubles divided by the scale factor. A stored 7.0 with factor 2 gives 3.5.
	/// </summary>
	public void create(System.IO.BinaryReader bin, int rmsVersion)
	{
		int _id = bin.ReadInt32();
		velcroType = (ObjectTypes.E_VELCRO_TYPE)bin.ReadInt32();
		Vector2 posite;
		posite.x = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
		posite.y = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
		create(_id, velcroType, posite);
	}

	public void saveToWriter(System.IO.BinaryWriter bin)
	{
		bin.Write(id);
		bin.Write((int)velcroType);
		bin.Write(((double)getPositeX() * ResConfig.getScaleKoef()));
		bin.Write(((double)getPositeY() * ResConfig.getScaleKoef()));
	}
	public bool isSaveded() { return true; }
	
	public void enableEdit() { editMode = true; }
	public void disableEdit() { editMode = false; }
	public void onEndConstructLevel() { }
	
	/// <summary>
	/// The sound plays only when the pig's stateVelcro accepts this pad, and every other object
	/// type is ignored. The cast assumes each colliding physics object implements ILevelObject.
	/// </summary>
	public override void onCollisionEnter(Collision collision, CPhysicObject2D callObj)
	{
		ILevelObject com = (ILevelObject)callObj;
		if (com.getType() == ObjectTypes.E_OBJECT_TYPE.PIG)
		{
			if (((CPig)com).stateVelcro(this) == true)
				SoundsMgr.playSound(ResConfig.SOUND_BUBBLE_GUM, getPosite() + getCenter());
		}
		else if (com.getType() == ObjectTypes.E_OBJECT_TYPE.MINI_PIG)
		{
			if (((CMiniPig)com).stateVelcro(this) == true)
				SoundsMgr.playSound(ResConfig.SOUND_BUBBLE_GUM, getPosite() + getCenter());
		}
	}

	public int getLayer() { return ResConfig.LAYER_OBJECTS; }
	public int getId() { return id; }
	public bool isEditing() { return editMode; }
	public CObject2D getObject() { return this; }
	public CTouch getTouch() { return this; }
	public CSwitcher getSwitcher() { return null; }
	public CJoint getJoint() { return null; }
	public void postDraw() { }
	public void onPause() { }
	public void onResume() { }
	/// <summary>
	/// Only rigidbody collision detection is toggled, and the sprite is left as it is.
	/// </summary>
	public void disable() { getRigidbody().detectCollisions = false; }
	public void enable() { getRigidbody().detectCollisions = true; }
}
