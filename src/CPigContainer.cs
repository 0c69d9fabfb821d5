/*
 * Holds the data and helpers shared by the pig: the current state plus extra maybe states, which
 * of three sprites is visible, one tracked sound, the sphere collider, and raycast probes for
 * whether the pig is boxed in sideways or has nothing below it. CPig fills the public fields in
 * its create. setViewMode and updateCollider assume touchSprite, sprite2 and guiDirect already
 * exist, and a state becomes current only through changeState or continueState, which also hand it
 * this container.
 */
using UnityEngine;
using System.Collections;

public class CPigContainer : CQuadSprite
{
    public const float MIN_LEFT_TIME = 0.115f;
    /// <summary>
    /// CPig also uses this as the spring cool-down, in seconds of accumulated deltaTime.
    /// </summary>
    public const float STARS_MIN_LEFT_TIME = 0.3f;

    public enum E_STATE
    {
        NONE,
        IDLE,
        TOUCH,
        FLY,
        JUMP,
        SCALE,
        LIGHTING,
        SPRING,
        VELCRO,
        VELCRO_TOUCH,
        BLOCK,
        RATING,
        LOVE,
        ICED,
        BOLETUS,
        COBWEB,
        TRAP,
        PREBLOCK,
        JELLY,
        WIN,
        CONTROL,
        RAT_BLOCK
    }

    public enum E_VIEW_MODE
    {
        SPRITE1,
        SPRITE2,
        TOUCH
    }

    public CPigDirection guiDirect;
    public CParticles smoke;
    public CPigSprite touchSprite;
    public CQuadSprite sprite2;

    public int[] iceSplinters;
    public int[] miniPigs;

    public CBonusesGui bonusesGui;

    /// <summary>
    /// Null only until the first changeState; CPig.getState then reports NONE.
    /// </summary>
    public IPigState curState;
    /// <summary>
    /// Extra states that get maybe() and collision callbacks alongside curState; addMaybe fills the
    /// list and clearMaybes empties it.
    /// </summary>
    public ArrayList maybeStates;
    public float radius;
    public bool accelerom;
    public float starsTime;
    public float soundTime;
    /// <summary>
    /// The one sound this pig tracks; every play or loop call stops the previous sound before
    /// replacing it.
    /// </summary>
    public CSound sound;
    public CPigFinger finger;

    public E_VIEW_MODE viewMode;

    protected ObjectTypes.E_BONUS_TYPE curBonus;

    protected bool icesCreated;

    /// <summary>
    /// -1 means no velcro is remembered.
    /// </summary>
    protected int lastVelcroId;
    protected Vector2 lastVelcroPosite;
    protected bool velcroReset;

    protected float springTime;

    /// <summary>
    /// Created once by updateCollider and reused after that.
    /// </summary>
    private SphereCollider sphereCol;

    public CPigContainer()
    {
        curState = null;
        maybeStates = new ArrayList();
        sphereCol = null;
    }

    public void defaultView()
    {
        stopAnimate();
        setFrame(0);
        setScale(1f, 1f);
        setViewMode(E_VIEW_MODE.SPRITE1);
    }

    /// <summary>
    /// Ends the current state, installs the new one and starts it; continueState alone does the
    /// same without onStart, which is how a saved state is resumed.
    /// </summary>
    public void changeState(IPigState newState)
    {
        continueState(newState);
        curState.onStart();
    }

    public void continueState(IPigState newState)
    {
        if (curState != null)
        {
            curState.onEnd();
        }
        curState = newState;
        curState.setContainer(this);
    }

    /// <summary>
    /// Also slowly hides the finger when one exists.
    /// </summary>
    public void clearMaybes()
    {
        maybeStates.Clear();
        if (finger != null)
        {
            finger.slowHide();
        }
    }

    public void addMaybe(IPigState maybeState)
    {
        maybeState.setContainer(this);
        maybeStates.Add(maybeState);
    }

    public ObjectTypes.E_BONUS_TYPE getCurrentBonus()
    {
        return curBonus;
    }

    /// <summary>
    /// Reads the collider radius live, unlike the radius field that CPig caches in create.
    /// </summary>
    public float getRadius()
    {
        return ((SphereCollider)getCollider()).radius;
    }

    /// <summary>
    /// Afterwards exactly one of the pig sprite, sprite2 and touchSprite is shown, and any
    /// direction touch is ended. Going from SPRITE1 to SPRITE2 copies the mirror transform so that
    /// sprite2 faces the same way.
    /// </summary>
    public void setViewMode(E_VIEW_MODE _viewMode)
    {
        guiDirect.endTouch();
        if (_viewMode == E_VIEW_MODE.SPRITE1)
        {
            showed = true;
            touchSprite.showed = false;
            sprite2.showed = false;
        }
        else if (_viewMode == E_VIEW_MODE.SPRITE2)
        {
            showed = false;
            touchSprite.showed = false;
            sprite2.showed = true;
        }
        else if (_viewMode == E_VIEW_MODE.TOUCH)
        {
            showed = false;
            touchSprite.showed = true;
            sprite2.showed = false;
        }

        if (viewMode == E_VIEW_MODE.SPRITE1 && _viewMode == E_VIEW_MODE.SPRITE2)
        {
            sprite2.setTransform(getTransform());
        }

        viewMode = _viewMode;
    }

