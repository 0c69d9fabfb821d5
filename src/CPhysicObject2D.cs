using UnityEngine;

//! Объект с физикой: коллайдеры и тело своего геймобжекта, события столкновений от ComPhysicCaller
public class CPhysicObject2D : CDrawed
{
	private ComPhysicCaller physicCaller;
	private Rigidbody body;

	//!
	public CPhysicObject2D()
	{
		physicCaller = null;
		body = null;
	}

	//! освобождение объекта
	public override void release()
	{
		// The caller, the colliders and the body are components of the gameObject, so they go
		// away with it in base.release.
		physicCaller = null;
		body = null;
		base.release();
	}

#region COLLIDERS
	/// <summary>
	/// Adds the ComPhysicCaller that passes the gameObject's collisions to this object. It comes
	/// before any collider; callObj is set after AddComponent, because Awake clears it.
	/// </summary>
	public void enableColliders()
	{
		if (isGameObjectEnabled())
		{
			if (!isCollidersEnabled())
			{
				physicCaller = getGameObject().AddComponent<ComPhysicCaller>();
				physicCaller.callObj = this;
			}
			else
			{
				Debugger.addError("Object already enable colliders, name = '" + debugName + "'");
			}
		}
		else
		{
			Debugger.addError("Can't enable colliders without gameObject, name = '" + debugName + "'");
		}
	}

	/// <summary>
	/// Removes every collider of the gameObject together with its ComPhysicCaller, so getCollider
	/// returns null afterwards.
	/// </summary>
	public void disableColliders()
	{
		if (isCollidersEnabled())
		{
			Collider[] colliders = getGameObject().GetComponents<Collider>();
			for (int i = 0; i < colliders.Length; i++)
			{
				Object.DestroyImmediate(colliders[i]);
			}
			Object.DestroyImmediate(physicCaller);
			physicCaller = null;
		}
		else
		{
			Debugger.addError("Colliders not enabled, name = '" + debugName + "'");
		}
	}

	//! возвращает - включены ли коллайдеры
	public bool isCollidersEnabled()
	{
		return physicCaller != null;
	}

	/// <summary>
	/// A box over the current bounds, scaled about their centre: 1, 1 covers the mesh exactly. It is
	/// 1 deep in z, like every collider here.
	/// </summary>
	public void addBoxCollider(float scaleX, float scaleY)
	{
		BoxCollider box = getGameObject().AddComponent<BoxCollider>();
		box.center = new Vector3(getCenterX(), getCenterY(), 0);
		box.size = new Vector3(getWidth() * scaleX, getHeight() * scaleY, 1);
	}

	//! добавить коллайдер-прямоугольник, центр в локальных координатах объекта
	public void addBoxCollider(Vector2 center, Vector2 size)
	{
		BoxCollider box = getGameObject().AddComponent<BoxCollider>();
		box.center = new Vector3(center.x, center.y, 0);
		box.size = new Vector3(size.x, size.y, 1);
	}

	//! добавить коллайдер-круг, центр в локальных координатах объекта
	public void addSphereCollider(Vector2 center, float radius)
	{
		SphereCollider sphere = getGameObject().AddComponent<SphereCollider>();
		sphere.center = new Vector3(center.x, center.y, 0);
		sphere.radius = radius;
	}

	//! добавить коллайдер по мешу (меш остаётся у вызывающего)
	public void addMeshCollider(Mesh mesh)
	{
		MeshCollider meshCollider = getGameObject().AddComponent<MeshCollider>();
		meshCollider.sharedMesh = mesh;
	}

