/*
 * A panel with a localized purchase message and one button. Pressing the button only sets a flag,
 * which the caller polls with isPushed. create ends hidden, and the button becomes clickable only
 * in onStabilState.
 */
using UnityEngine;

public class CGuiStorePanel : CGuiPanel, IActionReceiver
{
	private CGuiLabel		description;
	private CGuiButton		play;
	
	private bool		pushed;

	public void create( )
	{
		createFromFiles(ResConfig.TUTORIAL_SPRITE_FILENAME, ResConfig.TUTORIAL_IMAGE_FILENAME);
		setFrame( 7 );

		play = new CGuiButton();
		// Action code 0 goes unchecked, because onAction sets pushed for any action.
		play.create( this, 0, ResConfig.BUTTONS_LEVEL_SPRITE_FILENAME, ResConfig.BUTTONS_LEVEL_IMAGE_FILENAME, 16, 17, true );

		description = new CGuiLabel();
		description.create( );

		ignoreCamera = true;
	
		deactivate();
		
		pushed = false;
	}

	public override void release()
	{
		base.release();
		description.release();
		play.release();

	}


	public override void process()
	{
		base.process();
		description.process();
		play.process();
		
	}
	
	public override void draw()
	{
		base.draw();
		play.draw();
		description.draw();
	}
	
	public override void activate()
	{
		base.activate();
		
		description.showText = true;
		description.setText( Localization.getLocText("sight purchase"));
	}
	public override void deactivate()
	{
		base.deactivate();
		
		description.showText = false;
		play.selEnable = false;
		// Clearing the flag keeps a press from an earlier showing from being read again.
		pushed = false;
	}

	public void onAction( int action ) 
	{
		pushed = true;
	}

	public bool isPushed()
	{
		return pushed;
	}

	protected override void onChangePosite()
	{
		base.onChangePosite();
		
		description.setPosite( getPositeX() + getCenterX(), 
							   getPositeY() + getMinY() + description.getHeight( ) + description.getFontHeight( ) );
		
		// The button is placed by proportion of a 624 by 446 layout; for example, a panel 312 wide
		// puts it 278 units right of its left edge.
		play.setPosite( getPositeX() + getMinX() + 556 * getWidth() / 624, 
					    getPositeY() + getMaxY() - 380 * getHeight() / 446 );


	}
	
	protected override void onStabilState()
	{		
		play.selEnable = true;
	}
	
}
