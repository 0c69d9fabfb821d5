/*
 * Shows a zone-selection screen with one zone at a time over a window background, plus
 * previous/next and back buttons, the zone name, the zone's star count and the player's total
 * stars. create must run first: it builds every child and reads the pan origin from the background
 * window. activate then turns input on and calls setViewZone, which asks LevelsData whether the
 * zone is locked and updates what is shown. While the shown zone is unlocked, each process call
 * slides its picture toward a random target offset inside the window. Button presses come back
 * through onAction, and touching the panel itself opens level selection for the shown zone.
 */
using System;
using UnityEngine;

public class CGuiSelectZone : CQuadSprite, IActionReceiver
{
	/// <summary>
	/// Action codes given to the child buttons in create and dispatched in onAction.
	/// </summary>
	public const int ACTION_PREV_ZONE	=	0;
	public const int ACTION_NEXT_ZONE	=	1;
	public const int ACTION_BACK		=	2;
	public const int ACTION_BUY_FULL	=	3;

	private CQuadSprite zone;
	private CQuadSprite lockedZone;
	private CGuiButton leftButton;
	private CGuiButton rightButton;
	private CGuiButton backButton;
	private CGuiSpriteLabel zoneName;

	private CQuadSprite zoneStats;

	private CGuiBackgr backgr;

	private CGuiStarsCount starsCount;

	private CGuiTotalStars total;

	/// <summary>
	/// zoneDeltaPosite is the picture's current pan offset and moves toward zoneTargetPosite.
	/// zoneTranslate is the window corner (min X, max Y) that the offset is added to.
	/// </summary>
	private Vector2 zoneDeltaPosite;
	private Vector2 zoneTranslate;
	private Vector2 zoneTargetPosite;

	/// <summary>
	/// Set in setViewZone when total stars are below the zone's unlock count. draw and process use
	/// it to choose between the locked sprite and the panning picture.
	/// </summary>
	private bool zoneLocked;

	private int viewZone;

	private CSceneMenu scene;

