using UnityEngine;

/// <summary>
/// Held still just before an object takes the pig over (a closing trap); CPig ignores every
/// contact in this state. No look or sound of its own.
/// </summary>
public class CPigStatePreBlock : IPigState
{
    private CPigContainer container;

    public CPigStatePreBlock()
    {
        container = null;
    }

    public CPigContainer.E_STATE getType()
    {
        return CPigContainer.E_STATE.PREBLOCK;
    }

    public void setContainer(CPigContainer _container)
    {
        container = _container;
    }

    public void onStart()
    {
        container.clearMaybes();
        container.setVelocity(Vector2.zero);
        container.setAngularVelocity(0f);
        container.setKinematic(true);
    }

    public void onEnd()
    {
    }

    public void process()
    {
    }

    public void maybe()
    {
    }

    public void onCollisionEnter(Collision collision, CPhysicObject2D callObj)
    {
    }
}