	/// <summary>
	/// The first collider of the gameObject, whoever added it (the pig adds its sphere itself); null
	/// when there is none.
	/// </summary>
	public Collider getCollider()
	{
		if (!isGameObjectEnabled())
		{
			return null;
		}
		return getGameObject().GetComponent<Collider>();
	}
#endregion

#region PHYSIC
	/// <summary>
	/// Adds the body. It may move only in the screen plane and turn only about z.
	/// </summary>
	public void enablePhysic()
	{
		if (isGameObjectEnabled())
		{
			if (!isPhysicEnabled())
			{
				body = getGameObject().AddComponent<Rigidbody>();
				body.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
			}
			else
			{
				Debugger.addError("Object already enable physic, name = '" + debugName + "'");
			}
		}
		else
		{
			Debugger.addError("Can't enable physic without gameObject, name = '" + debugName + "'");
		}
	}

	//! убрать тело (скорости и масса теряются)
	public void disablePhysic()
	{
		if (isPhysicEnabled())
		{
			Object.DestroyImmediate(body);
			body = null;
		}
		else
		{
			Debugger.addError("Physic not enabled, name = '" + debugName + "'");
		}
	}

	//! возвращает - есть ли у объекта тело
	public bool isPhysicEnabled()
	{
		return body != null;
	}

	//! вернуть тело объекта (null без enablePhysic)
	public Rigidbody getRigidbody()
	{
		return body;
	}

	//!
	public void setKinematic(bool kinematic)
	{
		body.isKinematic = kinematic;
	}

	//! объект без тела физикой не двигается, поэтому считается кинематическим
	public bool getKinematic()
	{
		if (body == null)
		{
			return true;
		}
		return body.isKinematic;
	}

	//!
	public Vector2 getVelocity()
	{
		return new Vector2(body.velocity.x, body.velocity.y);
	}

	//!
	public void setVelocity(Vector2 velocity)
	{
		body.velocity = new Vector3(velocity.x, velocity.y, 0);
	}

	//! прибавить к скорости
	public void addVelocity(Vector2 delta)
	{
		body.velocity = body.velocity + new Vector3(delta.x, delta.y, 0);
	}

	//! угловая скорость вокруг z, рад/сек
	public float getAngularVelocity()
	{
		return body.angularVelocity.z;
	}

	//! угловая скорость вокруг z, рад/сек
	public void setAngularVelocity(float angularVelocity)
	{
		body.angularVelocity = new Vector3(0, 0, angularVelocity);
	}

	//! усыплять ли тело, когда ComPhysicCaller нашёл покой (onStabilSleep вызывается в любом случае)
	public void setAutoSleep(bool autoSleep)
	{
		physicCaller.autoSleep = autoSleep;
	}

	//! скорость перед последним столкновением (из ComPhysicCaller)
	public Vector2 getLastVelocity()
	{
		return physicCaller.getLastVelocity();
	}
#endregion

#region BOUNDS
	// Bounds in the object's own coordinates, without posite and scale. A plain physic object has
	// no mesh, so they are empty; CDrawedMesh measures its mesh.

	public virtual float getWidth()
	{
		return 0;
	}

	public virtual float getHeight()
	{
		return 0;
	}

	public virtual Vector2 getCenter()
	{
		return Vector2.zero;
	}

	public virtual float getCenterX()
	{
		return 0;
	}

	public virtual float getCenterY()
	{
		return 0;
	}

	public virtual Vector2 getMax()
	{
		return Vector2.zero;
	}

	public virtual float getMaxX()
	{
		return 0;
	}

	public virtual float getMaxY()
	{
		return 0;
	}

	public virtual Vector2 getMin()
	{
		return Vector2.zero;
	}

	public virtual float getMinX()
	{
		return 0;
	}

	public virtual float getMinY()
	{
		return 0;
	}
#endregion

	//
	// virtual methods, called by ComPhysicCaller
	//

	//! столкновение с callObj (передаётся только удар, см. ComPhysicCaller)
	public virtual void onCollisionEnter(Collision collision, CPhysicObject2D callObj)
	{
	}

	//! конец столкновения, о начале которого было сообщено
	public virtual void onCollisionExit(Collision collision, CPhysicObject2D callObj)
	{
	}

	//! объект успокоился (несколько медленных касаний подряд почти на месте)
	public virtual void onStabilSleep()
	{
	}
}
