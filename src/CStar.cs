/*
 * Collectible star that loops along four arcs with a pulsing aura and bursts when the pig touches
 * it. onEndConstructLevel puts it at a random point of the loop, and process moves it each frame.
 * On contact it hides the body, reports the take to LevelMgr and Achievements, starts the
 * CStarExplode burst, and grows and fades the aura. It removes itself once both the aura and the
 * burst are done. Only the placement position and the destroyed flag are saved, and a star loaded
 * as destroyed is removed at once.
 */
using UnityEngine;
using System.IO;

public class CStar : CQuadSprite, ILevelObject {
	enum E_MOVE_STATE {
		NONE,
		MAX1,
		MIN1,
		MAX2,
		MIN2,
	};
	const float MAX_ANGLE_SPEED = 1.0f;
	const float EXPL_AURA_MAX_SCALE = 5.0f;
	const float EXPL_AURA_DELTA_SCALE = 8.0f;
	const float AURA_MAX_SCALE = 1.1f;
	const float AURA_MIN_SCALE = 0.95f;
	const float AURA_DELTA_SCALE = 0.3f;
	int id;
	bool editMode;
	/// <summary>
	/// The placement position, tracked by onChangePosite only while the star isn't moving. This
	/// value, not the path position, is saved.
	/// </summary>
	Vector2 startPosite;

	bool destroyed;

	Vector2 centerPosite;
	/// <summary>
	/// Angle in radians. Position is centre + r·(sin, cos), so π/2 is an arc's +x end and 3π/2 or
	/// −π/2 its −x end.
	/// </summary>
	float rotAngle;
	CTmpPart aura;
	CStarExplode explode;
	E_MOVE_STATE moveState;
	bool toMax;

	public CStar() {
		
	}

	public ObjectTypes.E_OBJECT_TYPE getType() {
		return ObjectTypes.E_OBJECT_TYPE.STAR;
	}

	public void create(int _id, Vector2 posite) {
		id = _id;
		editMode = false;

		debugName = "Star_id" + id.ToString();
		
		createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME);
		setAnimate(13);
		setAnimateFrame(Utils.randomInt(getCurrentAnimateFramesCount()));
		playAnimate(true, true);
		transformType = E_TRANSFORM_TYPE.TFM_TRS;

