using UnityEngine;

/// <summary>
/// Shut in a trap: the level is lost. The pig is held in the closed jaws, as a pig carried off by
/// a rat is held, with the trap's animation.
/// </summary>
public class CPigStateTrap : CPigStateRating, IPigState
{
    // animation set of @x/hero_2.bin
    public const int ANIM_TRAP = 4;

    public CPigStateTrap()
    {
        anim = ANIM_TRAP;
    }

    public new CPigContainer.E_STATE getType()
    {
        return CPigContainer.E_STATE.TRAP;
    }
}
