/*
 * Drives a remotely configured image banner through a per-frame state machine. process() loads a
 * key=value config and then an image over WWW, computes slide or fade positions, and animates show
 * and hide. The config and image are cached in the IDPBanner's save path, so a failed request can
 * fall back to the last stored copy. The IDPBanner draws the banner and receives positions, alpha
 * and callbacks. A resumer GameObject reports app resume so the config is refetched after a day.
 * Callers run process() each frame and draw() in the GUI pass; show and hide requests only act
 * once the state reaches HIDED.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class CDPBannerMgr
{
	const float SPEED_640X=800f;
	const float ALPHA_SPEED=2.0f;
	const string CACHE_CONFIG_FILE="banner_config.dat";
	const string CACHE_IMAGE_FILE="banner_image.dat";
	/// <summary>
	/// Seconds in a day; onApplicationResume compares the seconds since the last good config load
	/// against it.
	/// </summary>
	const long UPDATE_CONFIG_TIME=24*60*60; // 24 часа
	WWW request;
	Texture2D imageTex;
	/// <summary>
	/// Static, so it is shared by every instance, and each constructor given a non-null banner
	/// overwrites it.
	/// </summary>
	static IDPBanner banner;
	GameObject resumer;
	Vector2 imageSize;
	Dictionary<string, string> config;
	/// <summary>
	/// The enum order is relied on: isReady, draw and showBannerAfter compare states with &gt;= and
	/// &gt;.
	/// </summary>
	E_STATE state=E_STATE.LOAD_INFO;
	Vector2 screenSize;
	float bannerSpeed;
	Vector2 hidePosite;
	Vector2 showPosite;
	Vector2 closePosite;
	float closeRadius;
	/// <summary>
	/// Minimum gap between shows, in seconds, taken from time_delta minutes.
	/// </summary>
	long showTimeDelta;
	bool centered;
	float alpha;
	/// <summary>
	/// Time.time of the previous process() call, which gives the per-frame delta for the
	/// animations.
	/// </summary>
	float lastTime;
	/// <summary>
	/// Set when a show is requested during loading; INIT_BANNER consumes it once the banner is
	/// ready.
	/// </summary>
	bool showAfterInit;
	DateTime lastShowTime=new DateTime(1989, 3, 9);
	/// <summary>
	/// Stays DateTime.MinValue until a config passes checkConfig, so an instance that never loaded
	/// one restarts on any resume.
	/// </summary>
	DateTime loadConfigTime;
	
	static private CDPBannerMgr cdpMgr;
	
	/// <summary>
	/// With a null banner the state becomes DISABLED and no request starts. Otherwise the manager
	/// registers itself with the banner, creates the resumer object and starts the config download.
	/// </summary>
	public CDPBannerMgr(IDPBanner _banner, Vector2 _screenSize)
	{
		if(_banner!=null)
		{
			banner=_banner;
			screenSize=_screenSize;
			banner.onUse(this);
			resumer=new GameObject("DPBanner.Resumer");
			DPResumerCom com=resumer.AddComponent<DPResumerCom>();
			com.mgr=this;
			restart();
		}
		else
			state=E_STATE.DISABLED;
	}
	
	public void release()
	{
		if(banner!=null && imageTex!=null)
			MonoBehaviour.DestroyImmediate(imageTex);
	}
	
	public void process()
	{
		if(banner!=null)
		{
			// The delta is taken on every call, so time spent loading is not carried into the
			// first animation step; showBanner and hideBanner also reset lastTime.
			float delta=Time.time-lastTime;
			lastTime=Time.time;
			if(state==E_STATE.LOAD_INFO)
			{
				// Polled each frame; nothing happens until the WWW completes.
				if(request.isDone)
				{
					banner.onDebug("end load config from web");
					string text=string.Empty;
					if(request.error==null)
						text=System.Text.Encoding.ASCII.GetString(request.bytes).ToLower();
					// A 404 is detected either in the error text or in a body that contains both
					// "404" and "not found".
					if((request.error!=null && request.error.IndexOf("404")>=0) || (text.IndexOf("404")>=0 && text.IndexOf("not found")>=0))
					{
						banner.onDebug("load config from web response (detect 404): "+(request.error!=null ? request.error : text));
						banner.onDebug("disable");
						request=null;
						// An empty config is cached, so a later start that falls back to the cache
						// fails checkConfig instead of restoring the old banner.
						config=new Dictionary<string, string>();
						saveConfig(config);
						stateError();
					}
					else if(request.error!=null)
					{
						// Any other network error falls back to the cached config. If its image
						// was stored for the current screen width, the cached image is used;
						// otherwise the image is fetched for that width.
						banner.onDebug("load config from web response: "+request.error);
						request=null;
						config=loadConfig();
						if(checkConfig(config))
						{
							banner.onDebug("success restore banner from cache");
							if(config.ContainsKey("image_resolution") && 
								string.Compare(config["image_resolution"], "default", true)!=0 &&
								float.Parse(config["image_resolution"])==screenSize.x)
							{
								if(imageTex!=null)
									MonoBehaviour.DestroyImmediate(imageTex);
								// The cached PNG holds the padded power-of-two texture, so the
								// real size comes from image_width and image_height.
								imageTex=loadImage();
								imageSize.x=float.Parse(config["image_width"]);
								imageSize.y=float.Parse(config["image_height"]);
								state=E_STATE.INIT_BANNER;
								banner.onDebug("success restore image from cache '"+config["image_resolution"]+"'");
							}
							else
							{
								banner.onDebug("start load image from web '"+screenSize.x+"'");
								// The image URL is banner_path/width/banner_name, for example a
								// 960-wide screen requests the 960 folder.
								request=new WWW(config["banner_path"]+"/"+((int)screenSize.x)+"/"+config["banner_name"]);
								state=E_STATE.LOAD_IMAGE;
							}
							loadConfigTime=DateTime.Now;
						}
						else
						{
							banner.onError("restore banner from cache");
							stateError();
						}
					}
					else
					{
						banner.onDebug("success load config from web");
						// The body is read as key=value lines: keys are lowercased, values are
						// kept as sent, and lines without '=' are skipped.
						string str=System.Text.Encoding.ASCII.GetString(request.bytes);
						request=null;
						try
						{
							str=str.Replace("\r", string.Empty);
							string[] lines=str.Split('\n');
							config=new Dictionary<string, string>();
							for(int i=0; i<lines.Length; i++)
							{
								if(lines[i].IndexOf('=')>=0)
								{
									// The key ends at the first '=' and the value keeps any later
									// '='; a repeated key throws in Add and lands in the catch below.
									string[] attr=lines[i].Split(new char[] {'='}, 2);
									config.Add(attr[0].ToLower(), attr[1]);
								}
							}
							if(checkConfig(config))
							{
								// If the cached config names the same banner, its image_resolution
								// and size are carried over so the cached image can be reused
								// without downloading.
								Dictionary<string, string> lastCfg=loadConfig();
								if(lastCfg.ContainsKey("banner_name") && lastCfg["banner_name"]==config["banner_name"] && lastCfg.ContainsKey("image_resolution"))
								{
									config["image_resolution"]=lastCfg["image_resolution"];
									config["image_width"]=lastCfg["image_width"];
									config["image_height"]=lastCfg["image_height"];
								}
								// A carried-over "default" resolution never matches the width
								// here, so a download is tried; if it fails, LOAD_IMAGE falls back
								// to the cached default image.
								if(config.ContainsKey("image_resolution") && 
									string.Compare(config["image_resolution"], "default", true)!=0 &&
									float.Parse(config["image_resolution"])==screenSize.x)
								{
									if(imageTex!=null)
										MonoBehaviour.DestroyImmediate(imageTex);
									imageTex=loadImage();
									imageSize.x=float.Parse(config["image_width"]);
									imageSize.y=float.Parse(config["image_height"]);
									state=E_STATE.INIT_BANNER;
									banner.onDebug("success restore image from cache '"+config["image_resolution"]+"'");
								}
								else
								{
									banner.onDebug("start load image from web '"+screenSize.x+"'");
									request=new WWW(config["banner_path"]+"/"+((int)screenSize.x)+"/"+config["banner_name"]);
									state=E_STATE.LOAD_IMAGE;
								}
								loadConfigTime=DateTime.Now;
							}
							else
							{
								stateError();
								banner.onError("check config from web");
							}
						}
						catch(Exception e)
						{
							stateError();
							banner.onError("parse config: "+e.ToString());
						}
					}
				}
			}
			else if(state==E_STATE.LOAD_IMAGE || state==E_STATE.LOAD_IMAGE2)
			{
				if(request.isDone)
				{
					banner.onDebug("end load image from web");
					Texture2D tex=null;
					if(request.error==null)
						tex=request.texture;
					// Any loaded texture that is not exactly 8x8 counts as a real image.
					if(request.error==null && (tex.width!=8 || tex.height!=8))
					{
						// 8x8 - проверка на урл 404 на стороне сервера
						try
						{
							// The copy is padded up to power-of-two sides, so 300x100 becomes
							// 512x128. Pixels fill only the lower-left 300x100, and imageSize
							// keeps the original size for layout and hit tests.
							int w=calcMultiply2(tex.width);
							int h=calcMultiply2(tex.height);
							if(imageTex!=null)
								MonoBehaviour.DestroyImmediate(imageTex);
							imageTex=new Texture2D(w, h, TextureFormat.ARGB32, false);
							
							Color[] arr=tex.GetPixels(0, 0, tex.width, tex.height);
							imageTex.SetPixels(0, 0, tex.width, tex.height, arr, 0);
							imageTex.Apply(false, false);
							
							imageSize=new Vector2(tex.width, tex.height);
							MonoBehaviour.DestroyImmediate(tex);
							
							imageTex.wrapMode=TextureWrapMode.Clamp;
							imageTex.filterMode=FilterMode.Point;
							request=null;
							// The resolution tag records which folder the image came from: the
							// screen width in LOAD_IMAGE, "default" in LOAD_IMAGE2.
							if(state==E_STATE.LOAD_IMAGE)
								config["image_resolution"]=screenSize.x.ToString();
							else
								config["image_resolution"]="default";
							banner.onDebug("success create image from web '"+(config["image_resolution"])+"'");
							config["image_width"]=imageSize.x.ToString();
							config["image_height"]=imageSize.y.ToString();
							// Only the image is written here; the updated config is saved on
							// entering INIT_BANNER.
							saveImage(imageTex);
							state=E_STATE.INIT_BANNER;
						}
						catch(Exception e)
						{
							stateError();
							banner.onError("create image: "+e.ToString());
						}
					}
					else
					{
						if(tex!=null)
							MonoBehaviour.DestroyImmediate(tex);
						banner.onDebug("load image from web response: "+(request.error!=null ? request.error : "unknown 8x8"));
						// When the width-specific download fails but the cache already holds a
						// default image, that image is used without a second request.
						if(state==E_STATE.LOAD_IMAGE && config.ContainsKey("image_resolution") && string.Compare(config["image_resolution"], "default", true)==0)
						{
							imageTex=loadImage();
							imageSize.x=float.Parse(config["image_width"]);
							imageSize.y=float.Parse(config["image_height"]);
							state=E_STATE.INIT_BANNER;
							banner.onDebug("success restore image from cache 'default'");
						}
						else
						{
							// The fallback order is the width folder first, then the default
							// folder, then ERROR.
							if(state==E_STATE.LOAD_IMAGE)
							{
								banner.onDebug("start load image from web 'default'");
								request=new WWW(config["banner_path"]+"/default/"+config["banner_name"]);
								state=E_STATE.LOAD_IMAGE2;
							}
							else
							{
								banner.onError("load image from web: "+request.error);
								request=null;
								stateError();
							}
						}
					}
				}
			}
			else if(state==E_STATE.INIT_BANNER)
			{
				// The config is saved with image_resolution and size so a later start can restore
				// the image from the cache.
				saveConfig(config);
				// #close передача позиции и радиуса задающих кнопку закрытия для определенного разрешения
				closeRadius=0;
				try
				{
					// A key such as close_960 applies when the text after "close_" equals
					// image_resolution. Its value is "x, y, radius", and y is stored as
					// imageSize.y minus the given value. For example, "280,20,15" on a 100-tall
					// image gives closePosite (280,80) and radius 15.
					string key=config["image_resolution"];
					foreach(KeyValuePair<string, string> entry in config)
					{
						int idx=entry.Key.IndexOf("close_");
						if(idx>=0)
						{
							idx+="close_".Length;
							string res=entry.Key.Substring(idx, entry.Key.Length-idx);
							if(res==key)
							{
								res=entry.Value.Replace(" ", string.Empty);
								string[] attr=res.Split(',');
								closePosite.x=float.Parse(attr[0]);
								closePosite.y=imageSize.y-float.Parse(attr[1]);
								closeRadius=float.Parse(attr[2]);
								break;
							}
						}
					}
				}
				catch(Exception e)
				{
					banner.onError("parse close button: "+e.ToString());
				}
				// A bad time_delta leaves the gap at 0, so shows are not throttled.
				showTimeDelta=0;
				// #time_delta времени задержки между появлениями баннера в минутах
				try
				{
					// Minutes to seconds, so 5 becomes 300.
					showTimeDelta=int.Parse(config["time_delta"])*60;
				}
				catch(Exception e)
				{
					banner.onError("parse delta time: "+e.ToString());
				}
				// #align_x выравнивание баннера по оси X (min,max,center)
				// #align_y выравнивание баннера по оси Y (min,max,center)
				string attr_x=config["align_x"];
				string attr_y=config["align_y"];
				centered=false;
				if(string.Compare(attr_x, "min", true)==0)
				{
					showPosite.x=0;
					if(string.Compare(attr_y, "min", true)==0)
					{
						showPosite.y=0;
						if(imageSize.x>imageSize.y)
						{
							hidePosite.x=showPosite.x;
							hidePosite.y=-imageSize.y;
						}
						else
						{
							hidePosite.x=-imageSize.x;
							hidePosite.y=showPosite.y;
						}
					}
					else if(string.Compare(attr_y, "max", true)==0)
					{
						showPosite.y=screenSize.y-imageSize.y;
						if(imageSize.x>imageSize.y)
						{
							hidePosite.x=showPosite.x;
							hidePosite.y=screenSize.y;
						}
						else
						{
							hidePosite.x=-imageSize.x;
							hidePosite.y=showPosite.y;
						}
					}
					else
					{
						showPosite.y=(screenSize.y-imageSize.y)/2;
						hidePosite.x=-imageSize.x;
						hidePosite.y=showPosite.y;
					}
				}
				else if(string.Compare(attr_x, "max", true)==0)
				{
					showPosite.x=screenSize.x-imageSize.x;
					if(string.Compare(attr_y, "min", true)==0)
					{
						showPosite.y=0;
						if(imageSize.x>imageSize.y)
						{
							hidePosite.x=showPosite.x;
							hidePosite.y=-imageSize.y;
						}
						else
						{
							hidePosite.x=screenSize.x;
							hidePosite.y=showPosite.y;
						}
					}
					else if(string.Compare(attr_y, "max", true)==0)
					{
						showPosite.y=screenSize.y-imageSize.y;
						if(imageSize.x>imageSize.y)
						{
							hidePosite.x=showPosite.x;
							hidePosite.y=screenSize.y;
						}
						else
						{
							hidePosite.x=screenSize.x;
							hidePosite.y=showPosite.y;
						}
					}
					else
					{
						showPosite.y=(screenSize.y-imageSize.y)/2;
						hidePosite.x=screenSize.x;
						hidePosite.y=showPosite.y;
					}
				}
				else
				{
					showPosite.x=(screenSize.x-imageSize.x)/2;
					if(string.Compare(attr_y, "min", true)==0)
					{
						showPosite.y=0;
						if(imageSize.x>imageSize.y)
						{
							hidePosite.x=showPosite.x;
							hidePosite.y=-imageSize.y;
						}
						else
						{
							hidePosite.x=-imageSize.x;
							hidePosite.y=showPosite.y;
						}
					}
					else if(string.Compare(attr_y, "max", true)==0)
					{
						showPosite.y=screenSize.y-imageSize.y;
						if(imageSize.x>imageSize.y)
						{
							hidePosite.x=showPosite.x;
							hidePosite.y=screenSize.y;
						}
						else
						{
							hidePosite.x=-imageSize.x;
							hidePosite.y=showPosite.y;
						}
					}
					else
					{
						showPosite.y=(screenSize.y-imageSize.y)/2;
						// With both axes centered there is no slide: the banner fades in place,
						// with alpha starting at 0.
						hidePosite=showPosite;
						centered=true;
						alpha=0;
					}
				}
				banner.onReinit(this.imageTex, imageSize);
				banner.setPosite2(this.hidePosite);
				// Speed scales so a slide takes the same time at any width: 800 px/s at 640 wide,
				// 1600 px/s at 1280.
				bannerSpeed=SPEED_640X*screenSize.x/640f;
				// A centered banner is set fully transparent before it becomes ready.
				if(centered)
					banner.setAlpha(alpha);
				banner.onDebug("is ready");
				state=E_STATE.HIDED;
				// A show requested during loading is carried out here, still subject to
				// time_delta.
				if(showAfterInit)
				{
					showAfterInit=false;
					showBannerAfter();
				}
			}
			else if(state==E_STATE.SHOW)
			{
				if(centered)
				{
					// At ALPHA_SPEED 2 a full fade takes about half a second.
					alpha+=ALPHA_SPEED*delta;
					if(alpha>=1)
					{
						alpha=1;
						state=E_STATE.SHOWED;
					}
					banner.setAlpha(alpha);
				}
				else
				{
					// The banner moves at most bannerSpeed*delta per frame and snaps to the target
					// once within that distance, so it never overshoots. At 800 px/s and 0.02 s it
					// moves 16 px.
					float speed=bannerSpeed*delta;
					Vector2 shift=showPosite-banner.getPosite2();
					if(shift.magnitude<=speed)
					{
						banner.setPosite2(showPosite);
						state=E_STATE.SHOWED;
					}
					else
						banner.setPosite2(banner.getPosite2()+shift.normalized*speed);
				}
			}
			else if(state==E_STATE.HIDE)
			{
				if(centered)
				{
					alpha-=ALPHA_SPEED*delta;
					if(alpha<=0)
					{
						alpha=0;
						state=E_STATE.HIDED;
					}
					banner.setAlpha(alpha);
				}
				else
				{
					float speed=bannerSpeed*delta;
					Vector2 shift=hidePosite-banner.getPosite2();
					if(shift.magnitude<=speed)
					{
						banner.setPosite2(hidePosite);
						state=E_STATE.HIDED;
					}
					else
						banner.setPosite2(banner.getPosite2()+shift.normalized*speed);
				}
			}
			// The banner's own processing runs in every ready state, including while hidden.
			if(isReady())
				banner.process();
		}
	}
	
	public void draw()
	{
		// The banner is drawn only in SHOW, SHOWED and HIDE.
		if(banner!=null && state>E_STATE.HIDED)
			banner.draw();
	}
	
	public bool isReady()
	{
		return state>=E_STATE.HIDED;
	}
	
	public bool isBannerShow()
	{
		// Also true while a show is pending during loading.
		return (state==E_STATE.SHOWED || showAfterInit);
	}
	
	public void showBannerAfter()
	{
		// In loading states the request is remembered; in DISABLED or ERROR it is dropped.
		if(isReady())
			showBanner();
		else if(state>=E_STATE.LOAD_INFO)
			showAfterInit=true;
	}
	
	public void showBanner()
	{
		if(isReady())
		{
			// Measures the seconds since the previous show; a request within time_delta is
			// ignored, not queued.
			TimeSpan span=new TimeSpan(DateTime.Now.Ticks-lastShowTime.Ticks);
			if(span.TotalSeconds>=showTimeDelta)
			{
				lastShowTime=DateTime.Now;
				state=E_STATE.SHOW;
				lastTime=Time.time;
				banner.onShow();
				showAfterInit=false;
			}
		}
	}
	
	public void hideBanner()
	{
		if(isReady())
		{
			showAfterInit=false;
			// Starts the slide or fade back; hideBannerNow skips the animation.
			state=E_STATE.HIDE;
			lastTime=Time.time;
			banner.onHide();
		}
	}
	
	public void hideBannerNow()
	{
		if(isReady())
		{
			showAfterInit=false;
			state=E_STATE.HIDED;
			banner.onHide();
			banner.setPosite2(hidePosite);
			alpha=0;
		}
	}
	
	public void onSuccessClick(Vector2 posite)
	{
		// Clicks count only while the banner is fully shown. The close circle is tested first,
		// relative to the banner's current position.
		if(state==E_STATE.SHOWED)
		{
			// условие действия кнопки закрытия
			if(closeRadius>0)
			{
				Vector2 dist=posite-banner.getPosite2()-closePosite;
				if(dist.magnitude<=closeRadius)
				{
					hideBanner();
					return;
				}
			}
			// определение попадания по баннеру
			if((int)posite.x>=(int)banner.getPosite2().x && (int)posite.x<(int)(banner.getPosite2().x+imageSize.x))
			{
				if((int)posite.y>=(int)banner.getPosite2().y && (int)posite.y<(int)(banner.getPosite2().y+imageSize.y))
				{
					if(imageTex.GetPixel((int)posite.x-(int)banner.getPosite2().x, (int)posite.y-(int)banner.getPosite2().y).a>=0.5f)
					{
						hideBannerNow();
						Application.OpenURL(config["banner_link"]);
					}
				}
			}
		}
	}
	
	public void onApplicationResume()
	{
		// Loading states are skipped, so a refetch never replaces a request that is still in
		// flight.
		if(isReady() || state==E_STATE.ERROR)
		{
			TimeSpan span=new TimeSpan(DateTime.Now.Ticks-loadConfigTime.Ticks);
			// 24 часа
			if(span.TotalSeconds>=UPDATE_CONFIG_TIME)
				restart();
		}
	}
	
	public void restart()
	{
		state=E_STATE.LOAD_INFO;
		banner.onDebug("start load config form web '"+banner.getRequestAddress()+"'");
		request=new WWW(banner.getRequestAddress());
		// Resets the last show time so the first show after a restart passes time_delta.
		lastShowTime=new DateTime(1989, 3, 9);
	}
	
	void stateError()
	{
		showAfterInit=false;
		state=E_STATE.ERROR;
	}
	
	/// <summary>
	/// Only the required keys are checked; close_* and image_* keys are optional.
	/// </summary>
	bool checkConfig(Dictionary<string, string> cfg)
	{
		string[] lst=new string[] {
			"banner_path", "banner_name", "banner_link",
			"align_x", "align_y",
			"time_delta"
			};
		for(int i=0; i<lst.Length; i++)
		{
			if(!cfg.ContainsKey(lst[i]))
				return false;
		}
		return true;
	}

	/// <summary>
	/// Rounds up to the next power of two by ORing val-1 with itself shifted right until it is all
	/// ones. For 100, val-1 is 99, which becomes 115, 123, then 127, and 128 is returned; an exact
	/// power such as 64 returns itself.
	/// </summary>
	int calcMultiply2(int val)
	{
		val--;
		int j=1;
		while((val&(val+1))!=0)	{val=((val)|((val)>>(j)));}
		val=(val)+1;
		return val;
	}

	Texture2D loadImage()
	{
		if(File.Exists(banner.getSavePath()+"/"+CACHE_CONFIG_FILE))
		{
			FileStream stream=File.Open(banner.getSavePath()+"/"+CACHE_IMAGE_FILE, FileMode.Open, FileAccess.Read);
			byte[] data=new byte[stream.Length];
			stream.Read(data, 0, data.Length);
			stream.Close();
			// LoadImage replaces the 2x2 placeholder with the stored PNG's size and pixels.
			Texture2D tex=new Texture2D(2, 2, TextureFormat.ARGB32, false);
			tex.LoadImage(data);
			tex.wrapMode=TextureWrapMode.Clamp;
			tex.filterMode=FilterMode.Point;
			return tex;
		}
		return null;
	}
	
	void saveImage(Texture2D tex)
	{
		byte[] data=tex.EncodeToPNG();
		FileStream stream=File.Open(banner.getSavePath()+"/"+CACHE_IMAGE_FILE, FileMode.Create);
		stream.Write(data, 0, data.Length);
		stream.Close();
	}

	/// <summary>
	/// Uses the layout written by saveConfig: an Int32 count followed by key and value strings in
	/// pairs.
	/// </summary>
	Dictionary<string, string> loadConfig()
	{
		Dictionary<string, string> cfg=new Dictionary<string, string>();
		if(File.Exists(banner.getSavePath()+"/"+CACHE_CONFIG_FILE))
		{
			FileStream stream=File.Open(banner.getSavePath()+"/"+CACHE_CONFIG_FILE, FileMode.Open, FileAccess.Read);
			BinaryReader reader=new BinaryReader(stream);
			int count=reader.ReadInt32();
			for(int i=0; i<count; i++)
				cfg.Add(reader.ReadString(), reader.ReadString());
			stream.Close();
		}
		return cfg;
	}
	
	void saveConfig(Dictionary<string, string> cfg)
	{
		FileStream stream=File.Open(banner.getSavePath()+"/"+CACHE_CONFIG_FILE, FileMode.Create);
		BinaryWriter writer=new BinaryWriter(stream);
		writer.Write(cfg.Count);
		foreach(KeyValuePair<string, string> it in cfg)
		{
			writer.Write(it.Key);
			writer.Write(it.Value);
		}
		stream.Close();
	}
	
	enum E_STATE
	{
		DISABLED,
		ERROR,
		LOAD_INFO,
		LOAD_IMAGE,
		LOAD_IMAGE2,
		INIT_BANNER,
		HIDED,
		SHOW,
		SHOWED,
		HIDE,
	};
	
	/// <summary>
	/// Lazily creates one shared manager sized to the current screen; later calls return that same
	/// manager.
	/// </summary>
	static public CDPBannerMgr getBanner()
	{
		if(cdpMgr!=null)
			return cdpMgr;
		Debugger.addWarning("create new mgr");
		return cdpMgr=new CDPBannerMgr(new CBanner(), new Vector2(Screen.width, Screen.height));
	}
}
