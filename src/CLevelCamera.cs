/*
 * Drives the 2D camera for a level through a state machine. Its states follow the pig, drag with
 * touch and glide on release, shake, fly from the sun to the pig in a demo, and focus between the
 * pig and the mini pigs. The mode methods only switch state and set up values; process, called
 * once per frame, moves the camera. Most paths pass the new position through limitedPosite so the
 * view stays inside zone. release puts the camera back at the screen center.
 */
using System;
using System.Collections;
using UnityEngine;

public class CLevelCamera : CObject
{
	private enum E_STATE
	{
		HOLD,
		MOVE,
		SHAKE,
		SCROLL,
		DEMO,
		FAST_DEMO,
		MINI_FOCUS,
		TO_MOVE
	}

	private const float SHAKE_TIME = 1f;

	private const float SHAKE_VELOCITY = 25f;

	private const float DEMO_PAUSE = 1f;

	private const float SCAN_POSITE_TIME = 0.1f;

	/// <summary>
	/// The drag history keeps at most this many samples, taken every SCAN_POSITE_TIME seconds.
	/// </summary>
	private const float SCAN_POSITES_COUNT = 3f;

	private CLevelCamera.E_STATE state;

	private float camPositeY;

	private float shakeAngle;

	private Vector2 scrollBeginPosite;

	private Vector2 scrollCameraPosite;

	private bool scrolled;

	private float startTime;

	private Rect zone;

	private ArrayList lastCameraPosites;

	private float leftTime;

	private Vector2 moveVelocity;
	private Vector2 targetPosite;
	public CLevelCamera(Rect _zone)
	{
		zone = _zone;
		state = CLevelCamera.E_STATE.MOVE;
		scrolled = false;
		debugName = "LevelCamera";
		lastCameraPosites = new ArrayList();
	}

	public override void release()
	{
		base.release();
		Camera2D.setPosite(RenderMgr.getWidth() / 2f, RenderMgr.getHeight() / 2f);
	}

	public void modeShake()
	{
		if (state != CLevelCamera.E_STATE.SHAKE)
		{
			camPositeY = Camera2D.getPositeY();
			float delta = camPositeY + ResConfig.cameraShakeAmplitude;
			// The shake starts only if the camera is far enough from the zone's top and bottom
			// edges. Otherwise the call is ignored and the current state stays.
			if (delta - RenderMgr.getHeight() / 2f > zone.y + ResConfig.cameraShakeAmplitude && delta < (zone.y - ResConfig.cameraShakeAmplitude) + zone.height - RenderMgr.getHeight() / 2f)
			{
				state = CLevelCamera.E_STATE.SHAKE;
				startTime = Time.time;
				shakeAngle = 0f;
			}
		}
	}

	public void modeScroll(Vector2 beginTouch)
	{
		state = CLevelCamera.E_STATE.SCROLL;
		scrollBeginPosite = beginTouch;
		scrollCameraPosite = Camera2D.getPosite();
		scrolled = true;
		moveVelocity = Vector2.zero;
		lastCameraPosites.Clear();
		leftTime = SCAN_POSITE_TIME;
		// This first sample is needed because scanCameraPosite reads the last entry.
		lastCameraPosites.Add(Camera2D.getPosite());
	}

	public void modeMove()
	{
		state = CLevelCamera.E_STATE.MOVE;
	}

	public void setTarget(Vector2 targetPos)
	{
		targetPosite = targetPos;
	}

	public void modeHold()
	{
		state = CLevelCamera.E_STATE.HOLD;
	}

	/// <summary>
	/// With a sunlight object, the camera jumps to the first sun and later flies to the pig.
	/// Without one, it jumps straight to the pig and follows it.
	/// </summary>
	public void modeDemo()
	{
		CPig pig = LevelMgr.getPig();
		if (LevelMgr.getObjectsCount(ObjectTypes.E_OBJECT_TYPE.SUNLIGHT) > 0)
		{
			state = CLevelCamera.E_STATE.DEMO;
			CSunlight sun = (CSunlight) LevelMgr.getObject(ObjectTypes.E_OBJECT_TYPE.SUNLIGHT, 0);
			Camera2D.setPosite(limitedPosite(sun.getPosite()));
			if (pig != null)
			{
				targetPosite = limitedPosite(pig.getPosite());
			}
			leftTime = DEMO_PAUSE;
		}
		else
		{
			state = CLevelCamera.E_STATE.MOVE;
			if (pig != null)
			{
				Camera2D.setPosite(limitedPosite(pig.getPosite()));
			}
		}
	}

	public void startGame()
	{
		state = CLevelCamera.E_STATE.MOVE;
		CPig pig = LevelMgr.getPig();
		if (pig != null)
		{
			Camera2D.setPosite(limitedPosite(pig.getPosite()));
		}
	}

	public bool isDemo()
	{
		return state == CLevelCamera.E_STATE.DEMO || state == CLevelCamera.E_STATE.FAST_DEMO;
	}

	public void modeMinis()
	{
		state = CLevelCamera.E_STATE.MINI_FOCUS;
	}

