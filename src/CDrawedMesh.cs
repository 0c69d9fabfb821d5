/*
 * Draws a mesh and texture supplied by a subclass, using Graphics.DrawMeshNow. draw() culls first:
 * unrotated objects test a rectangle against the camera rectangle, and rotated ones test a
 * distance against RenderMgr.cameraDistance. A visible mesh is placed at the object's position
 * using one of three transform orders. The size, centre and extent getters read the mesh's local
 * bounds, and debug flags add outlines of the mesh and its collider.
 */
using UnityEngine;




public abstract class CDrawedMesh : CTouch
{ 
    /// <summary>
    /// When set, the position is converted in draw() by adding the camera position and subtracting
    /// half the screen size, and culling uses RenderMgr.ignoreCameraRect.
    /// </summary>
    public bool ignoreCamera;
    /// <summary>
    /// Passed to RenderMgr.setupMaterial with the texture before each draw.
    /// </summary>
    public float alphaColor;

    /// <summary>
    /// Sets how position, rotation and scale combine in draw(); TFM_TR ignores scale entirely.
    /// </summary>
    public enum E_TRANSFORM_TYPE
    {
        TFM_TR,
        TFM_TRS,
        TFM_TSR
    }

    public E_TRANSFORM_TYPE transformType;
    private Matrix4x4 resultMatrix;

	public CDrawedMesh () 
    {
        ignoreCamera = false;
        alphaColor = 1;
        transformType = E_TRANSFORM_TYPE.TFM_TR;
    }

    //
    // base method
    //

    public override float getWidth()
    {
        // Sizes come from the mesh's local bounds, so they ignore position, rotation and scale.
        return getMesh().bounds.size.x;
    }
    public override float getHeight()
    {
        return getMesh().bounds.size.y;
    }

    // center

    public override Vector2 getCenter()
    {
        // The Vector3 bounds convert to Vector2 here, which drops z.
        return getMesh().bounds.center;
    }
    public override float getCenterX()
    {
        return getMesh().bounds.center.x;
    }
    public override float getCenterY()
    {
        return getMesh().bounds.center.y;
    }

    // right-top point

    public override Vector2 getMax()
    {
        return getMesh().bounds.max;
    }
    public override float getMaxX()
    {
        return getMesh().bounds.max.x;
    }
    public override float getMaxY()
    {
        return getMesh().bounds.max.y;
    }

    // left-bottom point

    public override Vector2 getMin()
    {
        return getMesh().bounds.min;
    }
    public override float getMinX()
    {
        return getMesh().bounds.min.x;
    }
    public override float getMinY()
    {
        return getMesh().bounds.min.y;
    }

    //
    // вывод
    // 

