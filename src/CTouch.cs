using UnityEngine;

/// <summary>
/// A touch target: a selection shape (rectangle or circle, in the object's own unscaled
/// coordinates around its posite), registration with TouchMgr and the handlers TouchMgr calls.
/// Also the overlap tests the level objects make between each other.
/// </summary>
public class CTouch : CPhysicObject2D
{
	//! прямоугольник выбора, относительно позиции объекта
	public struct SRectangle
	{
		public float selMinX;
		public float selMinY;
		public float selWidth;
		public float selHeight;
	}

	//! круг выбора, относительно позиции объекта
	public struct SCircle
	{
		public float selCenterX;
		public float selCenterY;
		public float selRadius;
	}

	private enum E_SELECT
	{
		BOUNDS = 0,		// текущие границы объекта (пока форма не задана)
		RECTANGLE,
		CIRCLE
	}

	public bool selEnable;
	//! меньше - ближе: из нескольких выбранных касание получает объект с наименьшим
	public int zPrioritet;

	private E_SELECT selectType;
	private SRectangle selRect;
	private SCircle selCircle;
	private bool touchEnabled;

	//!
	public CTouch()
	{
		selEnable = true;
		zPrioritet = 0;
		selectType = E_SELECT.BOUNDS;
		touchEnabled = false;
	}

	/// <summary>
	/// Unregisters first: TouchMgr would otherwise keep sending touches to a released object.
	/// </summary>
	public override void release()
	{
		if (isTouchEnabled())
		{
			disableTouch();
		}
		base.release();
	}

#region TOUCH_MGR
	//! начать получать касания от TouchMgr
	public void enableTouch()
	{
		if (!isTouchEnabled())
		{
			TouchMgr.regTouch(this);
			touchEnabled = true;
		}
		else
		{
			Debugger.addError("Touch already enabled, name = '" + debugName + "'");
		}
	}

	//! перестать получать касания
	public void disableTouch()
	{
		if (isTouchEnabled())
		{
			TouchMgr.unregTouch(this);
			touchEnabled = false;
		}
		else
		{
			Debugger.addError("Touch not enabled, name = '" + debugName + "'");
		}
	}

	//!
	public bool isTouchEnabled()
	{
		return touchEnabled;
	}
#endregion

#region SELECT
	//!
	public void setSelect(SRectangle rect)
	{
		selRect = rect;
		selectType = E_SELECT.RECTANGLE;
	}

	//!
	public void setSelect(SCircle circle)
	{
		selCircle = circle;
		selectType = E_SELECT.CIRCLE;
	}

	//! текущие границы, увеличенные в scale раз относительно их центра
	public SRectangle getRectSelectData(float scale)
	{
		SRectangle rect;
		rect.selWidth = getWidth() * scale;
		rect.selHeight = getHeight() * scale;
		rect.selMinX = getCenterX() - rect.selWidth / 2.0f;
		rect.selMinY = getCenterY() - rect.selHeight / 2.0f;
		return rect;
	}

	//! круг вокруг центра границ по большей стороне, увеличенный в scale раз
	public SCircle getCircleSelectData(float scale)
	{
		SCircle circle;
		circle.selCenterX = getCenterX();
		circle.selCenterY = getCenterY();
		circle.selRadius = Mathf.Max(getWidth(), getHeight()) / 2.0f * scale;
		return circle;
	}

	/// <summary>
	/// The point must be in the same space as the posite: screen pixels for GUI objects (TouchMgr
	/// passes them), world coordinates for level objects (their callers convert). Until a shape is
	/// set, the current bounds are used.
	/// </summary>
	public virtual bool isSelected(Vector2 posite)
	{
		return isSelected(posite, new Vector2(1, 1));
	}

