/*
 * Holds one cached glyph of a CFont: its rectangle in the font texture, its drawing offsets, its
 * advance width and a mesh built over that rectangle. release() destroys the mesh.
 */
using UnityEngine;

public class CChar : CObject
{
    public float texStartX;
    public float texStartY;
    public float texWidth;
    public float texHeight;
    public float realWidth;

    public float deltaX;
    public float deltaY;

    private Mesh mesh;

    /// <summary>
    /// CFont passes a start one pixel inside the glyph's cell, and passes deltaY already negated
    /// and lowered by the glyph height.
    /// </summary>
    public CChar(CFont font, float _texStartX, float _texStartY, float _texWidth, float _texHeight, float _deltaX, float _deltaY, float _realWidth)
    {
        texStartX = _texStartX;
        texStartY = _texStartY;
        texWidth = _texWidth;
        texHeight = _texHeight;
        deltaX = _deltaX;
        deltaY = _deltaY;
        realWidth = _realWidth;

        Spriter.SSpriteFrame frame = new Spriter.SSpriteFrame(new CRect(texStartX, texStartY, texWidth, texHeight));
        mesh = new Mesh();
        Spriter.buildMeshNxN(ref mesh, font.getTexture(), frame, 2);
    }

    public override void release()
    {
        base.release();
        // The mesh belongs to this glyph, so it is destroyed here, immediately rather than at the
        // end of the frame.
        Object.DestroyImmediate(mesh);
    }

    public float getTexStartX()
    {
        return texStartX;
    }

    public float getTexStartY()
    {
        return texStartY;
    }

    public float getTexWidth()
    {
        return texWidth;
    }

    public float getTexHeight()
    {
        return texHeight;
    }

    public float getRealWidth()
    {
        return realWidth;
    }

    public float getDeltaX()
    {
        return deltaX;
    }

    public float getDeltaY()
    {
        return deltaY;
    }

    public Mesh getMesh()
    {
        return mesh;
    }
}
