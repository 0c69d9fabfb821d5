/*
 * Shows a loading screen: a frame-stepped progress sprite with six ball sprites orbiting its
 * centre. The scene moves through its states as callers use the public methods. beginProgress
 * waits WAIT_TIME, then reports ready; setProgress advances frames, shrinks the balls and turns
 * them. finishProgress waits WAIT_TIME again, plays animation 1, and reports finished when that
 * animation ends.
 */
using UnityEngine;

public class CSceneLoad : CQuadSprite, IScene
{
	const float BALLS_VELOCITY = 400.0f;
	const float BALLS_GRAVITY = -2000.0f;

	const float WAIT_TIME = 0.3f;

	enum E_STATE
	{
		WAIT_PROGRESS,
		PROGRESS,
		WAIT,
		BALLS,
		FINISHED,
	}
	E_STATE state;
	float leftTime;

	CGuiBackgr backgr;

	struct SBall
	{
		public CQuadSprite sprite;
		public float angl;
	}
	/// <summary>
	/// Each ball keeps its own orbit angle; onChangePosite turns the angle into a position.
	/// </summary>
	SBall[] balls;

	public CSceneLoad()
	{
	}

	public void create()
	{
		backgr = new CGuiBackgr();

		balls = new SBall[6];
		for (int i = 0; i < balls.Length; i++)
		{
			balls[i].sprite = new CQuadSprite();
		}

		backgr.create();

		for (int i = 0; i < balls.Length; i++)
		{
			balls[i].sprite.createFromFiles(ResConfig.GUI_BALL_SPRITE_FILENAME, ResConfig.GUI_BALL_IMAGE_FILENAME);
			balls[i].sprite.setFrame(0);
			// Spreads the six balls evenly, 60 degrees (π/3) apart.
			balls[i].angl = Mathf.PI * 2.0f * i / balls.Length;
			balls[i].sprite.transformType = E_TRANSFORM_TYPE.TFM_TRS;
		}

		createFromFiles(ResConfig.GUI_LOAD_SPRITE_FILENAME, ResConfig.GUI_LOAD_IMAGE_FILENAME);

		setAnimate(0);
		setAnimateFrame(0);
		setPosite(RenderMgr.getHalfWidth(), RenderMgr.getHalfHeight());
		// A newly created screen starts in PROGRESS, without the WAIT_PROGRESS delay.
		state = E_STATE.PROGRESS;
	}

	public override	void release()
	{
		base.release();

		backgr.release();
		for (int i = 0; i < balls.Length; i++)
		{
			balls[i].sprite.release();
		}
	}

	public override	void process()
	{
		base.process();
		backgr.process();
		for (int i = 0; i < balls.Length; i++)
		{
			balls[i].sprite.process();
		}

		// BALLS ends when animation 1 ends. The states that follow only count down leftTime by
		// frame time.
		if (state == E_STATE.BALLS)
		{
			if (isAnimateEnded())
			{
				state = E_STATE.FINISHED;
			}
			return;
		}
		if (state == E_STATE.WAIT)
		{
			if (leftTime > 0.0f)
			{
				leftTime -= Time.deltaTime;
			}
			if (leftTime <= 0.0f)
			{
				state = E_STATE.BALLS;
				setAnimate(1);
				playAnimate();
			}
			return;
		}
		if (state == E_STATE.WAIT_PROGRESS)
		{
			if (leftTime > 0.0f)
			{
				leftTime -= Time.deltaTime;
			}
			if (leftTime <= 0.0f)
			{
				state = E_STATE.PROGRESS;
			}
		}
	}

	public override	void draw()
	{
		backgr.draw();
		for (int i = 0; i < balls.Length; i++)
		{
			balls[i].sprite.draw();
		}
		base.draw();
	}

	/// <summary>
	/// Picks frame count × percent, clamped to the last frame. With 10 frames, 0.55 gives 5 and 1.0
	/// gives 9. Balls shrink from scale 1.5 to 0 and turn up to a quarter turn.
	/// </summary>
	public void setProgress(float percent)
	{
		int currentFrame = (int)(getCurrentAnimateFramesCount() * percent);
		if (currentFrame >= getCurrentAnimateFramesCount() - 1)
		{
			currentFrame = getCurrentAnimateFramesCount() - 1;
		}
		setAnimateFrame(currentFrame);

		for (int i = 0; i < balls.Length; i++)
		{
			balls[i].sprite.setScale(1.5f - percent * 1.5f, 1.5f - percent * 1.5f);
			balls[i].angl = Mathf.PI * 2.0f * i / balls.Length + Mathf.PI * 0.5f * percent;
		}
		// Called directly so the balls move to their new angles even though the sprite itself has
		// not moved.
		onChangePosite();
	}

	public void finishProgress()
	{
		state = E_STATE.WAIT;
		leftTime = WAIT_TIME;
	}

	public bool isProgressFinished()
	{
		return state == E_STATE.FINISHED;
	}

	public bool isProgressFinishing()
	{
		// True in every state other than PROGRESS, including the WAIT_PROGRESS delay after
		// beginProgress.
		return state != E_STATE.PROGRESS;
	}

	public bool isProgressReady()
	{
		return state == E_STATE.PROGRESS;
	}

	/// <summary>
	/// Resets the frame and the balls, then waits WAIT_TIME before isProgressReady returns true.
	/// </summary>
	public void beginProgress()
	{
		setProgress(0);
		state = E_STATE.WAIT_PROGRESS;
		leftTime = WAIT_TIME;
		setAnimate(0);
		setAnimateFrame(0);
	}

	public string[] getCacheList()
	{
		return new string[] 
		{
			ResConfig.GUI_BACKGR_IMAGE_FILENAME,
			ResConfig.GUI_BACKGR_SPRITE_FILENAME,

			ResConfig.GUI_LOAD_SPRITE_FILENAME,
			ResConfig.GUI_LOAD_IMAGE_FILENAME,

			ResConfig.GUI_BALL_IMAGE_FILENAME,
			ResConfig.GUI_BALL_SPRITE_FILENAME,
		};
	}

	/// <summary>
	/// Places each ball on an ellipse around the sprite centre, with radii of 0.47 × width and 0.47
	/// × height.
	/// </summary>
	protected override	void onChangePosite()
	{
		base.onChangePosite();
		for (int i = 0; i < balls.Length; i++)
		{
			balls[i].sprite.setPositeX(getPositeX() + getWidth() * 0.47f * Mathf.Sin(balls[i].angl));
			balls[i].sprite.setPositeY(getPositeY() + getHeight() * 0.47f * Mathf.Cos(balls[i].angl));
		}
	}
}
