/*
 * Builds a background sprite from the theme texture and scales it to cover the screen. It then
 * moves the sprite in screen space against the camera for a parallax effect.
 */
using UnityEngine;

public class CLevelBackgr : CQuadSprite
{
	public Vector2 levelStartPosite;

	private float backgrScale;

	private float moveKoef;

	public CLevelBackgr()
	{
		// A temporary bricks sprite is loaded only to read its height and is released at once.
		CQuadSprite bricks = new CQuadSprite();
		bricks.createFromFiles(ResConfig.FRONT_BRICKS_SPRITE_FILENAME, ResConfig.FRONT_BRICKS_IMAGE_FILENAME, Spriter.E_TRANSFORM.MIRROR);
		bricks.setFrame(0);
		float bricksHeight = bricks.getHeight();
		bricks.release();
		backgrScale = 1.26f;
		levelStartPosite = new Vector2(0f, 0f);
		RszTexture texture = ResourcesMgr.getResource(LevelMgr.getTheme().backgrTextureName).texture;
		createOneSource(texture, new Rect(0f, 0f, texture.orignWidth, texture.orignHeight));
		setFrame(0);
		ignoreCamera = true;
		transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TRS;
		bool setBackgrYet = false;
		// Scale starts at 1.26 and only grows, so the sprite covers the screen width and the
		// screen height plus the bricks.
		if (getWidth() * backgrScale < RenderMgr.getWidth())
		{
			backgrScale = Mathf.Max(backgrScale, RenderMgr.getWidth() / getWidth());
		}
		if (getHeight() * backgrScale < RenderMgr.getHeight() + bricksHeight)
		{
			backgrScale = Mathf.Max(backgrScale, (RenderMgr.getHeight() + bricksHeight) / getHeight());
			setBackgrYet = true;
		}
		setScale(backgrScale, backgrScale);
		if (setBackgrYet)
		{
			// The factor is the extra scaled height over twice the screen height: 1000 against 768
			// gives 232/1536, about 0.15.
			moveKoef = ((getHeight() * backgrScale) - RenderMgr.getHeight()) / ((RenderMgr.getHeight() * 3f) - RenderMgr.getHeight());
		}
		else
		{
			moveKoef = ((getWidth() * backgrScale) - (RenderMgr.getWidth() * 1.05f)) / ((RenderMgr.getWidth() * 3f * 1.05f) - RenderMgr.getWidth());
		}
	}

	public void startGame()
	{
		process();
	}

	public override void process()
	{
		base.process();
		setPosite((levelStartPosite.x + RenderMgr.getHalfWidth() - Camera2D.getPositeX()) * moveKoef, (levelStartPosite.y + RenderMgr.getHalfHeight() - Camera2D.getPositeY()) * moveKoef);
	}
}
