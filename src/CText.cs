using UnityEngine;

/// <summary>
/// Text drawn with a bitmap CFont of ResourcesMgr, line by line ('\n' breaks a line). The posite
/// is the top of the first line, in screen coordinates; x is its left end, middle or right end by
/// the alignment. The text keeps its characters in use in the font, and is registered with
/// ResourcesMgr, which calls updateFont after the fonts are reloaded.
/// </summary>
public class CText : CDrawed
{
	public enum E_ALIGN
	{
		LEFT,
		CENTER,
		RIGHT
	}

	private string text;
	private E_FONT fontType;
	private CFont font;
	private E_ALIGN align;

	//!
	public CText()
	{
		text = "";
		align = E_ALIGN.CENTER;
		fontType = E_FONT.WHITE;
		font = findFont(fontType);
		ResourcesMgr.regText(this);
	}

	//! освобождение объекта
	public override void release()
	{
		font.unuseChars(text);
		ResourcesMgr.unregText(this);
		base.release();
	}

	//! сменить шрифт (символы текста переходят в новый)
	public void setFont(E_FONT _fontType)
	{
		CFont newFont = findFont(_fontType);
		newFont.useChars(text);
		font.unuseChars(text);
		font = newFont;
		fontType = _fontType;
	}

	//!
	public CFont getFont()
	{
		return font;
	}

	/// <summary>
	/// The new characters are taken before the old ones are let go, so the ones both share keep
	/// their place in the font.
	/// </summary>
	public void setText(string _text)
	{
		if (_text == null)
		{
			_text = "";
		}
		font.useChars(_text);
		font.unuseChars(text);
		text = _text;
	}

	/// <summary>
	/// The same, with a line broken at a space wherever it would grow wider than maxWidth. A word
	/// wider than maxWidth stays whole on its own line.
	/// </summary>
	public void setText(string _text, float maxWidth)
	{
		if (_text == null)
		{
			_text = "";
		}
		// The characters must be in the font to be measured.
		font.useChars(_text);

		string wrapped = "";
		string[] lines = _text.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string[] words = lines[i].Split(' ');
			string line = words[0];
			for (int j = 1; j < words.Length; j++)
			{
				if (calcLineWidth(line + " " + words[j]) > maxWidth)
				{
					wrapped += line + "\n";
					line = words[j];
				}
				else
				{
					line += " " + words[j];
				}
			}
			wrapped += line;
			if (i < lines.Length - 1)
			{
				wrapped += "\n";
			}
		}

		font.useChars(wrapped);
		font.unuseChars(_text);
		font.unuseChars(text);
		text = wrapped;
	}

	//! никогда не null
	public string getText()
	{
		return text;
	}

	//!
	public void setAlign(E_ALIGN _align)
	{
		align = _align;
	}

	//! ширина самой широкой строки
	public float getWidth()
	{
		float width = 0;
		string[] lines = text.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			width = Mathf.Max(width, calcLineWidth(lines[i]));
		}
		return width;
	}

	//! высота всех строк (пустой текст - 0)
	public float getHeight()
	{
		if (text.Length == 0)
		{
			return 0;
		}
		return text.Split('\n').Length * font.getHeight();
	}

	/// <summary>
	/// The old font objects are already released by ResourcesMgr, so the font is looked up anew and
	/// the characters are taken in it.
	/// </summary>
	public void updateFont()
	{
		font = findFont(fontType);
		font.useChars(text);
	}

	public override void draw()
	{
		if (showed && text.Length > 0)
		{
			RenderMgr.setupMaterial(1, font.getTexture().orignTex);

			string[] lines = text.Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				float x = getPositeX();
				float y = getPositeY() - i * font.getHeight();
				if (align == E_ALIGN.CENTER)
				{
					x -= calcLineWidth(lines[i]) / 2.0f;
				}
				else if (align == E_ALIGN.RIGHT)
				{
					x -= calcLineWidth(lines[i]);
				}
				// Screen positions are shifted the same way as in CDrawedMesh with ignoreCamera, so
				// the text stays in place on screen.
				x = x + (int)Camera2D.getPositeX() - Screen.width / 2;
				y = y + (int)Camera2D.getPositeY() - Screen.height / 2;

				for (int j = 0; j < lines[i].Length; j++)
				{
					CChar ch = font.getChar(lines[i][j]);
					if (ch != null)
					{
						Graphics.DrawMeshNow(ch.getMesh(), new Vector3(x + ch.getDeltaX(), y + ch.getDeltaY(), 0), Quaternion.identity);
						x += ch.getRealWidth();
					}
				}
			}
		}
	}

	private float calcLineWidth(string line)
	{
		float width = 0;
		for (int i = 0; i < line.Length; i++)
		{
			CChar ch = font.getChar(line[i]);
			if (ch != null)
			{
				width += ch.getRealWidth();
			}
		}
		return width;
	}

	private static CFont findFont(E_FONT _fontType)
	{
		if (_fontType == E_FONT.BLACK)
		{
			return ResourcesMgr.getBlackNormalFont();
		}
		else if (_fontType == E_FONT.SMALL_WHITE)
		{
			return ResourcesMgr.getWhiteSmallFont();
		}
		else if (_fontType == E_FONT.SMALL_BLACK)
		{
			return ResourcesMgr.getBlackSmallFont();
		}
		return ResourcesMgr.getWhiteNormalFont();
	}
}
