using UnityEngine;

/// <summary>
/// The pig stands upright on a body that still obeys physics, waits for a grab (the TOUCH maybe)
/// and now and then plays a stay or sniff animation. A push that makes it move goes to FLY.
/// </summary>
public class CPigStateIdle : IPigState
{
    // animation sets of @x/hero.bin
    public const int ANIM_STAY = 1;
    public const int ANIM_SNIFF = 2;

    private const float MIN_IDLE_TIME = 3f;
    private const float MAX_IDLE_TIME = 6f;

    private CPigContainer container;
    private float leftTime;
    private bool hintShowed;

    public CPigStateIdle()
    {
        container = null;
        leftTime = 0f;
        hintShowed = false;
    }

    public CPigContainer.E_STATE getType()
    {
        return CPigContainer.E_STATE.IDLE;
    }

    public void setContainer(CPigContainer _container)
    {
        container = _container;
    }

    /// <summary>
    /// The body stays dynamic: a loaded or regrown pig gets its velocity right after this, and a
    /// pig standing on a door must fall when the door opens.
    /// </summary>
    public void onStart()
    {
        container.defaultView();
        container.setKinematic(false);
        container.setAngularVelocity(0f);
        container.setRotate(0f);

        container.clearMaybes();
        container.addMaybe(new CPigStateTouch());

        leftTime = Random.Range(MIN_IDLE_TIME, MAX_IDLE_TIME);
    }

    public void onEnd()
    {
        container.stopAnimate();
    }

    public void process()
    {
        // Pushed by a fan, a bee or a moving part, or the floor went away.
        if (container.getVelocity().magnitude > ResConfig.pigTouchStopVelos)
        {
            container.changeState(new CPigStateFly());
            return;
        }

        if (!LevelMgr.isPlaying() || LevelMgr.getCamera() == null || LevelMgr.getCamera().isDemo())
        {
            return;
        }

        // The first time the pig can be launched the finger shows how.
        if (!hintShowed)
        {
            hintShowed = true;
            if (!LevelsData.tutorialTouchPig)
            {
                container.finger.show(ObjectTypes.E_TUTORIAL_TYPE.TOUCH_PIG);
            }
        }

        if (leftTime > 0f)
        {
            leftTime -= Time.deltaTime;
        }
        if (leftTime <= 0f)
        {
            leftTime = Random.Range(MIN_IDLE_TIME, MAX_IDLE_TIME);
            if (Utils.randomBool())
            {
                container.setAnimate(ANIM_STAY);
                container.playAnimate(0, true, false);
                container.playSound(ResConfig.SOUND_PIG_IDLE1);
            }
            else
            {
                container.setAnimate(ANIM_SNIFF);
                container.playAnimate(0, true, false);
                container.playSound(ResConfig.SOUND_PIG_SNIF);
            }
        }
        else if (container.getCurrentAnimate() != 0 && container.isAnimateEnded())
        {
            container.setAnimate(0);
        }
    }

    public void maybe()
    {
    }

    public void onCollisionEnter(Collision collision, CPhysicObject2D callObj)
    {
    }
}
