using UnityEngine;

/// <summary>
/// The pig sticks where it touched a velcro (or where a regrown mini pig was stuck) and waits
/// for a grab, which leads to VELCRO_TOUCH.
/// </summary>
public class CPigStateVelcro : IPigState
{
    private CPigContainer container;

    public CPigStateVelcro()
    {
        container = null;
    }

    public CPigContainer.E_STATE getType()
    {
        return CPigContainer.E_STATE.VELCRO;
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
        container.defaultView();

        container.addMaybe(new CPigStateVelcroTouch());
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