	public void create( CSceneMenu _scene )
	{
		scene = _scene;

		ignoreCamera = true;

		// The panel uses frame 0 of the GUI atlas, and lockedZone uses frame 1 of the same atlas.
		createFromFiles(ResConfig.GUI_SPRITE_FILENAME, ResConfig.GUI_IMAGE_FILENAME);
		setFrame(0);

		setSelect(getRectSelectData(1f));

		leftButton = new CGuiButton();
		leftButton.create( this, ACTION_PREV_ZONE, ResConfig.BUTTONS_SPRITE_FILENAME, ResConfig.BUTTONS_IMAGE_FILENAME, 2, 3, false );

		rightButton = new CGuiButton();
		// Uses the same frames as the left button, mirrored, so one arrow image serves both
		// directions.
		rightButton.create( this, ACTION_NEXT_ZONE, ResConfig.BUTTONS_SPRITE_FILENAME, ResConfig.BUTTONS_IMAGE_FILENAME, Spriter.E_TRANSFORM.MIRROR, 2, 3, false );

		enableTouch();

		zone = new CQuadSprite();
		zone.createFromFiles(ResConfig.GUI_ZONE_BACKGR_SPRITE_FILENAME, ResConfig.GUI_ZONE_BACKGR_IMAGE_FILENAME);
		zone.showed = false;
		zone.transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TRS;
		// The picture is scaled to 1.2, and randomZoneDelta pans over whatever part of it extends
		// past the window.
		zone.setScale(1.2f, 1.2f);

		total = new CGuiTotalStars( );
		total.create();
		
		lockedZone = new CQuadSprite();
		lockedZone.createFromFiles(ResConfig.GUI_SPRITE_FILENAME, ResConfig.GUI_IMAGE_FILENAME);
		lockedZone.setFrame(1);
		lockedZone.showed = false;

		backButton = new CGuiButton();
		backButton.create( this, ACTION_BACK, ResConfig.BUTTONS_SPRITE_FILENAME, ResConfig.BUTTONS_IMAGE_FILENAME, 0, 1, false );
		backButton.setPosite( backButton.getWidth() * 0.58f, backButton.getHeight() * 0.58f );

		zoneName = new CGuiSpriteLabel();
		zoneName.create(14);

		zoneStats = new CQuadSprite();
		zoneStats.createFromFiles(ResConfig.BUTTONS_SPRITE_FILENAME, ResConfig.BUTTONS_IMAGE_FILENAME);
		zoneStats.setFrame(16);

		backgr = new CGuiBackgr();
		backgr.create();

		starsCount = new CGuiStarsCount();
		starsCount.create();

		zoneDeltaPosite = new Vector2(0, 0);
		// Must run after backgr.create, because the pan origin is read from the background's
		// window.
		zoneTranslate.x = backgr.getWindow().getPositeX() + backgr.getWindow().getMinX();
		zoneTranslate.y = backgr.getWindow().getPositeY() + backgr.getWindow().getMaxY();


		viewZone = 0;

		// Placed last, because the layout in onChangePosite reads the children created above.
		setPosite( backgr.getWindow().getPositeX() + backgr.getWindow().getCenterX(),
				   backgr.getWindow().getPositeY() + backgr.getWindow().getMaxY() );

	}
	public override void release()
	{
				
		base.release();
		zone.release();
		leftButton.release();
		rightButton.release();
		zoneName.release();
		zoneStats.release();
		backgr.release();
		lockedZone.release();
		backButton.release();
		starsCount.release();
		total.release();

	}
	public override void draw()
	{
		// The picture is drawn before backgr so the background window frames it, while the locked
		// image is drawn on top of backgr.
		if ( !zoneLocked )
			zone.draw();
		backgr.draw();
		if ( zoneLocked )
			lockedZone.draw();
		base.draw();
		leftButton.draw();
		rightButton.draw();
		zoneName.draw();
		zoneStats.draw();
		backButton.draw();

		starsCount.draw();
		total.draw();
	}
	public override void process()
	{
		backgr.process();

		base.process();
		zone.process();
		leftButton.process();
		rightButton.process();
		zoneName.process();
		zoneStats.process();
		lockedZone.process();
		backButton.process();
		starsCount.process();

		// Moves the offset a fixed distance per second toward the target. Example: viewZoneVelos
		// 100 and a 0.02 s frame give a 2-unit step. On the first frame both vectors are zero, and
		// Unity's Normalize leaves a zero vector at zero, so nothing moves and a target is picked
		// at once.
		if ( !zoneLocked ) {
			Vector2 delta = zoneTargetPosite - zoneDeltaPosite;
			delta.Normalize();
			delta = delta * ResConfig.viewZoneVelos * Time.deltaTime;
			zoneDeltaPosite += delta;
			zone.setPosite( zoneTranslate.x + zoneDeltaPosite.x, zoneTranslate.y + zoneDeltaPosite.y );

			// The remaining distance is compared with the per-second speed, not the per-frame
			// step. While a frame lasts under a second, the target is therefore replaced before a
			// step can pass it.
			Vector2 rest = zoneTargetPosite - zoneDeltaPosite;
			if ( rest.magnitude < ResConfig.viewZoneVelos ) {
				randomZoneDelta();
			}

		}


		// The platform back key does the same as the back button.
		if ( Platform.pushBack() ) {
			onAction(ACTION_BACK);
		}
		
	}

	/// <summary>
	/// Turns back on the input that deactivate switched off and refreshes the total from
	/// LevelsData. The panel's own selEnable is left to setViewZone, which enables it only for
	/// unlocked zones.
	/// </summary>
	public void activate( int _viewZone )
	{
		zoneName.showText = true;
		leftButton.selEnable = true;
		rightButton.selEnable = true;
		backButton.selEnable = true;
		starsCount.showText = true;

		total.setCount( LevelsData.getSumStarsCount() );
		total.setShowed( true );
		
		setViewZone( _viewZone );
	}

	public void deactivate()
	{
		zoneName.showText = false;
		leftButton.selEnable = false;
		rightButton.selEnable = false;
		backButton.selEnable = false;
		starsCount.showText = false;
		selEnable = false;
		total.setShowed( false );

	}

	/// <summary>
	/// Next is clamped to the last zone index. Previous relies on setViewZone hiding and disabling
	/// the left button at zone 0.
	/// </summary>
	public void onAction( int action )
	{
		if ( action == ACTION_PREV_ZONE ) {
			setViewZone( viewZone - 1 );
		}
		else if ( action == ACTION_NEXT_ZONE ) {
			if ( viewZone + 1 >= LevelsData.getZonesCount() )
				setViewZone( viewZone );
			else
				setViewZone( viewZone + 1 );
		}
		else if ( action == ACTION_BACK ) {
			scene.modeMainMenu();
		}
		else if ( action == ACTION_BUY_FULL ) {
			PublicRelations.fullVersion();
		}
	}

	/// <summary>
	/// setViewZone clears selEnable for locked zones, which keeps this touch from opening them.
	/// </summary>
	public override void onTouchSuccess()
	{
		scene.modeSelectLevel( viewZone );
	}

