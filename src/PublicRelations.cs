/*
 * Holds the game's static feature switches and its external links. init sets the switches from
 * Config.PARTNER, the screen size and the EDITOR_ENABLE override, and the rest of the game reads
 * them through the is…Support getters. The link methods open a store, social or survey page,
 * choosing the target by partner, through UnityEngine.Application.OpenURL or Utils.shareMessage.
 */
using System;

public class PublicRelations
{
	/// <summary>
	/// When this is set, init finishes by replacing most switches: it turns off ratings,
	/// achievements, game center and analytics, and turns on gifts and motors.
	/// </summary>
	public static bool EDITOR_ENABLE		= false;
	public static bool SHOW_LEVEL_INFO	= false;
	public static bool CHEATS			= false;	
	
	static bool	socialsSupport;
	static bool	ratemeSupport;
	static bool	achisSupport;
	static bool	levelsRateSupport;
	static bool	gamecenterSupport;
	static bool	giftSupport;
	static bool analitycSupport;
	/// <summary>
	/// This is true before init runs. After that, init sets it from the screen size.
	/// </summary>
	static bool	motorsSupport = true;
	
	public static void init()
	{		
		// The rate-me and gift switches are off only for the SELF_UNSOCIAL partner. Socials are on
		// only for SELF.
		ratemeSupport			= (Config.PARTNER != Config.E_PARTNER.SELF_UNSOCIAL);
		// Every path through init leaves levelsRateSupport false, so the checks in LevelsRate
		// depend on this assignment.
		levelsRateSupport		= false;
		gamecenterSupport		= false;
		achisSupport			= false;
		giftSupport				= (Config.PARTNER != Config.E_PARTNER.SELF_UNSOCIAL);
		// Motors are turned off only when the render size is exactly 320 by 480.
		motorsSupport			= !(RenderMgr.getWidth()==320 && RenderMgr.getHeight()==480);
		analitycSupport			= true;
		socialsSupport			= (Config.PARTNER == Config.E_PARTNER.SELF);
		
		if(PublicRelations.EDITOR_ENABLE)
		{
			ratemeSupport			= false;
			achisSupport			= false;
			levelsRateSupport		= false;
			gamecenterSupport		= false;
			giftSupport				= true;
			motorsSupport			= true;
			analitycSupport			= false;
		}		
	}
	
	public static bool isAnalitycSupport()
	{
		return analitycSupport;
	}
	
	public static void giftIPhoneVer()
	{
		UnityEngine.Application.OpenURL("https://buy.itunes.apple.com/WebObjects/MZFinance.woa/wa/giftSongsWizard?gift=1&salableAdamId=445395103&productType=C&pricingParameter=STDQ" );		
	}
	
	public static void giftIPadVer()
	{
		UnityEngine.Application.OpenURL("https://buy.itunes.apple.com/WebObjects/MZFinance.woa/wa/giftSongsWizard?gift=1&salableAdamId=446320564&productType=C&pricingParameter=STDQ" );		
	}
	
	/// <summary>
	/// Shares a localized message with a store link appended, picked by partner. KOREA and AMAZONE
	/// have their own links, and every other partner gets the default one.
	/// </summary>
	public static void giftAndroidVer()
	{
		if(Config.PARTNER == Config.E_PARTNER.KOREA)
		{
            Utils.shareMessage(Localization.getLocText("tell select"), Localization.getLocText("tell theme"),
                Localization.getLocText("tell text") + " http://www.tstore.co.kr/userpoc/game/viewProduct.omp?insDpCatNo=DP04004&insProdId=0000258190");
		}
		else if (Config.PARTNER == Config.E_PARTNER.AMAZONE)
		{
            Utils.shareMessage(Localization.getLocText("tell select"), Localization.getLocText("tell theme"),
                Localization.getLocText("tell text") + " http://www.amazon.com/gp/mas/dl/android?p=com.torvazo.pickapiggy");
		}
		else
		{
			Utils.shareMessage(Localization.getLocText("tell select"), Localization.getLocText("tell theme"),
				Localization.getLocText("tell text") + " http://market.android.com/details?id=com.torvazo.pickapiggy");
		}
	}
	
	public static bool isGiftSupport()
	{
		return giftSupport;
	}
	
	public static bool isMotorsSupport()
	{
		return motorsSupport;
	}

	/// <summary>
	/// Opens the store page for the current partner. KOREA and AMAZONE have their own pages, and
	/// the rest use a market: URI.
	/// </summary>
	public static void rateMe()
	{
		if(Config.PARTNER == Config.E_PARTNER.KOREA)
		{
			UnityEngine.Application.OpenURL("http://www.tstore.co.kr/userpoc/game/viewProduct.omp?insDpCatNo=DP04004&insProdId=0000258190");
		}
		else if (Config.PARTNER == Config.E_PARTNER.AMAZONE)
		{
			UnityEngine.Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=com.torvazo.pickapiggy");
		}
		else
		{
			UnityEngine.Application.OpenURL("market://details?id=com.torvazo.pickapiggy");
		}	
	}

    public static string getAnalitycAccount()
    {
        return "YOUR_ANALYTICS_ACCOUNT";
    }
	
	/// <summary>
	/// KOREA opens a social page. Every other partner opens a survey page whose name ends with the
	/// current language string.
	/// </summary>
	public static void blank()
	{		
		if(Config.PARTNER == Config.E_PARTNER.KOREA)
		{
		    UnityEngine.Application.OpenURL("http://www.facebook.com/pickapiggy.kr");
		}
		else
		{
            UnityEngine.Application.OpenURL("http://studio.example/survey/public/survey.php?name=piggy_android_" + Localization.getLanguageString());
		}
	}
	
	public static void fullVersion()
	{
		if(Config.PARTNER == Config.E_PARTNER.KOREA)
		{
			UnityEngine.Application.OpenURL("http://www.tstore.co.kr/userpoc/game/viewProduct.omp?insDpCatNo=DP04004&insProdId=0000258190");
		}
		else if (Config.PARTNER == Config.E_PARTNER.AMAZONE)
		{
			UnityEngine.Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=com.torvazo.pickapiggy");
		}
		else
		{
			UnityEngine.Application.OpenURL("market://details?id=com.torvazo.pickapiggy");
		}
	}
	
	public static void facebook()
	{
		UnityEngine.Application.OpenURL("http://www.facebook.com/pickapiggy");
	}

	public static void twitter()
	{
		UnityEngine.Application.OpenURL("http://twitter.com/Pick_a_Piggy");
	}
	
	public static void piarTD()
	{
		if (Config.PARTNER == Config.E_PARTNER.AMAZONE)
		{
			UnityEngine.Application.OpenURL("http://amzn.com/B008RKXZRA");
		}
		else
		{
			UnityEngine.Application.OpenURL("market://details?id=com.torvazo.goaldefense");
		}
	}

    /// <summary>
    /// Reklama.init compares the local current time with this date, and the date depends on the
    /// partner.
    /// </summary>
    public static DateTime getPiarTDDate()
    {
        if (Config.PARTNER == Config.E_PARTNER.AMAZONE)
            return new DateTime(2012, 10, 1);
        else
			return new DateTime(2012, 9, 1);
    }
	
	public static bool isRateMeSupport()
	{
		return ratemeSupport;
	}
	
	public static bool isLevelsRateSupport()
	{
		return levelsRateSupport;
	}
	
	public static bool isAchisSupport()
	{
		return achisSupport;
	}
	
	public static bool isGameCenterSupport()
	{
		return gamecenterSupport;
	}
	
	public static bool isSocialSupport()
	{
		return socialsSupport;
	}
}