    public override void draw()
    {
        // A hidden object skips both drawing and the debug outlines.
        if (showed)
        {
            bool isInside = false;

            // A rectangle test fits only an unrotated mesh, so rotated objects take the distance
            // test below.
            if (getRotate() == 0)
            {
                CRect meshRect;
                if (transformType == E_TRANSFORM_TYPE.TFM_TR)
                {
                    // The mesh bounds are offset by the position; TFM_TR draws unscaled, so the
                    // rectangle is unscaled too.
                    meshRect = new CRect(getPositeX() + getMinX(), getPositeY() + getMinY(), getWidth(), getHeight());
                }
                else
                {
                    // The scaling types stretch the bounds about the position. For example, minX
                    // -16 with scaleX 2 puts the left edge 32 units left of the position and
                    // doubles the width.
                    meshRect = new CRect(getPositeX() + getMinX() * getScaleX(), getPositeY() + getMinY() * getScaleY(), getWidth() * getScaleX(), getHeight() * getScaleY());
                }
                if (ignoreCamera)
                {
                    if (RenderMgr.ignoreCameraRect.isCross(meshRect))
                    {
                        isInside = true;
                    }
                }
                else
                {
                    if (RenderMgr.cameraRect.isCross(meshRect))
                    {
                        isInside = true;
                    }
                }
            }
            else
            {
                // This is the distance from the object to the view centre: the screen centre for
                // ignoreCamera objects, the camera position otherwise.
                float dist;
                if (ignoreCamera)
                {
                    dist = (new Vector2(Screen.width / 2.0f, Screen.height / 2.0f) - getPosite()).magnitude;
                }
                else
                {
                    dist = (Camera2D.getPosite() - getPosite()).magnitude;
                }
                // The largest absolute bounds coordinate serves as the mesh radius; bounds of
                // -10..30 by -5..5 give 30.
                float maxLen = Mathf.Max(Mathf.Abs(getMaxX()), Mathf.Abs(getMaxY()));
                maxLen = Mathf.Max(maxLen, Mathf.Abs(getMinX()));
                maxLen = Mathf.Max(maxLen, Mathf.Abs(getMinY()));
                // The scaling types draw the mesh scaled, so the radius grows with it.
                if (transformType != E_TRANSFORM_TYPE.TFM_TR)
                {
                    maxLen *= Mathf.Max(Mathf.Abs(getScaleX()), Mathf.Abs(getScaleY()));
                }
                // The mesh counts as visible when the distance is below RenderMgr.cameraDistance
                // plus that radius.
                if (dist < RenderMgr.cameraDistance + maxLen)
                {
                    isInside = true;
                }
            }

            if (isInside)
            {
                Vector3 pos;
                // Point-filtered textures get whole-unit positions, truncated toward zero by the
                // int cast.
                if (getTexture().filterMode == FilterMode.Point)
                {
                    pos = new Vector3((int)getPosite().x, (int)getPosite().y, 0);
                    // Converts a screen position to a world position. On an 800×600 screen with
                    // the camera at (1000, 500), (0, 0) becomes (600, 200).
                    if (ignoreCamera)
                    {
                        pos.x = pos.x + (int)Camera2D.getPositeX();
                        pos.y = pos.y + (int)Camera2D.getPositeY();
                        pos.x = pos.x - Screen.width / 2;
                        pos.y = pos.y - Screen.height / 2;
                    }
                }
                else
                {
                    pos = new Vector3(getPosite().x, getPosite().y, 0);
                    if (ignoreCamera)
                    {
                        // The camera offset is truncated to whole units here too, while the object
                        // position keeps its fraction.
                        pos.x = pos.x + (int)Camera2D.getPositeX();
                        pos.y = pos.y + (int)Camera2D.getPositeY();
                        pos.x = pos.x - Screen.width / 2;
                        pos.y = pos.y - Screen.height / 2;
                    }
                }

                // In C#, % keeps the sign, so negative angles are wrapped; -90 becomes 270.
                float rot = getRotate() % 360;
                if (rot < 0)
                {
                    rot += 360;
                }
                Quaternion quat;
                // getRotateUp() chooses the axis sign, and with it the turning direction.
                if (getRotateUp())
                {
                    quat = Quaternion.AngleAxis(rot, new Vector3(0.0f, 0.0f, 1.0f));
                }
                else
                {
                    quat = Quaternion.AngleAxis(rot, new Vector3(0.0f, 0.0f, -1.0f));
                }

                // set mesh color, set texture
                RenderMgr.setupMaterial(alphaColor, getTexture());

                // draw mesh
                RenderMgr.meshesDrawed++;
                if (transformType == E_TRANSFORM_TYPE.TFM_TR)
                {
                    Graphics.DrawMeshNow(getMesh(), pos, quat);
                }
                else if (transformType == E_TRANSFORM_TYPE.TFM_TRS)
                {
                    // Matrix4x4.TRS scales first, then rotates, then moves, so a non-uniform scale
                    // stretches along the mesh's own axes.
                    resultMatrix = Matrix4x4.TRS(pos, quat, getScale());
                    Graphics.DrawMeshNow(getMesh(), resultMatrix);
                }
                else if (transformType == E_TRANSFORM_TYPE.TFM_TSR)
                {
                    Matrix4x4 mov = Matrix4x4.TRS(pos, Quaternion.identity, new Vector3(1, 1, 1));
                    Matrix4x4 rotate = Matrix4x4.TRS(Vector3.zero, quat, new Vector3(1, 1, 1));
                    Matrix4x4 scale = Matrix4x4.Scale(getScale());
                    // Read the product right to left: rotate first, then scale along the world
                    // axes, then move. With a non-uniform scale a rotated mesh is sheared, unlike
                    // with TFM_TRS.
                    resultMatrix = mov * scale * rotate;
                    Graphics.DrawMeshNow(getMesh(), resultMatrix);
                }

                // draw borders

                if (Debugger.SHOW_COLLISION_BORDER)
                {
                    // Collider outlines are drawn only for meshes that passed the culling test.
                    drawColliderBorders();
                }
            }

            // This sits outside the isInside test, so the mesh outline is drawn even for culled
            // meshes.
            if (Debugger.SHOW_MESH_VIEW_BORDER)
            {
                drawMeshBorders();
            }
        }
    }

