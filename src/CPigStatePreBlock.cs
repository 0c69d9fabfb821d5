using UnityEngine;

/// <summary>
/// Held still just before an object takes the pig over (a closing trap); CPig ignores every
/// contact in this state. Held as in BLOCK, with no look or sound of its own.
/// </summary>
public class CPigStatePreBlock : CPigStateBlock, IPigState
{
    public new CPigContainer.E_STATE getType()
    {
        return CPigContainer.E_STATE.PREBLOCK;
    }
}
