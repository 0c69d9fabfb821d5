/*
 * Static wrappers over native email functions linked into the app. send starts a message, getState
 * is polled against the EMAIL_STATE constants, and clearState resets it. Each wrapper catches any
 * exception from its native call.
 */
using System.Runtime.InteropServices;

public class EMail
{
	public const int EMAIL_STATE_DONE=0;
	public const int EMAIL_STATE_FAIL=1;
	public const int EMAIL_STATE_NONE=2;
	public const int EMAIL_STATE_CANCEL=3;
	public const int EMAIL_STATE_EXEC=4;

	[DllImport ("__Internal")]
	static extern void emailSend(string adress, string theme, string text);
	[DllImport ("__Internal")]
	static extern bool emailIsExecuting();
	[DllImport ("__Internal")]
	static extern int emailGetState();
	[DllImport ("__Internal")]
	static extern void emailClearState();
	
	public static void send(string adress, string theme, string text)
	{
		try
		{
			emailSend(adress, theme, text);
		}
		catch {}
	}
	
	public static bool isExecuting()
	{
		bool exec;
		try
		{
			exec=emailIsExecuting();
		}
		catch
		{
			// A failed native call reads as not executing.
			exec=false;
		}
		return exec;
	}
	
	public static int getState()
	{
		int state;
		try
		{
			state=emailGetState();
		}
		catch
		{
			// A failed native call reads as DONE, so a caller polling for completion stops
			// waiting.
			state=EMAIL_STATE_DONE;
		}
		return state;
	}
	
	public static void clearState()
	{
		try
		{
			emailClearState();
		}
		catch {}
	}
}
