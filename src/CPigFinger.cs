using UnityEngine;

/// <summary>
/// Tutorial hand that taps on the pig, or on one mini pig, the first time an action can be done.
/// Each hint is shown until the player does it once (success), which is remembered in LevelsData;
/// slowHide only fades the hand out.
/// </summary>
public class CPigFinger : CQuadSprite
{
	private enum E_STATE
	{
		NONE,
		SHOW,
		HIDE
	}

	// animation set of @x/objects.bin: the hand tapping
	private const int TAP_ANIMATE = 21;
	private const float HIDE_SPEED = 2f;

	private CPig pig;
	private E_STATE state;
	private ObjectTypes.E_TUTORIAL_TYPE curType;
	private int curMiniId;

	public CPigFinger()
	{
	}

	public void create(CPig _pig)
	{
		pig = _pig;
		debugName = pig.debugName + "_finger";

		createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME);
		setAnimate(TAP_ANIMATE);

		state = E_STATE.NONE;
		curType = ObjectTypes.E_TUTORIAL_TYPE.NONE;
		curMiniId = -1;
		showed = false;
	}

	/// <summary>
	/// Shows the hint on the pig.
	/// </summary>
	public void show(ObjectTypes.E_TUTORIAL_TYPE type)
	{
		show(type, -1);
	}

	/// <summary>
	/// Shows the hint on the mini pig with id miniId, or on the pig when miniId is negative; the
	/// hand then follows that pig.
	/// </summary>
	public void show(ObjectTypes.E_TUTORIAL_TYPE type, int miniId)
	{
		curType = type;
		curMiniId = miniId;
		state = E_STATE.SHOW;
		showed = true;
		alphaColor = 1f;
		playAnimate(0, true, true);

		if (isPigCon())
		{
			setPosite(pig.getPosite());
		}
		else
		{
			ILevelObject mini = LevelMgr.findObject(ObjectTypes.E_OBJECT_TYPE.MINI_PIG, curMiniId);
			if (mini != null)
			{
				setPosite(mini.getObject().getPosite());
			}
		}
	}

	/// <summary>
	/// The shown action was done: its hint is not shown again.
	/// </summary>
	public void success()
	{
		if (state == E_STATE.SHOW)
		{
			if (curType == ObjectTypes.E_TUTORIAL_TYPE.ICE)
			{
				LevelsData.tutorialIce = true;
			}
			else if (curType == ObjectTypes.E_TUTORIAL_TYPE.JELLY)
			{
				LevelsData.tutorialJelly = true;
			}
			else if (curType == ObjectTypes.E_TUTORIAL_TYPE.BOLETUS)
			{
				LevelsData.tutorialBoletus = true;
			}
			else if (curType == ObjectTypes.E_TUTORIAL_TYPE.MINI_PIG)
			{
				LevelsData.tutorialMiniPig = true;
			}
			else if (curType == ObjectTypes.E_TUTORIAL_TYPE.TOUCH_PIG)
			{
				LevelsData.tutorialTouchPig = true;
			}
			slowHide();
		}
	}

	public void slowHide()
	{
		if (state == E_STATE.SHOW)
		{
			state = E_STATE.HIDE;
		}
	}

	/// <summary>
	/// True while the hand belongs to the pig rather than to a mini pig.
	/// </summary>
	public bool isPigCon()
	{
		return curMiniId < 0;
	}

	public int getCurMiniId()
	{
		return curMiniId;
	}

	public override void process()
	{
		base.process();

		if (state == E_STATE.HIDE)
		{
			alphaColor -= HIDE_SPEED * Time.deltaTime;
			if (alphaColor <= 0f)
			{
				alphaColor = 0f;
				showed = false;
				stopAnimate();
				state = E_STATE.NONE;
				curType = ObjectTypes.E_TUTORIAL_TYPE.NONE;
				curMiniId = -1;
			}
		}
	}
}
