/*
 * Shows an ad banner as a quad sprite that a CDPBannerMgr drives through its IDPBanner callbacks.
 * The manager registers itself through onUse and supplies the banner image through onReinit. It
 * switches touch input on and off with onShow and onHide. A successful tap is reported back to the
 * manager with the last touch-end position.
 */
using UnityEngine;

public class CBanner : CQuadSprite, IDPBanner
{
	RszTexture				tex;
	CDPBannerMgr			mgr;
	Vector2					endPosite;
	
	string					requestAddress;
	
	public CBanner()
	{
		zPrioritet         = -100;
		
		// The address is fixed once, at construction: the AMAZONE partner gets one config address,
		// and every other partner gets the other.
		if(Config.PARTNER == Config.E_PARTNER.AMAZONE)
			requestAddress = "http://ads.example/adsystem/PickAPiggy_Amazon/config.txt";
		else
			requestAddress = "http://ads.example/adsystem/PickAPiggy_GooglePlay/config.txt";
	}
	
	public void onError (object obj) 
	{
		string msg = "DPBanner: " + ((obj != null) ? obj.ToString() : "(null)");
		Debugger.addError(msg);
	}
	
	public void onDebug (object obj) 
	{
		string msg = "DPBanner: " + ((obj != null) ? obj.ToString() : "(null)");
		Debugger.addMessage(msg);
	}
	
	public void onReinit(Texture2D tex2d, Vector2 size)
	{
		// A fresh texture wrapper is built on each call, and the float size is truncated, so a
		// size of 320.7 x 50.9 becomes 320 x 50.
		tex           = new RszTexture();
		tex.orignTex  = tex2d;
		tex.orignWidth  = (int)size.x;
		tex.orignHeight = (int)size.y;
		ignoreCamera    = true;
		createOneSource (tex);
		setSelect       (getRectSelectData(1));
	}
	
	public string getSavePath()
	{
		return Platform.getSavePath();
	}
	
	public Vector2 getPosite2()
	{
		return getPosite();
	}
	
	public void	   setPosite2(Vector2 posite)
	{
		setPosite(posite);
	}

	public override void onTouchEnd(Vector2 posite)
	{
		// Kept only so that onTouchSuccess can pass the release point to the manager.
		endPosite = posite;
	}
	
	public override void onTouchMove(Vector2 posite)
	{
	}
	
	public override void onTouchSuccess()
	{
		// Relies on onUse having set mgr first; before that, mgr is null.
		mgr.onSuccessClick(endPosite);
	}
	
	public void   onShow()
	{
		enableTouch();
	}
	
	public void   onHide()
	{
		// Touch is disabled only if it is currently enabled.
		if(isTouchEnabled())
			disableTouch();
	}
	
	public string getRequestAddress()
	{
		return requestAddress;
	}
	
	public void   setAlpha(float alpha)
	{
		alphaColor = alpha;
	}
	
	public void   onUse(CDPBannerMgr _mgr)
	{
		mgr = _mgr;
	}
}
