/*
 * A label over a button-atlas frame that draws the same text twice: a black copy, and a white copy
 * raised by a small offset. setText keeps the two copies equal, and onChangePosite places them.
 */
using UnityEngine;

public class CGuiSpriteLabel : CQuadSprite
{


	public bool showText;

	private float delta;

	private CText whiteText;
	private CText blackText;

	public void create( int frame )
	{
		ignoreCamera = true;

		createFromFiles(ResConfig.BUTTONS_SPRITE_FILENAME, ResConfig.BUTTONS_IMAGE_FILENAME);

		enableGameObject();
		enableGui();

		setFrame( frame );
		showText = false;

		 // The offset is scaled by ResConfig.getKoef and cut to whole units; for example, a factor
		 // of 1.5 gives 4.5, stored as 4.
		 delta = (int)(3f * ResConfig.getKoef() );

		whiteText = new CText();
		whiteText.setFont( E_FONT.WHITE );

		blackText = new CText();
		blackText.setFont( E_FONT.BLACK );
						   
		  
	
	}
	public override void release()
	{
		base.release();
		whiteText.release();
		blackText.release();
	}
	public override void draw()
	{
		base.draw();

		// Black is drawn first so the raised white copy lands on top of it, leaving a dark edge
		// below.
		if ( showText ) {
			blackText.draw();
			whiteText.draw();
		}
						
	}
	public void setText( string t )
	{
		whiteText.setText( t );
		blackText.setText( t );		
	}

	protected override void onChangePosite()
	{
		base.onChangePosite();
		whiteText.setPosite( getPositeX(), getPositeY() + delta +
			whiteText.getFont().getHeight( ) / 2 );

		blackText.setPosite( getPositeX(), getPositeY() + blackText.getFont().getHeight( ) / 2 );
	}

}
