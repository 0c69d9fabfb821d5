using UnityEngine;

/// <summary>
/// Menu and loading-screen background: the screen backdrop, the board (an upper-left and a
/// lower-right half), the window that fills the board's picture hole, the two arrow tabs and the
/// title plate, plus the main-menu splash. Every part is a frame of one sprite and is placed at
/// the screen centre, the frames carrying their own offsets, so the board comes out centred.
/// </summary>
public class CGuiBackgr : CObject
{
	// frames of the background sprite
	private const int FRAME_BACK = 0;
	private const int FRAME_UP_LEFT = 1;
	private const int FRAME_DOWN_RIGHT = 2;
	private const int FRAME_WINDOW = 3;
	private const int FRAME_LEFT = 4;
	private const int FRAME_RIGHT = 5;
	private const int FRAME_UP_LABEL = 6;

	private CQuadSprite back;
	private CQuadSprite upLeft;
	private CQuadSprite downRight;
	private CQuadSprite window;
	private CQuadSprite left;
	private CQuadSprite right;
	private CQuadSprite upLabel;
	private CQuadSprite splash;

	public CGuiBackgr()
	{
	}

	/// <summary>
	/// Uses only the background sprite, which the loading screen keeps cached across every scene
	/// switch. The window starts shown; the tabs, the title plate and the splash start hidden.
	/// </summary>
	public void create()
	{
		back = createPart(FRAME_BACK);
		upLeft = createPart(FRAME_UP_LEFT);
		downRight = createPart(FRAME_DOWN_RIGHT);
		window = createPart(FRAME_WINDOW);
		left = createPart(FRAME_LEFT);
		left.showed = false;
		right = createPart(FRAME_RIGHT);
		right.showed = false;
		upLabel = createPart(FRAME_UP_LABEL);
		upLabel.showed = false;
		splash = null;
	}

	public override void release()
	{
		base.release();
		back.release();
		upLeft.release();
		downRight.release();
		window.release();
		left.release();
		right.release();
		upLabel.release();
		if (splash != null)
		{
			splash.release();
		}
	}

	public void process()
	{
		back.process();
		upLeft.process();
		downRight.process();
		window.process();
		left.process();
		right.process();
		upLabel.process();
		if (splash != null)
		{
			splash.process();
		}
	}

	public void draw()
	{
		back.draw();
		upLeft.draw();
		downRight.draw();
		window.draw();
		left.draw();
		right.draw();
		upLabel.draw();
		if (splash != null)
		{
			splash.draw();
		}
	}

	/// <summary>
	/// The splash is built on first request, since its files are cached by the menu only and the
	/// loading screen never asks for it. It starts hidden.
	/// </summary>
	public CQuadSprite getSplash()
	{
		if (splash == null)
		{
			splash = new CQuadSprite();
			splash.createFromFiles(ResConfig.SPLASH_SPRITE_FILENAME, ResConfig.SPLASH_IMAGE_FILENAME);
			splash.setFrame(0);
			splash.ignoreCamera = true;
			splash.showed = false;
			splash.setPosite(RenderMgr.getHalfWidth(), RenderMgr.getHalfHeight());
		}
		return splash;
	}

	public CQuadSprite getWindow()
	{
		return window;
	}

	public CQuadSprite getLeft()
	{
		return left;
	}

	public CQuadSprite getRight()
	{
		return right;
	}

	public CQuadSprite getUpLabel()
	{
		return upLabel;
	}

	public CQuadSprite getUpLeft()
	{
		return upLeft;
	}

	public CQuadSprite getDownRight()
	{
		return downRight;
	}

	/// <summary>
	/// From the left edge of the upper-left half to the right edge of the lower-right half.
	/// </summary>
	public float getBoardWidth()
	{
		return downRight.getPositeX() + downRight.getMaxX() - (upLeft.getPositeX() + upLeft.getMinX());
	}

	/// <summary>
	/// From the top edge of the upper-left half to the bottom edge of the lower-right half.
	/// </summary>
	public float getBoardHeight()
	{
		return upLeft.getPositeY() + upLeft.getMaxY() - (downRight.getPositeY() + downRight.getMinY());
	}

	private CQuadSprite createPart(int frame)
	{
		CQuadSprite part = new CQuadSprite();
		part.createFromFiles(ResConfig.GUI_BACKGR_SPRITE_FILENAME, ResConfig.GUI_BACKGR_IMAGE_FILENAME);
		part.setFrame(frame);
		part.ignoreCamera = true;
		part.setPosite(RenderMgr.getHalfWidth(), RenderMgr.getHalfHeight());
		return part;
	}
}
