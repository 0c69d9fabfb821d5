using UnityEngine;

/// <summary>
/// Held still with no control; the pig keeps its look and still feels contacts.
/// </summary>
public class CPigStateBlock : IPigState
{
    private CPigContainer container;

    public CPigStateBlock()
    {
        container = null;
    }

    public CPigContainer.E_STATE getType()
    {
        return CPigContainer.E_STATE.BLOCK;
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