	public void modeToMove()
	{
		state = CLevelCamera.E_STATE.TO_MOVE;
	}

	public void process()
	{
		if (state == CLevelCamera.E_STATE.SCROLL)
		{
			Vector3 posite = Camera2D.getPosite();
			if (scrolled)
			{
				// While dragging, the camera moves opposite to the finger so the grabbed point
				// stays under it.
				posite = scrollCameraPosite - TouchMgr.getTouchPosite() + scrollBeginPosite;
			}
			else
			{
				if (moveVelocity != Vector2.zero)
				{
					posite = Camera2D.getPosite() + moveVelocity * Time.deltaTime;
					// After release the glide slows by cameraScrollAccel per second along its own
					// direction. Each axis is set to zero when the next step would pass zero, so
					// the glide never reverses.
					Vector2 delta = -moveVelocity;
					delta.Normalize();
					delta *= ResConfig.cameraScrollAccel * Time.deltaTime;
					if (Mathf.Abs(moveVelocity.x) <= Mathf.Abs(delta.x))
					{
						moveVelocity.x = 0f;
					}
					else
					{
						moveVelocity.x += delta.x;
					}
					if (Mathf.Abs(moveVelocity.y) <= Mathf.Abs(delta.y))
					{
						moveVelocity.y = 0f;
					}
					else
					{
						moveVelocity.y += delta.y;
					}
				}
			}
			Camera2D.setPosite(limitedPosite(posite));
			if (LevelMgr.getToucher().isTouchUp())
			{
				scrolled = false;
				scanCameraPosite();
				// The release speed is the average move per interval: samples at x 100, 130 and
				// 170 give 70 over 0.2 s, or 350 units per second.
				if (lastCameraPosites.Count > 1)
				{
					Vector2 fullMove = Vector2.zero;
					for (int i = 0; i < lastCameraPosites.Count - 1; i++)
					{
						fullMove += ((Vector2) lastCameraPosites[i + 1]) - ((Vector2) lastCameraPosites[i]);
					}
					moveVelocity = fullMove * (1f / ((lastCameraPosites.Count - 1) * SCAN_POSITE_TIME));
				}
				else
				{
					moveVelocity = Vector2.zero;
				}
			}
			else if (LevelMgr.getToucher().isTouchDown())
			{
				// A new touch during the glide stops it and starts a new drag from the current
				// place.
				moveVelocity = Vector2.zero;
				scrolled = true;
				scrollBeginPosite = TouchMgr.getTouchPosite();
				scrollCameraPosite = Camera2D.getPosite();
			}
			else
			{
				if (leftTime > 0f)
				{
					leftTime -= Time.deltaTime;
				}
				if (leftTime <= 0f)
				{
					scanCameraPosite();
				}
			}
		}
		else if (state == CLevelCamera.E_STATE.MOVE)
		{
			CPig pig = LevelMgr.getPig();
			if (pig != null)
			{
				Vector2 delta = new Vector2(pig.getPositeX() - Camera2D.getPositeX(), pig.getPositeY() - Camera2D.getPositeY());
				// Each frame closes 4·getKoef()·deltaTime of the gap, about 6.4% at 0.016 s and
				// koef 1, so the camera eases in.
				delta *= 4f * ResConfig.getKoef() * Time.deltaTime;
				Camera2D.setPosite(limitedPosite(Camera2D.getPosite() + delta));
			}
		}
		else if (state == CLevelCamera.E_STATE.TO_MOVE)
		{
			CPig pig = LevelMgr.getPig();
			if (pig != null)
			{
				// targetPosite chases the pig and the camera chases targetPosite, giving a double
				// ease. Once the pig is within 600·getKoef()·deltaTime of the target, the state
				// turns to MOVE, though this frame's step still runs.
				Vector2 delta = pig.getPosite() - targetPosite;
				if (delta.magnitude < 600f * ResConfig.getKoef() * Time.deltaTime)
				{
					modeMove();
				}
				delta = new Vector2(pig.getPositeX() - targetPosite.x, pig.getPositeY() - targetPosite.y);
				delta *= 4f * ResConfig.getKoef() * Time.deltaTime;
				targetPosite += delta;
				delta = new Vector2(targetPosite.x - Camera2D.getPositeX(), targetPosite.y - Camera2D.getPositeY());
				delta *= 4f * ResConfig.getKoef() * Time.deltaTime;
				Camera2D.setPosite(limitedPosite(Camera2D.getPosite() + delta));
			}
		}
		else if (state == CLevelCamera.E_STATE.MINI_FOCUS)
		{
			CPig pig = LevelMgr.getPig();
			if (pig != null)
			{
				float y = 0f;
				int num = 0;
				for (int i = 0; i < LevelMgr.getObjectsCount(ObjectTypes.E_OBJECT_TYPE.MINI_PIG); i++)
				{
					CMiniPig mpig = (CMiniPig) LevelMgr.getObject(ObjectTypes.E_OBJECT_TYPE.MINI_PIG, i);
					if (mpig.isActive())
					{
						y += mpig.getPositeY();
						num++;
					}
				}
				// With no active mini pig the camera keeps its height.
				y = num > 0 ? y / num : Camera2D.getPositeY();
				targetPosite.x = pig.getPositeX();
				targetPosite.y = y;
				Vector2 delta = new Vector2(targetPosite.x - Camera2D.getPositeX(), targetPosite.y - Camera2D.getPositeY());
				delta *= 4f * ResConfig.getKoef() * Time.deltaTime;
				Camera2D.setPosite(limitedPosite(Camera2D.getPosite() + delta));
			}
		}
		else if (state == CLevelCamera.E_STATE.SHAKE)
		{
			// The offset is a 25 rad/s sine whose amplitude falls linearly to zero over
			// SHAKE_TIME. After that Y is reset exactly and following resumes. Shake positions are
			// not clamped.
			if (Time.time - startTime < SHAKE_TIME)
			{
				float dist = ResConfig.cameraShakeAmplitude * (1f - ((Time.time - startTime) / SHAKE_TIME));
				shakeAngle += SHAKE_VELOCITY * Time.deltaTime;
				Camera2D.setPositeY(camPositeY + Mathf.Sin(shakeAngle) * dist);
			}
			else
			{
				Camera2D.setPositeY(camPositeY);
				state = CLevelCamera.E_STATE.MOVE;
			}
		}
		else if (state == CLevelCamera.E_STATE.DEMO)
		{
			if (leftTime > 0f)
			{
				leftTime -= Time.deltaTime;
			}
			if (leftTime <= 0f)
			{
				// After DEMO_PAUSE the camera flies at 400·getKoef() units per second and snaps to
				// the target when the next step would reach or pass it. It then resets the level
				// time. A touch switches to FAST_DEMO at four times the speed.
				Vector2 delta = new Vector2(targetPosite.x - Camera2D.getPositeX(), targetPosite.y - Camera2D.getPositeY());
				delta.Normalize();
				delta *= 400f * ResConfig.getKoef() * Time.deltaTime;
				Vector2 d = (Camera2D.getPosite() + delta) - targetPosite;
				if (d.magnitude <= delta.magnitude)
				{
					Camera2D.setPosite(targetPosite);
					state = CLevelCamera.E_STATE.MOVE;
					LevelMgr.resetTime();
				}
				else
				{
					Camera2D.setPosite(Camera2D.getPosite() + delta);
				}
			}
			if (LevelMgr.getToucher().isTouchDown())
			{
				state = CLevelCamera.E_STATE.FAST_DEMO;
			}
		}
		else if (state == CLevelCamera.E_STATE.FAST_DEMO)
		{
			Vector2 delta = new Vector2(targetPosite.x - Camera2D.getPositeX(), targetPosite.y - Camera2D.getPositeY());
			delta.Normalize();
			delta *= 1600f * ResConfig.getKoef() * Time.deltaTime;
			if ((Camera2D.getPosite() + delta - targetPosite).magnitude <= delta.magnitude)
			{
				Camera2D.setPosite(targetPosite);
				state = CLevelCamera.E_STATE.MOVE;
				LevelMgr.resetTime();
			}
			else
			{
				Camera2D.setPosite(Camera2D.getPosite() + delta);
			}
		}
	}