    protected override void onChangeScale()
    {
        base.onChangeScale();
    }

    protected override void onChangeRotate()
    {
        base.onChangeRotate();
    }

    protected override void onChangePosite()
    {
        base.onChangePosite();
    }

    private void drawMeshBorders()
    {
        // Draws the unscaled bounds rectangle when unrotated; otherwise a circle around the
        // position with half the larger side as radius.
        if (getRotate() == 0)
        {
            RenderMgr.drawRect(new Rect(getPositeX() + getMinX(), getPositeY() + getMinY(), getWidth(), getHeight()), Debugger.MESH_VIEW_BORDER_COLOR, ignoreCamera);
        }
        else
        {
            RenderMgr.drawCircle(getPosite(), Mathf.Max(getWidth(), getHeight()) / 2.0f, Debugger.MESH_VIEW_BORDER_COLOR, ignoreCamera);
        }
    }

    private void drawColliderBorders()
    {
        BoxCollider boxCollider = null;
        SphereCollider circleCollider = null;
        MeshCollider meshCollider = null;
        // Without a scene object all three colliders stay null and nothing is drawn.
        if (getGameObject() != null)
        {
            boxCollider = getGameObject().GetComponent<BoxCollider>();
            circleCollider = getGameObject().GetComponent<SphereCollider>();
            meshCollider = getGameObject().GetComponent<MeshCollider>();
        }

        // Only the first collider found is drawn, checked in the order box, sphere, mesh.
        if (transformType == E_TRANSFORM_TYPE.TFM_TR)
        {
            if (boxCollider != null)
            {
                // The box centre and size are used in local units, with no scale applied.
                RenderMgr.drawRect(new Rect(getPositeX() + boxCollider.center.x - boxCollider.size.x / 2.0f, getPositeY() + boxCollider.center.y - boxCollider.size.y / 2.0f, boxCollider.size.x, boxCollider.size.y), Debugger.COLLISION_BORDER_COLOR, ignoreCamera);
            }
            else if (circleCollider != null)
            {
                RenderMgr.drawCircle(new Vector2(getPositeX() + circleCollider.center.x, getPositeY() + circleCollider.center.y), circleCollider.radius, Debugger.COLLISION_BORDER_COLOR, ignoreCamera);
            }
            else if (meshCollider != null)
            {
                // Every triangle is outlined as three edges. The vertices are offset by the
                // position only, without rotation or scale.
                for (int i = 0; i < meshCollider.sharedMesh.triangles.Length / 3; i++)
                {
                    RenderMgr.drawLine(new Vector3(getPositeX(), getPositeY(), 0) + meshCollider.sharedMesh.vertices[meshCollider.sharedMesh.triangles[i * 3 + 0]], new Vector3(getPositeX(), getPositeY(), 0) + meshCollider.sharedMesh.vertices[meshCollider.sharedMesh.triangles[i * 3 + 1]], Debugger.COLLISION_BORDER_COLOR, ignoreCamera);
                    RenderMgr.drawLine(new Vector3(getPositeX(), getPositeY(), 0) + meshCollider.sharedMesh.vertices[meshCollider.sharedMesh.triangles[i * 3 + 1]], new Vector3(getPositeX(), getPositeY(), 0) + meshCollider.sharedMesh.vertices[meshCollider.sharedMesh.triangles[i * 3 + 2]], Debugger.COLLISION_BORDER_COLOR, ignoreCamera);
                    RenderMgr.drawLine(new Vector3(getPositeX(), getPositeY(), 0) + meshCollider.sharedMesh.vertices[meshCollider.sharedMesh.triangles[i * 3 + 2]], new Vector3(getPositeX(), getPositeY(), 0) + meshCollider.sharedMesh.vertices[meshCollider.sharedMesh.triangles[i * 3 + 0]], Debugger.COLLISION_BORDER_COLOR, ignoreCamera);
                }
            }
        }
        else
        {
            if (boxCollider != null)
            {
                // Sizes and offsets from the position are both scaled, as the scene object is.
                RenderMgr.drawRect(new Rect(getPositeX() + (boxCollider.center.x - boxCollider.size.x / 2.0f) * getScaleX(), getPositeY() + (boxCollider.center.y - boxCollider.size.y / 2.0f) * getScaleY(), boxCollider.size.x * getScaleX(), boxCollider.size.y * getScaleY()), Debugger.COLLISION_BORDER_COLOR, ignoreCamera);
            }
            else if (circleCollider != null)
            {
                // Under unequal x and y scale, a sphere's radius becomes an ellipse.
                RenderMgr.drawEllipse(new Vector2(getPositeX() + circleCollider.center.x * getScaleX(), getPositeY() + circleCollider.center.y * getScaleY()), circleCollider.radius * getScaleX(), circleCollider.radius * getScaleY(), Debugger.COLLISION_BORDER_COLOR, ignoreCamera);
            }
            else if (meshCollider != null)
            {
                for (int i = 0; i < meshCollider.sharedMesh.triangles.Length / 3; i++)
                {
                    RenderMgr.drawLine(new Vector3(getPositeX(), getPositeY(), 0) + meshCollider.sharedMesh.vertices[meshCollider.sharedMesh.triangles[i * 3 + 0]], new Vector3(getPositeX(), getPositeY(), 0) + meshCollider.sharedMesh.vertices[meshCollider.sharedMesh.triangles[i * 3 + 1]], Debugger.COLLISION_BORDER_COLOR, ignoreCamera);
                    RenderMgr.drawLine(new Vector3(getPositeX(), getPositeY(), 0) + meshCollider.sharedMesh.vertices[meshCollider.sharedMesh.triangles[i * 3 + 1]], new Vector3(getPositeX(), getPositeY(), 0) + meshCollider.sharedMesh.vertices[meshCollider.sharedMesh.triangles[i * 3 + 2]], Debugger.COLLISION_BORDER_COLOR, ignoreCamera);
                    RenderMgr.drawLine(new Vector3(getPositeX(), getPositeY(), 0) + meshCollider.sharedMesh.vertices[meshCollider.sharedMesh.triangles[i * 3 + 2]], new Vector3(getPositeX(), getPositeY(), 0) + meshCollider.sharedMesh.vertices[meshCollider.sharedMesh.triangles[i * 3 + 0]], Debugger.COLLISION_BORDER_COLOR, ignoreCamera);
                }
            }
        }
    }

    /*
     * abstract methods
     */

    //
    // Mesh
    //
    protected abstract Mesh getMesh();

    //
    // Texture
    //
    protected abstract Texture2D getTexture();
}
