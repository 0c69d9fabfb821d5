using UnityEngine;

/// <summary>
/// The pig came to rest tilted. It hops in place and turns upright on the way, then stands as
/// IDLE where it started, so CPig.onStabilSleep finds it upright next time.
/// </summary>
public class CPigStateJump : IPigState
{
    private const float JUMP_TIME = 0.4f;

    private CPigContainer container;
    private Vector2 startPosite;
    private float startRotate;
    private float jumpVelos;
    private float time;

    public CPigStateJump()
    {
        container = null;
    }

    public CPigContainer.E_STATE getType()
    {
        return CPigContainer.E_STATE.JUMP;
    }

    public void setContainer(CPigContainer _container)
    {
        container = _container;
    }

    /// <summary>
    /// The hop is moved by hand on a held body: up with the speed that brings it back down after
    /// JUMP_TIME under the level's gravity.
    /// </summary>
    public void onStart()
    {
        container.clearMaybes();
        container.setVelocity(Vector2.zero);
        container.setAngularVelocity(0f);
        container.setKinematic(true);
        container.defaultView();

        startPosite = container.getPosite();
        // The signed angle in -180..180, so the pig turns back the short way.
        startRotate = container.getRotateUp() ? container.getRotate() : -container.getRotate();
        if (startRotate > 180f)
        {
            startRotate -= 360f;
        }
        else if (startRotate < -180f)
        {
            startRotate += 360f;
        }
        container.setRotateUp(true);

        jumpVelos = ResConfig.gravitationY * JUMP_TIME / 2f;
        time = 0f;

        container.playSound(ResConfig.SOUND_PIG_JUMP);
    }

    public void onEnd()
    {
    }

    public void process()
    {
        time += Time.deltaTime;
        if (time >= JUMP_TIME)
        {
            container.setPosite(startPosite);
            container.setRotate(0f);
            container.changeState(new CPigStateIdle());
            return;
        }

        container.setPosite(startPosite.x, startPosite.y + jumpVelos * time - ResConfig.gravitationY * time * time / 2f);
        container.setRotate(startRotate * (1f - time / JUMP_TIME));
    }

    public void maybe()
    {
    }

    public void onCollisionEnter(Collision collision, CPhysicObject2D callObj)
    {
    }
}