	public Rect getZone()
	{
		return zone;
	}

	private void scanCameraPosite()
	{
		Vector2 last = (Vector2) lastCameraPosites[lastCameraPosites.Count - 1];
		Vector2 cur = Camera2D.getPosite();
		cur -= last;
		float len = cur.magnitude;
		cur.Normalize();
		// The new sample keeps only the share of the move that matches the elapsed part of the
		// interval. With 0.05 s of 0.1 s left and a 20-unit move, it records last plus 10.
		cur *= len * (SCAN_POSITE_TIME - leftTime) / SCAN_POSITE_TIME;
		cur += last;
		lastCameraPosites.Add(cur);
		leftTime = SCAN_POSITE_TIME;
		if (lastCameraPosites.Count > SCAN_POSITES_COUNT)
		{
			lastCameraPosites.RemoveAt(0);
		}
	}

	private Vector2 limitedPosite(Vector2 posite)
	{
		// Clamps the center so a screen-sized view stays inside zone. If zone is smaller than the
		// screen, the upper x and y limits win.
		if (posite.x - RenderMgr.getWidth() / 2f < zone.x)
		{
			posite.x = zone.x + RenderMgr.getWidth() / 2f;
		}
		if (posite.x > (zone.x + zone.width) - RenderMgr.getWidth() / 2f)
		{
			posite.x = (zone.x + zone.width) - RenderMgr.getWidth() / 2f;
		}
		if (posite.y - RenderMgr.getHeight() / 2f < zone.y)
		{
			posite.y = zone.y + RenderMgr.getHeight() / 2f;
		}
		if (posite.y > (zone.y + zone.height) - RenderMgr.getHeight() / 2f)
		{
			posite.y = (zone.y + zone.height) - RenderMgr.getHeight() / 2f;
		}
		return posite;
	}
}
