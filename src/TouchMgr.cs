/*
 * Sends mouse and finger input to registered CTouch targets, and lets other code poll for presses
 * and convert positions. On a press, process picks the enabled target with the lowest zPrioritet
 * among those whose isSelected accepts the point. That target gets onTouchBegin, then onTouchMove
 * while the pointer moves over it, and onTouchEnd when the pointer is released, leaves it or the
 * target is disabled. onTouchSuccess is added only for a release still over the target. At most
 * one target is held at a time, in the shared static selectedTouch, and init must run before
 * regTouch because it creates the list.
 */
using UnityEngine;
using System.Collections;

public class TouchMgr : IAutoCalled
{
	/// <summary>
	/// Last finger position seen in a Began, Moved or Ended phase; getTouchPosite returns it when
	/// no mouse is supported.
	/// </summary>
	static Vector2 currentTouchPosite = new Vector2();
	/// <summary>
	/// Registered targets in registration order; with equal zPrioritet the earlier one wins, since
	/// the picking loops replace a candidate only on a strictly lower value.
	/// </summary>
	static ArrayList touchs;
	/// <summary>
	/// Target that owns the current gesture, or null when none does; the mouse and finger paths
	/// share it.
	/// </summary>
	static CTouch selectedTouch;
	/// <summary>
	/// Position last sent to the selected target, used to detect movement and as the end position
	/// once the target gets disabled.
	/// </summary>
	static Vector2 lastTouchPosite;

	public static void regTouch(CTouch touch)
	{
		bool found = false;
	
		for(int i=0; i<touchs.Count; i++)
		{
			if((CTouch)touchs[i] == touch)
			{
				found = true;
				break;
			}
		}
	
		if(found)
		{
			Debugger.addError("Touch already exist in TouchMgr, object name = '"+touch.debugName+"'");
			return;
		}
	
		touchs.Add(touch);
	}

	public static void unregTouch(CTouch touch)
	{
		bool found = false;
	
		for(int i=0; i<touchs.Count; i++)
		{
			if((CTouch)touchs[i] == touch)
			{
				// Clearing the selection keeps process from calling a removed target; no
				// onTouchEnd is sent to it.
				if(selectedTouch == touch)
					selectedTouch = null;
				touchs.RemoveAt(i);
				found = true;
				break;
			}
		}

		if(!found)
			Debugger.addError("Touch not found in TouchMgr, object name = '"+touch.debugName+"'");
	}

	
	public static bool isTouchDown()
	{
		// Mouse presses leave currentTouchPosite alone, since getTouchPosite reads the mouse
		// directly when it is supported.
		if(Platform.isSupportMouse())
		{
			if(Input.GetKeyDown(KeyCode.Mouse0))
				return true;
		}

		if(Platform.isSupportTouch())
		{
			for(int i=0; i<Input.touchCount; i++)
			{
				if(Input.touches[i].phase == TouchPhase.Began)
				{	
					currentTouchPosite = Input.touches[i].position;
					return true;
				}
			}
		}

		return false;
	}
	
	public static bool isTouchUp()
	{
		if(Platform.isSupportMouse())
		{
			if(Input.GetKeyUp(KeyCode.Mouse0))
				return true;

			// A pointer outside the screen counts as a release on every call, for example at x of
			// -1 or x equal to getWidth().
			if(Input.mousePosition.x < 0 ||
			   Input.mousePosition.x >= RenderMgr.getWidth() ||
			   Input.mousePosition.y < 0 ||
			   Input.mousePosition.y >= RenderMgr.getHeight())
				return true;
		}

		if(Platform.isSupportTouch())
		{
			for(int i=0; i<Input.touchCount; i++)
			{
				if(Input.touches[i].phase == TouchPhase.Ended)
				{	
					currentTouchPosite = Input.touches[i].position;
					return true;
				}
			}
		}
		
		return false;
	}

	public static Vector2 getTouchPosite()
	{
		if(Platform.isSupportMouse())
			return Input.mousePosition;
		else if(Platform.isSupportTouch())
			return currentTouchPosite;
		
		return new Vector2(0, 0);
	}

	public static Vector2 toCameraCoords(Vector2 coords)
	{
		// Divides pixels by the scale, then shifts by the scaled half size and the camera
		// position; with getScaledHalfWidth() 240, getScale() 2 and camera x 100, screen x 480
		// gives -240+240+100 = 100.
		return new Vector2(-RenderMgr.getScaledHalfWidth()+coords.x/RenderMgr.getScale()+Camera2D.getPositeX(),
		                   -RenderMgr.getScaledHalfHeight()+coords.y/RenderMgr.getScale()+Camera2D.getPositeY());
	}

	public static Vector2 toGUICoords(Vector2 coords)
	{
		// Flips y between Input coordinates, which grow upward, and GUI coordinates, which grow
		// downward; with height 800, y 100 becomes 700.
		return new Vector2(coords.x, RenderMgr.getHeight()-coords.y);
	}
	
	#region IAutoCalled Members
	
	public void init()
	{
		touchs = new ArrayList();
		selectedTouch = null;
		ProcessMgr.regProc(this);
	}
	
