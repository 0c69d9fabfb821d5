/*
 * A level-complete panel that shows the score, a caption, up to three stars revealed one at a
 * time, an optional high-score stamp and a banner. Callers set starsCount, score and hightScore
 * before activate. onStabilState starts the star sequence and enables the buttons. process then
 * steps two state machines each frame: one reveals stars and bounces the stamp's scale, the other
 * delays next and replay requests. Next and replay report to this panel, which finishes the
 * animation at once, may show a loading caption, and forwards the action to the scene on the
 * second process call after the press.
 */
using UnityEngine;

public class CGuiWinPanel : CGuiPanel, IActionReceiver
{
	/// <summary>
	/// Multiplies panel height to place the high-score stamp in onChangePosite.
	/// </summary>
	private const float STAR_DELTA_X = 1.5f;
	/// <summary>
	/// Seconds between star reveals. HIGHT_MAX and HIGHT_MIN are the stamp's overshoot and
	/// undershoot scales.
	/// </summary>
	private const float DELTA_TIME = 0.33f;
	private const float HIGHT_MAX = 1.20f;
	private const float HIGHT_MIN = 0.8f;

	/// <summary>
	/// Scale units per second; for example, growing from 0 to 1.2 takes 0.15 s.
	/// </summary>
	private const float SCALE_SPEED = 8;

	/// <summary>
	/// The paired WAIT states delay the scene call by one extra process call after the press, which
	/// leaves a drawn frame for the loading caption.
	/// </summary>
	private enum E_STATE
	{
		NONE,
		WAIT_NEXT,
		WAIT_NEXT2,
		WAIT_REPLAY,
		WAIT_REPLAY2
	};



	/// <summary>
	/// Stars are revealed, then the stamp scales 0 to 1.2, down to 0.8, up to 1.0, and the state
	/// returns to NONE.
	/// </summary>
	enum E_SCORE_STATE
	{
		NONE,
		SHOW_STARS,
		HIGHT_MAX,
		HIGHT_MIN,
		HIGHT_NORMAL
	};

	private E_STATE state;
	
	private IActionReceiver	scene;

	private E_SCORE_STATE scoreState;

	/// <summary>
	/// Values above the three star sprites are tolerated by the bounds checks in process and
	/// showScoreAndStars.
	/// </summary>
	public int starsCount;

	public int score;

	public bool hightScore;

	private int curStar;

	private float	leftTime;

	private CGuiButton	skip;
	private CGuiButton	menu;
	private CGuiButton	refresh;
	
	private CQuadSprite[] stars;
	private CQuadSprite starsBack;

	private CQuadSprite	high;

	private CGuiLabel completeText;
	private CGuiLabel scoreText;
	private CGuiLabel loadText;

	public void create( IActionReceiver _scene )
	{
		scene = _scene;
		
		createFromFiles(ResConfig.GUI_LEVEL_SPRITE_FILENAME, ResConfig.GUI_LEVEL_IMAGE_FILENAME);		
		setFrame( 0 );

		ignoreCamera = true;

		skip = new CGuiButton();
		skip.create( this, CSceneLevel.ACTION_NEXT, ResConfig.BUTTONS_LEVEL_SPRITE_FILENAME, ResConfig.BUTTONS_LEVEL_IMAGE_FILENAME, 2, 3, true );

		menu = new CGuiButton();
		// Menu reports directly to the scene, so it skips the fast-forward and the delay that
		// onAction applies to next and replay.
		menu.create( scene, CSceneLevel.ACTION_SELECT, ResConfig.BUTTONS_LEVEL_SPRITE_FILENAME, ResConfig.BUTTONS_LEVEL_IMAGE_FILENAME, 10, 11, true );

		refresh = new CGuiButton();
		refresh.create( this, CSceneLevel.ACTION_REPLAY, ResConfig.BUTTONS_LEVEL_SPRITE_FILENAME, ResConfig.BUTTONS_LEVEL_IMAGE_FILENAME, 4, 5, true );

		stars = new CQuadSprite[ 3 ];
		for ( int i =0; i < stars.Length; i++ ) {
			stars[ i ] = new CQuadSprite();
			stars[ i ].createFromFiles(ResConfig.GUI_LEVEL_SPRITE_FILENAME, ResConfig.GUI_LEVEL_IMAGE_FILENAME);		
			// Star i uses frame 30+i. All stars are placed at the panel position in
			// onChangePosite, so each frame must carry its own star's offset.
			stars[ i ].setFrame( 30 + i );
			stars[ i ].ignoreCamera = true;
		}

		starsBack = new CQuadSprite();
		starsBack.createFromFiles(ResConfig.GUI_LEVEL_SPRITE_FILENAME, ResConfig.GUI_LEVEL_IMAGE_FILENAME);		
		starsBack.setFrame( 29 );
		starsBack.ignoreCamera = true;
		
		completeText = new CGuiLabel();
		completeText.create();
		
		scoreText = new CGuiLabel();
		scoreText.create( );

		loadText = new CGuiLabel();
		loadText.create();


		high = new CQuadSprite();
		// The TRS transform lets process animate the stamp's scale.
		high.transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TRS;		
		high.createFromFiles(ResConfig.GUI_LEVEL_SPRITE_FILENAME, ResConfig.GUI_LEVEL_IMAGE_FILENAME);		
		high.setFrame( 33 );
		high.ignoreCamera = true;

		state = E_STATE.NONE;

		 deactivate();
	}

