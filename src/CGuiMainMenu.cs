/// <summary>
/// Runs the main menu screen. create lays out the buttons in rows derived from the screen height
/// and from which features are enabled. process and draw then run once per frame, and each button
/// reports presses to onAction through IActionReceiver. onAction either switches scene, calls the
/// owning menu scene, or opens the url or gift dialog, while process opens the exit dialog on a
/// back press. While a dialog or the RateMe prompt is up, deactivate hides labels and disables
/// selection, and activate restores them. create must run first, because backgr, play, select and
/// settings are used without null checks, while optional buttons stay null when their feature is
/// off.
/// </summary>
public class CGuiMainMenu : CObject, IActionReceiver {
	public const int ACTION_NONE = 0;
	public const int ACTION_PLAY = 1;
	public const int ACTION_SELECT = 2;
	public const int ACTION_OPTIONS = 3;
	public const int ACTION_GAMECANTER_BOARDS = 4;
	public const int ACTION_SEND_RATE = 5;
	public const int ACTION_FULL = 6;
	public const int ACTION_GAMECANTER_ACHIS = 7;
	public const int ACTION_FACEBOOK = 8;
	public const int ACTION_TWITTER = 9;
	public const int ACTION_GIFT = 10;
	public const int ACTION_GD_URL = 11;
	private const float GC_HEIGHT = 0.15f;
	private CGuiBackgr backgr;
	private CGuiMenuButton play;
	private CGuiMenuButton select;
	private CGuiMenuButton settings;
	private CGuiMenuButton rating;
	private CGuiButton gift;
	private CGuiDialog giftDialog;
	private CGuiDialog exitDialog;
	private CGuiButton facebook;
	private CGuiButton gamecenter;
	private CGuiButton gamecenter2;
	private CGuiButton twitter;
	private CGuiButton gd_icon;
	private CGuiDialog urlDialog;
	private CQuadSprite gd_pics;
	private CSceneMenu scene;
	private float giftAngle;
	private bool hideButtons;
	private bool wantAndroidGift;

	public CGuiMainMenu()
	{
	}

