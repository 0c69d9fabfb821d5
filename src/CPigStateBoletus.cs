using UnityEngine;

/// <summary>
/// BOLETUS bonus. As a maybe of FLY, a tap on the pig (once the bonus is ready again) bursts it
/// into its six mini pigs, which fly out in a fan. The big pig waits hidden and out of all
/// contacts until a mini pig grows back into it (CMiniPig.makePig), which ends this state.
/// </summary>
public class CPigStateBoletus : IPigState
{
    // The fan of the mini pigs: from MIN_ANGLE to MAX_ANGLE degrees, upward.
    private const float MIN_ANGLE = 15f;
    private const float MAX_ANGLE = 165f;

    private CPigContainer container;
    private bool cameraWait;

    public CPigStateBoletus()
    {
        container = null;
        cameraWait = false;
    }

    public CPigContainer.E_STATE getType()
    {
        return CPigContainer.E_STATE.BOLETUS;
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
        Vector2 velocity = container.getVelocity();

        container.playSound(ResConfig.SOUND_PIG_MANYS);
        LevelMgr.addEffect(LevelMgr.genId(), ObjectTypes.E_EFFECT_TYPE.PIG_EXPLODE, container.getPosite() + container.getCenter());
        hidePig();

        int firstId = -1;
        for (int i = 0; i < container.miniPigs.Length; i++)
        {
            CMiniPig miniPig = (CMiniPig)LevelMgr.findObject(ObjectTypes.E_OBJECT_TYPE.MINI_PIG, container.miniPigs[i]);
            if (miniPig == null)
            {
                Debugger.addError("MiniPig is null");
            }
            else
            {
                if (firstId < 0)
                {
                    firstId = container.miniPigs[i];
                }
                miniPig.setPosite(container.getPosite());
                miniPig.activate();

                float angle = MIN_ANGLE;
                if (container.miniPigs.Length > 1)
                {
                    angle += (MAX_ANGLE - MIN_ANGLE) * i / (container.miniPigs.Length - 1);
                }
                angle *= Mathf.Deg2Rad;
                miniPig.setVelocity(velocity + new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * ResConfig.miniPigVelos);
            }
        }

        LevelMgr.getCamera().modeMinis();
        container.bonusesGui.resetProgress();

        if (!LevelsData.tutorialMiniPig && firstId >= 0)
        {
            container.finger.show(ObjectTypes.E_TUTORIAL_TYPE.MINI_PIG, firstId);
        }
    }

    /// <summary>
    /// A loaded level restores the mini pigs themselves; the big pig only hides again. The
    /// camera is made after the pig is loaded, so it is turned to the mini pigs on the first
    /// process.
    /// </summary>
    public void onContinue()
    {
        hidePig();
        cameraWait = true;
    }

    public void onEnd()
    {
        container.showed = true;
        container.getRigidbody().detectCollisions = true;
    }

    public void process()
    {
        if (cameraWait && LevelMgr.getCamera() != null)
        {
            cameraWait = false;
            LevelMgr.getCamera().modeMinis();
        }
    }

    public void onCollisionEnter(Collision collision, CPhysicObject2D callObj)
    {
    }

    private void hidePig()
    {
        container.clearMaybes();
        container.setVelocity(Vector2.zero);
        container.setAngularVelocity(0f);
        container.setKinematic(true);
        container.getRigidbody().detectCollisions = false;
        container.defaultView();
        container.showed = false;
        container.smoke.setEnable(false);
    }
}
