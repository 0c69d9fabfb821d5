/*
 * Forwards the app's return from pause to the banner manager, which may then refetch its config.
 */
using UnityEngine;

public class DPResumerCom : MonoBehaviour {
	public CDPBannerMgr mgr;
	
	void OnApplicationPause(bool pause)
	{
		if(!pause && mgr!=null)
			mgr.onApplicationResume();
	}
}
