using UnityEngine;

/// <summary>
/// Carried off by a rat: the level is lost. The rat has hidden its own sprite, so the pig shows
/// the one with the rat.
/// </summary>
public class CPigStateRating : IPigState
{
    // animation set of @x/hero_2.bin
    public const int ANIM_RAT = 3;

    private CPigContainer container;
    protected int anim;     // animation set of the held pig

    public CPigStateRating()
    {
        container = null;
        anim = ANIM_RAT;
    }

    public CPigContainer.E_STATE getType()
    {
        return CPigContainer.E_STATE.RATING;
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
        container.sprite2.setAnimate(anim);
        container.sprite2.playAnimate(0, true, false);
        container.playSound(ResConfig.SOUND_LVL_LOSE);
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