	public void  create( CSceneMenu _scene  )
	{
		this.scene = _scene;
		this.backgr = new CGuiBackgr();
		this.backgr.create();
		this.backgr.getSplash().showed = true;
		float topY;
		// margin is half of the render height left over by the board. Social buttons sit in it,
		// and it is the lower limit for the button rows.
		float margin = (RenderMgr.getHeight() - this.backgr.getBoardHeight()) / 2f;
		// topY is fixed for four known GUI heights. Any other height scales 320 of a 480 base, so
		// a height of 720 gives 480.
		if (ResourcesMgr.getGuiScreenHeight() == 854f)
		{
			topY = 600f;
		}
		else
		{
			if (ResourcesMgr.getGuiScreenHeight() == 800f)
			{
				topY = 544f;
			}
			else
			{
				if (ResourcesMgr.getGuiScreenHeight() == 960f)
				{
					topY = 610f;
				}
				else
				{
					if (ResourcesMgr.getGuiScreenHeight() == 1024f)
					{
						topY = 621f;
					}
					else
					{
						topY = 320f * ResourcesMgr.getGuiScreenHeight() / 480f;
					}
				}
			}
		}
		float rowStep;
		// Spacing between button rows. There are five slots when the game-center row exists and
		// four otherwise. For example, topY 600 and margin 100 give 100 or 125.
		if (PublicRelations.isGameCenterSupport())
		{
			rowStep = (topY - margin) / 5f;
		}
		else
		{
			rowStep = (topY - margin) / 4f;
		}
		// With neither the social row nor the ad icon, topY is lowered by 0.45 of a row. For
		// example, topY 600 with rowStep 100 becomes 555.
		if (!PublicRelations.isSocialSupport() && !Reklama.ENABLED)
		{
			topY -= rowStep * 0.45f;
		}
		// The play button sits half a row below topY. Rating goes one row above it, and select and
		// settings go one and two rows below it.
		float buttonY = topY - 0.5f * rowStep;
		if (PublicRelations.isLevelsRateSupport())
		{
			this.rating = new CGuiMenuButton();
			this.rating.create(this, ACTION_SEND_RATE);
			this.rating.setPosite(RenderMgr.getWidth() / 2f, buttonY + rowStep);
		}
		else
		{
			// Null marks the rating button as absent, and every later use checks for it.
			this.rating = null;
		}
		this.play = new CGuiMenuButton();
		this.play.create(this, ACTION_PLAY);
		this.play.setPosite(RenderMgr.getWidth() / 2f, buttonY);
		this.select = new CGuiMenuButton();
		this.select.create(this, ACTION_SELECT);
		buttonY -= rowStep;
		this.select.setPosite(RenderMgr.getWidth() / 2f, buttonY);
		this.settings = new CGuiMenuButton();
		this.settings.create(this, ACTION_OPTIONS);
		buttonY -= rowStep;
		this.settings.setPosite(RenderMgr.getWidth() / 2f, buttonY);
		if (PublicRelations.isGameCenterSupport())
		{
			this.gamecenter = new CGuiButton();
			this.gamecenter.create(this, ACTION_GAMECANTER_ACHIS, ResConfig.BUTTONS_SPRITE_FILENAME, ResConfig.BUTTONS_IMAGE_FILENAME, 6, 7, false);
			this.gamecenter2 = new CGuiButton();
			this.gamecenter2.create(this, ACTION_GAMECANTER_BOARDS, ResConfig.BUTTONS_SPRITE_FILENAME, ResConfig.BUTTONS_IMAGE_FILENAME, 10, 11, false);
			// settingsBottom is the settings button's lower edge. Both game-center buttons are
			// centred vertically between it and margin, one on each side of play. The gap between
			// them is half a button width, so a width of 80 puts their centres at play's x minus
			// 60 and plus 60.
			float settingsBottom = this.settings.getPositeY() + this.settings.getMinY();
			float gap = this.gamecenter.getWidth() / 2f;
			this.gamecenter.setPosite(this.play.getPositeX() - this.gamecenter.getWidth() / 2f - gap / 2f, (settingsBottom - margin) / 2f + margin);
			this.gamecenter2.setPosite(this.play.getPositeX() + this.gamecenter.getWidth() / 2f + gap / 2f, (settingsBottom - margin) / 2f + margin);
		}
		else
		{
			this.gamecenter = null;
			this.gamecenter2 = null;
		}
		if (PublicRelations.isSocialSupport())
		{
			this.facebook = new CGuiButton();
			this.facebook.create(this, ACTION_FACEBOOK, ResConfig.BUTTONS_SPRITE_FILENAME, ResConfig.BUTTONS_IMAGE_FILENAME, 4, 5, false);
			this.twitter = new CGuiButton();
			this.twitter.create(this, ACTION_TWITTER, ResConfig.BUTTONS_SPRITE_FILENAME, ResConfig.BUTTONS_IMAGE_FILENAME, 8, 9, false);
			// inset splits the vertical space left in margin around a button. Facebook sits inset
			// from the right edge, and twitter sits one button width and another inset further
			// left, both at margin / 2.
			float inset = (margin - this.facebook.getHeight()) / 2f;
			this.facebook.setPosite(RenderMgr.getWidth() - inset - this.facebook.getWidth() * 0.5f, margin / 2f);
			this.twitter.setPosite(RenderMgr.getWidth() - inset * 2f - this.facebook.getWidth() * 1.5f, margin / 2f);
		}
		if (Reklama.is_now && Reklama.ENABLED)
		{
			this.gd_icon = new CGuiButton();
			// The frame pair follows Settings.pr_go. process switches to frames 0 and 1 when the
			// url dialog is accepted, which matches the true branch here.
			if (!Settings.pr_go)
			{
				this.gd_icon.create(this, ACTION_GD_URL, ResConfig.GDICON_SPRITE_FILENAME, ResConfig.GDICON_IMAGE_FILENAME, 2, 3, false);
			}
			else
			{
				this.gd_icon.create(this, ACTION_GD_URL, ResConfig.GDICON_SPRITE_FILENAME, ResConfig.GDICON_IMAGE_FILENAME, 0, 1, false);
			}
			this.gd_icon.setPosite(RenderMgr.getWidth() / 2f, RenderMgr.getHeight() / 12f);
		}
		// Both gift fields are cleared first so that they stay null when gifts are unsupported.
		this.giftDialog = null;
		this.gift = null;
		if (PublicRelations.isGiftSupport())
		{
			this.gift = new CGuiButton();
			// The touch area is a square, one gift width on each side, starting at the gift's min
			// Y.
			this.gift.create(this, ACTION_GIFT, ResConfig.GIFT_SPRITE_FILENAME, ResConfig.GIFT_IMAGE_FILENAME, 0, 0, true);
			CTouch.SRectangle sRectangle;
			sRectangle.selMinX = this.gift.getCenterX() - this.gift.getWidth() / 2f;
			sRectangle.selMinY = this.gift.getMinY();
			sRectangle.selWidth = this.gift.getWidth();
			sRectangle.selHeight = this.gift.getWidth();
			this.gift.setSelect(sRectangle);
			// The gift position is fixed per GUI screen width, with Y measured down from the
			// render height. A width of 480 splits on height 800, 720 splits on a render height of
			// 1200, and unknown widths use 560.
			if (ResourcesMgr.getGuiScreenWidth() == 768f)
			{
				this.gift.setPosite(674f, RenderMgr.getHeight() - 293f);
			}
			else
			{
				if (ResourcesMgr.getGuiScreenWidth() == 320f)
				{
					this.gift.setPosite(288f, RenderMgr.getHeight() - 124f);
				}
				else
				{
					if (ResourcesMgr.getGuiScreenWidth() == 480f)
					{
						if (ResourcesMgr.getGuiScreenHeight() == 800f)
						{
							this.gift.setPosite(428f, RenderMgr.getHeight() - 193f);
						}
						else
						{
							this.gift.setPosite(425f, RenderMgr.getHeight() - 193f);
						}
					}
					else
					{
						if (ResourcesMgr.getGuiScreenWidth() == 540f)
						{
							this.gift.setPosite(488f, RenderMgr.getHeight() - 285f);
						}
						else
						{
							if (ResourcesMgr.getGuiScreenWidth() == 600f)
							{
								this.gift.setPosite(540f, RenderMgr.getHeight() - 283f);
							}
							else
							{
								if (ResourcesMgr.getGuiScreenWidth() == 720f)
								{
									if (RenderMgr.getHeight() >= 1200f)
									{
										this.gift.setPosite(640f, RenderMgr.getHeight() - 382f);
									}
									else
									{
										this.gift.setPosite(640f, RenderMgr.getHeight() - 281f);
									}
								}
								else
								{
									if (ResourcesMgr.getGuiScreenWidth() == 800f)
									{
										this.gift.setPosite(692f, RenderMgr.getHeight() - 289f);
									}
									else
									{
										this.gift.setPosite(560f, RenderMgr.getHeight() - 242f);
									}
								}
							}
						}
					}
				}
			}
		}
		this.giftAngle = 0f;
		this.exitDialog = null;
		this.wantAndroidGift = false;
		Analityc.start();
	}