	public int getViewZone()
	{
		return viewZone;
	}

	/// <summary>
	/// Example: with 20 total stars and a zone needing 30, the zone is locked and the green star
	/// shows 30. With 40 stars, the yellow star shows getSumStarsCount for that zone.
	/// </summary>
	public void setViewZone( int newZoneIndex )
	{
		total.setShowed( true );
		zoneName.showed = true;
		zoneName.showText = true;
		zoneStats.showed = true;
		starsCount.setShowed( true );
		zone.showed = true;

		viewZone = newZoneIndex;
		zoneLocked = LevelsData.getSumStarsCount() < LevelsData.getZoneData( viewZone ).unlockStarsCount;

		if ( zoneLocked ) {
			selEnable = false;
			lockedZone.showed = true;
			zone.showed = false;
			backgr.getWindow().showed = true;
			starsCount.greenStar();
			starsCount.setText(LevelsData.getZoneData( viewZone ).unlockStarsCount.ToString());
		}
		else {
			selEnable = true;
			lockedZone.showed = false;
			zone.showed = true;
			// The zone index doubles as the frame in the zone-background atlas, so frame order
			// must match zone order.
			zone.setFrame( viewZone );
			backgr.getWindow().showed = false;
			starsCount.yellowStar();
			starsCount.setText(LevelsData.getSumStarsCount( viewZone ).ToString());
			zone.setPosite( zoneTranslate.x + zoneDeltaPosite.x, zoneTranslate.y + zoneDeltaPosite.y );
		}
	
		zoneName.setText( Localization.getLocText( LevelsData.getZoneData( viewZone ).name ) );

		// Arrows and their background parts are hidden at the first and last zone; with a single
		// zone, both are hidden.
		if ( viewZone == 0 ) {
			leftButton.showed = false;
			leftButton.selEnable = false;
			backgr.getLeft().showed = false;
		}
		else {
			leftButton.showed = true;
			leftButton.selEnable = true;
			backgr.getLeft().showed = true;
		}

		if ( viewZone == LevelsData.getZonesCount() - 1 ) {
			rightButton.showed = false;
			rightButton.selEnable = false;
			backgr.getRight().showed = false;
		}
		else {
			rightButton.showed = true;
			rightButton.selEnable = true;
			backgr.getRight().showed = true;
		}

	
	
	}

	protected override void onChangePosite()
	{
		base.onChangePosite();
		lockedZone.setPosite( getPosite() );
		

		zone.setPosite( getPositeX() + zoneTranslate.x + zoneDeltaPosite.x, 
						getPositeY()  + zoneTranslate.y + zoneDeltaPosite.y );
		zoneName.setPosite( getPositeX(), getPositeY() + zoneName.getHeight() * 0.1f );
		zoneStats.setPosite( getPositeX(), getPositeY()  - getHeight( ) + zoneName.getHeight()* 0.4f );	
		starsCount.setPosite( zoneStats.getPositeX() + zoneStats.getCenterX(), 
							  zoneStats.getPositeY() + zoneStats.getCenterY( ) + starsCount.getFontHeight( ) / 2 );

		// Arrows sit just outside the board width, centred on the window. On a GUI screen 600
		// wide, each is pushed 12 units further out.
		float areaWidth = backgr.getBoardWidth();

		float delta = 0;
		if ( ResourcesMgr.getGuiScreenSize().x == 600 )
			delta = 12;
		leftButton.setPosite( ( ResourcesMgr.getGuiScreenWidth() - areaWidth )/ 2 - delta, 
							  backgr.getWindow().getPositeY() + backgr.getWindow().getCenterY() );

		rightButton.setPosite( ( ResourcesMgr.getGuiScreenWidth() + areaWidth )/ 2 + delta, 
							   backgr.getWindow().getPositeY() + backgr.getWindow().getCenterY() );

	}

	/// <summary>
	/// Picks a target that keeps the scaled picture covering the window: x in [-excess width, 0]
	/// and y in [0, excess height]. Example: a picture 500 wide at scale 1.2 over a 400-wide window
	/// gives x between -200 and 0.
	/// </summary>
	private void randomZoneDelta( )
	{
		zoneTargetPosite.x = UnityEngine.Random.Range( -(zone.getWidth() * zone.getScaleX() - backgr.getWindow().getWidth()), 0 );
		zoneTargetPosite.y = UnityEngine.Random.Range( 0, zone.getHeight() * zone.getScaleY() - backgr.getWindow().getHeight() );
	}

}
