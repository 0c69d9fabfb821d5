/*
 * A collectible bonus that wobbles in place, sheds a light stream of particles and is picked up
 * when the pig overlaps it. The int-based create picks the atlas frame and the wobble from the
 * bonus type: a scale squash for BOLETUS and JELLY, a ±10° rock for ICE and RESETOR. It then sizes
 * a particle emitter from the sprite, and the stream-based create reads what saveToWriter writes
 * and delegates to it. process advances the wobble and, outside edit mode, watches for the pig; on
 * pickup it hands the type to the pig, spawns a bonus effect and removes this object.
 */
using UnityEngine;
using System.IO;

public class CBonus : CQuadSprite, ILevelObject
{
	public CBonus()
	{
	}

	enum E_MOVE
	{
		NONE,
		SCALE,
		ROTATE
	}

	int id;
	bool editMode;
	bool isTaked;

	ObjectTypes.E_BONUS_TYPE bonusType;

	CParticles parts;

	E_MOVE move;
	/// <summary>
	/// Countdown of the current half-cycle of the wobble; moveBack picks its direction and
	/// minMove/maxMove hold its ends, as scale factors for SCALE or as degrees in x for ROTATE.
	/// </summary>
	float leftTime;
	bool moveBack;
	float moveTime;
	Vector2 minMove;
	Vector2 maxMove;

	public ObjectTypes.E_OBJECT_TYPE getType()
	{
		return ObjectTypes.E_OBJECT_TYPE.BONUS;
	}

