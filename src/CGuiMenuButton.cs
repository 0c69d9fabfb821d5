/// <summary>
/// A menu button that draws its label twice, first in the black font and then in the white font. It
/// uses frames 12 and 13 of the shared button sprite by default and sets its own scale range and
/// speed. Whenever the button moves, onChangePosite places both labels. The white label is raised
/// by delta, which is 3 times ResConfig.getKoef(), plus half the font height. The black label is
/// shifted one unit right without delta. Labels are drawn only while showText is true, and it
/// starts false.
/// </summary>
public class CGuiMenuButton : CGuiButton {
	public bool showText;
	private float delta;
	private CText whiteText;
	private CText blackText;

	public CGuiMenuButton()
	{
	}

	public void  create( IActionReceiver scene, int action  )
	{
		this.create(scene, action, 12, 13);
	}

	public void  create( IActionReceiver scene, int action, int upFrame, int downFrame  )
	{
		this.create(scene, action, ResConfig.BUTTONS_SPRITE_FILENAME, ResConfig.BUTTONS_IMAGE_FILENAME, upFrame, downFrame, false);
		this.maxScale = 1.025f;
		this.minScale = 0.95f;
		this.scaleSpeed = 0.6f;
		this.showText = false;
		this.delta = 3f * ResConfig.getKoef();
		this.whiteText = new CText();
		this.whiteText.setFont(E_FONT.WHITE);
		this.blackText = new CText();
		this.blackText.setFont(E_FONT.BLACK);
	}

	public override void  release()
	{
		base.release();
		this.whiteText.release();
		this.blackText.release();
	}

	public override void  draw()
	{
		base.draw();
		if (this.showText)
		{
			this.blackText.draw();
			this.whiteText.draw();
		}
	}

	public void  setText( string t  )
	{
		this.whiteText.setText(t);
		this.blackText.setText(t);
	}

	public void  setAlign( CText.E_ALIGN align  )
	{
		this.whiteText.setAlign(align);
		this.blackText.setAlign(align);
	}

	protected override void  onChangePosite()
	{
		base.onChangePosite();
		this.whiteText.setPosite(this.getPositeX(), this.getPositeY() + this.delta + this.whiteText.getFont().getHeight() / 2f);
		this.blackText.setPosite(this.getPositeX() + 1f, this.getPositeY() + this.blackText.getFont().getHeight() / 2f);
	}
}
