using UnityEngine;

/// <summary>
/// JELLY bonus. As a maybe of FLY, a tap on the pig (once the bonus is ready again) turns it to
/// jelly: it bounces on the jumped-pig material, and every hit faster than pigJellyMinVelos along
/// the normal bursts jelly on that side. Once it has come to rest it is a plain pig again, and its
/// flight ends as any other (CPig.onStabilSleep), so it can be launched anew.
/// </summary>
public class CPigStateJelly : IPigState
{
    private const float STOP_TIME = 0.3f;

    private CPigContainer container;
    private float stopTime;

    public CPigStateJelly()
    {
        container = null;
        stopTime = 0f;
    }

    public CPigContainer.E_STATE getType()
    {
        return CPigContainer.E_STATE.JELLY;
    }

    public void setContainer(CPigContainer _container)
    {
        container = _container;
    }

    public void maybe()
    {
        if (container.bonusesGui.isProgressDone() && CPigStateTouch.isPigTouched(container))
        {
            container.finger.success();
            container.changeState(this);
        }
    }

    public void onStart()
    {
        container.bonusesGui.resetProgress();
        container.clearMaybes();
        container.getCollider().material = ResourcesMgr.getResource(ResConfig.JUMPED_PIG_MATERIAL_NAME).physicMaterial;
        stopTime = 0f;
    }

    public void onEnd()
    {
        container.getCollider().material = ResourcesMgr.getResource(ResConfig.PIG_MATERIAL_NAME).physicMaterial;
    }

    /// <summary>
    /// The rest test of the flight: slow for STOP_TIME with ground below.
    /// </summary>
    public void process()
    {
        if (container.getVelocity().magnitude < ResConfig.pigTouchStopVelos && !container.isFreeMove())
        {
            stopTime += Time.deltaTime;
            if (stopTime >= STOP_TIME)
            {
                container.changeState(new CPigStateFly());
                container.onStabilSleep();
            }
        }
        else
        {
            stopTime = 0f;
        }
    }

    public void onCollisionEnter(Collision collision, CPhysicObject2D callObj)
    {
        if (container.curState != this || collision.contacts.Length == 0)
        {
            return;
        }

        ContactPoint cp = collision.contacts[0];
        Vector2 normal = new Vector2(cp.normal.x, cp.normal.y);
        if (Mathf.Abs(Vector2.Dot(container.getLastVelocity(), normal)) > ResConfig.pigJellyMinVelos)
        {
            ObjectTypes.E_EFFECT_TYPE effectType;
            if (Mathf.Abs(normal.x) > Mathf.Abs(normal.y))
            {
                effectType = normal.x > 0f ? ObjectTypes.E_EFFECT_TYPE.JELLY_LEFT : ObjectTypes.E_EFFECT_TYPE.JELLY_RIGHT;
            }
            else
            {
                effectType = normal.y > 0f ? ObjectTypes.E_EFFECT_TYPE.JELLY_UP : ObjectTypes.E_EFFECT_TYPE.JELLY_DOWN;
            }
            LevelMgr.addEffect(LevelMgr.genId(), effectType, new Vector2(cp.point.x, cp.point.y));
        }
    }
}
