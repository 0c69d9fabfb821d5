/*
 * Base for comic scenes, with helpers that animate render scale and 2D camera between two set
 * points and keep a camera center inside a background sprite.
 */
using UnityEngine;

public class CComix : CObject
{
    protected float startScale;
    protected float endScale;
    protected Vector2 startTarget;
    protected Vector2 endTarget;
    protected float leftTime;
    
    /// <summary>
    /// Callers set leftTime to sumTime and fill the start and end fields first. Each call
    /// interpolates linearly, e.g. sumTime 2 and leftTime 0.5 give 75% of the way, and the last
    /// call snaps to the end values and returns true.
    /// </summary>
    protected bool processTransform(float sumTime)
    {
        leftTime -= Time.deltaTime;
        if (leftTime <= 0) 
        {
            RenderMgr.setScale(endScale);
            Camera2D.setPosite(endTarget);
            return true;
        }
        else
        {
            RenderMgr.setScale(startScale + (endScale - startScale) * (1 - leftTime / sumTime));
            Camera2D.setPosite(startTarget + (endTarget - startTarget) * (1 - leftTime / sumTime));
            return false;
        }
    }

    /// <summary>
    /// Clamps a camera center so the view (screen size divided by scale) stays one unit inside the
    /// background, e.g. width 800 at scale 2 gives a minimum x of 201; when the view is wider than
    /// the background, the lower bound wins.
    /// </summary>
    protected Vector2 limitePosite(Vector2 pos, float scale, CQuadSprite backgr)
    {
        if (pos.x < RenderMgr.getWidth() / scale / 2 + 1)
        {
            pos.x = RenderMgr.getWidth() / scale / 2 + 1;
        }
        else if (pos.x > backgr.getWidth() - RenderMgr.getWidth() / scale / 2 - 1)
        {
            pos.x = backgr.getWidth() - RenderMgr.getWidth() / scale / 2 - 1;
        }
        if (pos.y < RenderMgr.getHeight() / scale / 2 + 1)
        {
            pos.y = RenderMgr.getHeight() / scale / 2 + 1;
        }
        else if (pos.y > backgr.getHeight() - RenderMgr.getHeight() / scale / 2 - 1)
        {
            pos.y = backgr.getHeight() - RenderMgr.getHeight() / scale / 2 - 1;
        }
        return pos;
    }
}
