/*
 * Plays frame animations for a mesh sprite. Each animation is a list of frame indices, and
 * process() moves through the current list one step at a time, forward or backward, looping or
 * stopping at the end. The selected index goes to setFrame, which runs the subclass hooks, and
 * getMesh() hands CDrawedMesh that frame's mesh for sizing and drawing. process() has to run every
 * frame for time to build up.
 */
using UnityEngine;

public abstract class CAnimateSprite : CDrawedMesh
{

    /// <summary>
    /// This is -1 until a frame has been set, so the first setFrame call always counts as a change
    /// and fires the hooks.
    /// </summary>
    private int curFrame;
    private int curAnimateFrame;
    private int curAnimate;
    private float sumAnimateTime;
    private bool playing;
    private bool paused;
    private bool looped;
    private bool fronted;
    /// <summary>
    /// animates[a][k] is the frame index shown at step k of animation a.
    /// </summary>
    private int[][] animates;
    /// <summary>
    /// process() uses this value as the time for one step, advancing one frame each time the
    /// accumulated time reaches it.
    /// </summary>
    private float[] animatesTime;      //время  анимации, сек



    /// <summary>
    /// By default there is one animation holding only frame 0, stepped every 0.33 s, and nothing is
    /// playing.
    /// </summary>
    public CAnimateSprite()
    {
        curFrame = -1;
        curAnimateFrame = 0;
        playing = false;
        paused = false;
        looped = false;
        fronted = true;

        animates = new int[1][];
        animates[0] = new int[1];
        animates[0][0] = 0;

        sumAnimateTime = 0;

        animatesTime = new float[1];
        animatesTime[0] = 0.33f;
    }

    /// <summary>
    /// Both arrays are copied element by element, so later changes to the caller's arrays do not
    /// affect playback.
    /// </summary>
    public void setAnimates(int[][] _animates, float[] _animatesTime)
    {
        animates = new int[_animates.Length][];
        for (int i = 0; i < _animates.Length; i++)
        {
            animates[i] = new int[_animates[i].Length];
            for (int j = 0; j < _animates[i].Length; j++)
            {
                animates[i][j] = _animates[i][j];
            }
        }

        animatesTime = new float[_animatesTime.Length];
        for (int j = 0; j < animatesTime.Length; j++)
        {
            animatesTime[j] = _animatesTime[j];
        }
        // The current animation may not exist in the new set.
        curAnimate = 0;
    }

    /*
     * animate management
     */

    public void stopAnimate()
    {
        playing = false;
        paused = false;
    }

    public void pauseAnimate()
    {
        paused = true;
    }

    public void resumeAnimate()
    {
        paused = false;
    }

    /// <summary>
    /// This overload and the next two pass curAnimateFrame, so playback resumes from the current
    /// step; this one plays forward once, without looping.
    /// </summary>
    public void playAnimate()
    {
        playAnimate(curAnimateFrame, true, false);
    }

    public void playAnimate(bool _fronted, bool _looped)
    {
        playAnimate(curAnimateFrame, _fronted, _looped);
    }

    public void playAnimate(bool _looped)
    {
        playAnimate(curAnimateFrame, true, _looped);
    }

    /// <summary>
    /// The first argument goes to setAnimateFrame, so it selects a step within the current
    /// animation, not an animation. Accumulated time restarts at zero.
    /// </summary>
    public void playAnimate(int animIndex, bool _fronted, bool _looped)
    {
        looped = _looped;
        playing = true;
        paused = false;
        fronted = _fronted;
        setAnimateFrame(animIndex);
        sumAnimateTime = 0;
    }

    /// <summary>
    /// Switching animation stops playback and shows the first step of the new animation; call
    /// playAnimate afterwards to run it.
    /// </summary>
    public void setAnimate(int _curAnimate)
    {
        playing = false;
        paused = false;
        curAnimate = _curAnimate;
        setAnimateFrame(0);
    }

    public bool isAnimatePlaying()
    {
        return playing;
    }

    public bool isAnimateLooped()
    {
        return looped;
    }

    public bool isAnimateFronted()
    {
        return fronted;
    }

