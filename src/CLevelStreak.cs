using UnityEngine;

/// <summary>
/// Strip along the bottom of the level: a row of bricks (plain and mirrored in turn, so the joins
/// do not show) centred on the level's lowest point, and the zone's front decor standing on its top
/// edge, drawn in front of everything. It reaches one screen beyond the level on both sides.
/// </summary>
public class CLevelStreak : CObject
{
	/// <summary>
	/// Front decor pieces per screen width.
	/// </summary>
	private const float DECORS_PER_SCREEN = 3f;

	private CQuadSprite bricks;
	private CQuadSprite bricksMirror;
	private CQuadSprite decor;

	private float minX;
	private float maxX;
	private float topY;
	private float streakScale;

	private float[] decorX;
	private int[] decorFrames;

	public CLevelStreak(Vector2 minPoint, Vector2 maxPoint)
	{
		debugName = "level streak";

		bricks = new CQuadSprite();
		bricks.createFromFiles(ResConfig.FRONT_BRICKS_SPRITE_FILENAME, ResConfig.FRONT_BRICKS_IMAGE_FILENAME);
		bricks.setFrame(0);
		bricks.transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TRS;

		bricksMirror = new CQuadSprite();
		bricksMirror.createFromFiles(ResConfig.FRONT_BRICKS_SPRITE_FILENAME, ResConfig.FRONT_BRICKS_IMAGE_FILENAME, Spriter.E_TRANSFORM.MIRROR);
		bricksMirror.setFrame(0);
		bricksMirror.transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TRS;

		decor = new CQuadSprite();
		decor.createFromFiles(LevelMgr.getTheme().frontDecorSpriteName, LevelMgr.getTheme().frontDecorImageName);
		decor.transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TRS;

		minX = minPoint.x - RenderMgr.getWidth();
		maxX = maxPoint.x + RenderMgr.getWidth();
		topY = minPoint.y + bricks.getHeight() / 2f;
		streakScale = 1f;

		decorX = new float[(int)((maxX - minX) / RenderMgr.getWidth() * DECORS_PER_SCREEN) + 1];
		decorFrames = new int[decorX.Length];
	}

	public override void release()
	{
		bricks.release();
		bricksMirror.release();
		decor.release();
		base.release();
	}

	public float getHeight()
	{
		return bricks.getHeight() * streakScale;
	}

	/// <summary>
	/// Scales the strip about its top edge, so a short level is filled down to the screen bottom.
	/// </summary>
	public void rescale(float scale)
	{
		streakScale = scale;
		bricks.setScale(scale, scale);
		bricksMirror.setScale(scale, scale);
		decor.setScale(scale, scale);
	}

	/// <summary>
	/// Scatters the decor anew: one piece in each equal share of the strip, at a random place in
	/// its share, with a random frame.
	/// </summary>
	public void startGame()
	{
		float share = (maxX - minX) / decorX.Length;
		for (int i = 0; i < decorX.Length; i++)
		{
			decorX[i] = minX + share * (i + Random.Range(0f, 1f));
			decorFrames[i] = Utils.randomInt(decor.getFramesCount());
		}
	}

	public void process()
	{
		bricks.process();
		bricksMirror.process();
		decor.process();
	}

	/// <summary>
	/// The bricks, behind the objects.
	/// </summary>
	public void draw()
	{
		float width = bricks.getWidth() * streakScale;
		int i = 0;
		for (float x = minX; x < maxX; x += width, i++)
		{
			CQuadSprite tile = (i % 2 == 0) ? bricks : bricksMirror;
			tile.setPosite(x - tile.getMinX() * streakScale, topY - tile.getMaxY() * streakScale);
			tile.draw();
		}
	}

	/// <summary>
	/// The decor, in front of everything; each piece is centred on the strip's top edge.
	/// </summary>
	public void specialDraw()
	{
		for (int i = 0; i < decorX.Length; i++)
		{
			decor.setFrame(decorFrames[i]);
			decor.setPosite(decorX[i] - decor.getCenterX() * streakScale, topY - decor.getCenterY() * streakScale);
			decor.draw();
		}
	}
}
