/*
 * Shows the player's total stars in the top-right corner as a right-aligned caption, a star icon
 * and a left-aligned number. setCount must run before the display is shown, because it both sets
 * the texts and computes every position from the screen size and the number's width.
 */
using UnityEngine;


public class CGuiTotalStars : CObject
{
	private CQuadSprite star;
	private CGuiLabel total;
	private CGuiLabel count;

	public void create( )
	{
		star = new CQuadSprite();
		star.createFromFiles(ResConfig.GUI_SPRITE_FILENAME, ResConfig.GUI_IMAGE_FILENAME);
		star.setFrame( 6 );
		star.ignoreCamera = true;

		count = new CGuiLabel();
		count.create( );
		count.setAlign( CText.E_ALIGN.LEFT );

		total = new CGuiLabel();
		total.create();
		total.setAlign( CText.E_ALIGN.RIGHT );
	}
	
	public override void release()
	{
		base.release();
		star.release();
		count.release();
		total.release();
	}

	public void draw()
	{
		star.draw();
		count.draw();
		total.draw();
	}

	public void setShowed( bool showed )
	{
		star.showed = showed;
		count.showText = showed;
		total.showText = showed;
	}

	public void setCount( int ct )
	{
		// The leading space separates the number from the star.
		count.setText(" " + ct.ToString() );
		// The star is placed from the right screen edge with room left for the number's width, so
		// a longer count moves the star and caption left.
		star.setPosite( RenderMgr.getWidth( ) - star.getWidth() - count.getWidth() - star.getCenterX(),
						RenderMgr.getHeight() - star.getCenterY() - star.getHeight() );

		count.setPosite( star.getPositeX()  + star.getMaxX(), 
						 star.getPositeY()  + count.getFontHeight( ) / 2 - total.getFontHeight() * 0.1f );

		total.setText( Localization.getLocText("total") + ": " );
		// The right-aligned caption ends at the star's left edge, so longer localized text grows
		// leftward.
		total.setPosite(star.getPositeX()  + star.getMinX(), 
						 star.getPositeY()  + count.getFontHeight( ) / 2 -  total.getFontHeight() * 0.1f );
	}



}
