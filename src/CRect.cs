using UnityEngine;

/// <summary>
/// A rectangle with its left-bottom corner at x, y. A class, so clone gives an independent copy.
/// </summary>
public class CRect
{
    public float x;
    public float y;
    public float width;
    public float height;

    public CRect()
    {
    }

    public CRect(float _x, float _y, float _width, float _height)
    {
        this.x = _x;
        this.y = _y;
        this.width = _width;
        this.height = _height;
    }

    /// <summary>
    /// Rectangles that merely touch count as crossing, as with CLine.
    /// </summary>
    public bool isCross(CRect rect)
    {
        if (rect.x + rect.width < x || rect.x > x + width ||
            rect.y + rect.height < y || rect.y > y + height)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The common part. When the rectangles do not cross, a size comes out negative.
    /// </summary>
    public CRect getInside(CRect rect)
    {
        CRect r = new CRect();
        r.x = Mathf.Max(x, rect.x);
        r.y = Mathf.Max(y, rect.y);
        r.width = Mathf.Min(x + width, rect.x + rect.width) - r.x;
        r.height = Mathf.Min(y + height, rect.y + rect.height) - r.y;
        return r;
    }

    public CRect clone()
    {
        return new CRect(x, y, width, height);
    }
}
