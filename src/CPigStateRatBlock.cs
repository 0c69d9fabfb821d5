using UnityEngine;

/// <summary>
/// A rat has grabbed the pig: it is held while CRat pulls it to the edge of its reach with
/// setPosite, until the rat takes it (RATING).
/// </summary>
public class CPigStateRatBlock : IPigState
{
    private CPigContainer container;

    public CPigStateRatBlock()
    {
        container = null;
    }

    public CPigContainer.E_STATE getType()
    {
        return CPigContainer.E_STATE.RAT_BLOCK;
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
        container.playSound(ResConfig.SOUND_RAT_CATCH);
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