    /// <summary>
    /// An index outside 0..getFramesCount()-1 only logs an error. The hooks run only on a real
    /// change, and onWillChangeFrame still sees the old curFrame.
    /// </summary>
    public void setFrame(int newFrame)
    {
        if (newFrame >= 0 && newFrame < getFramesCount())
        {
            if (curFrame != newFrame)
            {
                onWillChangeFrame(newFrame);
                curFrame = newFrame;
                onChangeFrame();
            }
        }
        else
        {
            Debugger.addError("Error frame index, ObjectName ='" + debugName + "'");
        }
    }

    /// <summary>
    /// Out-of-range steps are ignored silently, unlike in setFrame.
    /// </summary>
    public void setAnimateFrame(int newFrame)
    {
        if (newFrame >= 0 && newFrame < animates[curAnimate].Length)
        {
            curAnimateFrame = newFrame;
            setFrame(animates[curAnimate][curAnimateFrame]);
        }
    }

    /// <summary>
    /// True only for a non-looping animation that is on its last step (forward) or first step
    /// (backward) and has gathered a full step time.
    /// </summary>
    public bool isAnimateEnded()
    {
        if (!looped)
        {
            if (sumAnimateTime >= animatesTime[curAnimate])
            {
                if (fronted)
                {
                    return (curAnimateFrame >= animates[curAnimate].Length - 1);
                }
                else
                {
                    return (curAnimateFrame <= 0);
                }
            }
        }
        return false;
    }


    public int getAnimatesCount()
    {
        return animates.Length;
    }
    public int getCurrentAnimate()
    {
        return curAnimate;
    }

    public int getCurrentAnimateFramesCount()
    {
        return animates[curAnimate].Length;
    }

    public int getCurrentAnimateFrame()
    {
        return curAnimateFrame;
    }

    public int getCurrentFrame()
    {
        return curFrame;
    }

    public float getAnimateTime(int animIndex)
    {
        return animatesTime[animIndex];
    }
    public void setAnimateTime(int animIndex, float tm)
    {
        animatesTime[animIndex] = tm;
    }

    /// <summary>
    /// The order of steps matters: the stop check runs first, then the stepping loop, and
    /// Time.deltaTime is added only afterwards. With a 0.33 s step and 0.2 s ticks the sum goes 0,
    /// 0.2, 0.4; the third tick advances one step, leaving 0.07, and then adds 0.2 to reach 0.27.
    /// </summary>
    public override void process()
    {
        base.process();

        if (playing && !paused)
        {
            if (fronted)
            {
                if (curAnimateFrame == animates[curAnimate].Length - 1)
                {
                    if (!looped)
                    {
                        if (sumAnimateTime >= animatesTime[curAnimate])
                        {
                            playing = false;
                        }
                    }
                }
            }
            else
            {
                if (curAnimateFrame == 0)
                {
                    if (!looped)
                    {
                        if (sumAnimateTime >= animatesTime[curAnimate])
                        {
                            playing = false;
                        }
                    }
                }
            }

            // This is a loop, so one long tick can advance several steps, each consuming one step
            // time.
            while (playing && sumAnimateTime >= animatesTime[curAnimate])
            {
                sumAnimateTime -= animatesTime[curAnimate];
                if (fronted)
                {
                    if (curAnimateFrame < animates[curAnimate].Length - 1)
                    {
                        setAnimateFrame(curAnimateFrame + 1);
                    }
                    else
                    {
                        if (looped)
                        {
                            setAnimateFrame(0);
                        }
                        else
                        {
                            // At the end of a non-looping animation the loop only stops advancing.
                            // The check at the top ends playback on a later tick, once a full step
                            // time has gathered again.
                            break;
                        }
                    }
                }
                else
                {
                    if (curAnimateFrame > 0)
                    {
                        setAnimateFrame(curAnimateFrame - 1);
                    }
                    else
                    {
                        if (looped)
                        {
                            setAnimateFrame(animates[curAnimate].Length - 1);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }

            sumAnimateTime += Time.deltaTime;
        }

    }

    /*
     * virtual methods
     */

    protected virtual void onWillChangeFrame(int newFrameNum)
    {
    }

    /// <summary>
    /// Runs after curFrame has been updated.
    /// </summary>
    protected virtual void onChangeFrame()
    {
    }

    /*
     * abstract methods
     */
    public abstract int getFramesCount();
    /// <summary>
    /// Receives curFrame from getMesh(), which is -1 until a frame has been set.
    /// </summary>
    protected abstract Mesh getMesh(int index);

    protected override Mesh getMesh()
    {
        return getMesh(curFrame);
    }
}
