using UnityEngine;

/// <summary>
/// The pig flies under physics. Hard hits throw collision stars and a voice; a tap on the pig
/// uses the taken bonus (the ICE, JELLY or BOLETUS maybe). The flight ends through
/// CPig.onStabilSleep, either from ComPhysicCaller or from the rest test here, since a pig that
/// rolls to a stop gives ComPhysicCaller no more contacts to count.
/// </summary>
public class CPigStateFly : IPigState
{
    private const float STOP_TIME = 0.3f;

    private CPigContainer container;
    private float stopTime;

    public CPigStateFly()
    {
        container = null;
        stopTime = 0f;
    }

    public CPigContainer.E_STATE getType()
    {
        return CPigContainer.E_STATE.FLY;
    }

    public void setContainer(CPigContainer _container)
    {
        container = _container;
    }

    /// <summary>
    /// The velocity is kept: a loaded pig has it set before this runs, and a launch adds to it
    /// afterwards through addVelocity.
    /// </summary>
    public void onStart()
    {
        container.setKinematic(false);
        container.defaultView();
        container.clearMaybes();

        if (container.getCurrentBonus() == ObjectTypes.E_BONUS_TYPE.ICE)
        {
            container.addMaybe(new CPigStateIced());
            if (!LevelsData.tutorialIce)
            {
                container.finger.show(ObjectTypes.E_TUTORIAL_TYPE.ICE);
            }
        }
        else if (container.getCurrentBonus() == ObjectTypes.E_BONUS_TYPE.JELLY)
        {
            container.addMaybe(new CPigStateJelly());
            if (!LevelsData.tutorialJelly)
            {
                container.finger.show(ObjectTypes.E_TUTORIAL_TYPE.JELLY);
            }
        }
        else if (container.getCurrentBonus() == ObjectTypes.E_BONUS_TYPE.BOLETUS)
        {
            container.addMaybe(new CPigStateBoletus());
            if (!LevelsData.tutorialBoletus)
            {
                container.finger.show(ObjectTypes.E_TUTORIAL_TYPE.BOLETUS);
            }
        }

        stopTime = 0f;
    }

    public void onEnd()
    {
    }

    /// <summary>
    /// The push of a launch, a spring or a laser: the pig turns toward it and trails smoke until
    /// it hits something.
    /// </summary>
    public void addVelocity(Vector2 force)
    {
        container.addVelocity(force);

        if (force.x > 0f)
        {
            container.setTransform(Spriter.E_TRANSFORM.NONE);
            container.updateCollider();
        }
        else if (force.x < 0f)
        {
            container.setTransform(Spriter.E_TRANSFORM.MIRROR);
            container.updateCollider();
        }

        if (force != Vector2.zero)
        {
            container.smoke.setEnable(true);
        }
    }

    public void process()
    {
        if (container.getVelocity().magnitude < ResConfig.pigTouchStopVelos && !container.isFreeMove())
        {
            stopTime += Time.deltaTime;
            if (stopTime >= STOP_TIME)
            {
                container.onStabilSleep();
            }
        }
        else
        {
            stopTime = 0f;
        }
    }

    public void maybe()
    {
    }

    /// <summary>
    /// The speed into the contact is read from the velocity before the hit. The stars spray
    /// along the normal, away from what was hit, at most once per STARS_MIN_LEFT_TIME.
    /// </summary>
    public void onCollisionEnter(Collision collision, CPhysicObject2D callObj)
    {
        if (collision.contacts.Length == 0)
        {
            return;
        }

        ContactPoint cp = collision.contacts[0];
        Vector2 normal = new Vector2(cp.normal.x, cp.normal.y);
        float project = Mathf.Abs(Vector2.Dot(container.getLastVelocity(), normal));

        if (project > ResConfig.pigStarsMinVelosProject && container.starsTime > CPigContainer.STARS_MIN_LEFT_TIME)
        {
            container.starsTime = 0f;

            ObjectTypes.E_EFFECT_TYPE effectType;
            if (Mathf.Abs(normal.x) > Mathf.Abs(normal.y))
            {
                effectType = normal.x > 0f ? ObjectTypes.E_EFFECT_TYPE.COLLIS_LEFT : ObjectTypes.E_EFFECT_TYPE.COLLIS_RIGHT;
            }
            else
            {
                effectType = normal.y > 0f ? ObjectTypes.E_EFFECT_TYPE.COLLIS_UP : ObjectTypes.E_EFFECT_TYPE.COLLIS_DOWN;
            }
            LevelMgr.addEffect(LevelMgr.genId(), effectType, new Vector2(cp.point.x, cp.point.y));

            if (project > ResConfig.pigScaleMinVelosProject)
            {
                container.playSound(ResConfig.SOUND_PIG_COLLID3);
            }
            else
            {
                container.playSound(ResConfig.SOUND_PIG_COLLID2);
            }
        }
    }
}
