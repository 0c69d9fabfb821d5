using UnityEngine;

/// <summary>
/// Modal dialog: a message over a plate with a row of captioned buttons. The caller polls
/// getIndex(), which stays -1 until a button is pressed and then holds that button's index. The
/// dialog draws no dimming of its own.
/// </summary>
public class CGuiDialog : CQuadSprite, IActionReceiver
{
	/// <summary>
	/// OK has one button, YES_NO two (0 yes, 1 no), MULTI one per caption, and MESSAGE none: the
	/// caller closes it.
	/// </summary>
	public enum E_TYPE
	{
		OK,
		YES_NO,
		MESSAGE,
		MULTI,
	}

	// frames
	private const int FRAME_BACK = 0;
	private const int FRAME_BUTTON_UP = 18;
	private const int FRAME_BUTTON_DOWN = 19;
	/// <summary>
	/// The message is wrapped to this part of the plate width.
	/// </summary>
	private const float TEXT_WIDTH = 0.85f;

	private E_TYPE type;
	private int index;
	private CGuiLabel text;
	private CGuiMenuButton[] buttons;

	public CGuiDialog()
	{
	}

	/// <summary>
	/// texts[0] is the message and the rest are the button captions, in index order. The dialog
	/// stays hidden and untouchable until show().
	/// </summary>
	public void create(E_TYPE _type, params string[] texts)
	{
		type = _type;
		index = -1;

		createFromFiles(ResConfig.DIALOG_SPRITE_FILENAME, ResConfig.DIALOG_IMAGE_FILENAME);
		setFrame(FRAME_BACK);
		ignoreCamera = true;
		showed = false;

		text = new CGuiLabel();
		text.create();
		text.setText(texts[0], getWidth() * TEXT_WIDTH);

		int count = 0;
		if (type == E_TYPE.OK)
		{
			count = 1;
		}
		else if (type == E_TYPE.YES_NO)
		{
			count = 2;
		}
		else if (type == E_TYPE.MULTI)
		{
			count = texts.Length - 1;
		}
		buttons = new CGuiMenuButton[count];
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i] = new CGuiMenuButton();
			buttons[i].create(this, i, FRAME_BUTTON_UP, FRAME_BUTTON_DOWN);
			buttons[i].ignoreCamera = true;
			buttons[i].setText(texts[i + 1]);
			buttons[i].showed = false;
			buttons[i].selEnable = false;
		}

		onChangePosite();
	}

	public override void release()
	{
		base.release();
		text.release();
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].release();
		}
	}

	/// <summary>
	/// Puts the dialog at the screen centre at once (callers may move it afterwards) and makes it
	/// visible and its buttons selectable.
	/// </summary>
	public void show()
	{
		setPosite(RenderMgr.getHalfWidth(), RenderMgr.getHalfHeight());
		showed = true;
		text.showText = true;
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].showed = true;
			buttons[i].showText = true;
			buttons[i].selEnable = true;
		}
	}

	public int getIndex()
	{
		return index;
	}

	public void changeMainText(string t)
	{
		text.setText(t, getWidth() * TEXT_WIDTH);
		onChangePosite();
	}

	/// <summary>
	/// From the dialog's own buttons; the first answer is kept and the buttons are disabled.
	/// </summary>
	public void onAction(int action)
	{
		if (index < 0)
		{
			index = action;
		}
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].selEnable = false;
		}
	}

	public override void process()
	{
		base.process();
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].process();
		}
	}

	public override void draw()
	{
		base.draw();
		if (showed)
		{
			text.draw();
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].draw();
			}
		}
	}

	/// <summary>
	/// The buttons share one row near the bottom of the plate, evenly spaced across its width, and
	/// the message is centred in the space above them (in the whole plate when there are none).
	/// </summary>
	protected override void onChangePosite()
	{
		base.onChangePosite();
		// onChangePosite can run during createFromFiles, before the children exist.
		if (text == null || buttons == null)
		{
			return;
		}

		float textBottom = getPositeY() + getMinY();
		for (int i = 0; i < buttons.Length; i++)
		{
			float buttonHeight = buttons[i].getHeight();
			buttons[i].setPosite(getPositeX() + getMinX() + getWidth() * (i + 1) / (buttons.Length + 1),
				getPositeY() + getMinY() + buttonHeight * 0.75f);
			textBottom = getPositeY() + getMinY() + buttonHeight * 1.5f;
		}
		float textTop = getPositeY() + getMaxY();
		text.setPosite(getPositeX() + getCenterX(), (textTop + textBottom) / 2f + text.getHeight() / 2f);
	}
}
