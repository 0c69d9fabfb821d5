using UnityEngine;

/// <summary>
/// Text label drawn twice, black beneath white, giving a shadowed look. The position is the top of
/// the text; its X is the left edge, centre or right edge according to the alignment.
/// </summary>
public class CGuiLabel : CDrawed
{
	public bool showText;

	private float delta;

	private CText whiteText;
	private CText blackText;

	/// <summary>
	/// The label starts hidden and empty, with the normal fonts.
	/// </summary>
	public virtual void create()
	{
		showText = false;

		// The black copy sits this many units below the white one, scaled to the screen and
		// truncated to whole units.
		delta = (int)(3f * ResConfig.getKoef());

		whiteText = new CText();
		whiteText.setFont(E_FONT.WHITE);

		blackText = new CText();
		blackText.setFont(E_FONT.BLACK);

		onChangePosite();
	}

	public override void release()
	{
		whiteText.release();
		blackText.release();
		base.release();
	}

	public override void draw()
	{
		if (showText)
		{
			blackText.draw();
			whiteText.draw();
		}
	}

	public void setText(string t)
	{
		whiteText.setText(t);
		blackText.setText(t);
	}

	/// <summary>
	/// The text is wrapped into lines no wider than maxWidth.
	/// </summary>
	public void setText(string t, float maxWidth)
	{
		whiteText.setText(t, maxWidth);
		blackText.setText(t, maxWidth);
	}

	public string getText()
	{
		return whiteText.getText();
	}

	public void setAlign(CText.E_ALIGN align)
	{
		whiteText.setAlign(align);
		blackText.setAlign(align);
	}

	public void smallFont()
	{
		whiteText.setFont(E_FONT.SMALL_WHITE);
		blackText.setFont(E_FONT.SMALL_BLACK);
	}

	/// <summary>
	/// Height of one line; valid before any text is set.
	/// </summary>
	public float getFontHeight()
	{
		return whiteText.getFont().getHeight();
	}

	public float getWidth()
	{
		return whiteText.getWidth();
	}

	public float getHeight()
	{
		return whiteText.getHeight();
	}

	protected override void onChangePosite()
	{
		base.onChangePosite();
		whiteText.setPosite(getPositeX(), getPositeY());
		blackText.setPosite(getPositeX() + 1f, getPositeY() - delta);
	}
}
