using UnityEngine;

/// <summary>
/// Shut in a trap: the level is lost. The pig is held in the closed jaws.
/// </summary>
public class CPigStateTrap : IPigState
{
    // animation set of @x/hero_2.bin
    public const int ANIM_TRAP = 4;

    private CPigContainer container;

    public CPigStateTrap()
    {
        container = null;
    }

    public CPigContainer.E_STATE getType()
    {
        return CPigContainer.E_STATE.TRAP;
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

        container.setViewMode(CPigContainer.E_VIEW_MODE.SPRITE2);
        container.sprite2.setAnimate(ANIM_TRAP);
        container.sprite2.playAnimate(0, true, false);
        container.playSound("sounds/lvl_exit_sad.wav");
    }

    public void onEnd()
    {
        container.sprite2.stopAnimate();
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