	public override void release()
	{
		skip.release();
		menu.release();
		refresh.release();
		loadText.release();
		
		base.release();
		
		for ( int i =0; i < stars.Length; i++ ) {
			stars[ i ].release();
		}
		starsBack.release();		
		completeText.release();
		scoreText.release();
		high.release();

		// The banner is hidden on release as well as on deactivate.
		CDPBannerMgr.getBanner().hideBannerNow();
	}

	public override void process()
	{
		base.process();
		skip.process();
		menu.process();
		refresh.process();
		loadText.process();
		
		high.process();

		if ( state == E_STATE.WAIT_NEXT ) {
			state = E_STATE.WAIT_NEXT2;
		}
		else if ( state == E_STATE.WAIT_NEXT2 ) {
			state = E_STATE.NONE;
			scene.onAction( CSceneLevel.ACTION_NEXT );
		}
		else if ( state == E_STATE.WAIT_REPLAY ) {
			state = E_STATE.WAIT_REPLAY2;
		}
		else if ( state ==  E_STATE.WAIT_REPLAY2 ) {
			state = E_STATE.NONE;
			scene.onAction( CSceneLevel.ACTION_REPLAY );
		}

		// Every DELTA_TIME seconds one star is revealed, and once curStar reaches starsCount the
		// next tick starts the stamp or ends. Example: with starsCount 2, stars appear at 0.33 s
		// and 0.66 s and the sequence ends at about 0.99 s. With starsCount 0, the first tick goes
		// straight to the end.
		if ( scoreState == E_SCORE_STATE.SHOW_STARS ) {
			leftTime -= Time.deltaTime;
			if ( leftTime <= 0 ) {
				leftTime = DELTA_TIME;
				if ( curStar >= starsCount ) {
					if ( hightScore ) {
						scoreState = E_SCORE_STATE.HIGHT_MAX;
						high.setScale( 0, 0 );
						high.showed = true;
						SoundsMgr.playSound(ResConfig.SOUND_SCORE_STAMP);
					}
					else
						scoreState = E_SCORE_STATE.NONE;
				}
				else {
					// Counts above three still advance curStar but reveal nothing.
					if ( curStar < stars.Length ) {
						stars[ curStar ].showed = true;
						SoundsMgr.playSound(ResConfig.SOUND_SCORE_STAR);
					}
					curStar++;
				}
			}
		}
		else if ( scoreState == E_SCORE_STATE.HIGHT_MAX ) {
			// Scale changes by SCALE_SPEED per second and is clamped at each bound before moving
			// to the next phase.
			float scale = high.getScaleX() + Time.deltaTime * SCALE_SPEED;

			if ( scale >= HIGHT_MAX ) {
				high.setScale( HIGHT_MAX, HIGHT_MAX );
				scoreState = E_SCORE_STATE.HIGHT_MIN;
			}
			else {
				high.setScale( scale, scale );
			}
		}
		else if ( scoreState == E_SCORE_STATE.HIGHT_MIN ) {
			float scale = high.getScaleX() - Time.deltaTime * SCALE_SPEED;

			if ( scale <= HIGHT_MIN ) {
				high.setScale( HIGHT_MIN, HIGHT_MIN );
				scoreState = E_SCORE_STATE.HIGHT_NORMAL;
			}
			else {
				high.setScale( scale, scale );
			}
		}
		else if ( scoreState == E_SCORE_STATE.HIGHT_NORMAL ) {
			float scale = high.getScaleX() + Time.deltaTime * SCALE_SPEED;
			
			if ( scale >= 1.0f ) {
				high.setScale( 1.0f, 1.0f );
				scoreState = E_SCORE_STATE.NONE;
			}
			else {
				high.setScale( scale, scale );
			}
		}
	}
	
	public override void draw()
	{
		base.draw();
		skip.draw();
		menu.draw();
		refresh.draw();
		
		high.draw();
		starsBack.draw();
		for ( int i =0; i < stars.Length; i++ ) {
			stars[ i ].draw();
		}
				
		completeText.draw();
		scoreText.draw();

		loadText.draw();

		// The banner is drawn only when its manager reports it ready.
		if ( CDPBannerMgr.getBanner().isReady() )
			CDPBannerMgr.getBanner().draw();
	}
	
	public override void activate()
	{
		base.activate();
		
		skip.showed = true;
		menu.showed = true;
		refresh.showed = true;
		
		loadText.showText = false;
		high.showed = true;				
		scoreText.showText = true;
		completeText.showText = true;

		scoreText.setText(Localization.getLocText("score") + ": " + score.ToString() );
		completeText.setText(Localization.getLocText("level complete"));

		
		starsBack.showed = true;
		for ( int i =0; i < stars.Length; i++ ) {
			stars[ i ].showed = false;
		}		
		// The stamp stays hidden until the star sequence reaches it or showScoreAndStars reveals
		// it.
		high.showed = false;
		curStar = 0;
		// SHOW_STARS is entered only in onStabilState, so nothing is revealed before the panel
		// settles.
		scoreState = E_SCORE_STATE.NONE;

		
		CDPBannerMgr.getBanner().showBanner();

	}

