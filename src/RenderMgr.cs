/*
 * Static 2D drawing layer over Unity's immediate-mode GL API. init must run first: it loads three
 * shaders into the maters array, indexed by E_MATERIAL_TYPE. beginRender clears the cached
 * material, texture, alpha and color, then recomputes the visible rectangles from Camera2D and the
 * current scale. setupMaterial and setupPrimitiveShader share that cache, so a material pass is
 * bound and callsCount raised only when the texture, alpha, color or material changes. The draw
 * methods then emit GL vertices under whichever pass is bound.
 */
using UnityEngine;

public class RenderMgr
{
    /// <summary>
    /// World-space area seen by the camera, set in beginRender from Camera2D's position and the
    /// scaled screen size.
    /// </summary>
    public static CRect cameraRect;
    /// <summary>
    /// Rectangle of scaled screen size, offset by the gap between the real and scaled half sizes;
    /// e.g. width 1024 at scale 2 gives x = -256 + 512 = 256 and width 512.
    /// </summary>
    public static CRect ignoreCameraRect;
    /// <summary>
    /// Half the diagonal of cameraRect; e.g. a 512 by 384 rect gives sqrt(256² + 192²) = 320.
    /// </summary>
    public static float cameraDistance;

    public enum E_MATERIAL_TYPE
    {
        TRANS_TEXTURE = 0,
        TRANS_COLOR_TEXTURE,
        PRIMITIVES,
        COUNT
    };

    public static int meshesDrawed = 0;

    /// <summary>
    /// Last bound material, texture and alpha; they are compared before each bind so that an
    /// unchanged state skips SetPass.
    /// </summary>
    private static Material currentMaterial = null;
    private static Texture2D currentTexture = null;
    private static float currentAlpha = 1;
    /// <summary>
    /// Last color given to the primitive material; beginRender sets it to (-1,-1,-1,-1), which
    /// matches no color in the usual 0..1 range.
    /// </summary>
    private static Color currentColor;

    /// <summary>
    /// One material per E_MATERIAL_TYPE value; a slot stays null when its shader is not found in
    /// Resources.
    /// </summary>
    private static Material[] maters;

    /// <summary>
    /// World units are screen pixels divided by this; 2 shows half as much of the world, with each
    /// unit drawn twice as large.
    /// </summary>
    private static float scale = 1;
    /// <summary>
    /// Number of SetPass binds since the last beginRender.
    /// </summary>
    private static int callsCount = 0;

    public static void init()
    {
        // COUNT is the last enum member, so it equals the number of material types and sizes the
        // array.
        maters = new Material[(int)E_MATERIAL_TYPE.COUNT];

        // A missing shader is only logged and its slot left null, so init still goes on to the
        // other shaders.
        Shader shader = (Shader)Resources.Load("framework/_TextureShader", typeof(Shader));
        if (shader == null)
        {
            Debugger.addError("Shader for render 'framework/_TextureShader' not found in 'resources'");
        }
        else
        {
            maters[(int)E_MATERIAL_TYPE.TRANS_TEXTURE] = new Material(shader);
        }

        shader = (Shader)Resources.Load("framework/_AlphaShader", typeof(Shader));
        if (shader == null)
        {
            Debugger.addError("Shader for render 'framework/_AlphaShader' not found in 'resources'");
        }
        else
        {
            maters[(int)E_MATERIAL_TYPE.TRANS_COLOR_TEXTURE] = new Material(shader);
        }

        shader = (Shader)Resources.Load("framework/_PrimitiveShader", typeof(Shader));
        if (shader == null)
        {
            Debugger.addError("Shader for render 'framework/_PrimitiveShader' not found in 'resources'");
        }
        else
        {
            maters[(int)E_MATERIAL_TYPE.PRIMITIVES] = new Material(shader);
        }

        // Only resets the field; the camera's orthographicSize is changed by setScale alone.
        scale = 1;
    }

    public static float getScale()
    {
        return scale;
    }

    public static void beginRender()
    {
        // Clearing currentMaterial and currentTexture forces the first material or primitive setup
        // after this to bind its pass again.
        meshesDrawed = 0;
        currentMaterial = null;
        currentTexture = null;
        currentAlpha = 1;
        callsCount = 0;
        currentColor = new Color(-1, -1, -1, -1);

        ignoreCameraRect = new CRect(-getScaledHalfWidth() + getHalfWidth(), -getScaledHalfHeight() + getHalfHeight(),
                                                              getScaledWidth(), getScaledHeight());

        // cameraRect is centered on the camera: its x and y are the camera position minus half the
        // scaled size.
        Vector2 cameraPos = Camera2D.getPosite();

        cameraRect = new CRect(cameraPos.x - getScaledHalfWidth(), Camera2D.getPosite().y - getScaledHalfHeight(),
                                                    getScaledWidth(), getScaledHeight());
        cameraDistance = Mathf.Pow(Mathf.Pow(cameraRect.width / 2.0f, 2.0f) + Mathf.Pow(cameraRect.height / 2.0f, 2.0f), 0.5f);
    }

