/*
 * Implements a cobweb trap: a sprite whose mesh collider is a thin slanted strip across one
 * corner, in one of four orientations. A pig touching it is put into its cobweb state and the
 * level is lost. process then replays a shiver animation four times and asks the pig to stop
 * shaking. Only the id, type and position are saved, so the collider mesh is rebuilt on load and
 * destroyed on release.
 */
using UnityEngine;
using System.IO;

public class CCobweb : CQuadSprite, ILevelObject
{
	/// <summary>
	/// The strip runs from 0.38 along one edge to this fraction along the other. For UP_LEFT on a
	/// 100 by 100 sprite, measured from the minimum corner, it runs from (0, 38) to (62, 100).
	/// </summary>
	private const float BOARD_PERCENT = 0.62f;
	private enum E_STATE
	{
		NONE=0,
		SHIVER
	}
	
	private int id;
	private bool editMode;
	
	private E_STATE state;
	private ObjectTypes.E_COBWEB_TYPE cobwebType;
	
	/// <summary>
	/// Created in create and owned by this cobweb; release destroys it.
	/// </summary>
	private Mesh collisMesh;
	/// <summary>
	/// Counts the finished shiver plays since the last pig touch.
	/// </summary>
	private int loopCounts;
	
	public CCobweb()
	{
	}
	
	public ObjectTypes.E_OBJECT_TYPE getType()
	{
		return ObjectTypes.E_OBJECT_TYPE.COBWEB;
	}
	
	/// <summary>
	/// Each orientation rotates or leaves the same frame 3, then builds its strip from the sprite
	/// bounds as they stand before setPosite. Two points on the diagonal are each repeated at z -1
	/// and 1, which gives a two-triangle quad with depth.
	/// </summary>
	public void create(int _id, ObjectTypes.E_COBWEB_TYPE _cobwebType, Vector2 posite)
	{
		id = _id;
		cobwebType = _cobwebType;
		editMode = false;
		debugName = "Cobweb_id" + id.ToString();
		enableGameObject();
		enableColliders();
		
		if(cobwebType == ObjectTypes.E_COBWEB_TYPE.UP_LEFT)
		{
			createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME);
			setAnimate(3);
			collisMesh = new Mesh();
			
			Vector3[] verts = new Vector3[4];
			verts[0].x = getMinX();
			verts[0].y = getMinY()+getHeight()*0.38f;
			verts[0].z = -1;
			
			verts[1].x = getMinX();
			verts[1].y = getMinY()+getHeight()*0.38f;
			verts[1].z = 1;
			
			verts[2].x = getMinX()+getWidth()*BOARD_PERCENT;
			verts[2].y = getMinY()+getHeight();
			verts[2].z = 1;
			
			verts[3].x = getMinX()+getWidth()*BOARD_PERCENT;
			verts[3].y = getMinY()+getHeight();
			verts[3].z = -1;
			
			collisMesh.vertices = verts;
			
			int[] tris = new int[6];
			tris[0] = 0;
			tris[1] = 2;
			tris[2] = 1;
			
			tris[3] = 0;
			tris[4] = 3;
			tris[5] = 2;
			collisMesh.triangles = tris;
		}
		else if(cobwebType == ObjectTypes.E_COBWEB_TYPE.UP_RIGHT)
		{
			createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.ROT90);
			setAnimate(3);
			collisMesh = new Mesh();
			
			Vector3[] verts = new Vector3[4];
			verts[0].x = getMinX()+getWidth()*0.38f;
			verts[0].y = getMinY()+getHeight();
			verts[0].z = -1;
			
			verts[1].x = getMinX()+getWidth()*0.38f;
			verts[1].y = getMinY()+getHeight();
			verts[1].z = 1;
			
			verts[2].x = getMinX()+getWidth();
			verts[2].y = getMinY()+getHeight()*0.38f;
			verts[2].z = 1;
			
			verts[3].x = getMinX()+getWidth();
			verts[3].y = getMinY()+getHeight()*0.38f;
			verts[3].z = -1;
			
			collisMesh.vertices = verts;
			
			
			int[] tris = new int[6];
			tris[0] = 0;
			tris[1] = 2;
			tris[2] = 1;
			
			tris[3] = 0;
			tris[4] = 3;
			tris[5] = 2;
			
