using UnityEngine;

/// <summary>
/// Touches on the level itself: registered with TouchMgr behind every GUI button, it takes any touch
/// that no button takes. The down and up flags hold for one LevelMgr.process pass: process runs
/// after every object and the camera and clears them. A touch that begins away from a resting pig
/// scrolls the camera.
/// </summary>
public class CLevelToucher : CTouch
{
	/// <summary>
	/// Behind every button, whatever their priority.
	/// </summary>
	private const int TOUCH_PRIORITET = 1000;

	private bool touchDown;
	private bool touchUp;
	private Vector2 beginPosite;

	public CLevelToucher()
	{
	}

	public void create()
	{
		debugName = "level toucher";
		zPrioritet = TOUCH_PRIORITET;
		selEnable = true;
		touchDown = false;
		touchUp = false;
		enableTouch();
	}

	public bool isTouchDown()
	{
		return touchDown;
	}

	public bool isTouchUp()
	{
		return touchUp;
	}

	/// <summary>
	/// The whole screen belongs to the level.
	/// </summary>
	public override bool isSelected(Vector2 posite)
	{
		return true;
	}

	public override void onTouchBegin(Vector2 posite)
	{
		touchDown = true;
		beginPosite = posite;
	}

	public override void onTouchEnd(Vector2 posite)
	{
		touchUp = true;
	}

	/// <summary>
	/// Runs last in LevelMgr.process, after the pig has had the chance to take the touch: a touch
	/// that begins farther than pigTouchRadius from a pig at rest (idle or stuck) drags the camera,
	/// unless the intro pan is running, which the touch speeds up instead.
	/// </summary>
	public override void process()
	{
		base.process();

		if (touchDown)
		{
			CPig pig = LevelMgr.getPig();
			CLevelCamera camera = LevelMgr.getCamera();
			if (pig != null && camera != null && !pig.isEditing() && !camera.isDemo() &&
				(pig.getState() == CPigContainer.E_STATE.IDLE || pig.getState() == CPigContainer.E_STATE.VELCRO))
			{
				Vector2 toPig = TouchMgr.toCameraCoords(beginPosite) - (pig.getPosite() + pig.getCenter());
				if (toPig.magnitude > ResConfig.pigTouchRadius)
				{
					camera.modeScroll(beginPosite);
				}
			}
		}
		touchDown = false;
		touchUp = false;
	}
}
