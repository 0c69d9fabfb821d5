/*
 * Base for level mechanisms driven by switches. It counts how many switches are attached and how
 * many are active, and switchType decides when the subclass's doAction runs. ONCE fires once when
 * all switches are on together, and SWITCH fires on every press. ALL_ON fires when all are on, and
 * again when one goes off, after an optional energyTime countdown shown by a timer with a clock
 * sound. create() must run before create(bin), because loading may touch the timer that create()
 * builds.
 */
using System.IO;
using UnityEngine;

public abstract class CJoint : CQuadSprite
{
	private const float TIMER_DELTA_ALPHA = 1f;

	public ObjectTypes.E_SWITCH_TYPE switchType;

	public float energyTime;

	private bool onceWas;

	/// <summary>
	/// This count is not saved; it is rebuilt by catSwitcher calls, one per attached switch.
	/// </summary>
	private int actionersCount;

	private int curActioners;

	private bool waitEnergy;

	private float leftTime;

	private bool begined;

	private CTimer timer;

	private CSound loopSound;

	protected CJoint()
	{
	}

	public abstract void doAction();

	public abstract bool isActionDo();

	public void onBeginAction()
	{
		curActioners++;
		if (switchType == ObjectTypes.E_SWITCH_TYPE.ONCE)
		{
			if (curActioners == actionersCount && !onceWas)
			{
				onceWas = true;
				doAction();
			}
		}
		else if (switchType == ObjectTypes.E_SWITCH_TYPE.SWITCH)
		{
			doAction();
		}
		else if (switchType == ObjectTypes.E_SWITCH_TYPE.ALL_ON && curActioners == actionersCount)
		{
			if (!waitEnergy)
			{
				doAction();
			}
			else
			{
				// Turning all switches back on during a countdown cancels it, so doAction does not
				// run again and the state stays as it was.
				waitEnergy = false;
				if (loopSound != null)
				{
					loopSound.stop();
					loopSound = null;
				}
			}
		}
	}

	public void onEndAction()
	{
		curActioners--;
		// Only the step from all on to one fewer reacts; further releases do nothing.
		if (switchType == ObjectTypes.E_SWITCH_TYPE.ALL_ON && curActioners == actionersCount - 1)
		{
			if (energyTime <= 0f)
			{
				doAction();
			}
			else if (!waitEnergy)
			{
				leftTime = energyTime;
				waitEnergy = true;
				timer.showed = true;
				if (loopSound != null)
				{
					loopSound.stop();
				}
				loopSound = SoundsMgr.loopSound(ResConfig.SOUND_CLOCKS, getPosite() + getCenter());
			}
			else
			{
				// Another release while waiting restarts the countdown from full.
				leftTime = energyTime;
			}
		}
	}

	public virtual void onPause()
	{
		if (loopSound != null)
		{
			loopSound.pause();
		}
	}

	public virtual void onResume()
	{
		if (loopSound != null)
		{
			loopSound.resume();
		}
	}

	public void catSwitcher()
	{
		actionersCount++;
	}

	public virtual void create(BinaryReader bin, int rmsVersion)
	{
		onceWas = bin.ReadBoolean();
		switchType = (ObjectTypes.E_SWITCH_TYPE) bin.ReadInt32();
		energyTime = (float) bin.ReadDouble();
		waitEnergy = bin.ReadBoolean();
		leftTime = (float) bin.ReadDouble();
		if (waitEnergy)
		{
			timer.alphaColor = 1f;
			timer.showed = true;
		}
	}

	public void create()
	{
		onceWas = false;
		actionersCount = 0;
		curActioners = 0;
		switchType = ObjectTypes.E_SWITCH_TYPE.ONCE;
		waitEnergy = false;
		leftTime = 0f;
		timer = new CTimer();
		timer.create();
		timer.alphaColor = 0f;
		loopSound = null;
	}

	public override void release()
	{
		base.release();
		timer.release();
		if (loopSound != null)
		{
			loopSound.stop();
		}
	}

	public virtual void saveToWriter(BinaryWriter bin)
	{
		bin.Write(onceWas);
		bin.Write((int) switchType);
		bin.Write((double) energyTime);
		bin.Write(waitEnergy);
		bin.Write((double) leftTime);
	}

	public override void process()
	{
		base.process();
		if (leftTime > 0f)
		{
			leftTime -= Time.deltaTime;
		}
		if (waitEnergy)
		{
			if (timer.alphaColor < 1f)
			{
				timer.alphaColor += TIMER_DELTA_ALPHA * Time.deltaTime;
				if (timer.alphaColor > 1f)
				{
					timer.alphaColor = 1f;
				}
			}
			// Percent runs from 0 to 1: with energyTime 4 and 1 s left it is 0.75. The timer fades
			// in and out at one alpha unit per second.
			timer.setPercent(1f - (leftTime / energyTime));
			if (leftTime <= 0f)
			{
				waitEnergy = false;
				doAction();
				if (loopSound != null)
				{
					loopSound.stop();
					loopSound = null;
				}
			}
		}
		else if (timer.alphaColor > 0f)
		{
			timer.alphaColor -= TIMER_DELTA_ALPHA * Time.deltaTime;
			if (timer.alphaColor < 0f)
			{
				timer.alphaColor = 0f;
				timer.showed = false;
			}
		}
	}

	public CTimer getTimer()
	{
		return timer;
	}
}