	/// <summary>
	/// Releases every child. Optional ones are checked for null because create or onAction may have
	/// left them unset.
	/// </summary>
	public override void release()
	{
		this.backgr.release();
		this.play.release();
		this.select.release();
		this.settings.release();
		if (this.facebook != null)
		{
			this.facebook.release();
		}
		if (this.gamecenter != null)
		{
			this.gamecenter.release();
		}
		if (this.gamecenter2 != null)
		{
			this.gamecenter2.release();
		}
		if (this.twitter != null)
		{
			this.twitter.release();
		}
		base.release();
		if (this.rating != null)
		{
			this.rating.release();
		}
		if (this.gift != null)
		{
			this.gift.release();
		}
		if (this.exitDialog != null)
		{
			this.exitDialog.release();
		}
		if (this.urlDialog != null)
		{
			this.urlDialog.release();
		}
		if (this.gd_icon != null)
		{
			this.gd_icon.release();
		}
		if (this.gd_pics != null)
		{
			this.gd_pics.release();
		}
		RateMe.reset();
	}

	/// <summary>
	/// Draws only one layer above the background. The RateMe prompt comes first, then the gift
	/// dialog, then the exit dialog, then the url dialog, and otherwise all buttons. The gift
	/// button stays visible under the RateMe prompt and the gift dialog.
	/// </summary>
	public void  draw()
	{
		this.backgr.draw();
		if (!RateMe.isShowed())
		{
			if (this.giftDialog == null)
			{
				if (this.exitDialog == null)
				{
					// When the url dialog is open but gd_pics is null, nothing beyond the
					// background is drawn.
					if (this.urlDialog != null)
					{
						if (this.gd_pics != null)
						{
							// Dims the whole screen at half alpha behind the picture and dialog.
							RenderMgr.drawFillRect(new UnityEngine.Rect(0f, 0f, RenderMgr.getWidth(), RenderMgr.getHeight()), new UnityEngine.Color(-2f, -2f, -2f, 0.5f), true);
							this.gd_pics.draw();
							this.urlDialog.draw();
						}
					}
					else
					{
						this.play.draw();
						this.select.draw();
						this.settings.draw();
						if (this.facebook != null)
						{
							this.facebook.draw();
						}
						if (this.gamecenter != null && this.gamecenter2 != null)
						{
							this.gamecenter.draw();
							this.gamecenter2.draw();
						}
						if (this.twitter != null)
						{
							this.twitter.draw();
						}
						if (this.gd_icon != null)
						{
							this.gd_icon.draw();
						}
						if (this.gift != null)
						{
							this.gift.draw();
						}
						if (this.rating != null)
						{
							this.rating.draw();
						}
					}
				}
				else
				{
					this.exitDialog.draw();
				}
			}
			else
			{
				if (this.gift != null)
				{
					this.gift.draw();
				}
				this.giftDialog.draw();
			}
		}
		else
		{
			if (this.gift != null)
			{
				this.gift.draw();
			}
			RateMe.draw();
		}
	}

