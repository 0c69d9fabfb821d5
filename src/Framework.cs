/*
 * Boots the framework from a single Awake. It creates the managers and initialises them in a fixed
 * order.
 */
using UnityEngine;

public class Framework : MonoBehaviour
{
	ResourcesMgr			resourcesMgr;
	TouchMgr				touchMgr;
	MusicMgr				musicMgr;
	SoundsMgr				soundsMgr;
	GameCenter				gameCenter;
	Connection				connection;
	
	void Awake()
	{
		gameObject.AddComponent<Debugger>();
		// Filling the ResourcesMgr tables here ensures they exist before resourcesMgr.init runs.
		Config.init();
		
		Platform.init();
		Utils.init();
		
		// ProcessMgr is added before Connection.init, which registers itself with ProcessMgr in
		// connection-test mode.
		gameObject.AddComponent<ProcessMgr>();
		
		// TouchMgr
		
		touchMgr = new TouchMgr();
		touchMgr.init();
		
		
		// ResourcesMgr
		
		resourcesMgr = new ResourcesMgr();
		resourcesMgr.init();
		
		// RenderMgr
		
		RenderMgr.init();
		
		// MusicMgr
		
		musicMgr = new MusicMgr();
		musicMgr.init();
		
		
		// SoundsMgr
	    
		soundsMgr = new SoundsMgr();
		soundsMgr.init();
		
		
		// GameCenter
		
		gameCenter = new GameCenter();
		gameCenter.init();
		
		
		// Connection
		
		connection = new Connection();
		connection.init();
		
		Localization.init();
		
		// Spriter
		Spriter.init();
		// Camera2D
		Camera2D.init();
	}
}
