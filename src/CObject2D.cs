using UnityEngine;

//! Класс реализует чуть более расширенные возможности стандартных объектов
public class CObject2D : CObject
{
	private Vector2 posite;
	private float rotate;
	private bool rotateUp;
	private Vector2 scale;
	private bool locateFromObject;
	private GameObject gameObject;
	private AudioSource audioSource;
	
	//!
	public CObject2D()
	{
		gameObject = null;
		locateFromObject = false;
		posite = Vector2.zero;
		rotate = 0;
		rotateUp = true;
		scale = new Vector2(1, 1);
		audioSource = null;
	}
	
	//!
	public override void release()
	{
		if (gameObject != null)
		{
			// Destroying the scene object also removes the AudioSource and ComGuiCaller attached
			// to it, but audioSource is not cleared here.
			Object.DestroyImmediate(gameObject);
			gameObject = null;
		}
		base.release();
	}
	
	//! реализует добавление к объекту аудио-контроллера
	public void enableAudioSource()
	{
		if (!isAudioSourceEnabled())
		{
			if (isGameObjectEnabled())
			{
				// Needs enableGameObject first; the source lives on that scene object.
				audioSource = gameObject.AddComponent<AudioSource>();
			}
			else
			{
				Debugger.addError("Can't enable audioSource without gameObject, name = '" + debugName + "'");
			}
		}
		else
		{
			Debugger.addError("Object already enable audioSource, name = '" + debugName + "'");
		}
	}
	
	//! возвращает - добавлен ли аудио-контроллер к объекту
	public bool isAudioSourceEnabled()
	{
		return audioSource != null;
	}
	
	//! вернуть аудио-контроллер объекта
	public AudioSource getAudioSource()
	{
		return audioSource;
	}

#region POSITE
	//! установить координату X
	public void setPositeX(float posX)
	{
		posite.x = posX;
		onChangePosite();
	}
	
	//! получить координату X
	public float getPositeX()
	{
		return posite.x;
	}
	
	//! установить координату Y
	public void setPositeY(float posY)
	{
		posite.y = posY;
		onChangePosite();
	}
	
	//! получить координату Y
	public float getPositeY()
	{
		return posite.y;
	}
	
	//! установить координаты
	public void setPosite(Vector2 _posite)
	{
		posite = _posite;
		onChangePosite();
	}
	
	//! установить координаты
	public void setPosite(float PosX, float PosY)
	{
		posite.x = PosX;
		posite.y = PosY;
		onChangePosite();
	}
	
	//! вернуть координаты
	public Vector2 getPosite()
	{
		return posite;
	}
#endregion
	
#region SCALE
	//! установить масштаб X
	public void setScaleX(float scalX)
	{
		scale.x = scalX;
		onChangeScale();
	}
	
	//! получить масштаб X
	public float getScaleX()
	{
		return scale.x;
	}
	
	//! установить масштаб Y
	public void setScaleY(float scalY)
	{
		scale.y = scalY;
		onChangeScale();
	}
	
	//! получить скаль Y
	public float getScaleY()
	{
		return scale.y;
	}
	
	//! установить скаль
	public void setScale(float scalX, float scalY)
	{
		scale.x = scalX;
		scale.y = scalY;
		onChangeScale();
	}
	
	//! установить 
	public void setScale(Vector2 _scale)
	{
		scale = _scale;
		onChangeScale();
	}
	
	//! вернуть 
	public Vector2 getScale()
	{
		return scale;
	}
#endregion
	
#region ROTATE
	//! установить угол поворота в градусах
	public void setRotate(float rot)
	{
		rotate = rot;
		if (rotate < 0)
		{
			// Maps negatives into 0..360, e.g. -30 gives 330; an exact multiple such as -360 gives
			// 360, not 0.
			rotate = 360 - -rotate % 360;
		}
		else if (rotate >= 360)
		{
			rotate %= 360;
		}
		onChangeRotate();
	}
	
	//! вернуть угол поворота в градусах
	public float getRotate()
	{
		return rotate;
	}
	
	//! установить направление поворота
	public void setRotateUp(bool rotUp)
	{
		rotateUp = rotUp;
		onChangeRotate();
	}
	
	//! вернуть направление поворота
	public bool getRotateUp()
	{
		return rotateUp;
	}
#endregion
	