    public void playSound(string soundName, float delay)
    {
        if (sound != null)
        {
            sound.stop();
        }
        sound = SoundsMgr.playSound(soundName, getPosite() + getCenter(), delay);
    }

    public void playSound(string soundName)
    {
        if (sound != null)
        {
            sound.stop();
        }
        sound = SoundsMgr.playSound(soundName, getPosite() + getCenter());
    }

    public void loopSound(string soundName, float delay)
    {
        if (sound != null)
        {
            sound.stop();
        }
        sound = SoundsMgr.loopSound(soundName, getPosite() + getCenter(), delay);
    }

    public void loopSound(string soundName)
    {
        if (sound != null)
        {
            sound.stop();
        }
        sound = SoundsMgr.loopSound(soundName, getPosite() + getCenter());
    }

    /// <summary>
    /// Unlike the play and loop calls, this also drops the handle, so onPause, onResume and release
    /// skip it.
    /// </summary>
    public void stopSound()
    {
        if (sound != null)
        {
            sound.stop();
            sound = null;
        }
    }

    /// <summary>
    /// The radius is set once, from the sprite size at the first call: 0.875 times width plus
    /// height, divided by 4; for example, 64 by 64 gives 0.875 × 128 / 4 = 28. Each call shifts the
    /// centre down by 1.5% of the height and sideways by 3.5% of the width (2.24 for width 64):
    /// toward negative x when unmirrored and positive x when mirrored.
    /// </summary>
    public void updateCollider()
    {
        if (sphereCol == null)
        {
            sphereCol = getGameObject().AddComponent<SphereCollider>();
            sphereCol.radius = 0.875f * (getWidth() + getHeight()) / 4f;
        }

        if (getTransform() == Spriter.E_TRANSFORM.NONE)
        {
            sphereCol.center = new Vector3(
                getCenter().x - getWidth() * 0.035f,
                getCenter().y - getHeight() * 0.015f,
                0f);
        }
        else
        {
            sphereCol.center = new Vector3(
                getCenter().x + getWidth() * 0.035f,
                getCenter().y - getHeight() * 0.015f,
                0f);
        }
    }

    /// <summary>
    /// Casts rays right and left from the centre x at heights stepping a sixth of the height up
    /// from the bottom, keeping the nearest hit on each side over all rows. Returns true when both
    /// sides are closer than 1.2 radius and the speed is under Physics.sleepVelocity, and stops
    /// early once both sides are close.
    /// </summary>
    public bool isHorizBlockMove()
    {
        float ldist = Mathf.Infinity;
        float rdist = Mathf.Infinity;
        for (float realY = 0f; realY <= getHeight(); realY += getHeight() / 6f)
        {
            RaycastHit[] rh = Physics.RaycastAll(new Vector3(getPositeX() + getCenterX(), getPositeY() + getMinY() + realY, 0f), new Vector3(1f, 0f, 0f));
            foreach (RaycastHit hit in rh)
            {
                if (hit.distance < rdist)
                {
                    rdist = hit.distance;
                }
            }

            rh = Physics.RaycastAll(new Vector3(getPositeX() + getCenterX(), getPositeY() + getMinY() + realY, 0f), new Vector3(-1f, 0f, 0f));
            foreach (RaycastHit hit in rh)
            {
                if (hit.distance < ldist)
                {
                    ldist = hit.distance;
                }
            }
            if (rdist < radius * 1.2f && ldist < radius * 1.2f)
            {
                break;
            }
        }

        return rdist < radius * 1.2f && ldist < radius * 1.2f && getVelocity().magnitude < Physics.sleepVelocity;
    }

    /// <summary>
    /// Casts rays downward from the centre height at x positions a quarter of the width apart.
    /// Returns false once any hit is closer than 1.2 radius (33.6 for radius 28), and true
    /// otherwise, including when nothing is hit.
    /// </summary>
    public bool isFreeMove()
    {
        float dist = Mathf.Infinity;
        for (float realX = 0f; realX <= getWidth(); realX += getWidth() / 4f)
        {
            RaycastHit[] rh = Physics.RaycastAll(new Vector3(getPositeX() + getMinX() + realX, getPositeY() + getCenterY(), 0f), new Vector3(0f, -1f, 0f));
            foreach (RaycastHit hit in rh)
            {
                if (hit.distance < dist)
                {
                    dist = hit.distance;
                }
            }
            if (dist < radius * 1.2f)
            {
                break;
            }
        }

        return !(dist < radius * 1.2f);
    }
}