    public static int getCallsCount()
    {
        return callsCount;
    }

    public static float getWidth()
    {
        return Screen.width;
    }

    public static float getHeight()
    {
        return Screen.height;
    }

    public static void setScale(float _scale)
    {
        scale = _scale;
        // Orthographic size is half the visible height in world units; e.g. height 768 at scale 2
        // gives 192, matching getScaledHalfHeight.
        Camera.main.orthographicSize = Screen.height / scale / 2.0f;
    }

    public static float getHalfWidth()
    {
        return getWidth() / 2.0f;
    }

    public static float getHalfHeight()
    {
        return getHeight() / 2.0f;
    }

    public static float getScaledWidth()
    {
        return getWidth() / scale;
    }

    public static float getScaledHeight()
    {
        return getHeight() / scale;
    }

    public static float getScaledHalfWidth()
    {
        return getWidth() / scale / 2.0f;
    }

    public static float getScaledHalfHeight()
    {
        return getHeight() / scale / 2.0f;
    }

    /// <summary>
    /// Alpha of exactly 1 selects the plain texture material; any other value selects the
    /// color-texture material, tinted white with that alpha. In both branches SetPass runs only
    /// when the cached state differs, and each bind raises callsCount.
    /// </summary>
    public static void setupMaterial(float alphaColor, Texture2D tex)
    {
        if (alphaColor == 1)
        {
            if (currentTexture != tex || currentMaterial != maters[(int)E_MATERIAL_TYPE.TRANS_TEXTURE])
            {
                maters[(int)E_MATERIAL_TYPE.TRANS_TEXTURE].mainTexture = tex;
                maters[(int)E_MATERIAL_TYPE.TRANS_TEXTURE].SetPass(0);

                currentTexture = tex;
                currentMaterial = maters[(int)E_MATERIAL_TYPE.TRANS_TEXTURE];

                callsCount++;
            }
            currentAlpha = 1;
        }
        else
        {
            if (alphaColor != currentAlpha || currentTexture != tex || currentMaterial != maters[(int)E_MATERIAL_TYPE.TRANS_TEXTURE])
            {
                maters[(int)E_MATERIAL_TYPE.TRANS_COLOR_TEXTURE].mainTexture = tex;
                maters[(int)E_MATERIAL_TYPE.TRANS_COLOR_TEXTURE].color = new Color(1, 1, 1, alphaColor);
                maters[(int)E_MATERIAL_TYPE.TRANS_COLOR_TEXTURE].SetPass(0);

                currentTexture = tex;
                currentMaterial = maters[(int)E_MATERIAL_TYPE.TRANS_COLOR_TEXTURE];
                currentAlpha = alphaColor;

                callsCount++;
            }
        }
    }

    /// <summary>
    /// With ignoreCamera the points are read as screen space and moved into world space: the camera
    /// position, truncated to int, is added and half the unscaled screen size subtracted. E.g.
    /// camera (1000,500), screen 1024x768, point (0,0) becomes (488,116).
    /// </summary>
    public static void drawLine(Vector2 start, Vector2 end, Color col, bool ignoreCamera = false)
    {
        setupPrimitiveShader(col);

        if (ignoreCamera)
        {
            start.x += (int)Camera2D.getPositeX();
            start.y += (int)Camera2D.getPositeY();
            start.x -= getHalfWidth();
            start.y -= getHalfHeight();

            end.x += (int)Camera2D.getPositeX();
            end.y += (int)Camera2D.getPositeY();
            end.x -= getHalfWidth();
            end.y -= getHalfHeight();
        }

        // Vertices are drawn with the pass bound by setupPrimitiveShader above.
        GL.Begin(GL.LINES);
        GL.Vertex3(start.x, start.y, 0);
        GL.Vertex3(end.x, end.y, 0);
        GL.End();
    }

    public static void drawRect(Rect rec, Color col, bool ignoreCamera = false)
    {
        setupPrimitiveShader(col);

        if (ignoreCamera)
        {
            rec.x += (int)Camera2D.getPositeX();
            rec.y += (int)Camera2D.getPositeY();
            rec.x -= getHalfWidth();
            rec.y -= getHalfHeight();
        }
        
        // GL.LINES takes vertices in pairs, so each corner is sent twice to draw the four edges.
        GL.Begin(GL.LINES);
        GL.Vertex3(rec.x, rec.y, 0);
        GL.Vertex3(rec.x + rec.width, rec.y, 0);
        GL.Vertex3(rec.x + rec.width, rec.y, 0);
        GL.Vertex3(rec.x + rec.width, rec.y + rec.height, 0);
        GL.Vertex3(rec.x + rec.width, rec.y + rec.height, 0);
        GL.Vertex3(rec.x, rec.y + rec.height, 0);
        GL.Vertex3(rec.x, rec.y + rec.height, 0);
        GL.Vertex3(rec.x, rec.y, 0);
        GL.End();
    }