	public void  process()
	{
		this.backgr.process();
		this.play.process();
		this.select.process();
		this.settings.process();
		if (this.facebook != null)
		{
			this.facebook.process();
		}
		if (this.twitter != null)
		{
			this.twitter.process();
		}
		if (this.gd_icon != null)
		{
			this.gd_icon.process();
		}
		// Index 0 saves all data and exits, and 1 closes the dialog and reactivates the menu. Any
		// other index leaves the dialog open.
		if (this.exitDialog != null)
		{
			this.exitDialog.process();
			if (this.exitDialog.getIndex() == 0)
			{
				GameLoaderCom.saveAllData();
				Utils.exit();
			}
			else
			{
				if (this.exitDialog.getIndex() == 1)
				{
					this.exitDialog.release();
					this.exitDialog = null;
					this.activate();
				}
			}
		}
		else
		{
			// A back press opens the exit dialog only when no gift dialog, url dialog or RateMe
			// prompt is showing, so back presses are never stacked.
			if (this.giftDialog == null && this.urlDialog == null && !RateMe.isShowed() && Platform.pushBack())
			{
				string[] options = new string[]{
					Localization.getLocText("exit"),
					Localization.getLocText("yes"),
					Localization.getLocText("no")
				};
				this.exitDialog = new CGuiDialog();
				this.exitDialog.create(CGuiDialog.E_TYPE.YES_NO, options);
				// Deactivating before show keeps the menu buttons from taking presses meant for
				// the dialog.
				this.deactivate();
				this.exitDialog.show();
			}
			if (this.urlDialog != null)
			{
				this.urlDialog.process();
				// Any non-negative index closes the dialog, but only index 0 records the choice.
				// That choice sets pr_go, saves it, and swaps gd_icon to the frames create uses
				// when pr_go is true.
				if (this.urlDialog.getIndex() >= 0)
				{
					if (this.urlDialog.getIndex() == 0)
					{
						PublicRelations.piarTD();
						Settings.pr_go = true;
						Settings.saveData();
						this.gd_icon.setPushFrames(0, 1);
					}
					this.urlDialog.release();
					this.urlDialog = null;
					if (this.gd_pics != null)
					{
						this.gd_pics.release();
						this.gd_pics = null;
					}
					// The picture is released together with the dialog, because draw only shows it
					// while the url dialog exists.
					this.activate();
				}
			}
			if (this.gd_pics != null)
			{
				this.gd_pics.process();
			}
		}
		// The game-center buttons and rating are processed even while a dialog is open, because
		// deactivate has already turned off their selection.
		if (this.gamecenter != null && this.gamecenter2 != null)
		{
			this.gamecenter.process();
			this.gamecenter2.process();
		}
		if (this.rating != null)
		{
			this.rating.process();
		}
		// After a RateMe choice, activateWithoutRate is used rather than activate. activate would
		// call RateMe.make again.
		if (RateMe.isShowed())
		{
			RateMe.process();
			if (RateMe.isSelected())
			{
				RateMe.reset();
				this.activateWithoutRate();
			}
		}
		if (this.gift != null)
		{
			this.gift.process();
			// The gift button rocks. Its angle grows by 1.2566371 per second and wraps at
			// 6.28318548, which takes about 5 seconds. The sine scales it to a rotation between -7
			// and 7.
			this.giftAngle += 1.25663710f * UnityEngine.Time.deltaTime;
			if (this.giftAngle >= 6.28318548f)
			{
				this.giftAngle = 0f;
			}
			this.gift.setRotate(UnityEngine.Mathf.Sin(this.giftAngle) * 7f);
		}
		// The flag is checked before the gift dialog is processed. So a Yes chosen this frame
		// triggers giftAndroidVer on the next process call, after the dialog has been released.
		if (this.wantAndroidGift)
		{
			this.wantAndroidGift = false;
			PublicRelations.giftAndroidVer();
		}
		if (this.giftDialog != null)
		{
			this.giftDialog.process();
			// Any non-negative index closes the dialog, but only index 0 asks for the gift.
			if (this.giftDialog.getIndex() >= 0)
			{
				if (this.giftDialog.getIndex() == 0)
				{
					this.wantAndroidGift = true;
					Analityc.onYesGiftPush();
				}
				this.giftDialog.release();
				this.giftDialog = null;
				this.activate();
			}
		}
	}