	public void process()
	{
		if(Platform.isSupportMouse())
		{
			if(selectedTouch == null)
			{
				if(Input.GetKeyDown(KeyCode.Mouse0))
				{
					for(int i=0; i<touchs.Count; i++)
					{
						if(((CTouch)touchs[i]).selEnable && ((CTouch)touchs[i]).isSelected(Input.mousePosition))
						{
							// Lowest zPrioritet wins among hit targets: with hits at 3 and 1, the
							// target at 1 is selected.
							if(selectedTouch == null || ((CTouch)touchs[i]).zPrioritet < selectedTouch.zPrioritet)
							{
								selectedTouch = (CTouch)touchs[i];
							}
						}
					}

					if(selectedTouch != null)
					{
						selectedTouch.onTouchBegin(Input.mousePosition);
						lastTouchPosite = Input.mousePosition;
					}
				}
			}
			else
			{
				if(selectedTouch.selEnable)
				{
					if(Input.GetKeyUp(KeyCode.Mouse0))
					{
						selectedTouch.onTouchEnd(Input.mousePosition);
						if(selectedTouch.isSelected(Input.mousePosition))
							selectedTouch.onTouchSuccess();
						selectedTouch = null;
					}
					else
					{
						// Nothing is sent without movement, so onTouchMove fires only on calls
						// where the position changed.
						if(Input.mousePosition.x != lastTouchPosite.x ||
						   Input.mousePosition.y != lastTouchPosite.y)
						{
							// Leaving the target or the screen ends the gesture without
							// onTouchSuccess.
							if(!selectedTouch.isSelected(Input.mousePosition) ||
							   Input.mousePosition.x < 0 ||
							   Input.mousePosition.x >= RenderMgr.getWidth() ||
							   Input.mousePosition.y < 0 ||
							   Input.mousePosition.y >= RenderMgr.getHeight()
							   )
							{
								selectedTouch.onTouchEnd(Input.mousePosition);
								selectedTouch = null;
							}
							else
							{
								selectedTouch.onTouchMove(Input.mousePosition);
								lastTouchPosite = Input.mousePosition;
							}
						}
					}
				}
				else
				{
					// A target disabled mid-gesture gets onTouchEnd at the last position it was
					// sent, not at the current pointer.
					selectedTouch.onTouchEnd(lastTouchPosite);
					selectedTouch = null;
				}
			}
		}
		
		// Exceptions from the finger path, callbacks included, are logged as warnings instead of
		// leaving process.
		try
		{
			if(Platform.isSupportTouch())
			{
				for(int i=0; i<Input.touchCount; i++)
				{
					if(Input.touches[i].phase == TouchPhase.Moved ||
					   Input.touches[i].phase == TouchPhase.Began ||
					   Input.touches[i].phase == TouchPhase.Ended)
						currentTouchPosite = Input.touches[i].position;
				}
				
				if(selectedTouch == null)
				{
					for(int i=0; i<Input.touchCount; i++)
					{
						if(Input.touches[i].phase == TouchPhase.Began)
						{
							for(int j=0; j<touchs.Count; j++)
							{
								if(((CTouch)touchs[j]).selEnable && ((CTouch)touchs[j]).isSelected(Input.touches[i].position))
								{
									if(selectedTouch == null || (selectedTouch != null && ((CTouch)touchs[j]).zPrioritet < selectedTouch.zPrioritet))
									{
										selectedTouch = (CTouch)touchs[j];
									}
								}
							}
							
							// The first Began finger that selects a target begins the touch; later
							// fingers of the frame are not looked at.
							if(selectedTouch != null)
							{
								lastTouchPosite = Input.touches[i].position;
								selectedTouch.onTouchBegin(Input.touches[i].position);
								break;
							}
						}
					}
				}
				else
				{
					if(selectedTouch.selEnable)
					{
						// Fingers are not matched by id: the first Ended finger, or off-target
						// Moved finger, in index order ends the gesture, whichever finger began
						// it.
						for(int i=0; i<Input.touchCount; i++)
						{
							if(Input.touches[i].phase == TouchPhase.Ended)
							{
								selectedTouch.onTouchEnd(Input.touches[i].position);
								if(selectedTouch.isSelected(Input.touches[i].position))
									selectedTouch.onTouchSuccess();
								selectedTouch = null;
								break;
							}
							else if(Input.touches[i].phase == TouchPhase.Moved)
							{
								if(lastTouchPosite != Input.touches[i].position)
								{
									if(!selectedTouch.isSelected(Input.touches[i].position))
									{
										selectedTouch.onTouchEnd(Input.touches[i].position);
										selectedTouch = null;
										break;
									}
									else
									{
										lastTouchPosite = Input.touches[i].position;
										selectedTouch.onTouchMove(lastTouchPosite);
									}
								}
							}
						}
					}
					else
					{
						selectedTouch.onTouchEnd(lastTouchPosite);
						selectedTouch = null;
					}
				}
			}
		}
		catch(System.Exception e)
		{
			Debugger.addWarning(e.Message);
			if(e.InnerException != null)
				Debugger.addWarning(e.InnerException.GetType().ToString());
		}
	}
	
	#endregion
}
