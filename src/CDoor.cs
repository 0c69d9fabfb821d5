/*
 * A door made of two sprites: the CDoor body, placed at the level position, and a second part held
 * in fix, which turns between a closed angle of 0 and an open angle of 90 or 270 degrees. open and
 * close set a moving state and, when motors are supported, drive fix with a HingeJoint motor
 * attached to the body's rigidbody; otherwise process turns fix by hand each frame. In both modes
 * process watches the angle, and once it passes the target it snaps the angle, makes fix kinematic
 * and switches to OPENED or CLOSED. doorType selects the sprite transform, the turning direction
 * and where the action timer sits.
 */
using UnityEngine;
using System.IO;

public class CDoor : CJoint, ILevelObject
{
	/// <summary>
	/// OPEN and CLOSE are the moving states that process advances each frame; OPENED and CLOSED are
	/// resting states in which process leaves fix alone.
	/// </summary>
	enum E_STATE
	{
		OPEN,
		CLOSE,
		OPENED,
		CLOSED
	}
	/// <summary>
	/// A quarter turn of 90 degrees at the 75 degrees per second used by process and by the hinge
	/// motor takes 90 / 75 = 1.2 seconds.
	/// </summary>
	const float OPEN_TIME = 1.2f;
	
	int id;
	bool editMode;
	E_STATE state;
	ObjectTypes.E_DOOR_TYPE doorType;
	/// <summary>
	/// The second part, the one whose angle changes; CDoor creates it in create and releases it in
	/// release.
	/// </summary>
	CTmpPart fix;
	/// <summary>
	/// Set only when motors are supported, and open and close use it only under the same check.
	/// </summary>
	HingeJoint fixJoint;
	
	public CDoor()
	{
	}
	
	public ObjectTypes.E_OBJECT_TYPE getType()
	{
		return ObjectTypes.E_OBJECT_TYPE.DOOR;
	}
	
