using UnityEngine;

/// <summary>
/// The slingshot grab of a pig stuck on a velcro: the same aim and launch as TOUCH; giving up
/// leaves the pig stuck where it was.
/// </summary>
public class CPigStateVelcroTouch : CPigStateTouch
{
    public CPigStateVelcroTouch()
    {
    }

    public override CPigContainer.E_STATE getType()
    {
        return CPigContainer.E_STATE.VELCRO_TOUCH;
    }

    /// <summary>
    /// Goes back through changeState, not CPig.stateVelcro, so the velcro the pig is stuck on
    /// stays the remembered one and is armed again once the pig has flown away from it.
    /// </summary>
    protected override void cancel()
    {
        container.changeState(new CPigStateVelcro());
    }
}
