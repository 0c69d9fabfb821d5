/*
 * Spring level object: a body sprite with five ring sprites hung below it, which squashes under a
 * landing pig, throws it upward and then wobbles back to rest. onCollisionEnter accepts the pig,
 * records its id and Y, and starts PUSH_DOWN. process then runs seven stages of PUSH_DELTA_TIME
 * each, and each stage feeds an energy value to setEnergy. setEnergy lays out the rings and moves
 * the body, and moves the pig too while it is held. saveToWriter and create(BinaryReader) share
 * one field order and must change together.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class CSpring : CQuadSprite, ILevelObject {
	const int RINGS_COUNT = 5;
	const float PUSH_DELTA_TIME = 0.125f;
	const float COLLIS_AREA = 0.75f;
	enum E_STATE {
		NONE,
		PUSH_DOWN,
		PUSH_UP,
		PUSH_DOWN2,
		PUSH_UP2,
		PUSH_DOWN3,
		PUSH_UP3,
		PUSH_DOWN4,
	};
	float deltaHeight;
	ArrayList rings;

	int id;
	bool editMode;

	E_STATE state;
	float leftTime;
	/// <summary>
	/// Body Y at rest (energy 1). setEnergy offsets from it, so it must hold the rest height, not
	/// the current animated one.
	/// </summary>
	float pushY;
	int objId;
	/// <summary>
	/// Pig Y captured at landing. setEnergy shifts the pig from it by the same amount as the body.
	/// </summary>
	float objY;
	/// <summary>
	/// Set from an accepted landing until the launch. While it is set, setEnergy drags the pig and
	/// new collisions are ignored.
	/// </summary>
	bool objPush;

	public CSpring() {

	}

	public ObjectTypes.E_OBJECT_TYPE getType() {
		return ObjectTypes.E_OBJECT_TYPE.SPRING;
	}

	public void create(int _id, Vector2 posite) {
		id = _id;
		editMode = false;

		debugName = "Spring_id" + id.ToString();

		enableGameObject();
		enableColliders();

		createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME);
		setFrame(5);
		rings = new ArrayList();
		deltaHeight = -1;
		for(int idx = 0; idx < RINGS_COUNT; ++idx) {
			CRing ring = new CRing();
			ring.debugName = "Spring_id" + id.ToString() + "_tmp";
			ring.createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME);
			ring.setFrame(49);
			// The -1 seed marks the spacing as unset, so it is computed on the first pass only.
			// For example, a 1536-wide screen gives 5.33·2 = 10.66.
			if(deltaHeight < 0) {
				deltaHeight = 5.33f * ResourcesMgr.getResoScreenWidth() / 768f;
			}
			// Ring idx sits (idx+1) spacings below the body, so the fifth ring is 5·deltaHeight
			// down.
			ring.deltaPosite = new Vector3(0, -deltaHeight * (idx + 1));
			rings.Add(ring);
		}
		
		setPosite(posite.x, posite.y);
		float collHeight = deltaHeight * RINGS_COUNT;
		// The box's top edge is 0.4·height below getMaxY() and its bottom edge is
		// height+collHeight below it, so it spans the lower body and the whole ring column.
		addBoxCollider(
			new Vector2(getCenterX(),
						getMaxY() - collHeight / 2 - getHeight() * 0.6f), 
			new Vector2(getWidth(), getHeight() * 0.4f + collHeight)
		);

		state = E_STATE.NONE;
		pushY = getPositeY();
		setEnergy(1.0f);

		objPush = false;
		leftTime = 0;
	}

	public void create(BinaryReader bin, int rmsVersion) {
		Vector2 posite;
		int _id = bin.ReadInt32();
		posite.x = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
		posite.y = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
		create(_id, posite);

		// The animation state is restored after create, which would otherwise reset it to rest.
		state = (E_STATE)bin.ReadInt32();
		leftTime = (float)bin.ReadDouble();
		pushY = (float)bin.ReadDouble() / ResConfig.getScaleKoef();
		objId = bin.ReadInt32();
		objY = (float)bin.ReadDouble() / ResConfig.getScaleKoef();
		objPush = bin.ReadBoolean();
	}

	public bool isSaveded() {
		return true;
	}

	public override void release() {
		for(int idx = 0; idx < rings.Count; ++ idx) {
			((CRing)rings[idx]).release();
		}
		rings = null;

		base.release();
	}

	public void saveToWriter(BinaryWriter bin) {
		bin.Write(id);
		bin.Write((double)(getPositeX()) * ResConfig.getScaleKoef());
		bin.Write((double)(getPositeY()) * ResConfig.getScaleKoef());

		bin.Write((int)state);
		bin.Write((double)(leftTime));
		bin.Write((double)(pushY) * ResConfig.getScaleKoef());
		bin.Write(objId);
		bin.Write((double)(objY) * ResConfig.getScaleKoef());
		bin.Write(objPush);
	}

	public void enableEdit() {
		editMode = true;
	}

	public void disableEdit() {
		editMode = false;
	}

	public void onEndConstructLevel() {
		
	}

	public int getLayer() {
		return ResConfig.LAYER_OBJECTS;
	}

	public int getId() {
		return id;
	}

	public bool isEditing() {
		return editMode;
	}

	public CObject2D getObject() {
		return this;
	}

	public CTouch getTouch() {
		return this;
	}

	public CSwitcher getSwitcher() {
		return null;
	}

	public CJoint getJoint() {
		return null;
	}

	public void postDraw() {
	}

	public void onPause() {

	}

	public void onResume() {

	}

	public override void process() {
		base.process();
		// leftTime counts down before the state check. At each stage change it is reset to a full
		// PUSH_DELTA_TIME, and the overshoot is dropped.
		if(leftTime > 0) {
			leftTime -= Time.deltaTime;
		}
		// Energy runs 1→0 (squash), then 0→2 (spring out), then 2→0.5→1.5→0.75→1.25→1 as a damped
		// wobble, each leg linear over PUSH_DELTA_TIME.
		if(state == E_STATE.PUSH_DOWN) {
			if(leftTime > 0) {
				setEnergy(leftTime / PUSH_DELTA_TIME);
			}  else {
				setEnergy(0.0f);
				state = E_STATE.PUSH_UP;
				leftTime = PUSH_DELTA_TIME;
				SoundsMgr.playSound(ResConfig.SOUND_SPRING, getPosite() + getCenter());
			}
		}  else if(state == E_STATE.PUSH_UP) {
			if(leftTime > 0) {
				// Halfway through, leftTime 0.0625 gives 2·0.0625/0.125 = 1, the rest height.
				setEnergy(2 * (PUSH_DELTA_TIME - leftTime) / PUSH_DELTA_TIME);
			}  else {
				leftTime = PUSH_DELTA_TIME;
				setEnergy(2.0f);
				state = E_STATE.PUSH_DOWN2;
				// The launch happens at full extension. Clearing objPush afterwards stops
				// setEnergy from pulling the pig back during the wobble.
				if(objPush && objId == LevelMgr.getPig().getId()) {
					LevelMgr.getPig().stateFly(new Vector2(0, ResConfig.springPushVelos));
				}
				objPush = false;
			}
		}  else if(state == E_STATE.PUSH_DOWN2) {
			if(leftTime > 0) {
				setEnergy(2.0f - (2.0f - 0.5f) * (PUSH_DELTA_TIME - leftTime) / PUSH_DELTA_TIME);
			}  else {
				leftTime = PUSH_DELTA_TIME;
				setEnergy(0.5f);
				state = E_STATE.PUSH_UP2;
			}
		}  else if(state == E_STATE.PUSH_UP2) {
			if(leftTime > 0) {
				setEnergy(0.5f + (1.5f - 0.5f) * (PUSH_DELTA_TIME - leftTime) / PUSH_DELTA_TIME);
			}  else {
				leftTime = PUSH_DELTA_TIME;
				setEnergy(1.5f);
				state = E_STATE.PUSH_DOWN3;
			}
		}  else if(state == E_STATE.PUSH_DOWN3) {
			if(leftTime > 0) {
				setEnergy(1.5f - (1.5f - 0.75f) * (PUSH_DELTA_TIME - leftTime) / PUSH_DELTA_TIME);
			}  else {
				leftTime = PUSH_DELTA_TIME;
				setEnergy(0.75f);
				state = E_STATE.PUSH_UP3;
			}
		}  else if(state == E_STATE.PUSH_UP3) {
			if(leftTime > 0) {
				setEnergy(0.75f + (1.25f - 0.75f) * (PUSH_DELTA_TIME - leftTime) / PUSH_DELTA_TIME);
			}  else {
				leftTime = PUSH_DELTA_TIME;
				setEnergy(1.25f);
				state = E_STATE.PUSH_DOWN4;
			}
		}  else if(state == E_STATE.PUSH_DOWN4) {
			if(leftTime > 0) {
				setEnergy(1.25f - (1.25f - 1.0f) * (PUSH_DELTA_TIME - leftTime) / PUSH_DELTA_TIME);
			}  else {
				// leftTime is not reset here, so it stays at or below zero until the next landing.
				setEnergy(1.0f);
				state = E_STATE.NONE;
			}
		}
	}

	public override void onCollisionEnter(Collision collision, CPhysicObject2D callObj) {
		ILevelObject obj = (ILevelObject)callObj;

		if(!objPush) {
			foreach(ContactPoint contact in collision.contacts) {
				if(contact.normal.y < 0 &&
						obj != null && obj.getType() == ObjectTypes.E_OBJECT_TYPE.PIG && !obj.isEditing() && isCollisDown(callObj, COLLIS_AREA) &&
						!obj.getTouch().getKinematic()) {
					objId = obj.getId();
					// Only the level's pig can start a push, and only when its stateSpring()
					// returns true. Otherwise objPush stays false.
					if(objId == LevelMgr.getPig().getId()) {
						objPush = LevelMgr.getPig().stateSpring();
					}
					if(objPush) {
						// A landing during the wobble keeps the original rest Y, so the body
						// doesn't settle at the displaced height.
						if(state == E_STATE.NONE) {
							pushY = getPositeY();
						}
						objY = callObj.getPositeY();
						state = E_STATE.PUSH_DOWN;
						leftTime = PUSH_DELTA_TIME;
					}
					// Only the first matching contact is considered.
					break;
				}
			}
		}
	}

	public override void draw() {
		// Rings are drawn from the lowest up, and the body is drawn after all of them.
		for(int idx = rings.Count - 1; idx >= 0; --idx) {
			((CRing)rings[idx]).draw();
		}
		base.draw();
	}

	protected override void onChangePosite() {
		base.onChangePosite();
		for(int idx = 0; idx < rings.Count; ++idx) {
			((CRing)rings[idx]).setPosite(getPosite() + ((CRing)rings[idx]).deltaPosite);
		}
	}

	/// <summary>
	/// en=1 is rest, 0 is fully squashed and 2 is fully stretched. Ring offsets are
	/// -deltaHeight·en·(idx+1), and the body moves 5·deltaHeight·(en−1) from pushY. For example,
	/// with deltaHeight 10, en 0 puts the body at pushY−50 with all ring offsets 0, and en 2 puts
	/// it at pushY+50 with rings at −20…−100.
	/// </summary>
	void setEnergy(float en) {
		float moveDelta = deltaHeight * en;
		for(int idx = 0; idx < RINGS_COUNT; ++idx) {
			((CRing)rings[idx]).deltaPosite.y = -moveDelta * (idx + 1);
		}
		setPositeY(pushY - RINGS_COUNT * (deltaHeight - deltaHeight * en));
		if(objPush && objId == LevelMgr.getPig().getId()) {
			LevelMgr.getPig().getObject().setPositeY(objY - RINGS_COUNT * (deltaHeight - deltaHeight * en));
		}
	}
}