	public void create(int _id, ObjectTypes.E_BONUS_TYPE _bonusType, Vector2 posite)
	{
		{
			id = _id;
			editMode = false;
			debugName = "Bonus_id" + id.ToString();
			bonusType = _bonusType;
			enableGameObject();
			transformType = E_TRANSFORM_TYPE.TFM_TSR;
			createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME);
            if (bonusType == ObjectTypes.E_BONUS_TYPE.ICE)
            {
				setFrame((int)ObjectTypes.E_ATLAS_SPRITE.BONUS_BIG_ICE);
				move = E_MOVE.ROTATE;
				moveTime = 0.5f;
				// A random start phase in [0, moveTime) so bonuses made at the same moment do not
				// wobble in step.
				leftTime = Random.Range(0, moveTime);
				minMove = new Vector2(-10, -10);
				maxMove = new Vector2(10, 10);
			}
            else if (bonusType == ObjectTypes.E_BONUS_TYPE.BOLETUS)
            {
				setFrame((int)ObjectTypes.E_ATLAS_SPRITE.BONUS_SMALL_EAT);
				move = E_MOVE.SCALE;
				moveTime = 0.25f;
				leftTime = Random.Range(0, moveTime);
				// x and y run between opposite ends (x grows while y shrinks), giving a squash and
				// stretch within ±2.5% in x and ±5% in y.
				minMove = new Vector2(0.975f, 0.95f);
				maxMove = new Vector2(1.025f, 1.05f);
			}
            else if (bonusType == ObjectTypes.E_BONUS_TYPE.JELLY)
            {
				setFrame((int)ObjectTypes.E_ATLAS_SPRITE.BONUS_SMALL_JELLY);
				move = E_MOVE.SCALE;
				moveTime = 0.25f; 
				leftTime = Random.Range(0, moveTime);
				minMove = new Vector2(0.975f, 0.95f);
				maxMove = new Vector2(1.025f, 1.05f);
			}
            else if (bonusType == ObjectTypes.E_BONUS_TYPE.RESETOR)
            {
				setFrame((int)ObjectTypes.E_ATLAS_SPRITE.BONUS_BIG_RESET);
				move = E_MOVE.ROTATE;
				moveTime = 0.5f;
				leftTime = Random.Range(0, moveTime);
				minMove = new Vector2(-10, -10);
				maxMove = new Vector2(10, 10);
			}
			parts = new CParticles();
            parts.create(ResConfig.ROT_OBJECTS_SPRITE_FILENAME,
						ResConfig.ROT_OBJECTS_IMAGE_FILENAME, 48, false);
			parts.setEnable(true);
			parts.setMinScaleVelos(1);
			parts.setMaxScaleVelos(1.5f);
			parts.setMinScale(0.5f);
			parts.setMaxScale(1);
			// The spread uses getWidth/getHeight, so it must come after setFrame; it spans ±40% of
			// the frame's size around the bonus.
			parts.setMinSize(new Vector2(-getWidth() * 0.4f, -getHeight() * 0.4f));
			parts.setMaxSize(new Vector2(getWidth() * 0.4f, getHeight() * 0.4f));
			parts.setMinPerSecond(2);
			parts.setMaxPerSecond(3);
			parts.setMinRotate(0);
			parts.setMaxRotate(360);
			parts.setMinRotateVelos(0);
			parts.setMaxRotateVelos(45);
			setPosite(posite);
			isTaked = false;
		}
	}

	public override void release()
	{
		base.release();
		parts.release();
	}

	public void create(BinaryReader bin, int rmsVersion)
	{
		// Fields are read in saveToWriter's order (id, type, x, y, taken flag); positions are
		// divided by the scale factor that saving multiplied in.
		int _id = bin.ReadInt32();
		bonusType = (ObjectTypes.E_BONUS_TYPE)bin.ReadInt32();
		Vector2 posite;
		posite.x = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
		posite.y = (float)(bin.ReadDouble() / ResConfig.getScaleKoef());
		create(_id, bonusType, posite);
		isTaked = bin.ReadBoolean();
		// A bonus saved as already taken is built and then removed at once, so it does not
		// reappear after loading.
		if (isTaked == true)
		{
			LevelMgr.removeObject(this);
		}
	}

	public void saveToWriter(BinaryWriter bin)
	{
		bin.Write(id);
		bin.Write((int)bonusType);
		bin.Write((double)getPositeX() * ResConfig.getScaleKoef());
		bin.Write((double)getPositeY() * ResConfig.getScaleKoef());
		bin.Write(isTaked);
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

	public override void process()
	{
		base.process();
		if (move == E_MOVE.SCALE)
		{
			// Example with moveTime 0.25, x in 0.975..1.025 and y in 0.95..1.05: going forward
			// with leftTime 0.125 gives x = 0.975 + 0.05 × 0.5 = 1.0 and y = 0.95 + 0.1 × 0.5 =
			// 1.0; as leftTime nears 0, x nears 1.025 and y nears 0.95.
			if (leftTime > 0)
			{
				leftTime -= Time.deltaTime;
			}
			if (leftTime > 0)
			{
				if (moveBack == true)
				{
					setScale(minMove.x + (maxMove.x - minMove.x) * (leftTime / moveTime), 
							minMove.y + (maxMove.y - minMove.y) * (1 - leftTime / moveTime));
				}
				else
				{
					setScale(minMove.x + (maxMove.x - minMove.x) * (1 - leftTime / moveTime), 
							minMove.y + (maxMove.y - minMove.y) * (leftTime / moveTime));
				}
			}
			else
			{
				// When the half-cycle ends the exact end values are set, the direction flips and a
				// full moveTime starts again.
				if (moveBack == true)
				{
					setScale(minMove.x, maxMove.y);
				}
				else
				{
					setScale(maxMove.x, minMove.y);
				}
				moveBack = !moveBack;
				leftTime = moveTime;
			}
		}
		if (move == E_MOVE.ROTATE)
		{
			// Only the x parts of minMove/maxMove are used here: going forward with moveTime 0.5
			// and leftTime 0.25 the angle is -10 + 20 × 0.5 = 0.
			if (leftTime > 0)
			{
				leftTime -= Time.deltaTime;
			}
			if (leftTime > 0)
			{
				if (moveBack == true)
				{
					setRotate(minMove.x + (maxMove.x - minMove.x) * (leftTime / moveTime));
				}
				else
				{
					setRotate(minMove.x + (maxMove.x - minMove.x) * (1 - leftTime / moveTime));
				}
			}
			else
			{
				if (moveBack == true)
				{
					setRotate(minMove.x);
				}
				else
				{
					setRotate(maxMove.x);
				}
				moveBack = !moveBack;
				leftTime = moveTime;
			}
		}
		if (isTaked == false)
		{
			// No pickup while editing, and only once: isTaked is set before removal so later
			// process calls and a saved level both see the bonus as taken.
			if (editMode == false)
			{
				CPig pig = LevelMgr.getPig();
				if (pig != null)
				{
					if (isCircleCenteredCross(pig) == true)
					{
						pig.takeBonus(bonusType);
						isTaked = true;
						LevelMgr.addBonusEffect(LevelMgr.genId(), getPosite());
						LevelMgr.removeObject(this);
						SoundsMgr.playSound(ResConfig.SOUND_BONUS_TAKED, getPosite() + getCenter());
					}
				}
			}
		}
		parts.process();
	}

	public override void draw()
	{
		base.draw();
		parts.draw();
	}

	protected override void onChangePosite()
	{
		base.onChangePosite();
		// Moving the bonus also moves its emitter, so particles spawn around the current position.
		parts.setPosite(getPosite());
	}
}