	/// <summary>
	/// When RateMe.make(false) returns true, the controls stay deactivated. process calls
	/// activateWithoutRate later, once RateMe.isSelected reports a choice.
	/// </summary>
	public void  activate()
	{
		if (!RateMe.make(false))
		{
			this.activateWithoutRate();
		}
		else
		{
			this.deactivate();
		}
	}

	/// <summary>
	/// Hides the labels and disables selection on every button that exists. After this, presses
	/// reach only the open dialog or prompt.
	/// </summary>
	public void  deactivate()
	{
		this.play.showText = false;
		this.select.showText = false;
		this.settings.showText = false;
		if (this.rating != null)
		{
			this.rating.showText = false;
		}
		this.play.selEnable = false;
		this.select.selEnable = false;
		this.settings.selEnable = false;
		if (this.facebook != null)
		{
			this.facebook.selEnable = false;
		}
		if (this.twitter != null)
		{
			this.twitter.selEnable = false;
		}
		if (this.gd_icon != null)
		{
			this.gd_icon.selEnable = false;
		}
		if (this.gift != null)
		{
			this.gift.selEnable = false;
		}
		if (this.gamecenter != null && this.gamecenter2 != null)
		{
			this.gamecenter.selEnable = false;
			this.gamecenter2.selEnable = false;
		}
		if (this.rating != null)
		{
			this.rating.selEnable = false;
		}
	}