			collisMesh.triangles = tris;
		}
		else if(cobwebType == ObjectTypes.E_COBWEB_TYPE.DOWN_LEFT)
		{
			createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.ROT270);
			setAnimate(3);
			collisMesh = new Mesh();
			
			Vector3[] verts = new Vector3[4];
			verts[0].x = getMinX();
			verts[0].y = getMinY()+getHeight()*BOARD_PERCENT;
			verts[0].z = -1;
			
			verts[1].x = getMinX();
			verts[1].y = getMinY()+getHeight()*BOARD_PERCENT;
			verts[1].z = 1;
			
			verts[2].x = getMinX()+getWidth()*BOARD_PERCENT;
			verts[2].y = getMinY();
			verts[2].z = 1;
			
			verts[3].x = getMinX()+getWidth()*BOARD_PERCENT;
			verts[3].y = getMinY();
			verts[3].z = -1;
			collisMesh.vertices = verts;
			
			// The DOWN branches list their triangle indices in a different order from the UP
			// branches.
			int[] tris = new int[6];
			tris[0] = 0;
			tris[1] = 1;
			tris[2] = 2;
			
			tris[3] = 0;
			tris[4] = 2;
			tris[5] = 3;
			collisMesh.triangles = tris;
		}
		else if(cobwebType == ObjectTypes.E_COBWEB_TYPE.DOWN_RIGHT)
		{
			createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.ROT180);
			setAnimate(3);
			collisMesh = new Mesh();
			
			Vector3[] verts = new Vector3[4];
			verts[0].x = getMinX()+getWidth()*0.38f;
			verts[0].y = getMinY();
			verts[0].z = -1;
			
			verts[1].x = getMinX()+getWidth()*0.38f;
			verts[1].y = getMinY();
			verts[1].z = 1;
			
			verts[2].x = getMinX()+getWidth();
			verts[2].y = getMinY()+getHeight()*BOARD_PERCENT;
			verts[2].z = 1;
			
			verts[3].x = getMinX()+getWidth();
			verts[3].y = getMinY()+getHeight()*BOARD_PERCENT;
			verts[3].z = -1;
			collisMesh.vertices = verts;
			
			int[] tris = new int[6];
			tris[0] = 0;
			tris[1] = 1;
			tris[2] = 2;
			
			tris[3] = 0;
			tris[4] = 2;
			tris[5] = 3;
			collisMesh.triangles = tris;
		}

		setPosite(posite.x, posite.y);
		addMeshCollider(collisMesh);
		state = E_STATE.NONE;
	}
	
	/// <summary>
	/// Reads the fields in the order saveToWriter writes them, dividing positions by getScaleKoef.
	/// The shiver state is not stored, so a loaded cobweb starts in NONE.
	/// </summary>
	public void create(BinaryReader bin, int rmsVersion)
	{
		Vector2 posite;
		int _id = bin.ReadInt32();
		cobwebType = (ObjectTypes.E_COBWEB_TYPE)bin.ReadInt32();
		posite.x = (float)(bin.ReadDouble()/ResConfig.getScaleKoef());
		posite.y = (float)(bin.ReadDouble()/ResConfig.getScaleKoef());
		create(_id, cobwebType, posite);
	}

	override public void release()
	{
		// A mesh made at runtime is not freed along with its game object, so it is destroyed here
		// before base cleanup.
		Object.DestroyImmediate(collisMesh);
		base.release();
	}
	
	public void saveToWriter(BinaryWriter bin)
	{
		bin.Write(id);
		bin.Write((int)cobwebType);
		bin.Write((double)getPositeX()*ResConfig.getScaleKoef());
		bin.Write((double)getPositeY()*ResConfig.getScaleKoef());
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
		return ResConfig.LAYER_COBWEB;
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
	/// Only pigs react. The level is lost on every pig touch, and each touch restarts the shiver
	/// with the count reset to zero.
	/// </summary>
	override public void onCollisionEnter(Collision collision, CPhysicObject2D callObj)
	{
		ILevelObject lvlObj = (ILevelObject)callObj;
		if(lvlObj.getType() == ObjectTypes.E_OBJECT_TYPE.PIG)
		{
			((CPig)lvlObj).stateCobweb(this);
			LevelMgr.loseLevel(LevelMgr.E_LOSE_TYPE.COBWEB);
			SoundsMgr.playSound(ResConfig.SOUND_COBWEB, getPosite()+getCenter());
			
			state = E_STATE.SHIVER;
			setAnimate(4);
			playAnimate(0, true, false);
			loopCounts = 0;
		}
	}
	
	public override void process()
	{
		base.process();
		
		// Each end of the animation counts one play. The play started on touch ends as 1 and is
		// replayed until the count reaches 4, so the shiver shows four times. Then frame 3 returns
		// and the pig, if it still exists, is told to stop shaking.
		if(state == E_STATE.SHIVER)
		{
			if(isAnimateEnded())
			{
				loopCounts ++;
				if(loopCounts >= 4)
				{
					state = E_STATE.NONE;
					setAnimate(3);
					if(LevelMgr.getPig() != null)
					{
						LevelMgr.getPig().cancelCobwebShake();
					}
				}
				else
				{
					playAnimate(0, true, false);
				}
			}
		}
	}
}
