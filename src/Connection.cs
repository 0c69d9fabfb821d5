using UnityEngine;
using System.Runtime.InteropServices;

public class Connection : IAutoCalled
{
	[DllImport ("__Internal")]
    private static extern void	conDetect();
	
	[DllImport ("__Internal")]
    private static extern bool	conIsExecuting();
	
	[DllImport ("__Internal")]
    private static extern int	conGetState();
	
	[DllImport ("__Internal")]
    private static extern void	conResetState();
	
	const   float	WAIT_TIME = 2.0f;
	
	public enum E_STATE
	{
		NONE = 0,
		CONNECTING,
		ERROR,
	};
	
	public void init()
	{
		if(Debugger.CONNECTION_TEST_ENABLE)
		{
			virtState = E_STATE.NONE;
			virtExec  = false;
			ProcessMgr.regProc(this);
		}
		else
		{
			#if UNITY_ANDROID
			using(var actClass = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
			{
				using(var actObject = actClass.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity")) 
				{
					cls_Connection.CallStatic("init", actObject); 
				}
			}
			#endif
		}
	}
	
	static E_STATE		virtState;
	static bool			virtExec;
	static float		leftTime;
	
	public void process  () 
	{ 
		if(virtExec)
		{
			if(virtState == E_STATE.CONNECTING)
			{
				if(leftTime > 0)
					leftTime -= Time.deltaTime;
				
				if(leftTime <= 0)
				{
					virtExec = false;
					if(Utils.randomInt(2) == 0)
						virtState = E_STATE.ERROR;
				}
			}
		}
	}
	
	#if UNITY_ANDROID
	static AndroidJavaClass		cls_Connection = new AndroidJavaClass("com.torvazo.plugins.Connection");
	#endif
	public static		void	detect    () {
										      if(Debugger.CONNECTION_TEST_ENABLE)
										      {
												virtState = E_STATE.CONNECTING;
												virtExec  = true;
												leftTime  = WAIT_TIME;
										      }
										      else
										      {
												  try
												  {
											  	    #if UNITY_ANDROID
										            cls_Connection.CallStatic("detect");
										            #endif
												  }
												  catch(System.Exception e)
												  {
													  Debugger.addError(e.Message);
												  }
											  }
										    }
	
	public static		bool	isExecuting() { 
										      if(Debugger.CONNECTION_TEST_ENABLE)
										      	return virtExec;
											  else
											  {
											  	  try
											  	  {
											  	    #if UNITY_ANDROID
										            return cls_Connection.CallStatic<bool>("isExecuting"); 
										            #endif
												  }
												  catch(System.Exception e)
												  {
													  Debugger.addError(e.Message);
												  }
											  }
											  
											  return false;
										    }
	
	public static		E_STATE	getState()   {
										  	  if(Debugger.CONNECTION_TEST_ENABLE)
										      	return virtState;
											  else
											  {
											  	  try
											  	  {
											        #if UNITY_ANDROID
										            return (E_STATE)cls_Connection.CallStatic<int>("getState");		       
										            #endif
												  }
												  catch(System.Exception e)
												  {
													  Debugger.addError(e.Message);
												  }
											  }
											  
											  return E_STATE.NONE;
										    }
	
	public static		void	resetState() {
										  	  if(Debugger.CONNECTION_TEST_ENABLE)
										  	  {
											  	virtState = E_STATE.NONE;
											  	virtExec  = false;
										  	  }
											  else
											  {
										  	      try
												  {
												    #if UNITY_ANDROID
										            cls_Connection.CallStatic("resetState");
										            #endif
											      }
												  catch(System.Exception e)
												  {
													  Debugger.addError(e.Message);
												  }
											  }
										    }
}