	public void  onAction( int action  )
	{
		if (action == ACTION_PLAY)
		{
			// With no saved level and last level and zone both 0, play starts the comic scene
			// first. Otherwise it goes straight to the level scene.
			if (!LevelsData.isSaveLevelExist() && LevelsData.getLastLevel() == 0 && LevelsData.getLastZone() == 0)
			{
				ScenesMgr.switchScene(new CSceneBeginComix(false));
			}
			else
			{
				ScenesMgr.switchScene(new CSceneLevel(false));
			}
		}
		else
		{
			if (action == ACTION_SELECT)
			{
				// Selection opens at the last zone played.
				this.scene.modeSelectZone(LevelsData.getLastZone());
			}
			else
			{
				if (action == ACTION_OPTIONS)
				{
					this.scene.modeOptions();
				}
				else
				{
					if (action == ACTION_GAMECANTER_ACHIS)
					{
						this.scene.modeGamecenter(true);
					}
					else
					{
						if (action == ACTION_GAMECANTER_BOARDS)
						{
							this.scene.modeGamecenter(false);
						}
						else
						{
							if (action == ACTION_SEND_RATE)
							{
								LevelsRate.sendRates();
							}
							else
							{
								if (action == ACTION_FULL)
								{
									PublicRelations.fullVersion();
								}
								else
								{
									if (action == ACTION_FACEBOOK)
									{
										PublicRelations.facebook();
									}
									else
									{
										if (action == ACTION_TWITTER)
										{
											PublicRelations.twitter();
										}
										else
										{
											if (action == ACTION_GD_URL)
											{
												// The picture is built only when Reklama.is_done,
												// but the dialog opens in both cases.
												if (Reklama.is_done)
												{
													this.gd_pics = new CQuadSprite();
													this.gd_pics.createFromFiles(ResConfig.GD_SPRITE_FILENAME, ResConfig.GD_IMAGE_FILENAME);
													this.gd_pics.setFrame(0);
													this.gd_pics.ignoreCamera = true;
													this.gd_pics.setPosite(RenderMgr.getWidth() / 4f, RenderMgr.getHeight() * 0.6f);
												}
												string[] options = new string[]{
													Localization.getLocText("gd_download"),
													Localization.getLocText("yes"),
													Localization.getLocText("no")
												};
												this.urlDialog = new CGuiDialog();
												this.urlDialog.create(CGuiDialog.E_TYPE.YES_NO, options);
												this.urlDialog.setPositeY(RenderMgr.getHeight() * 0.5f);
												this.deactivate();
												this.urlDialog.show();
												// This overrides the position set when the picture
												// was created. The picture moves left of centre by
												// half of Reklama.wide, at the dialog's Y.
												if (this.gd_pics != null)
												{
													this.gd_pics.setPosite(RenderMgr.getWidth() / 2f - Reklama.wide / 2, this.urlDialog.getPositeY());
												}
											}
											else
											{
												// Opens the gift dialog. Its Yes answer is handled
												// in process through wantAndroidGift.
												if (action == ACTION_GIFT)
												{
													Analityc.onGiftPush();
													this.giftDialog = new CGuiDialog();
													string[] options = new string[]{
														Localization.getLocText("tell"),
														Localization.getLocText("yes"),
														Localization.getLocText("no")
													};
													this.giftDialog.create(CGuiDialog.E_TYPE.YES_NO, options);
													this.deactivate();
													this.giftDialog.show();
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Reverses deactivate and reloads the labels from Localization each time, except rating, which
	/// gets fixed English text.
	/// </summary>
	private void  activateWithoutRate()
	{
		this.play.showText = true;
		this.select.showText = true;
		this.settings.showText = true;
		if (this.rating != null)
		{
			this.rating.showText = true;
		}
		this.play.selEnable = true;
		this.select.selEnable = true;
		this.settings.selEnable = true;
		if (this.facebook != null)
		{
			this.facebook.selEnable = true;
		}
		if (this.twitter != null)
		{
			this.twitter.selEnable = true;
		}
		if (this.gd_icon != null)
		{
			this.gd_icon.selEnable = true;
		}
		if (this.gift != null)
		{
			this.gift.selEnable = true;
		}
		if (this.gamecenter != null && this.gamecenter2 != null)
		{
			this.gamecenter.selEnable = true;
			this.gamecenter2.selEnable = true;
		}
		if (this.rating != null)
		{
			this.rating.selEnable = true;
		}
		this.play.setText(Localization.getLocText("play"));
		this.select.setText(Localization.getLocText("select level"));
		this.settings.setText(Localization.getLocText("settings"));
		if (this.rating != null)
		{
			this.rating.setText("Rate this level");
		}
	}
}