	/// <summary>
	/// The same test with the shape further scaled about its own centre by selScale.
	/// </summary>
	public virtual bool isSelected(Vector2 posite, Vector2 selScale)
	{
		// The point is taken into the object's own unscaled coordinates.
		Vector2 local = posite - getPosite();
		local.x /= getScaleX();
		local.y /= getScaleY();

		if (selectType == E_SELECT.CIRCLE)
		{
			float dx = (local.x - selCircle.selCenterX) / selScale.x;
			float dy = (local.y - selCircle.selCenterY) / selScale.y;
			return dx * dx + dy * dy <= selCircle.selRadius * selCircle.selRadius;
		}

		SRectangle rect = (selectType == E_SELECT.RECTANGLE) ? selRect : getRectSelectData(1.0f);
		float halfWidth = rect.selWidth * selScale.x / 2.0f;
		float halfHeight = rect.selHeight * selScale.y / 2.0f;
		return Mathf.Abs(local.x - (rect.selMinX + rect.selWidth / 2.0f)) <= halfWidth &&
			Mathf.Abs(local.y - (rect.selMinY + rect.selHeight / 2.0f)) <= halfHeight;
	}
#endregion

#region OVERLAP
	/// <summary>
	/// obj stands on the top face: the bounds touch, its centre is above this centre and within the
	/// middle share area of this width (0.75 leaves an eighth free at each side).
	/// </summary>
	public bool isCollisDown(CPhysicObject2D obj, float area)
	{
		CRect rect = getWorldRect(this);
		CRect objRect = getWorldRect(obj);
		if (!rect.isCross(objRect))
		{
			return false;
		}
		return objRect.y + objRect.height / 2.0f > rect.y + rect.height / 2.0f &&
			Mathf.Abs(objRect.x + objRect.width / 2.0f - (rect.x + rect.width / 2.0f)) <= rect.width * area / 2.0f;
	}

	/// <summary>
	/// obj presses the face that looks right: the bounds touch, its centre is right of this centre
	/// and within this height.
	/// </summary>
	public bool isCollisLeft(CPhysicObject2D obj)
	{
		CRect rect = getWorldRect(this);
		CRect objRect = getWorldRect(obj);
		return rect.isCross(objRect) &&
			objRect.x + objRect.width / 2.0f > rect.x + rect.width / 2.0f &&
			isInside(objRect.y + objRect.height / 2.0f, rect.y, rect.height);
	}

	/// <summary>
	/// obj presses the face that looks left: the bounds touch, its centre is left of this centre
	/// and within this height.
	/// </summary>
	public bool isCollisRight(CPhysicObject2D obj)
	{
		CRect rect = getWorldRect(this);
		CRect objRect = getWorldRect(obj);
		return rect.isCross(objRect) &&
			objRect.x + objRect.width / 2.0f < rect.x + rect.width / 2.0f &&
			isInside(objRect.y + objRect.height / 2.0f, rect.y, rect.height);
	}

	//! круги объектов (по границам) пересекаются
	public bool isCircleCross(CTouch obj)
	{
		return (getWorldCircleCenter() - obj.getWorldCircleCenter()).magnitude < getWorldCircleRadius() + obj.getWorldCircleRadius();
	}

	//! центр круга obj внутри круга этого объекта (строже, чем isCircleCross)
	public bool isCircleCenteredCross(CTouch obj)
	{
		return (getWorldCircleCenter() - obj.getWorldCircleCenter()).magnitude < getWorldCircleRadius();
	}

	/// <summary>
	/// The pig's circle (its collider radius about its centre) touches the bounds: the nearest
	/// point of the bounds lies within the radius. Scale is not applied.
	/// </summary>
	public bool isPigCross(CPig pig)
	{
		Vector2 pigCenter = pig.getPosite() + pig.getCenter();
		Vector2 nearest;
		nearest.x = Mathf.Clamp(pigCenter.x, getPositeX() + getMinX(), getPositeX() + getMaxX());
		nearest.y = Mathf.Clamp(pigCenter.y, getPositeY() + getMinY(), getPositeY() + getMaxY());
		return (pigCenter - nearest).magnitude < pig.getRadius();
	}

	//! границы объекта в мировых координатах, с масштабом
	private static CRect getWorldRect(CPhysicObject2D obj)
	{
		return new CRect(obj.getPositeX() + obj.getMinX() * obj.getScaleX(), obj.getPositeY() + obj.getMinY() * obj.getScaleY(),
			obj.getWidth() * obj.getScaleX(), obj.getHeight() * obj.getScaleY());
	}

	private static bool isInside(float value, float min, float size)
	{
		return value >= min && value <= min + size;
	}

	private Vector2 getWorldCircleCenter()
	{
		SCircle circle = getCircleSelectData(1.0f);
		return getPosite() + new Vector2(circle.selCenterX * getScaleX(), circle.selCenterY * getScaleY());
	}

	private float getWorldCircleRadius()
	{
		return getCircleSelectData(1.0f).selRadius * getScaleX();
	}
#endregion

	//
	// virtual methods, called by TouchMgr
	//

	//! касание началось на объекте
	public virtual void onTouchBegin(Vector2 posite)
	{
	}

	//! касание двигается по объекту
	public virtual void onTouchMove(Vector2 posite)
	{
	}

	//! касание закончилось: отпущено, ушло с объекта или выбор запрещён
	public virtual void onTouchEnd(Vector2 posite)
	{
	}

	//! после onTouchEnd, только если отпущено на объекте
	public virtual void onTouchSuccess()
	{
	}
}
