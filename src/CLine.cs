/*
 * A one-dimensional span from x to x + width, with overlap tests.
 */
using UnityEngine;

public class CLine
{
    public float x;
    public float width;

    public CLine()
    {
    }

    public CLine(float _x, float _width)
    {
        this.x = _x;
        this.width = _width;
    }

    /// <summary>
    /// The ends are inclusive, so spans 0..5 and 5..8 count as crossing.
    /// </summary>
    public bool isCross(CLine line)
    {
        if (line.x + line.width < x || line.x > x + width)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the overlap of the two spans: 0..5 and 3..7 give x 3 and width 2, while disjoint
    /// spans give a negative width.
    /// </summary>
    public CLine getInside(CLine line)
    {
        CLine l = new CLine();
        l.x = Mathf.Max(x, line.x);
        l.width = Mathf.Min(x + width, line.x + line.width) - l.x;
        return l;
    }

    public static bool isCross(CLine line1, CLine line2)
    {
        return line1.isCross(line2);
    }

    public static CLine getInside(CLine line1, CLine line2)
    {
        return line1.getInside(line2);
    }
}
