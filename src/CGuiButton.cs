using UnityEngine;

/// <summary>
/// Push button: shows its down frame while held and sends its action to the receiver when a touch
/// is released on it. While pressed it shrinks toward minScale; on release it springs to maxScale
/// and back to 1, at scaleSpeed scale units per second.
/// </summary>
public class CGuiButton : CQuadSprite
{
	public float maxScale = 1f;
	public float minScale = 1f;
	public float scaleSpeed = 1f;

	private enum E_SCALE_STATE
	{
		NONE,
		DOWN,
		UP_MAX,
		UP_NORMAL,
	}
	private E_SCALE_STATE scaleState;

	private IActionReceiver receiver;
	private int action;
	private int upFrame;
	private int downFrame;

	public void create(IActionReceiver _receiver, int _action, string spriteFileName, string textureFileName,
		int _upFrame, int _downFrame, bool ignoreCam)
	{
		create(_receiver, _action, spriteFileName, textureFileName, Spriter.E_TRANSFORM.NONE, _upFrame, _downFrame, ignoreCam);
	}

	/// <summary>
	/// ignoreCam places the button in screen space, so it stays put while a level camera scrolls.
	/// The button is registered for touches at once and starts shown and selectable.
	/// </summary>
	public void create(IActionReceiver _receiver, int _action, string spriteFileName, string textureFileName,
		Spriter.E_TRANSFORM transform, int _upFrame, int _downFrame, bool ignoreCam)
	{
		receiver = _receiver;
		action = _action;
		upFrame = _upFrame;
		downFrame = _downFrame;

		createFromFiles(spriteFileName, textureFileName, transform);
		setFrame(upFrame);
		ignoreCamera = ignoreCam;
		// Scale and rotation are both drawn, for the press animation and the swinging gift.
		transformType = E_TRANSFORM_TYPE.TFM_TRS;
		scaleState = E_SCALE_STATE.NONE;

		enableTouch();
	}

	public void setPushFrames(int _upFrame, int _downFrame)
	{
		upFrame = _upFrame;
		downFrame = _downFrame;
		setFrame(upFrame);
	}

	public override void process()
	{
		base.process();

		// Assumes minScale <= 1 <= maxScale, as every caller sets them.
		if (scaleState == E_SCALE_STATE.DOWN)
		{
			float scale = getScaleX() - scaleSpeed * Time.deltaTime;
			if (scale <= minScale)
			{
				scale = minScale;
			}
			setScale(scale, scale);
		}
		else if (scaleState == E_SCALE_STATE.UP_MAX)
		{
			float scale = getScaleX() + scaleSpeed * Time.deltaTime;
			if (scale >= maxScale)
			{
				scale = maxScale;
				scaleState = E_SCALE_STATE.UP_NORMAL;
			}
			setScale(scale, scale);
		}
		else if (scaleState == E_SCALE_STATE.UP_NORMAL)
		{
			float scale = getScaleX() - scaleSpeed * Time.deltaTime;
			if (scale <= 1f)
			{
				scale = 1f;
				scaleState = E_SCALE_STATE.NONE;
			}
			setScale(scale, scale);
		}
	}

	/// <summary>
	/// A hidden button cannot be hit.
	/// </summary>
	public override bool isSelected(Vector2 posite)
	{
		if (!showed)
		{
			return false;
		}
		return base.isSelected(posite);
	}

	public override void onTouchBegin(Vector2 posite)
	{
		setFrame(downFrame);
		scaleState = E_SCALE_STATE.DOWN;
	}

	/// <summary>
	/// Sent on every release, and also when the touch slides off the button.
	/// </summary>
	public override void onTouchEnd(Vector2 posite)
	{
		setFrame(upFrame);
		scaleState = E_SCALE_STATE.UP_MAX;
	}

	/// <summary>
	/// The action is sent last: the receiver may switch the scene, which releases this button.
	/// </summary>
	public override void onTouchSuccess()
	{
		receiver.onAction(action);
	}
}
