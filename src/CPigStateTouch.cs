using UnityEngine;

/// <summary>
/// Slingshot grab. As a maybe it waits for a touch that goes down within ResConfig.pigTouchRadius
/// of the pig and then becomes the current state itself. While held the pig is frozen and drawn
/// stretched; dragging the finger back aims (the launch points from the finger to where it went
/// down), and releasing launches the pig, or gives up when the pull is shorter than
/// ResConfig.pigDirectionMinRadius.
/// </summary>
public class CPigStateTouch : IPigState
{
    protected CPigContainer container;

    private Vector2 beginPosite;
    private Vector2 direct;
    private bool stretched;

    public CPigStateTouch()
    {
        container = null;
        beginPosite = Vector2.zero;
        direct = Vector2.zero;
        stretched = false;
    }

    public virtual CPigContainer.E_STATE getType()
    {
        return CPigContainer.E_STATE.TOUCH;
    }

    public void setContainer(CPigContainer _container)
    {
        container = _container;
    }

    /// <summary>
    /// A touch that went down this frame near the pig, during play and not during the intro pan.
    /// The bonus states use the same test for a tap on the flying pig.
    /// </summary>
    public static bool isPigTouched(CPigContainer pig)
    {
        if (!LevelMgr.isPlaying() || LevelMgr.getToucher() == null || !LevelMgr.getToucher().isTouchDown())
        {
            return false;
        }
        if (LevelMgr.getCamera() != null && LevelMgr.getCamera().isDemo())
        {
            return false;
        }

        Vector2 delta = getTouchPosite() - (pig.getPosite() + pig.getCenter());
        return delta.magnitude < ResConfig.pigTouchRadius;
    }

    /// <summary>
    /// The touch in level coordinates.
    /// </summary>
    public static Vector2 getTouchPosite()
    {
        return TouchMgr.toCameraCoords(TouchMgr.getTouchPosite());
    }

    public void maybe()
    {
        if (isPigTouched(container))
        {
            beginPosite = getTouchPosite();
            // Grabbing the pig is what the TOUCH_PIG hint teaches.
            container.finger.success();
            container.changeState(this);
        }
    }

    /// <summary>
    /// The camera holds still while aiming, so a still finger keeps the same aim.
    /// </summary>
    public void onStart()
    {
        container.clearMaybes();
        container.setVelocity(Vector2.zero);
        container.setAngularVelocity(0f);
        container.setKinematic(true);

        container.defaultView();
        container.setViewMode(CPigContainer.E_VIEW_MODE.TOUCH);
        container.guiDirect.beginTouch(container.getPosite() + container.getCenter());

        LevelMgr.getCamera().modeHold();

        direct = Vector2.zero;
        stretched = false;
    }

    public void onEnd()
    {
        container.setViewMode(CPigContainer.E_VIEW_MODE.SPRITE1);

        CLevelCamera camera = LevelMgr.getCamera();
        if (camera != null)
        {
            camera.setTarget(Camera2D.getPosite());
            camera.modeToMove();
        }
    }

    public void process()
    {
        if (!LevelMgr.isPlaying())
        {
            cancel();
            return;
        }

        direct = beginPosite - getTouchPosite();
        if (direct.magnitude > ResConfig.pigDirectionMaxRadius)
        {
            direct = direct.normalized * ResConfig.pigDirectionMaxRadius;
        }

        if (direct.magnitude >= ResConfig.pigDirectionMinRadius)
        {
            if (!stretched)
            {
                stretched = true;
                container.playSound(ResConfig.SOUND_PIG_STRETCH);
            }

            // The pig looks where it will fly.
            if (direct.x > 0f && container.getTransform() != Spriter.E_TRANSFORM.NONE)
            {
                container.setTransform(Spriter.E_TRANSFORM.NONE);
                container.updateCollider();
            }
            else if (direct.x < 0f && container.getTransform() != Spriter.E_TRANSFORM.MIRROR)
            {
                container.setTransform(Spriter.E_TRANSFORM.MIRROR);
                container.updateCollider();
            }
        }
        else
        {
            stretched = false;
        }
        container.guiDirect.setDirection(direct, getVelocity());

        if (LevelMgr.getToucher().isTouchUp())
        {
            if (direct.magnitude >= ResConfig.pigDirectionMinRadius)
            {
                launch();
            }
            else
            {
                cancel();
            }
        }
    }

    public void onCollisionEnter(Collision collision, CPhysicObject2D callObj)
    {
    }

    /// <summary>
    /// The launch velocity for the current pull: the speed grows linearly from pigTouchMinVelos
    /// at the shortest pull to pigTouchMaxVelos at the longest; zero below the shortest.
    /// </summary>
    public Vector2 getVelocity()
    {
        float len = direct.magnitude;
        if (len < ResConfig.pigDirectionMinRadius)
        {
            return Vector2.zero;
        }

        float part = (len - ResConfig.pigDirectionMinRadius) / (ResConfig.pigDirectionMaxRadius - ResConfig.pigDirectionMinRadius);
        return direct.normalized * Mathf.Lerp(ResConfig.pigTouchMinVelos, ResConfig.pigTouchMaxVelos, part);
    }

    /// <summary>
    /// Back to the state the pig was grabbed from.
    /// </summary>
    protected virtual void cancel()
    {
        container.changeState(new CPigStateIdle());
    }

    private void launch()
    {
        Vector2 velocity = getVelocity();

        LevelMgr.pigTouch();
        ((CPig)container).stateFly(velocity);

        if (velocity.magnitude >= ResConfig.pigTouchSoundVelos)
        {
            container.playSound(ResConfig.SOUND_PIG_JUMP2);
        }
        else
        {
            container.playSound(ResConfig.SOUND_PIG_JUMP);
        }
    }
}