	//! вызывается в RenderMgr.draw
	public virtual void process()
	{
		// Only when locate is on does the scene object drive position and rotation; otherwise the
		// stored values drive it.
		if (locateFromObject)
		{
			if (gameObject != null && gameObject.rigidbody != null)
			{
				Vector2 newPosite;
				newPosite.x = gameObject.transform.position.x;
				newPosite.y = gameObject.transform.position.y;
				// Moves under 0.8 units are ignored, so posite may lag the body by up to that much
				// and onChangePosite is not called every frame.
				if ((newPosite - posite).magnitude >= 0.8f) // если позиция не сильно изменилась, то не вызываем
				{
					posite = newPosite;
					onChangePosite();
				}
				
				float angle; Vector3 axis;
				Quaternion q = gameObject.transform.rotation;
				// ToAngleAxis gives a non-negative angle; the sign of the axis z decides rotateUp,
				// so 90 degrees about -z reads as rotate 90 with rotateUp false.
				q.ToAngleAxis(out angle, out axis);
				
				// Exact float compare, so any change in angle or axis direction pushes the
				// rotation back through onChangeRotate.
				if (angle != rotate || rotateUp != (axis.z >= 0.0f))
				{
					rotateUp = (axis.z >= 0.0f);
					rotate = angle;
					onChangeRotate();
				}
			}
			else if (gameObject != null)
			{
				// Without a rigidbody the fields are copied directly and no onChange hooks run.
				Vector3 tAxis;
				posite.x = gameObject.transform.position.x;
				posite.y = gameObject.transform.position.y;
				gameObject.transform.rotation.ToAngleAxis(out rotate, out tAxis);
				rotateUp = (tAxis.z >= 0.0f);
			}
		}
	}
	
	//! получить геймобжек
	public GameObject getGameObject()
	{
		return gameObject;
	}
	
#region OLD_GUI
	//!
	public void enableGui()
	{
		if (gameObject != null)
		{
			if (!isGuiEnabled())
			{
				
				// The component calls back into this object's onGui.
				gameObject.AddComponent<ComGuiCaller>().callObj = this;
			}
			else
			{
				Debugger.addError("Gui already enabled, object name='" + debugName + "'");
			}
		}
		else
		{
			Debugger.addError("Can't enable gui without gameObject, object name='" + debugName + "'");
		}
	}
	
	//!
	public void disableGui()
	{
		if (gameObject != null)
		{
			if (isGuiEnabled())
			{
				Object.DestroyImmediate(gameObject.GetComponent<ComGuiCaller>());
			}
			else
			{
				Debugger.addError("Gui not enabled, object name='" + debugName + "'");
			}
		}
		else
		{
			Debugger.addError("Can't disable gui without gameObject, object name='" + debugName + "'");
		}
	}
#endregion

	//!
	public bool isGuiEnabled()
	{
		return gameObject != null
			&& gameObject.GetComponent<ComGuiCaller>() != null;
	}
	
	//! (после revrite) вызывается ComGuiCaller.onGui
	public virtual void onGui()
	{}

	//!
	public bool isLocateEnabled()
	{
		return locateFromObject;
	}

	//!
	public bool isGameObjectEnabled()
	{
		return gameObject != null;
	}
	
	//! добавить геймобжек объекту
	public void enableGameObject()
	{
		if (gameObject == null)
		{
			gameObject = new GameObject(debugName + "_gameObject");
		}
		else 
		{
			Debugger.addError("Object already enable GameObject, name = '" + debugName + "'");
		}
	}
	
	//! добавить перемещение и поворот объекту равный по перемещению и повороту второму объекту
	public void enableLocate()
	{
		if (!locateFromObject)
		{
			locateFromObject = true;
		}
		else
		{
			Debugger.addError("Object already enable locate, name = '" + debugName + "'");
		}
	}
	
	// private methods
	//! изменены координаты объекта
	protected virtual void onChangePosite()
	{
		if (gameObject != null)
		{
			// z is always forced to 0, overwriting any depth set on the transform.
			gameObject.transform.position = new Vector3(posite.x, posite.y, 0);
		}
	}
	
	//! повернули объект
	protected virtual void onChangeRotate()
	{
		if (gameObject != null)
		{
			// Wraps again because process can store an angle without passing through setRotate.
			float tRot = rotate % 360;
			if (tRot < 0) {
				tRot += 360;
			}
			if (rotateUp)
				gameObject.transform.rotation = Quaternion.AngleAxis(tRot, new Vector3(0, 0, 1));
			else
				gameObject.transform.rotation = Quaternion.AngleAxis(tRot, new Vector3(0, 0, -1));
		}
	}
	
	//! изменение масштаба объекта
	protected virtual void onChangeScale()
	{
		if (gameObject != null)
		{
			// z scale stays 1 so only the 2D scale is applied.
			gameObject.transform.localScale = new Vector3(scale.x, scale.y, 1);
		}
	}
}
