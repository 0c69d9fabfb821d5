/*
 * Implements a pressable button that acts as a switch, stepping through NONE, PUSH_DOWN, WAIT and
 * PUSH_UP. Collision callbacks start a press and record the pigs resting on it. process advances
 * the animation-driven states each frame: it calls onBeginSwitch once the press animation ends and
 * onEndSwitch once nothing is left on the button. A steel brick can clamp the button down. The
 * type picks the sprite transform, the frame and the facing, and the facing decides which contacts
 * and which overlap test count as a press.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class CButton: CSwitcher, ILevelObject
{
	/// <summary>
	/// process moves through these in order; NONE is the only state from which a new press can
	/// start.
	/// </summary>
	private enum E_STATE
	{
		NONE=0,
		PUSH_DOWN,
		WAIT,
		PUSH_UP,
	}
	
	/// <summary>
	/// Compared against contact normals in onCollisionEnter and used by isCollis to choose the
	/// overlap test.
	/// </summary>
	private enum E_ORIENT
	{
		DOWN=0,
		UP,
		LEFT,
		RIGHT,
	}
	
	/// <summary>
	/// Seconds between rechecks of the pressing list in WAIT, and the least time the switch stays
	/// on.
	/// </summary>
	private const float WAIT_TIME = 0.5f;
	private const float COLLIS_AREA = 0.75f;
	
	private int id;
	private bool editMode;
	
	private E_ORIENT orient;
	private ObjectTypes.E_BUTTON_TYPE buttonType;
	
	private E_STATE state;
	/// <summary>
	/// Ids of pigs counted as still pressing; the list is stored as boxed ints, so reads cast back
	/// to int.
	/// </summary>
	private ArrayList collisersIds;
	private float leftTime;
	/// <summary>
	/// While true, collision enter and exit are ignored and WAIT cannot end, until the held brick
	/// no longer exists.
	/// </summary>
	private bool clamped;
	private int holdBrickId;
	/// <summary>
	/// brickY and butY are the brick's Y and the button's top edge at the moment of clamping.
	/// </summary>
	private float brickY;
	private float butY;
	
	public CButton()
	{
	}
	
	public ObjectTypes.E_OBJECT_TYPE getType()
	{
		return ObjectTypes.E_OBJECT_TYPE.BUTTON;
	}
	
	/// <summary>
	/// Builds a fresh button in NONE with an empty pressing list; LEFT variants mirror the sprite
	/// and UP variants rotate it by 270.
	/// </summary>
	public void create(int _id, ObjectTypes.E_BUTTON_TYPE _buttonType, Vector2 posite)
	{
		id = _id;
		editMode = false;
		buttonType = _buttonType;
		
		debugName = "Button_id" + id.ToString();
		create();
		enableGameObject();
		enableColliders();
		
		if(buttonType == ObjectTypes.E_BUTTON_TYPE.RED)
		{
			createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME);
			setAnimate(0);
			orient = E_ORIENT.DOWN;
		}
		else if(buttonType == ObjectTypes.E_BUTTON_TYPE.BLUE)
		{
			createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME);
			setAnimate(11);
			orient = E_ORIENT.DOWN;
		}
		else if(buttonType == ObjectTypes.E_BUTTON_TYPE.GREEN_LEFT)
		{
			createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.MIRROR);
			setAnimate(12);
			orient = E_ORIENT.LEFT;
		}
		else if(buttonType == ObjectTypes.E_BUTTON_TYPE.GREEN_RIGHT)
		{
			createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME);
			setAnimate(12);
			orient = E_ORIENT.RIGHT;
		}
		else if(buttonType == ObjectTypes.E_BUTTON_TYPE.BLUE_LEFT)
		{
			createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.MIRROR);
			setAnimate(15);
			orient = E_ORIENT.LEFT;
		}
		else if(buttonType == ObjectTypes.E_BUTTON_TYPE.BLUE_RIGHT)
		{
			createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME);
			setAnimate(15);
			orient = E_ORIENT.RIGHT;
		}
		
		if(buttonType == ObjectTypes.E_BUTTON_TYPE.BLUE_UP)
		{
			createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.ROT270);
			setAnimate(15);
			orient = E_ORIENT.UP;
		}
		else if(buttonType == ObjectTypes.E_BUTTON_TYPE.GREEN_UP)
		{
			createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.ROT270);
			setAnimate(12);
			orient = E_ORIENT.UP;
		}
		
		// onChangeFrame later refits this box to the current frame's centre and size.
		addBoxCollider(1.0f, 1.0f);
		
		setPosite(posite.x, posite.y);
		
		state = E_STATE.NONE;
		clamped = false;
		leftTime = 0;
		collisersIds = new ArrayList();
	}
	
	/// <summary>
	/// The nested create resets the button to NONE, so the saved runtime state must be read after
	/// it, in saveToWriter's order. Positions are stored multiplied by getScaleKoef; with a factor
	/// of 2, a saved 10.0 loads as 5.0.
	/// </summary>
	override public void create(BinaryReader bin, int rmsVersion)
	{
		Vector2 posite;
		int _id = bin.ReadInt32();
		buttonType = (ObjectTypes.E_BUTTON_TYPE)bin.ReadInt32();
		posite.x = (float)(bin.ReadDouble()/ResConfig.getScaleKoef());
		posite.y = (float)(bin.ReadDouble()/ResConfig.getScaleKoef());
		create(_id, buttonType, posite);
		
		state = (E_STATE)bin.ReadInt32();
		collisersIds = Utils.readIntList(bin);
		leftTime = (float)bin.ReadDouble();
		clamped = bin.ReadBoolean();
		holdBrickId = bin.ReadInt32();
		brickY = (float)bin.ReadDouble()/ResConfig.getScaleKoef();
		butY = (float)bin.ReadDouble()/ResConfig.getScaleKoef();
		
		bool isLoop, isFronted, isPlaying;
		// A playing animation resumes from its saved frame with its flags; a stopped one only
		// shows that frame.
		int frame = bin.ReadInt32();
		isPlaying = bin.ReadBoolean();
		isLoop = bin.ReadBoolean();
		isFronted = bin.ReadBoolean();
		if(isPlaying)
		{
			playAnimate(frame, isFronted, isLoop);
		}
		else
		{
			setAnimateFrame(frame);
		}
		
		base.create(bin, rmsVersion);
	}
	
	override public void release()
	{
		collisersIds = null;
		jointIds = null;
		base.release();
	}
	
	override public void saveToWriter(BinaryWriter bin)
	{
		bin.Write(id);
		bin.Write((int)buttonType);
		bin.Write((double)getPositeX()*ResConfig.getScaleKoef());
		bin.Write((double)getPositeY()*ResConfig.getScaleKoef());

		bin.Write((int)state);
		Utils.writeIntList(bin, collisersIds);
		bin.Write((double)leftTime);
		bin.Write(clamped);
		bin.Write(holdBrickId);
		bin.Write((double)brickY*ResConfig.getScaleKoef());
		bin.Write((double)butY*ResConfig.getScaleKoef());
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
	
	public override void process()
	{
		base.process();

		// The countdown runs only while positive, so it stops at or just below zero.
		if(leftTime > 0)
		{
			leftTime -= Time.deltaTime;
		}
		
		if(state == E_STATE.PUSH_DOWN)
		{
			// The switch turns on when the press animation finishes, not at first contact.
			if(isAnimateEnded())
			{
				state = E_STATE.WAIT;
				onBeginSwitch();
				leftTime = WAIT_TIME;
				
				SoundsMgr.playSound(ResConfig.SOUND_BUTTON, getPosite()+getCenter());
			}
			// Keeps the clamping brick at its clamping offset above the sinking top: with butY
			// 2.0, brickY 2.5 and a top now at 1.8, the brick goes to 1.8 - 2.0 + 2.5 = 2.3.
			if(clamped)
			{
				CBrick brick = (CBrick)LevelMgr.findObject(ObjectTypes.E_OBJECT_TYPE.BRICK, holdBrickId);
				if(brick != null)
				{
					brick.getObject().setPositeY(getMaxY()-butY+brickY);
				}
				else
				{
					clamped = false;
				}
			}
		}
		else if(state == E_STATE.WAIT)
		{
			// A clamping brick that is gone no longer holds the button down.
			if(clamped && LevelMgr.findObject(ObjectTypes.E_OBJECT_TYPE.BRICK, holdBrickId) == null)
			{
				clamped = false;
			}
			// The pressing list is rechecked only every WAIT_TIME seconds, while unpushed is set
			// and no brick clamps.
			if(unpushed && !clamped && leftTime <= 0)
			{
				// Entries go when the object is gone, has no touch or no longer overlaps; n--
				// after RemoveAt keeps the next entry from being skipped.
				for(int n=0; n < collisersIds.Count; n++)
				{
					ILevelObject lvlObj = LevelMgr.findObject((int)collisersIds[n]);
					if(lvlObj != null)
					{
						if(lvlObj.getTouch() != null)
						{
							if(!isCollis(lvlObj))
							{
								collisersIds.RemoveAt(n);
								n--;
							}
						}
						else
						{
							collisersIds.RemoveAt(n);
							n--;
						}
					}
					else
					{
						collisersIds.RemoveAt(n);
						n--;
					}
				}
				
				// With nothing left, the switch turns off and the animation is started with both
				// flags false; otherwise the check repeats after another WAIT_TIME.
				if(collisersIds.Count == 0)
				{
					state = E_STATE.PUSH_UP;
					onEndSwitch();
					playAnimate(false, false);
				}
				else
				{
					leftTime = WAIT_TIME;
				}
			}
		}
		else if(state == E_STATE.PUSH_UP)
		{
			if(isAnimateEnded())
			{
				state = E_STATE.NONE;
			}
		}
	}

	/// <summary>
	/// Runs on every frame change, so the collider follows the frame's size, with a depth of 1.
	/// </summary>
	protected override void  onChangeFrame()
	{
		if(getCollider() != null)
		{
			((BoxCollider)getCollider()).center = new Vector3(getCenterX(), 
					getCenterY()-getHeight()*0.0f/2, 0);
			((BoxCollider)getCollider()).size = new Vector3(getWidth(),
					getHeight()*1, 1);
		}
	}
	
	/// <summary>
	/// From NONE, only a non-editing steel brick or an overlapping pig can start a press, and it
	/// must touch on the facing side. A steel brick also clamps and holds.
	/// </summary>
	override public void onCollisionEnter(Collision collision, CPhysicObject2D callObj)
	{
		if(clamped)
		{
			return;
		}
		
		ILevelObject lvlObj = (ILevelObject)callObj;
		if(lvlObj != null)
		{
			bool alreadyHave;
			int n, holderId;
			
			if(lvlObj != null && !lvlObj.isEditing())
			{
				if( (lvlObj.getType() == ObjectTypes.E_OBJECT_TYPE.BRICK || 
						lvlObj.getType() == ObjectTypes.E_OBJECT_TYPE.PIG))
				{
					if(state == E_STATE.NONE)
					{
						foreach(ContactPoint contact in collision.contacts)
						{
							// Normal sign per facing: y below zero for DOWN, x above zero for
							// RIGHT, x below zero for LEFT, y above zero for UP.
							if( (contact.normal.y < 0 && orient == E_ORIENT.DOWN) ||
									(contact.normal.x > 0 && orient == E_ORIENT.RIGHT) ||
									(contact.normal.x < 0 && orient == E_ORIENT.LEFT) ||
									(contact.normal.y > 0 && orient == E_ORIENT.UP))
							{
								if((lvlObj.getType() == ObjectTypes.E_OBJECT_TYPE.BRICK && 
										((CBrick)lvlObj).getBrickType() == ObjectTypes.E_BRICK_TYPE.STEEL) || 
										(lvlObj.getType() == ObjectTypes.E_OBJECT_TYPE.PIG && isCollis(lvlObj)))
								{
									if(lvlObj.getType() == ObjectTypes.E_OBJECT_TYPE.BRICK && 
											((CBrick)lvlObj).getBrickType() == ObjectTypes.E_BRICK_TYPE.STEEL)
									{
										clamped = true;
										((CBrick)lvlObj).hold();
										brickY = lvlObj.getObject().getPositeY();
										holdBrickId = lvlObj.getId();
										butY = getMaxY();
									}
									state = E_STATE.PUSH_DOWN;
									playAnimate();
								}
							}
						}
					}
				}
			}

			// While the button is pressed and unclamped, any brick clamps it and an overlapping
			// pig is listed once. A pig that started the press above is recorded here in the same
			// call.
			if( (unpushed && !clamped) && 
					(lvlObj.getType() == ObjectTypes.E_OBJECT_TYPE.BRICK || lvlObj.getType() == ObjectTypes.E_OBJECT_TYPE.PIG) && 
					(state == E_STATE.PUSH_DOWN || state == E_STATE.WAIT))
			{
				if(lvlObj != null)
				{
					if(lvlObj.getType() == ObjectTypes.E_OBJECT_TYPE.BRICK)
					{
						clamped = true;
						((CBrick)lvlObj).hold();
						holdBrickId = lvlObj.getId();
						brickY = lvlObj.getObject().getPositeY();
						butY = getMaxY();
					}
					else
					{
						alreadyHave = false;
						for(n=0; n < collisersIds.Count; n++)
						{
							holderId = (int)collisersIds[n];
							if(holderId == lvlObj.getId())
							{
								alreadyHave = true;
								break;
							}
						}
						if(!alreadyHave)
						{
							if(isCollis(lvlObj))
							{
								collisersIds.Add(lvlObj.getId());
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// A leaving object is dropped only if it no longer overlaps; process prunes the list as well,
	/// so a missed exit is caught there.
	/// </summary>
	override public void onCollisionExit(Collision collision, CPhysicObject2D callObj)
	{
		if(clamped)
		{
			return;
		}

		if(unpushed)
		{
			ILevelObject lvlObj = (ILevelObject)callObj;
			if(lvlObj != null && !isCollis(lvlObj))
			{
				for(int n=0; n < collisersIds.Count; n++)
				{
					int id = (int)collisersIds[n];
					if(id == lvlObj.getId())
					{
						collisersIds.RemoveAt(n);
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// UP has no branch of its own and falls through to the downward test with COLLIS_AREA.
	/// </summary>
	private bool isCollis(ILevelObject lvlObj)
	{
		if(orient == E_ORIENT.DOWN)
		{
			return isCollisDown(lvlObj.getTouch(), COLLIS_AREA);
		}
		else if(orient == E_ORIENT.RIGHT)
		{
			return isCollisRight(lvlObj.getTouch());
		}
		else if(orient == E_ORIENT.LEFT)
		{
			return isCollisLeft(lvlObj.getTouch());
		}
		return isCollisDown(lvlObj.getTouch(), COLLIS_AREA);
	}
}