	public override void deactivate()
	{
		base.deactivate();
		
		skip.selEnable = false;
		menu.selEnable = false;
		refresh.selEnable = false;
	
		scoreText.showText = false;
		completeText.showText = false;

		loadText.showText = false;
		high.showed = false;
		
		

		skip.showed = false;
		menu.showed = false;
		refresh.showed = false;
		

		for ( int i =0; i < stars.Length; i++ ) {
			stars[ i ].showed = false;
		}
		starsBack.showed = false;


		CDPBannerMgr.getBanner().hideBannerNow();
	}
	
	public void onAction( int action ) 
	{
		// Any action first jumps the score animation to its end state.
		showScoreAndStars();
		
		if ( action == CSceneLevel.ACTION_NEXT || action == CSceneLevel.ACTION_REPLAY ) {
			
			// On slow devices, the score texts are swapped for a loading caption before the
			// delayed scene call.
			if ( !Device.isFast )
			{
				loadText.setText( Localization.getLocText("loading") );
				loadText.showText = true;
				scoreText.showText = false;
				completeText.showText = false;
			}
			if ( action == CSceneLevel.ACTION_NEXT ) 
				state = E_STATE.WAIT_NEXT;
			else if ( action == CSceneLevel.ACTION_REPLAY ) 
				state = E_STATE.WAIT_REPLAY;
		}
	}
	
	protected override void onChangePosite()
	{
		base.onChangePosite();
		

		// Buttons are placed as fractions of a 512 by 246 layout, and on Android 480-wide GUI
		// screens each moves two layout units left.
		if ( Platform.isAndroid() && ResourcesMgr.getGuiScreenWidth() == 480 ) {
			menu.setPosite( getPositeX() + getMinX() + 253 * getWidth() / 512, 
				getPositeY() + getMaxY() - 248 * getHeight() / 246 );
			refresh.setPosite( getPositeX() + getMinX() + 135 * getWidth() / 512, 
				getPositeY() + getMaxY() - 241 * getHeight() / 246 );
			skip.setPosite( getPositeX() + getMinX() + 373 * getWidth() / 512, 
				getPositeY() + getMaxY() - 241 * getHeight() / 246 );
		}
		else {
			menu.setPosite( getPositeX() + getMinX() + 255 * getWidth() / 512, 
				getPositeY() + getMaxY() - 248 * getHeight() / 246 );
			refresh.setPosite( getPositeX() + getMinX() + 137 * getWidth() / 512, 
				getPositeY() + getMaxY() - 241 * getHeight() / 246 );
			skip.setPosite( getPositeX() + getMinX() + 375 * getWidth() / 512, 
				getPositeY() + getMaxY() - 241 * getHeight() / 246 );

		}
		
		completeText.setPosite( getPositeX() + getCenterX(), 
			getPositeY() + getCenterY() + completeText.getFontHeight() * 1.25f );
		
		scoreText.setPosite( getPositeX() + getCenterX(), 
			getPositeY() + getCenterY() - completeText.getFontHeight()* 0.25f );
		
		starsBack.setPosite( getPosite() );


		for ( int i =0; i < stars.Length; i++ ) {
			stars[ i ].setPosite( getPosite() );
		}

		loadText.setPosite( getPositeX() + getCenterX(), getPositeY() + getCenterY() + loadText.getFontHeight() / 2 );
		
		// The stamp sits right of centre, STAR_DELTA_X panel heights below the panel origin.
		high.setPosite( getPositeX() + getWidth() * 0.3f, getPositeY() - getHeight() * STAR_DELTA_X );
	}
	
	/// <summary>
	/// Buttons become clickable and the star sequence starts only here, so the first star appears
	/// DELTA_TIME seconds after the panel settles.
	/// </summary>
	protected override void onStabilState()
	{		
		skip.selEnable = true;
		menu.selEnable = true;
		refresh.selEnable = true;
		
		scoreState = E_SCORE_STATE.SHOW_STARS;
		leftTime = DELTA_TIME;
		
		Analityc.start( );
	
	}

	/// <summary>
	/// Fast-forward: if a score animation is still running, it shows the stamp at full size when
	/// earned and the first starsCount stars. Once the sequence has ended, it does nothing.
	/// </summary>
	private void showScoreAndStars( )
	{
		if ( scoreState != E_SCORE_STATE.NONE ) {
			scoreState = E_SCORE_STATE.NONE;
			if ( hightScore ) {
				high.showed = true;
				high.setScale( 1, 1 );
			}
			for ( int i = 0; i < stars.Length; i ++ ) {
				if ( i < starsCount )
					stars[ i ].showed = true;
			}
			
		}
		
	}




}
