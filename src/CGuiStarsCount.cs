/*
 * A left-aligned label with a star icon to its left. The green frame is used for a locked zone's
 * requirement and the yellow one for earned stars, and setShowed toggles icon and text together.
 */
using UnityEngine;

public class CGuiStarsCount : CGuiLabel
{
	
	private CQuadSprite star;

	public override void create( )
	{
		base.create( );
	
		setAlign( CText.E_ALIGN.LEFT );

		star = new CQuadSprite();
		star.createFromFiles(ResConfig.GUI_SPRITE_FILENAME, ResConfig.GUI_IMAGE_FILENAME);
		yellowStar();
		star.ignoreCamera = true;

	}

	public void greenStar()
	{
		star.setFrame( 5 );
	}

	public void yellowStar()
	{
		star.setFrame( 6 );
	}
	
	public override void release()
	{
		base.release();
		star.release();
	}
	

	public override void draw()
	{
		base.draw();
		star.draw();
	}
	
	public void setShowed( bool showed )
	{
		star.showed = showed;
		showText = showed;
	}
	
	protected override void onChangePosite()
	{
		base.onChangePosite();
		// The null check covers position changes made before create has built the star.
		if (star != null)
		{
			// The star sits 0.6 of its width left of where the text starts, and slightly below the
			// label origin.
			star.setPosite( getPositeX() - star.getWidth() * 0.6f,
				getPositeY() - getFontHeight() * 0.4f );
		}
	}
}
