using UnityEngine;

/// <summary>
/// The pig touched a laser beam: it is held and shaken by the current for a moment, then thrown
/// away from the beam. Contacts are ignored meanwhile.
/// </summary>
public class CPigStateLighting : IPigState
{
    // animation set of @x/hero_2.bin
    public const int ANIM_ELECTRO = 0;

    private const float ELECTRO_TIME = 0.5f;

    private CPigContainer container;
    private bool fromUp;
    private bool fromRight;
    private bool fromHoriz;
    private float leftTime;

    public CPigStateLighting()
    {
        container = null;
        fromUp = false;
        fromRight = false;
        fromHoriz = false;
        leftTime = 0f;
    }

    public CPigContainer.E_STATE getType()
    {
        return CPigContainer.E_STATE.LIGHTING;
    }

    public void setContainer(CPigContainer _container)
    {
        container = _container;
    }

    /// <summary>
    /// Called right after onStart: the side of the beam the pig is on, and whether the beam is
    /// horizontal (then the pig is thrown up or down, otherwise left or right).
    /// </summary>
    public void prepare(bool _fromUp, bool _fromRight, bool _fromHoriz)
    {
        fromUp = _fromUp;
        fromRight = _fromRight;
        fromHoriz = _fromHoriz;
    }

    public void onStart()
    {
        container.clearMaybes();
        container.setVelocity(Vector2.zero);
        container.setAngularVelocity(0f);
        container.setKinematic(true);

        container.setViewMode(CPigContainer.E_VIEW_MODE.SPRITE2);
        container.sprite2.setAnimate(ANIM_ELECTRO);
        container.sprite2.playAnimate(0, true, true);
        container.playSound(ResConfig.SOUND_PIG_ELECTRO);

        leftTime = ELECTRO_TIME;
    }

    public void onEnd()
    {
        container.sprite2.stopAnimate();
    }

    public void process()
    {
        leftTime -= Time.deltaTime;
        if (leftTime <= 0f)
        {
            float velos = ResConfig.springPushVelos / 2f;
            Vector2 push;
            if (fromHoriz)
            {
                push = new Vector2(0f, fromUp ? velos : -velos);
            }
            else
            {
                push = new Vector2(fromRight ? velos : -velos, 0f);
            }
            ((CPig)container).stateFly(push);
        }
    }

    public void maybe()
    {
    }

    public void onCollisionEnter(Collision collision, CPhysicObject2D callObj)
    {
    }
}
