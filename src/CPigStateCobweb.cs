using UnityEngine;

/// <summary>
/// Caught in a cobweb: the level is lost. The pig hangs in the web and struggles toward it and
/// back while the web shivers; CCobweb stops the struggle with cancelShake.
/// </summary>
public class CPigStateCobweb : IPigState
{
    // animation set of @x/hero_2.bin
    public const int ANIM_COBWEB = 2;

    private const float SHAKE_AMPLITUDE = 4f;
    private const float SHAKE_VELOCITY = 25f;

    private CPigContainer container;
    private CCobweb cobweb;
    private bool shaking;
    private float shakeAngle;
    private Vector2 shakeDirect;
    private Vector2 basePosite;

    public CPigStateCobweb()
    {
        container = null;
        cobweb = null;
        shaking = false;
        shakeAngle = 0f;
    }

    public CPigContainer.E_STATE getType()
    {
        return CPigContainer.E_STATE.COBWEB;
    }

    public void setContainer(CPigContainer _container)
    {
        container = _container;
    }

    /// <summary>
    /// Called before changeState, so onStart knows the web.
    /// </summary>
    public void prepare(CCobweb _cobweb)
    {
        cobweb = _cobweb;
    }

    public void onStart()
    {
        container.clearMaybes();
        container.setVelocity(Vector2.zero);
        container.setAngularVelocity(0f);
        container.setKinematic(true);

        container.setViewMode(CPigContainer.E_VIEW_MODE.SPRITE2);
        container.sprite2.setAnimate(ANIM_COBWEB);
        container.sprite2.playAnimate(0, true, true);
        container.playSound(ResConfig.SOUND_LVL_LOSE);

        // The pig tugs along the line between itself and the web.
        basePosite = container.getPosite();
        shakeDirect = (cobweb.getPosite() + cobweb.getCenter()) - (container.getPosite() + container.getCenter());
        shakeDirect.Normalize();
        shakeAngle = 0f;
        shaking = true;
    }

    public void cancelShake()
    {
        if (shaking)
        {
            shaking = false;
            container.setPosite(basePosite);
            container.sprite2.stopAnimate();
        }
    }

    public void onEnd()
    {
        cancelShake();
    }

    public void process()
    {
        if (shaking)
        {
            shakeAngle += SHAKE_VELOCITY * Time.deltaTime;
            container.setPosite(basePosite + shakeDirect * (SHAKE_AMPLITUDE * ResConfig.getKoef() * Mathf.Sin(shakeAngle)));
        }
    }

    public void maybe()
    {
    }

    public void onCollisionEnter(Collision collision, CPhysicObject2D callObj)
    {
    }
}
