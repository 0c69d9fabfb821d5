using UnityEngine;
using System.Collections;

/// <summary>
/// Reports collisions and rest detection from Unity physics to the attached callObj, which must be
/// set after Awake clears it.
/// </summary>
public class ComPhysicCaller : MonoBehaviour
{
	public CPhysicObject2D	callObj;
												
	public bool 			autoSleep    = false; // Cуне физику если объект остановился
	
	ArrayList				lastPosites;         // Последние позиции объекта
	float					lastFix;           // Момент последнего положения объекта
	Vector2					lastVelocity;      // Посл. скорость объекта до столкновения
	bool					colEnter;
	Hashtable				colObjects;        // Коллайдеры, о касании которых сообщено, и их callObj
	
	/**
	* Возвращает последню скорость объекта перед столкновением.
	*/
	
	public Vector2			getLastVelocity()  { return lastVelocity; }
	
	/**
	* Устанавливает последню скорость объекта перед столкновением.
	*/
	
	public void				setLastVelocity   (Vector2 _lastVelocity) { lastVelocity = _lastVelocity; }

	void Awake()
	{
		callObj        = null;
		autoSleep      = false;
		lastFix        = 0;
		lastPosites    = new ArrayList();
		lastVelocity   = Vector2.zero;
		colObjects     = new Hashtable();
	}

	/// <summary>
	/// Velocity is cached each frame because by OnCollisionEnter the rigidbody already holds the
	/// post-impact velocity.
	/// </summary>
	void Update()
	{
		if(rigidbody != null)
		{
			lastVelocity.x = rigidbody.velocity.x;
			lastVelocity.y = rigidbody.velocity.y;
		}
	}
		
	void OnCollisionEnter(Collision col)
	{
		if(rigidbody != null && !rigidbody.IsSleeping() && !rigidbody.isKinematic)
		{
			// Only contacts at speeds under the physics sleep thresholds are sampled for rest
			// detection.
			if(rigidbody.velocity.magnitude < Physics.sleepVelocity && rigidbody.angularVelocity.magnitude < Physics.sleepAngularVelocity)
			{
				// Samples more than half a second apart start a new run, so only rapid repeated
				// low-speed contacts count toward rest.
				if(Time.time - lastFix > 0.5f)
					lastPosites.Clear();		
					
				lastFix   = Time.time;
				lastPosites.Add(callObj.getPosite());
				if(lastPosites.Count > 4)
					lastPosites.RemoveAt(0);
				
				// With four positions there are three steps; rest is reported when their summed
				// delta divided by 3 is under 10, e.g. total 24 gives 8.
				if(lastPosites.Count == 4)
				{
					Vector2 delta = Vector2.zero;
					for(int i = 0; i < lastPosites.Count - 1; i ++)
						delta += (Vector2)lastPosites[i] - (Vector2)lastPosites[i + 1]; 
						
					if(delta.magnitude / (lastPosites.Count - 1) < 10)
					{
						if(autoSleep)
							rigidbody.Sleep();
						
						callObj.onStabilSleep();
					}
				}
			}
		}
		
		/**
		* Сбрасываем признак удара от прошлого касания
		*/
		
		colEnter = false;
				
		/**
		* Объекты в контакте
		*/
		
		ComPhysicCaller other = col.gameObject.GetComponent<ComPhysicCaller>();
			
		// A contact counts as a hit only if some velocity axis reversed sign against the last
		// Update sample, or spin exceeds 45 degrees per second.
		if(rigidbody != null && !rigidbody.isKinematic)
		{
			if(lastVelocity.x != 0)
			{
				if(rigidbody.velocity.x > 0 && lastVelocity.x < 0) colEnter = true;
				if(rigidbody.velocity.x < 0 && lastVelocity.x > 0) colEnter = true;
			}
				
			if(lastVelocity.y != 0)
			{
				if(rigidbody.velocity.y > 0 && lastVelocity.y < 0) colEnter = true;
				if(rigidbody.velocity.y < 0 && lastVelocity.y > 0) colEnter = true;
			}
				
			if(!colEnter)
			{
				if(Mathf.Abs(rigidbody.angularVelocity.z) > 45.0f * Mathf.Deg2Rad)
					colEnter = true;
			}
		}
		else if(col.rigidbody != null && !col.rigidbody.isKinematic && other != null)
		{
			// Uses the other object's recorded velocity; an object without a ComPhysicCaller has
			// none, and its contact is no hit.
			Vector2 otherVelocity = other.getLastVelocity();
			if(otherVelocity.x != 0)
			{
				if(col.rigidbody.velocity.x > 0 && otherVelocity.x < 0) colEnter = true;
				if(col.rigidbody.velocity.x < 0 && otherVelocity.x > 0) colEnter = true;
			}
				
			if(otherVelocity.y != 0)
			{
				if(col.rigidbody.velocity.y > 0 && otherVelocity.y < 0) colEnter = true;
				if(col.rigidbody.velocity.y < 0 && otherVelocity.y > 0) colEnter = true;
			}
			
			if(!colEnter)
			{
				if(Mathf.Abs(col.rigidbody.angularVelocity.z) > 45.0f * Mathf.Deg2Rad)
					colEnter = true;
			}
		}
			
				
		/**
		* Если есть контакт передаем его объекту
		*/

		if(colEnter && other != null)
		{
			callObj.onCollisionEnter (col, other.callObj);
			colObjects[col.collider] = other.callObj;
		}
	}
	
	/// <summary>
	/// Exit is forwarded only for a collider whose contact was reported on enter, keeping enter
	/// and exit paired for each of them.
	/// </summary>
	void OnCollisionExit(Collision col)
	{
		if(colObjects.ContainsKey(col.collider))
		{
			callObj.onCollisionExit (col, (CPhysicObject2D)colObjects[col.collider]);
			colObjects.Remove(col.collider);
		}
	}	
}
