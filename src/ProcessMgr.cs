/*
 * A MonoBehaviour whose Update calls process on every registered IAutoCalled each frame, in
 * registration order.
 */
using System.Collections;
using UnityEngine;

//------------
// ProcessMgr
//------------

public class ProcessMgr : MonoBehaviour
{
	static ArrayList processes = new ArrayList();
	
	//------------------------
	//------------------------
	public static void regProc(IAutoCalled proc)
	{
		processes.Add(proc);
	}
	
	//-------------------
	//-------------------
	void Update()
	{
		for (int i = 0; i < processes.Count; i++)
			((IAutoCalled)processes[i]).process();
	}
}
