using UnityEngine;

/// <summary>
/// The pig's touched look ("@x/touch_hero"), shown instead of the main sprite while the pig is
/// held; it follows the pig's position (CPig moves it) and copies its facing and rotation.
/// </summary>
public class CPigSprite : CQuadSprite
{
	public CPig pig;

	public CPigSprite()
	{
	}

	public override void process()
	{
		base.process();

		if (getTransform() != pig.getTransform())
		{
			setTransform(pig.getTransform());
		}
		if (getRotate() != pig.getRotate() || getRotateUp() != pig.getRotateUp())
		{
			setRotate(pig.getRotate());
			setRotateUp(pig.getRotateUp());
		}
	}
}