    public static void drawFillRect(Rect rec, Color col, bool ignoreCamera = false)
    {
        setupPrimitiveShader(col);

        if (ignoreCamera)
        {
            rec.x += (int)Camera2D.getPositeX();
            rec.y += (int)Camera2D.getPositeY();
            rec.x -= getHalfWidth();
            rec.y -= getHalfHeight();
        }

        // Two triangles that share the corners (x,y) and (x+w,y+h) together cover the rectangle.
        GL.Begin(GL.TRIANGLES);
        GL.Vertex3(rec.x, rec.y, 0);
        GL.Vertex3(rec.x, rec.y + rec.height, 0);
        GL.Vertex3(rec.x + rec.width, rec.y + rec.height, 0);
        GL.Vertex3(rec.x, rec.y, 0);
        GL.Vertex3(rec.x + rec.width, rec.y + rec.height, 0);
        GL.Vertex3(rec.x + rec.width, rec.y, 0);
        GL.End();
    }

    public static void drawCircle(Vector2 centerPos, float rad, Color col, bool ignoreCamera = false)
    {
        drawEllipse(centerPos, rad, rad, col, ignoreCamera);
    }

    /// <summary>
    /// The outline is approximated by straight segments every PI/10 radians, 18 degrees, starting
    /// at angle 0.
    /// </summary>
    public static void drawEllipse(Vector2 centerPos, float radX, float radY, Color col, bool ignoreCamera = false)
    {
        setupPrimitiveShader(col);

        if (ignoreCamera)
        {
            centerPos.x += (int)Camera2D.getPositeX();
            centerPos.y += (int)Camera2D.getPositeY();
            centerPos.x -= getHalfWidth();
            centerPos.y -= getHalfHeight();
        }

        GL.Begin(GL.LINES);
        
        Vector2 lastPos, curPos;
        lastPos.x = centerPos.x + radX * Mathf.Cos(0);
        lastPos.y = centerPos.y + radY * Mathf.Sin(0);

        // The angle is stepped as a float, so whether the last step lands on 2π depends on
        // rounding; the segment added after the loop closes the outline back to angle 0 either
        // way.
        for (float i = Mathf.PI / 10; i <= Mathf.PI * 2; i += Mathf.PI / 10)
        {
            curPos.x = centerPos.x + radX * Mathf.Cos(i);
            curPos.y = centerPos.y + radY * Mathf.Sin(i);

            GL.Vertex3(curPos.x, curPos.y, 0);
            GL.Vertex3(lastPos.x, lastPos.y, 0);

            lastPos = curPos;            
        }

        curPos.x = centerPos.x + radX * Mathf.Cos(0);
        curPos.y = centerPos.y + radY * Mathf.Sin(0);

        GL.Vertex3(curPos.x, curPos.y, 0);
        GL.Vertex3(lastPos.x, lastPos.y, 0);

        GL.End();
    }

    public static ScreenOrientation getOrientation()
    {
        return Screen.orientation;
    }

    /// <summary>
    /// Reapplying the current scale makes orthographicSize follow Screen.height after the
    /// orientation change.
    /// </summary>
    public static void setOrientation(UnityEngine.ScreenOrientation orient)
    {
        Screen.orientation = orient;
        setScale(scale);
    }

    /// <summary>
    /// Any device orientation other than upside-down portrait or the two landscapes, such as face
    /// up or unknown, maps to Portrait.
    /// </summary>
    public static void setOrientation(DeviceOrientation orient)
    {
        if (orient == DeviceOrientation.PortraitUpsideDown)
        {
            setOrientation(UnityEngine.ScreenOrientation.PortraitUpsideDown);
        }
        else if (orient == DeviceOrientation.LandscapeLeft)
        {
            setOrientation(UnityEngine.ScreenOrientation.LandscapeLeft);
        }
        else if (orient == DeviceOrientation.LandscapeRight)
        {
            setOrientation(UnityEngine.ScreenOrientation.LandscapeRight);
        }
        else
        {
            setOrientation(UnityEngine.ScreenOrientation.Portrait);
        }
    }

    /// <summary>
    /// Primitives share one material whose color is changed in place; a rebind happens only when
    /// the color or the previously bound material differs.
    /// </summary>
    static void setupPrimitiveShader(Color color)
    {
        if (currentColor != color || currentMaterial != maters[(int)E_MATERIAL_TYPE.PRIMITIVES])
        {
            currentColor = color;
            currentMaterial = maters[(int)E_MATERIAL_TYPE.PRIMITIVES];
            maters[(int)E_MATERIAL_TYPE.PRIMITIVES].color = color;
            maters[(int)E_MATERIAL_TYPE.PRIMITIVES].SetPass(0);

            callsCount++;
        }
    }
}
