/*
 * A base drawable 2D object with a visibility flag, on by default, and an empty draw() hook.
 */
using UnityEngine;

public class CDrawed : CObject2D
{
    public bool showed = true;

	public CDrawed ()
	{
        showed = true;
	}

    //
    // virtual methods
    //

    public virtual void draw()
    {
    }

}
