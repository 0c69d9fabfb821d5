using UnityEngine;

/// <summary>
/// The pig landed on a spring. It is held while CSpring rides it down and up with setPositeY,
/// until the spring launches it with CPig.stateFly at the top.
/// </summary>
public class CPigStateSpring : IPigState
{
    // The spring launches after two PUSH_DELTA_TIME steps (0.25 s); this only frees a pig whose
    // spring never did.
    private const float MAX_TIME = 1f;

    private CPigContainer container;
    private float leftTime;

    public CPigStateSpring()
    {
        container = null;
        leftTime = 0f;
    }

    public CPigContainer.E_STATE getType()
    {
        return CPigContainer.E_STATE.SPRING;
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

        leftTime = MAX_TIME;
    }

    public void onEnd()
    {
    }

    public void process()
    {
        leftTime -= Time.deltaTime;
        if (leftTime <= 0f)
        {
            container.changeState(new CPigStateFly());
        }
    }

    public void maybe()
    {
    }

    public void onCollisionEnter(Collision collision, CPhysicObject2D callObj)
    {
    }
}
