using UnityEngine;

/// <summary>
/// The pig reached the sunlight: it is held in the beam and rejoices while the level is won.
/// </summary>
public class CPigStateWin : IPigState
{
    // animation set of @x/hero_2.bin
    public const int ANIM_WIN = 5;

    private CPigContainer container;

    public CPigStateWin()
    {
        container = null;
    }

    public CPigContainer.E_STATE getType()
    {
        return CPigContainer.E_STATE.WIN;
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
        container.sprite2.setAnimate(ANIM_WIN);
        container.sprite2.playAnimate(0, true, true);
        container.playSound(ResConfig.SOUND_LVL_WIN);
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
