using UnityEngine;

//! Передаёт OnGUI геймобжекта объекту callObj (см. CObject2D.enableGui)
public class ComGuiCaller : MonoBehaviour
{
	public CObject2D	callObj;

	void Awake()
	{
		callObj = null;
	}

	void OnGUI()
	{
		if (callObj != null)
			callObj.onGui();
	}
}
