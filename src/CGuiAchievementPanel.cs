/// <summary>
/// Shows one achievement as a panel with a play button, an icon sprite and a small-font label, all
/// drawn with ignoreCamera set. The owner sets text and iconIndex and then calls activate, which
/// applies them; create leaves the panel deactivated. A press of the play button is handed back to
/// the scene given to create. The button stays unselectable after deactivate until onStabilState
/// runs.
/// </summary>
public class CGuiAchievementPanel : CGuiPanel, IActionReceiver
{
	private const int PLAY_ACTION = 8;

	public string text;
	public int iconIndex;

	private IActionReceiver scene;

	private CGuiButton play;
	private CQuadSprite icon;
	private CGuiLabel label;

	public void create(IActionReceiver _scene)
	{
		scene = _scene;

		createFromFiles(ResConfig.GUI_LEVEL_SPRITE_FILENAME, ResConfig.GUI_LEVEL_IMAGE_FILENAME);
		setFrame(5);

		play = new CGuiButton();
		play.create(this, PLAY_ACTION, ResConfig.BUTTONS_LEVEL_SPRITE_FILENAME, ResConfig.BUTTONS_LEVEL_IMAGE_FILENAME, 8, 9, true);
		play.ignoreCamera = true;

		icon = new CQuadSprite();
		icon.createFromFiles(ResConfig.GUI_LEVEL_SPRITE_FILENAME, ResConfig.GUI_LEVEL_IMAGE_FILENAME);
		icon.setFrame(12);
		icon.ignoreCamera = true;

		label = new CGuiLabel();
		label.create();
		label.smallFont();

		ignoreCamera = true;

		deactivate();
	} // create(IActionReceiver)

	public override void release()
	{
		base.release();
		play.release();
		icon.release();
		label.release();
	} // release()

	public override void process()
	{
		base.process();
		play.process();
		icon.process();
		label.process();
	} // process()

	public override void draw()
	{
		base.draw();
		play.draw();
		icon.draw();
		label.draw();
	} // draw()

	public override void activate()
	{
		base.activate();
		icon.setFrame(iconIndex);
		// The text and icon frame are read only here, so set text and iconIndex before activating.
		// The label gets the panel width less four icon widths as its width argument.
		label.setText(text, getWidth() - icon.getWidth() * 4f);
		play.showed = true;
		icon.showed = true;
		label.showText = true;
	}

	public override void deactivate()
	{
		base.deactivate();
		play.selEnable = false;
		play.showed = false;
		icon.showed = false;
		label.showText = false;
	}

	public void onAction(int action)
	{
		if (action == PLAY_ACTION)
		{
			scene.onAction(PLAY_ACTION);
		} // if
	} // onAction(int)

	protected override void onChangePosite()
	{
		base.onChangePosite();

		play.setPosite(getPositeX(), getPositeY() + getMaxY() - 1f * getHeight() / 246f);
		icon.setPosite(getPositeX() + getMinX() + 85f * getWidth() / 512f, getPositeY() + getCenterY());


		// The label's x is halfway between the icon's right edge and a point one icon width inside
		// the panel's right edge.
		label.setPosite(icon.getPositeX() + icon.getMaxX() + (getPositeX() + getMaxX() - icon.getWidth() - icon.getPositeX() - icon.getMaxX()) / 2f,
			getPositeY() + getMinY() + (getHeight() - play.getHeight() / 2f) / 2f + icon.getHeight() / 3f + label.getHeight() / 2f - label.getFontHeight() * 0.75f);
	} // onChangePosite()

	protected override void onStabilState()
	{
		play.selEnable = true;
	} // onStabilState()
} // class CGuiAchievementPanel
