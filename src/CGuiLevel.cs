using UnityEngine;

/// <summary>
/// One tile of the level grid: locked, or open with its number and the stars earned. A tap reports
/// the level through CGuiSelectLevel.onSelectLevel, not onAction, where 0 is the back button. The
/// grid never processes its tiles, so a tile needs no per-frame work.
/// </summary>
public class CGuiLevel : CQuadSprite
{
	// frames of the interface sprite
	private const int FRAME_LOCKED = 7;
	/// <summary>
	/// Open tiles with 0, 1, 2 and 3 stars follow one another from this frame.
	/// </summary>
	private const int FRAME_OPEN = 8;
	private const int MAX_STARS = 3;

	private CGuiSelectLevel owner;
	private int levelIndex;
	private CGuiLabel number;

	public CGuiLevel()
	{
	}

	public void create(CGuiSelectLevel _owner, int _levelIndex)
	{
		owner = _owner;
		levelIndex = _levelIndex;

		ignoreCamera = true;
		createFromFiles(ResConfig.GUI_SPRITE_FILENAME, ResConfig.GUI_IMAGE_FILENAME);
		setFrame(FRAME_LOCKED);

		number = new CGuiLabel();
		number.create();
		number.setText((levelIndex + 1).ToString());

		enableTouch();
		onChangePosite();
	}

	public override void release()
	{
		base.release();
		number.release();
	}

	public override void draw()
	{
		base.draw();
		number.draw();
	}

	public void hide()
	{
		showed = false;
		selEnable = false;
		number.showText = false;
	}

	/// <summary>
	/// starsCount is the level's saved value: -1 locked, otherwise the stars earned (0 to 3). The
	/// tile is shown either way, and only an open tile can be picked.
	/// </summary>
	public void setStarsCount(int starsCount)
	{
		showed = true;
		if (starsCount < 0)
		{
			setFrame(FRAME_LOCKED);
			selEnable = false;
			number.showText = false;
		}
		else
		{
			if (starsCount > MAX_STARS)
			{
				starsCount = MAX_STARS;
			}
			setFrame(FRAME_OPEN + starsCount);
			selEnable = true;
			number.showText = true;
		}
	}

	/// <summary>
	/// The owner saves the choice and switches scene, which releases this tile, so the call is the
	/// last statement.
	/// </summary>
	public override void onTouchSuccess()
	{
		owner.onSelectLevel(levelIndex);
	}

	protected override void onChangePosite()
	{
		base.onChangePosite();
		// onChangePosite can run during createFromFiles, before the number exists.
		if (number != null)
		{
			number.setPosite(getPositeX() + getCenterX(), getPositeY() + getCenterY() + number.getFontHeight() / 2f);
		}
	}
}
