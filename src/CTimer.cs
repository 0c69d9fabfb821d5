using UnityEngine;

/// <summary>
/// The clock shown over a joint while its energy time runs out. Its dial steps are the frames of
/// one animation set of the level objects sprite; setPercent shows the step for the time passed.
/// </summary>
public class CTimer : CQuadSprite
{
	//! набор анимации с кадрами циферблата в @x/objects.bin
	private const int TIMER_ANIMATE = 14;

	public CTimer()
	{
	}

	public void create()
	{
		createFromFiles(ResConfig.OBJECTS_SPRITE_FILENAME, ResConfig.OBJECTS_IMAGE_FILENAME);
		setAnimate(TIMER_ANIMATE);
	}

	//! 0 - время только пошло, 1 - вышло
	public void setPercent(float percent)
	{
		percent = Mathf.Clamp01(percent);
		setAnimateFrame(Mathf.RoundToInt(percent * (getCurrentAnimateFramesCount() - 1)));
	}
}
