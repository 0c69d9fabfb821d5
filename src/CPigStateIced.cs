using UnityEngine;

/// <summary>
/// ICE bonus. As a maybe of FLY, a tap on the pig (once the bonus is ready again) freezes it into
/// an ice block that slides on ice_mat; fans, lasers and springs leave it alone. The next tap
/// after the cooldown breaks the ice into the pig's 17 ice splinters and the pig flies on.
/// </summary>
public class CPigStateIced : IPigState
{
    // animation set of @x/hero_2.bin
    public const int ANIM_ICE = 1;

    private CPigContainer container;

    public CPigStateIced()
    {
        container = null;
    }

    public CPigContainer.E_STATE getType()
    {
        return CPigContainer.E_STATE.ICED;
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
        container.playSound(ResConfig.SOUND_PIG_ICE_ON);
        container.bonusesGui.resetProgress();
        onContinue();
    }

    /// <summary>
    /// The ice look and material, without the sound and the cooldown; a loaded pig is resumed
    /// with this alone.
    /// </summary>
    public void onContinue()
    {
        container.clearMaybes();
        container.setViewMode(CPigContainer.E_VIEW_MODE.SPRITE2);
        container.sprite2.setAnimate(ANIM_ICE);
        container.getCollider().material = ResourcesMgr.getResource(ResConfig.ICE_MATERIAL_NAME).physicMaterial;
    }

    public void onEnd()
    {
        container.getCollider().material = ResourcesMgr.getResource(ResConfig.PIG_MATERIAL_NAME).physicMaterial;
    }

    public void process()
    {
        if (container.bonusesGui.isProgressDone() && CPigStateTouch.isPigTouched(container))
        {
            breakIce();
            container.playSound(ResConfig.SOUND_PIG_ICE_OFF);
            // The cooldown starts again, so the same tap does not freeze the flying pig anew.
            container.bonusesGui.resetProgress();
            container.changeState(new CPigStateFly());
        }
    }

    public void onCollisionEnter(Collision collision, CPhysicObject2D callObj)
    {
    }

    /// <summary>
    /// The splinters fly up and out to both sides, as a broken brick's do.
    /// </summary>
    private void breakIce()
    {
        bool buf = Utils.randomBool();
        for (int i = 0; i < container.iceSplinters.Length; i++)
        {
            CSplinter splinter = (CSplinter)LevelMgr.findObject(ObjectTypes.E_OBJECT_TYPE.SPLINTER, container.iceSplinters[i]);
            if (splinter == null)
            {
                Debugger.addError("IceSplinter is null");
            }
            else
            {
                splinter.setPosite(container.getPosite());
                splinter.activate();
                Vector2 velos;
                velos.y = Random.Range(0.5f, 1.0f);
                velos.x = Mathf.Pow(1 - Mathf.Pow(velos.y, 2), 0.5f);
                velos *= Random.Range(225 * ResConfig.getKoef(), 400 * ResConfig.getKoef());
                if (buf)
                {
                    velos.x = -velos.x;
                }
                buf = !buf;
                splinter.setVelocity(velos + container.getVelocity());
            }
        }
    }
}