		aura = new CTmpPart();
		aura.createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME);
		aura.setFrame(16);
		aura.transformType = E_TRANSFORM_TYPE.TFM_TRS;

		explode = new CStarExplode();
		explode.create();

		setPosite(posite);
		moveState = E_MOVE_STATE.NONE;
		destroyed = false;
	}

	public void create(BinaryReader bin, int rmsVersion) {
		int _id = bin.ReadInt32();
		startPosite.x = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
		startPosite.y = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
		create(_id, startPosite);
		destroyed = bin.ReadBoolean();
		if(destroyed) {
			LevelMgr.removeObject(this);
		}
	}

	public void saveToWriter(BinaryWriter bin) {
		bin.Write(id);
		bin.Write((double)(startPosite.x) * ResConfig.getScaleKoef());
		bin.Write((double)(startPosite.y) * ResConfig.getScaleKoef());

		bin.Write(destroyed);
	}

	public bool isSaveded() {
		return true;
	}

	public override void release() {
		aura.release();
		base.release();
		explode.release();
	}

	public void enableEdit() {
		editMode = true;
	}

	public void disableEdit() {
		editMode = false;
	}

	/// <summary>
	/// With R = starMaxRadius, the loop's arc centres are MAX1 at the current position +R, MIN1 at
	/// +1.5R, MAX2 at +0 and MIN2 at −0.5R. Each branch picks one arc and a random angle on it, so
	/// all four put the star on the same loop, which passes through the current position at MAX1's
	/// 3π/2 end. The star jumps to the chosen point on the next process call.
	/// </summary>
	public void onEndConstructLevel() {
		if(Utils.randomBool()) {
			if(Utils.randomBool()) {
				moveState = E_MOVE_STATE.MAX1;
				rotAngle = Random.Range(Mathf.PI / 2, 3 * Mathf.PI / 2);
				centerPosite.x = getPosite().x + ResConfig.starMaxRadius;
				centerPosite.y = getPosite().y;
			}  else {
				moveState = E_MOVE_STATE.MAX2;
				rotAngle = Random.Range(Mathf.PI / 2, 3 * Mathf.PI / 2);
				centerPosite.x = getPosite().x + ResConfig.starMaxRadius - ResConfig.starMaxRadius * 0.5f - ResConfig.starMaxRadius * 0.5f;
				centerPosite.y = getPosite().y;
			}
		}  else {
			if(Utils.randomBool()) {
				moveState = E_MOVE_STATE.MIN1;
				rotAngle = Random.Range(-Mathf.PI / 2, Mathf.PI / 2);
				centerPosite.x = getPosite().x + ResConfig.starMaxRadius + ResConfig.starMaxRadius - ResConfig.starMaxRadius * 0.5f;
				centerPosite.y = getPosite().y;
			}  else {
				moveState = E_MOVE_STATE.MIN2;
				rotAngle = Random.Range(-Mathf.PI / 2, Mathf.PI / 2);
				centerPosite.x = getPosite().x - ResConfig.starMaxRadius * 0.5f;
				centerPosite.y = getPosite().y;
			}		
		}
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

	public void onPause() {

	}

	public void onResume() {

	}

	public override void process() {
		base.process();
		explode.process();
		aura.process();

		CPig pig = LevelMgr.getPig();
		// The !explode.enable test lets the take happen only once.
		if(pig != null && !pig.isEditing() && !explode.enable && isCircleCross(pig)) {
			showed = false;
			explode.enable = true;
			explode.showed = true;
			destroyed = true;
			moveState = E_MOVE_STATE.NONE;
			LevelMgr.starTaked();
			Achievements.onStarTaked();

			SoundsMgr.playSound(ResConfig.SOUND_STARS_CATCH, getPosite() + getCenter());
		}
		if(explode.enable) {
			// The burst aura grows 8 per second up to scale 5 while alpha = 1 − scale/5, so scale
			// 2.5 gives alpha 0.5.
			if(aura.getScaleX() < EXPL_AURA_MAX_SCALE) {
				aura.setScale(aura.getScaleX() + EXPL_AURA_DELTA_SCALE * Time.deltaTime, aura.getScaleX() + EXPL_AURA_DELTA_SCALE * Time.deltaTime);
				aura.alphaColor = 1.0f - (aura.getScaleX() / EXPL_AURA_MAX_SCALE);
			}  else {
				aura.showed = false;
			}
			if(!aura.showed && !explode.isWorked()) {
				LevelMgr.removeObject(this);
			}
		}  else {
			// The idle pulse runs between 0.95 and 1.1 at 0.3 per second, about 0.5 s each way.
			if(!toMax) {
				aura.setScale(aura.getScaleX() - AURA_DELTA_SCALE * Time.deltaTime, aura.getScaleX() - AURA_DELTA_SCALE * Time.deltaTime);
				if(aura.getScaleX() <= AURA_MIN_SCALE) {
					toMax = true;
				}
			}  else {
				aura.setScale(aura.getScaleX() + AURA_DELTA_SCALE * Time.deltaTime, aura.getScaleX() + AURA_DELTA_SCALE * Time.deltaTime);
				if(aura.getScaleX() >= AURA_MAX_SCALE) {
					toMax = false;
				}
			}
			// MAX1 and MAX2 sweep radius R at 0.5 rad/s, and MIN1 and MIN2 sweep radius R/2 at
			// MAX_ANGLE_SPEED. The big arcs bottom out at centre.y − R, and the small ones peak at
			// centre.y + R/2.
			if(moveState == E_MOVE_STATE.MAX1) {
				rotAngle -= 0.5f * Time.deltaTime;
				setPosite(
					centerPosite.x + ResConfig.starMaxRadius * Mathf.Sin(rotAngle),
					centerPosite.y + ResConfig.starMaxRadius * Mathf.Cos(rotAngle)
				);

				if(rotAngle <= Mathf.PI / 2) {
					moveState = E_MOVE_STATE.MIN1;
					// MAX1 ends at centre + (R, 0). Moving the centre by R/2 makes MIN1's start,
					// centre + (R/2)·sin(π/2), the same point.
					centerPosite.x += ResConfig.starMaxRadius -  ResConfig.starMaxRadius * 0.5f;
				}
			}  else if(moveState == E_MOVE_STATE.MIN1) {
				rotAngle -= MAX_ANGLE_SPEED * Time.deltaTime;
				setPosite(
					centerPosite.x + ResConfig.starMaxRadius * 0.5f * Mathf.Sin(rotAngle),
					centerPosite.y + ResConfig.starMaxRadius * 0.5f * Mathf.Cos(rotAngle)
				);
				if(rotAngle <= -Mathf.PI / 2) {
					moveState = E_MOVE_STATE.MAX2;
					// Adding π turns −π/2 into π/2, MAX2's +x end, and the −1.5R shift puts that
					// end on MIN1's last point.
					rotAngle += Mathf.PI;
					centerPosite.x += -ResConfig.starMaxRadius - ResConfig.starMaxRadius * 0.5f;
				}
			}  else if(moveState == E_MOVE_STATE.MAX2) {
				rotAngle += 0.5f * Time.deltaTime;
				setPosite(
					centerPosite.x + ResConfig.starMaxRadius * Mathf.Sin(rotAngle),
					centerPosite.y + ResConfig.starMaxRadius * Mathf.Cos(rotAngle)
				);
				if(rotAngle >= 3 * Mathf.PI / 2) {
					// Wrapping by 2π turns 3π/2 into −π/2, and the R/2 shift keeps the point
					// fixed.
					rotAngle -= 2 * Mathf.PI;
					moveState = E_MOVE_STATE.MIN2;
					centerPosite.x += -ResConfig.starMaxRadius + ResConfig.starMaxRadius * 0.5f;
				}
			}  else if(moveState == E_MOVE_STATE.MIN2) {
				rotAngle += MAX_ANGLE_SPEED * Time.deltaTime;
				setPosite(
					centerPosite.x + ResConfig.starMaxRadius * 0.5f * Mathf.Sin(rotAngle),
					centerPosite.y + ResConfig.starMaxRadius * 0.5f * Mathf.Cos(rotAngle)
				);
				if(rotAngle >= Mathf.PI / 2) {
					// 3π/2 restarts MAX1 at its −x end, and the centre is back where MAX1 began.
					rotAngle += Mathf.PI;
					centerPosite.x += ResConfig.starMaxRadius + ResConfig.starMaxRadius * 0.5f;
					moveState = E_MOVE_STATE.MAX1;
				}
			}
		}
	}

	public override void draw() {
		// Before the take the aura is drawn under the star. After it, the aura moves to postDraw.
		if(!explode.enable) {
			aura.draw();
		}
		base.draw();
	}

	public void postDraw() {
		if(explode.enable) {
			aura.draw();
		}
		explode.draw();
	}

	protected override void onChangePosite() {
		base.onChangePosite();
		aura.setPosite(getPosite());
		explode.setPosite(getPosite());

		if(moveState == E_MOVE_STATE.NONE) {
			startPosite = getPosite();
		}
	}
}