	/// <summary>
	/// Both parts load the same sprite sheet with the same transform for the door type, so fix and
	/// the body stay aligned; fix shows frame 3 and the body frame 2. This must run before open,
	/// close or process, since they all use fix.
	/// </summary>
	public void create(int _id, ObjectTypes.E_DOOR_TYPE _doorType, Vector2 posite)
	{
		id = _id;
		editMode = true;
		debugName = "Door_id" + id.ToString();
		create();
		fix = new CTmpPart();
		
		doorType = _doorType;
		
		if (doorType == ObjectTypes.E_DOOR_TYPE.NORMAL)
		{
			fix.createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME);
			createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME);
		}
		else if (doorType == ObjectTypes.E_DOOR_TYPE.MIRROR)
		{
			fix.createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.MIRROR);
			createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.MIRROR);
		}
		else if (doorType == ObjectTypes.E_DOOR_TYPE.VERTECAL_1)
		{
			fix.createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.ROT90);
			createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.ROT90);
		}
		else if (doorType == ObjectTypes.E_DOOR_TYPE.VERTECAL_2)
		{
			fix.createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.MIRROR_ROT90);
			createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME, Spriter.E_TRANSFORM.MIRROR_ROT90);
		}
		
		fix.setFrame(3);
		fix.debugName = "Door_id" + id.ToString() + "_tmp";
		fix.enableGameObject();
		fix.enableLocate();
		fix.enableColliders();
		fix.addBoxCollider(1.0f, 1.0f);
		
		// With motors, fix gets a heavy kinematic rigidbody, and it stays kinematic until open or
		// close frees it for the hinge motor.
		if (PublicRelations.isMotorsSupport())
		{
			fix.enablePhysic();
			fix.setKinematic(true);
			fix.getRigidbody().mass = 100.0f;
		}
		
		setFrame(2);
		enableGameObject();
		enableLocate();
		enableColliders();
		addBoxCollider(1.0f, 1.0f);
		
		if (PublicRelations.isMotorsSupport())
		{
			enablePhysic();
			setKinematic(true);
			
			// The hinge sits on fix, connects to the body's rigidbody and turns about the Z axis,
			// which needs enablePhysic to have run on both parts first. The motor stays off until
			// open or close turns it on.
			fixJoint = fix.getGameObject().AddComponent<HingeJoint>();
			fixJoint.connectedBody = getRigidbody();
			fixJoint.axis = new Vector3(0.0f, 0.0f, 1.0f);
			fixJoint.useMotor = false;
		}
		
		// Called after fix exists because onChangePosite copies the position to fix and places the
		// timer.
		setPosite(posite);
		
		// A new door starts closed, and the stream loader overwrites this state afterwards.
		state = E_STATE.CLOSED;
	}
	
	/// <summary>
	/// Reads fields in the order saveToWriter writes them: id, scaled X and Y, door type, state,
	/// fix angle, the rotate-up flag, then the base data. Rebuilding through the first create
	/// resets state to CLOSED, so the stored state is read after that call.
	/// </summary>
	public override void create(BinaryReader bin, int rmsVersion)
	{
		Vector2 posite;
		
		int _id = bin.ReadInt32();
		posite.x = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
		posite.y = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
		
		doorType = (ObjectTypes.E_DOOR_TYPE)bin.ReadInt32();
		create(_id, doorType , posite);
		state = (E_STATE)bin.ReadInt32();
		
		// Streams of version 6 or earlier hold an extra double here that is read and dropped; the
		// rotate-up flag exists only from version 2 on.
		if (rmsVersion <= 6)
		{
			bin.ReadDouble();
		}
		
		fix.setRotate((float)bin.ReadDouble());
		
		if (rmsVersion >= 2)
		{
			fix.setRotateUp(bin.ReadBoolean());
		}
		
		// A door saved mid-move resumes through open or close, which sets up the motor again and
		// replays the sound; OPENED and CLOSED doors only get their saved angle back.
		if (state == E_STATE.OPEN)
		{
			open();
		}
		else if (state == E_STATE.CLOSE)
		{
			close();
		}
		
		base.create(bin, rmsVersion);
	}

	/// <summary>
	/// fix is released before the base object it is hinged to.
	/// </summary>
	public override void release()
	{
		fix.release();
		base.release();
	}
	
	public void postDraw()
	{
		getTimer().draw();
	}
	
	/// <summary>
	/// Positions are multiplied by getScaleKoef here and divided by it on load, so a saved position
	/// reloads to the same value.
	/// </summary>
	public override void saveToWriter(BinaryWriter bin)
	{
		bin.Write(id);
		bin.Write( (double)getPositeX() * ResConfig.getScaleKoef() );
		bin.Write( (double)getPositeY() * ResConfig.getScaleKoef() );
		bin.Write((int)doorType);
		bin.Write((int)state);
		bin.Write((double)fix.getRotate());
		bin.Write(fix.getRotateUp());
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
	
	/// <summary>
	/// A door that is still opening counts as open, so doAction during opening starts closing from
	/// the current angle.
	/// </summary>
	public override bool isActionDo()
	{
		return state == E_STATE.OPEN || state == E_STATE.OPENED;
	}
	
	public override void doAction()
	{
		if (isActionDo() == true)
		{
			close();
		}
		else
		{
			open();
		}
	}
	
	public override void onPause()
	{
		base.onPause();
	}
	
	public override void onResume()
	{
		base.onResume();
	}
	
	public override void draw()
	{
		fix.draw();
		base.draw();
	}
	
	/// <summary>
	/// Without motors the angle changes by 75 × Time.deltaTime, about 1.25 degrees per frame at 60
	/// frames per second. With motors the hinge motor turns fix, and this code only detects
	/// arrival. On arrival the angle is snapped, fix is made kinematic again and the resting state
	/// is set.
	/// </summary>
	public override void process()
	{
		base.process();
		fix.process();
		
		if (state == E_STATE.OPEN)
		{
			if (doorType == ObjectTypes.E_DOOR_TYPE.NORMAL || doorType == ObjectTypes.E_DOOR_TYPE.VERTECAL_1)
			{
				// For these types a set rotate-up flag opens the door by lowering the angle. If
				// getRotate keeps angles in 0 to 360, the 90 to 270 window catches the angle once
				// it falls below 270, and the angle is snapped to 270.
				if (fix.getRotateUp())
				{
					if (PublicRelations.isMotorsSupport() == false)
					{
						fix.setRotate( fix.getRotate() - 75.0f * Time.deltaTime);
					}
					if (fix.getRotate() >= 90.0f && fix.getRotate() < 270.0f)
					{
						if (PublicRelations.isMotorsSupport() == true)
						{
							fix.setKinematic(true);
						}
						
						fix.setRotate(270.0f);
						state = E_STATE.OPENED;
					}
				}
				else
				{
					// Opens the other way, raising the angle from 0 until it reaches 90.
					if (PublicRelations.isMotorsSupport() == false)
					{
						fix.setRotate( fix.getRotate() + 75.0f * Time.deltaTime);
					}
					if (fix.getRotate() >= 90.0f)
					{
						if (PublicRelations.isMotorsSupport() == true)
						{
							fix.setKinematic(true);
						}
						
						fix.setRotate(90.0f);
						state = E_STATE.OPENED;
					}
				}
			}
			else
			{
				// For MIRROR and VERTECAL_2 both rotate-up branches open by raising the angle to
				// 90.
				if (fix.getRotateUp())
				{
					if (PublicRelations.isMotorsSupport() == false)
					{
						fix.setRotate( fix.getRotate() + 75.0f * Time.deltaTime);
					}
					if (fix.getRotate() >= 90.0f)
					{
						if (PublicRelations.isMotorsSupport() == true)
						{
							fix.setKinematic(true);
						}
						
						fix.setRotate(90.0f);
						state = E_STATE.OPENED;
					}
				}
				else
				{
					if (PublicRelations.isMotorsSupport() == false)
					{
						fix.setRotate(fix.getRotate() + 75.0f * Time.deltaTime);
					}
					if (fix.getRotate() >= 90.0f)
					{
						if (PublicRelations.isMotorsSupport() == true)
						{
							fix.setKinematic(true);
						}
						
						fix.setRotate(90.0f);
						state = E_STATE.OPENED;
					}
				}
			}
		}
		else if (state == E_STATE.CLOSE)
		{
			if (doorType == ObjectTypes.E_DOOR_TYPE.NORMAL || doorType == ObjectTypes.E_DOOR_TYPE.VERTECAL_1)
			{
				// Closes from 270 by raising the angle. Under the same wrap into 0 to 360, the 0
				// to 180 window catches it once it passes 360, and it snaps to 0.
				if (fix.getRotateUp())
				{
					if (PublicRelations.isMotorsSupport() == false)
					{
						fix.setRotate(fix.getRotate() + 75.0f * Time.deltaTime);
					}
					if (fix.getRotate() >= 0.0f && fix.getRotate() < 180.0f)
					{
						if (PublicRelations.isMotorsSupport() == true)
						{
							fix.setKinematic(true);
						}
						fix.setRotate(0.0f);
						state = E_STATE.CLOSED;
					}
				}
				else
				{
					// Closes from 90 by lowering the angle. The window above 180 catches it once
					// it drops below 0 under the same wrap, and it snaps to 0.
					if (PublicRelations.isMotorsSupport() == false)
					{
						fix.setRotate(fix.getRotate() - 75.0f * Time.deltaTime);
					}
					if (fix.getRotate() <= 360.0f && fix.getRotate() > 180.0f)
					{
						if (PublicRelations.isMotorsSupport() == true)
						{
							fix.setKinematic(true);
						}
						fix.setRotate(0.0f);
						state = E_STATE.CLOSED;
					}
				}
			}
			else
			{
				if (fix.getRotateUp())
				{
					if (PublicRelations.isMotorsSupport() == false)
					{
						fix.setRotate(fix.getRotate() -  75.0f * Time.deltaTime);
					}
					if (fix.getRotate() <= 360.0f && fix.getRotate() > 180.0f)
					{
						if (PublicRelations.isMotorsSupport() == true)
						{
							fix.setKinematic(true);
						}
						
						fix.setRotate(0.0f);
						state = E_STATE.CLOSED;
					}
				}
				else
				{
					if (PublicRelations.isMotorsSupport() == false)
					{
						fix.setRotate(fix.getRotate() - 75.0f * Time.deltaTime);
					}
					if (fix.getRotate() >= 0.0f && fix.getRotate() < 180.0f)
					{
						if (PublicRelations.isMotorsSupport() == true)
						{
							fix.setKinematic(true);
						}
						
						fix.setRotate(0.0f);
						state = E_STATE.CLOSED;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// With motors, a non-kinematic fix is moved by the hinge and physics, so it is repositioned
	/// only while kinematic; without motors it always follows the body.
	/// </summary>
	protected override void onChangePosite()
	{
		base.onChangePosite();

		if (PublicRelations.isMotorsSupport() == true)
		{
			if (fix.getKinematic() == true)
			{
				fix.setPosite(getPosite());
			}
		}
		else
		{
			fix.setPosite(getPosite());
		}

		// The action timer is offset from fix by half its height for the two vertical types and by
		// half its width for the others, on the side given by the type.
		if (doorType == ObjectTypes.E_DOOR_TYPE.VERTECAL_2)
		{
			getTimer().setPositeX(fix.getPositeX() + fix.getHeight() / 2.0f);
			getTimer().setPositeY(fix.getPositeY() - fix.getHeight() / 2.0f);
		}
		else if (doorType == ObjectTypes.E_DOOR_TYPE.VERTECAL_1)
		{
			getTimer().setPositeX(fix.getPositeX() - fix.getHeight() / 2.0f);
			getTimer().setPositeY(fix.getPositeY() - fix.getHeight() / 2.0f);
		}
		else if (doorType == ObjectTypes.E_DOOR_TYPE.NORMAL)
		{
			getTimer().setPositeX(fix.getPositeX() + fix.getWidth() / 2.0f);
			getTimer().setPositeY(fix.getPositeY() - fix.getWidth() / 2.0f);
		}
		else if (doorType == ObjectTypes.E_DOOR_TYPE.MIRROR)
		{
			getTimer().setPositeX(fix.getPositeX() - fix.getWidth() / 2.0f);
			getTimer().setPositeY(fix.getPositeY() - fix.getWidth() / 2.0f);
		}
	}
	
	/// <summary>
	/// With motors, fix is made non-kinematic and the hinge motor is set to 75 degrees per second,
	/// with the sign chosen by door type. freeSpin is off so the motor can also brake, and the
	/// force limit is very large. The state then becomes OPEN for process to finish.
	/// </summary>
	void open()
	{
		if (PublicRelations.isMotorsSupport() == true)
		{
			fix.setKinematic(false);
	
			JointMotor motor = new JointMotor();
			
			motor.force = 999999.0f;
			motor.freeSpin = false;
			
			if (doorType == ObjectTypes.E_DOOR_TYPE.NORMAL || doorType == ObjectTypes.E_DOOR_TYPE.VERTECAL_1)
			{
				motor.targetVelocity = -75.0f;
			}
			else
			{
				motor.targetVelocity = 75.0f;
			}
			fixJoint.motor = motor;
			fixJoint.useMotor = true;
		}
		
		state = E_STATE.OPEN;
		SoundsMgr.playSound(ResConfig.SOUND_DOOR_ON, getPosite() + getCenter());
	}
	
	/// <summary>
	/// Works like open with the motor velocity sign reversed and the state set to CLOSE; it plays
	/// the same sound as open.
	/// </summary>
	void close()
	{
		if (PublicRelations.isMotorsSupport() == true)
		{
			fix.setKinematic(false);
			
			JointMotor motor = new JointMotor();
			
			motor.force = 999999.0f;
			motor.freeSpin = false;
			
			if (doorType == ObjectTypes.E_DOOR_TYPE.NORMAL || doorType == ObjectTypes.E_DOOR_TYPE.VERTECAL_1)
			{
				motor.targetVelocity = 75.0f;
			}
			else
			{
				motor.targetVelocity = -75.0f;
			}
			fixJoint.motor = motor;
			fixJoint.useMotor = true;
		}
		
		state = E_STATE.CLOSE;
		SoundsMgr.playSound(ResConfig.SOUND_DOOR_ON, getPosite() + getCenter());
	}
}
