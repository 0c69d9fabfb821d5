using UnityEngine;

/// <summary>
/// Keeps the exact float position separately while the real camera sits on whole units, so small
/// moves add up instead of being lost to rounding.
/// </summary>
public class Camera2D
{
	static Vector2	realCameraPosite;
	static float	cameraZ;
	
	public static void init()
	{
		Camera.main.orthographic = true;                         // Set camera orthographic
		Camera.main.clearFlags   = CameraClearFlags.SolidColor;  // Camera clear color
		RenderSettings.ambientLight = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		// The camera sits at z -100 and looks toward positive z, so sprites must have z above -100
		// to be visible.
		cameraZ = -100;
		// Starts centred on the screen so that world coordinates match pixels from the bottom-left
		// corner.
		realCameraPosite = new Vector2(RenderMgr.getWidth() / 2.0f, RenderMgr.getHeight() / 2.0f);
		Camera.main.transform.position = new Vector3(realCameraPosite.x, realCameraPosite.y, cameraZ);
	}
	
	/**
	* Возвращает позицию камеры.
	*/
	
	public static Vector2	getPosite () { return new Vector2(realCameraPosite.x, realCameraPosite.y); }
	
	/**
	* Возвращает X-позицию камеры.
	*/	
		
	public static float		getPositeX() { return realCameraPosite.x; }
	
	/**
	* Возвращает Y-позицию камеры.
	*/	
		
	public static float		getPositeY() { return realCameraPosite.y; }
	
	/**
	* Возвращает Z-позицию камеры.
	*/		
	
	public static float		getPositeZ() { return cameraZ; }
	
	/**
	* Уставливает X-позицию камеры.
	*/
		
	public static void		setPositeX(float posX) { 
				   	   			 realCameraPosite.x = posX; 
						   	   	 // Truncation toward zero rounds negative positions up, e.g. -0.5
						   	   	 // becomes 0.
						   	   	 Camera.main.transform.position = new Vector3((int)realCameraPosite.x, (int)realCameraPosite.y, (int)cameraZ); }
								 
	/**
	* Уставливает Y-позицию камеры.
	*/	
	
	public static void		setPositeY(float posY) { 
				   	   			 realCameraPosite.y = posY; 
						   	   	 Camera.main.transform.position = new Vector3((int)realCameraPosite.x, (int)realCameraPosite.y, (int)cameraZ); }
						   	   	 
	/**
	* Уставливает позицию камеры.
	*
	* @param posite - позиция
	*/							 
								 
	public static void		setPosite (Vector2 posite) 
		        	   		  {  realCameraPosite.x = posite.x;
								 realCameraPosite.y = posite.y;
						   	   	 Camera.main.transform.position = new Vector3((int)realCameraPosite.x, (int)realCameraPosite.y, (int)cameraZ);}
	
	/**
	* Уставливает позицию камеры.
	*
	* @param posX - X-позиция
	* @param posY - Y-позиция
	*/	
	
	public static void		setPosite (float posX, float posY) 
		        	   		  {  realCameraPosite.x = posX;
								 realCameraPosite.y = posY;
						   	   	 Camera.main.transform.position = new Vector3((int)realCameraPosite.x, (int)realCameraPosite.y, (int)cameraZ);}
						   	   								 
	/**
	* Устанавливает цвет фона камеры.
	* 
	* @param color - новый цвет фона камеры
	*/
						   	   	 
	public static void		setClearColor(Color color) { Camera.main.backgroundColor = color; }
	
	/**
	* Возвращает цвет фона камеры.
	*
	* @return цвет фона камеср 
	*/
	
	public static Color		getClearColor() { return Camera.main.backgroundColor; }
}
