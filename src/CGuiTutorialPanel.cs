/*
 * A tutorial overlay. show picks a tutorial image frame and caption text and then shows the panel.
 * Its play button reports ACTION_CONTINUE back to the receiver given to create. activate makes the
 * button visible, but it is clickable only after onStabilState, and deactivate turns off both
 * visibility and clicks.
 */
using UnityEngine;

public class CGuiTutorialPanel : CGuiPanel, IActionReceiver
{
	
	private IActionReceiver		scene;
	private CGuiButton			play;
	private CGuiLabel			description;
	
	public void create( IActionReceiver _scene )
	{
		scene = _scene;
		
		createFromFiles(ResConfig.TUTORIAL_SPRITE_FILENAME, ResConfig.TUTORIAL_IMAGE_FILENAME);		

		play = new CGuiButton();
		// The button reports to this panel rather than straight to the receiver, and onAction
		// forwards only ACTION_CONTINUE.
		play.create( this, CSceneLevel.ACTION_CONTINUE, ResConfig.BUTTONS_LEVEL_SPRITE_FILENAME, ResConfig.BUTTONS_LEVEL_IMAGE_FILENAME, 16, 17, true );

		setFrame( 0 );

		description = new CGuiLabel();
		description.create( );

		ignoreCamera = true;
		// Starts hidden until show is called.
		deactivate();

	}

	public override void release()
	{
		base.release();
		play.release();
		description.release();
	}
	

	public override void process()
	{
		base.process();
		
		play.process();
		description.process();
		
	}
	
	public override void draw()
	{
		base.draw();
		play.draw();
		description.draw();
	}
	
	/// <summary>
	/// Frame and text are set before show() runs, so the panel appears with the requested content.
	/// </summary>
	public void show( int tutIndex, string descrText )
	{
		setFrame( tutIndex );
		description.setText( descrText );
		show();
	}
	
	public override void activate()
	{
		base.activate();
		
		
		play.showed = true;
		description.showText = true;
	}
	public override void deactivate()
	{
		base.deactivate();
		
		play.selEnable = false;
		play.showed = false;
		// The caption is hidden on deactivate whenever it has text.
		if ( description.getText().Length > 0 )
			description.showText = false;

	}

	public void onAction( int action ) 
	{
		if ( action == CSceneLevel.ACTION_CONTINUE ) {
			scene.onAction( CSceneLevel.ACTION_CONTINUE );
		}
	}


	protected override void onChangePosite()
	{
		base.onChangePosite();
		

		// The caption sits near the panel bottom, raised by its own height plus half a font line.
		description.setPosite( getPositeX() + getCenterX(), 
							   getPositeY() + getMinY() + description.getHeight( ) + description.getFontHeight() / 2  );

		// Uses the same proportional placement as the store panel, from a 624 by 446 layout.
		play.setPosite( getPositeX() + getMinX() + 556 * getWidth() / 624, 
					    getPositeY() + getMaxY() - 380 * getHeight() / 446 );

	}
	
	protected override void onStabilState()
	{		
		play.selEnable = true;
	}
	
}
