/*
 * Runs a 2D particle emitter over a fixed pool of slots. create loads a texture and a sprite mesh
 * and resets every setting. process moves, shrinks and fades live particles and spawns new ones
 * into free slots, and draw renders each live particle with the shared mesh. draw also decides
 * whether the emitter's padded box touches the camera, and process only advances particles while
 * that flag from the last draw is set, or always when oneUse is on. Setters must be called after
 * create, which overwrites them, and setters that change how far particles reach call
 * recalcBorders.
 */
using UnityEngine;

//! Отрисовщик частиц - нужно вынести спрайт из ресурсов и выполнить create(spriteFilename, textureFilename)
public class CParticles : CDrawed
{
	/// <summary>
	/// One pool slot: enable marks it live, and use marks that it has lived and died, which only
	/// matters when oneUse forbids reusing a slot.
	/// </summary>
	private struct SParticle
	{
		public Vector2 posite;
		public Vector2 velos;	
		public float scale;
		public float scaleVelos;
		public float rotate;
		public float rotateVelos;
		/// <summary>
		/// Distance travelled since spawn, summed each frame and read only when scaleByDistance is
		/// on.
		/// </summary>
		public float leftDistance;
		public float startScale;
		public float alpha;
		public float alphaVelos;
		public bool enable;
		public bool use;
	}
	private SParticle[] parts;
	
	/// <summary>
	/// Seconds until the next spawn; it may go negative within one process call and is topped up by
	/// randomTime once per spawn.
	/// </summary>
	private float lastTime;
	/// <summary>
	/// Culling box relative to the emitter position, rebuilt by recalcBorders.
	/// </summary>
	private Rect borders;
	private Mesh mesh;
	private RszTexture rszTex;
	/// <summary>
	/// isVisible is written by draw and read by the following process, so particles freeze while
	/// the emitter is off camera unless oneUse is set.
	/// </summary>
	private bool isVisible, isWork;
	
	private bool enable;
	private bool doubleRotate;
	private bool oneUse;
	private Vector2 minSize, maxSize;
	private float minVelos, maxVelos;
	private float minScale, maxScale;
	private float minScaleVelos, maxScaleVelos;
	private float minAngle, maxAngle;
	private float minRotate, maxRotate;
	private float minRotateVelos, maxRotateVelos;
	private float minPerSecond, maxPerSecond;
	private bool scaleByDistance;
	private float scaleDistance;
	private float minRadius, maxRadius;
	private float minAlphaVelos, maxAlphaVelos;
	public enum E_CREATE_TYPE
	{
		BY_SIZE,
		BY_RADIUS,
	}
	
	private E_CREATE_TYPE createType;
	
	//!
	public CParticles() : base()
	{
	}
	
	//! создание источника частиц
	public void create(string spriteFileName, string texFileName, int frameIndex, bool centrate = false)
	{
		rszTex = ResourcesMgr.getResource(texFileName).texture;
		mesh = ResourcesMgr.getResource(spriteFileName).sprite.buildMeshNxN(texFileName, frameIndex, 2);
		if (centrate)
		{
			// Shifts every vertex so the bounds centre lands on the origin, so particles rotate
			// and scale about their middle: with bounds.min.x 0 and width 64, x values 0..64
			// become -32..32.
			Vector3[] vertex = mesh.vertices;
			for (int i = 0; i < vertex.Length; i++)
			{
				// mesh.vertices hands out a copy: the moved vertices go back to the mesh below.
				vertex[i].x = vertex[i].x - mesh.bounds.min.x - mesh.bounds.size.x / 2.0f;
				vertex[i].y = vertex[i].y - mesh.bounds.min.y - mesh.bounds.size.y / 2.0f;
			}
			mesh.vertices = vertex;
			mesh.RecalculateBounds();
		}
		
		// Any count set before create is replaced here by ten slots.
		setParticlesCount(10);
		minSize = Vector2.zero; maxSize = Vector2.zero;
		minVelos = 0; maxVelos = 0;
		minScale = 1.0f; maxScale = 1.0f;
		minScaleVelos = 0;  maxScaleVelos = 0;
		minAngle = 0; maxAngle = 360.0f;
		minRotate = 0; maxRotate = 360.0f;
		minRotateVelos = 0; maxRotateVelos = 0;
		minPerSecond = 10; maxPerSecond = 10;
		scaleDistance = 100;
		doubleRotate = true;
		oneUse = false;
		isWork = true;
		scaleByDistance = false;
		minRadius = 0.0f; maxRadius = 1.0f;
		minAlphaVelos = 0; maxAlphaVelos  = 0;
		createType = E_CREATE_TYPE.BY_SIZE;
		recalcBorders();
		
		// The first spawn waits one random interval instead of firing at once.
		lastTime = randomTime();
	}

	//! установить максимальное кол-во частиц
	public void setParticlesCount(int maxParticlesCount)
	{
		// A new array drops every current particle; all slots start free and never used.
		parts = new SParticle[maxParticlesCount];
		for (int i = 0; i < parts.Length; i++)
		{
			parts[i].enable = false;
			parts[i].use = false;
		}
	}
	
	//!
	public float getParticleWidth()
	{
		return mesh.bounds.size.x;
	}
	
	//!
	public float getParticleHeight()
	{
		return mesh.bounds.size.y;
	}
	
	//!
	public override void draw()
	{
		if (showed && rszTex != null)
		{
			isVisible = false;
			// The box is the culling border moved to the emitter position in world units.
			CRect qRect = new CRect();
			qRect.x = borders.x + getPositeX();
			qRect.y = borders.y + getPositeY();
			qRect.width = borders.width;
			qRect.height = borders.height;
			if (RenderMgr.cameraRect.isCross(qRect))
			{
				isVisible = true;
			}
			if (isVisible)
			{
				// When no particle fades, the material is set once; otherwise each particle sets its
				// own.
				if (minAlphaVelos == 0 && maxAlphaVelos == 0)
				{
				// With no fading, every particle has alpha 1, so the material is set up once for
				// the whole loop.
				RenderMgr.setupMaterial(1.0f, rszTex.orignTex);
				}
				Vector3 pos, scale;
				scale.z = 1;
				pos.z = 0;
				for (int i = 0; i < parts.Length; i++)
				{
					if (parts[i].enable)
					{
						if (minAlphaVelos != 0 || maxAlphaVelos != 0)
						{
							RenderMgr.setupMaterial(parts[i].alpha, rszTex.orignTex);
						}
						pos.x = parts[i].posite.x;
						pos.y = parts[i].posite.y;
						scale.x = parts[i].scale;
						scale.y = parts[i].scale;
						
						Quaternion rot;
						// Particles turn only about the Z axis and are scaled evenly in X and Y.
						rot = Quaternion.AngleAxis(parts[i].rotate, new Vector3(0, 0, 1));
						
						RenderMgr.meshesDrawed++;
						Graphics.DrawMeshNow(mesh, Matrix4x4.TRS(pos, rot, scale));
					}
				}
			}
			if (Debugger.SHOW_OTHER_VIEW_BORDER)
			{
				drawBorders();
			}
		}
	}
	
	//!
	public override void release()
	{
		base.release();
		Object.Destroy(mesh);
	}

	//! вернуть правда, если хотя бы одна частица жива в данный момент
	public bool isWorked()
	{
		return isWork;
	}

	//!
	public override void process()
	{
		base.process();
		if (isVisible || oneUse)
		{
			int i;
			for (i = 0; i < parts.Length; i++)
			{
				if (parts[i].enable)
				{
					// Plain Euler steps: velocity in units per second and rotation speed in
					// degrees per second are scaled by the frame time.
					parts[i].posite += parts[i].velos * Time.deltaTime;
					parts[i].rotate += parts[i].rotateVelos * Time.deltaTime;
					if (scaleByDistance)
					{
						parts[i].leftDistance += (parts[i].velos * Time.deltaTime).magnitude;
						if (parts[i].leftDistance < scaleDistance)
						{
							// Scale falls linearly to zero over scaleDistance: with startScale 2,
							// scaleDistance 100 and 25 travelled, scale is 2 * 75 / 100 = 1.5.
							parts[i].scale = parts[i].startScale * (scaleDistance - parts[i].leftDistance) / scaleDistance;
						}
						else
						{
							parts[i].scale = 0;
						}
					}
					else
					{
						parts[i].scale -= parts[i].scaleVelos * Time.deltaTime;
					}
					parts[i].alpha -= parts[i].alphaVelos * Time.deltaTime;
					// A particle dies when it has shrunk or faded away; its slot is marked used so
					// oneUse will not refill it.
					if (parts[i].scale <= 0 || parts[i].alpha <= 0)
					{
						parts[i].enable = false;
						parts[i].use = true;
					}
				}
			}
		
			if (enable)
			{
				lastTime -= Time.deltaTime;
				// i holds the last slot tried; each spawn in the same frame continues searching
				// after it.
				i = -1;
				// Example: 10 per second gives intervals of 0.1; with lastTime 0.1 and a 0.25
				// frame, lastTime becomes -0.15, a spawn adds 0.1 to reach -0.05, a second spawn
				// reaches 0.05, and the loop stops after two particles.
				while (lastTime <= 0)
				{
					// When the search runs past the last slot without finding space, the next pass
					// lands in the else branch.
					if (i < parts.Length - 1)
					{
						for (int j = i + 1; j < parts.Length; j++)
						{
							// begin
							i = j;
							if (parts[i].enable == true)
								continue;
							if (oneUse && (parts[i].use == true))
								continue;
							parts[i].enable = true;
							float velos = Random.Range(minVelos, maxVelos);
							// One random angle sets the direction of motion and, for BY_RADIUS,
							// the direction of the start offset, so those particles start on the
							// ray they move along.
							float angle = Random.Range(minAngle, maxAngle) * Mathf.Deg2Rad;
							parts[i].velos.x = velos * Mathf.Cos(angle);
							parts[i].velos.y = velos * Mathf.Sin(angle);
							
							// кажется нужно бы поупорядочить, но это как бы неважно, по идее поэтому таким образом не грузим кпу
							// частиц тысяча порядка
							if (createType == E_CREATE_TYPE.BY_SIZE)
							{
								// BY_SIZE places the particle at a random offset inside the
								// minSize..maxSize box around the emitter.
								parts[i].posite.x = getPositeX() + Random.Range(minSize.x, maxSize.x);
								parts[i].posite.y = getPositeY() + Random.Range(minSize.y, maxSize.y);
								parts[i].velos.x = velos * Mathf.Cos(angle);
								parts[i].velos.y = velos * Mathf.Sin(angle);
							}
							else if (createType == E_CREATE_TYPE.BY_RADIUS)
							{
								float dist = Random.Range(minRadius, maxRadius);
								parts[i].posite.x = getPositeX() + dist * Mathf.Cos(angle);
								parts[i].posite.y = getPositeY() + dist * Mathf.Sin(angle);
							}
							parts[i].scale = Random.Range(minScale, maxScale);
							parts[i].startScale = parts[i].scale;
							parts[i].scaleVelos = Random.Range(minScaleVelos, maxScaleVelos);
							parts[i].leftDistance = 0;
							parts[i].rotate = Random.Range(minRotate, maxRotate);
							// Speeds are drawn from the absolute limits, and doubleRotate then
							// flips the sign when Utils.randomInt(2) gives an even number.
							parts[i].rotateVelos = Random.Range(Mathf.Abs(minRotateVelos), Mathf.Abs(maxRotateVelos));
							if (doubleRotate && (Utils.randomInt(2) % 2 == 0))
							{
								parts[i].rotateVelos = -parts[i].rotateVelos;
							}
							parts[i].alpha = 1.0f;
							parts[i].alphaVelos = Random.Range(minAlphaVelos, maxAlphaVelos);
							break;
							// end
						}
						lastTime += randomTime();
					}
					else // if (i >= parts.Length - 1)
					{
						// With no free slot, the leftover time debt is dropped and a fresh
						// interval starts, so missed spawns do not pile up into later frames.
						lastTime = randomTime();
						break;
					}
				}
			}
			
			// The emitter counts as working while any particle is live or, under oneUse, while any
			// slot has not yet been spent.
			isWork = false;
			int kk;
			for (kk = 0; kk < parts.Length; kk++)
			{
				if (parts[kk].enable || (oneUse && !parts[kk].use))
				{
					isWork = true;
					break;
				}
			}
		}
	}


	//!
	public void setEnable(bool _enable)
	{
		if (enable != _enable)
		{
			enable = _enable;
			// Changing the state restarts the spawn timer; setting the same value again leaves it
			// running.
			lastTime = randomTime();
		}
	}

	//! вернуть - работает ли излучатель
	public bool isEnable()
	{
		return enable;
	}

	//!
	public void setDoubleRotate(bool _doubleRotate)
	{
		doubleRotate = _doubleRotate;
	}

	//!
	public void setOneUse(bool _oneUse)
	{
		oneUse = _oneUse;
	}
	

	//!
	public void setMinSize(Vector2 _minSize)
	{
		minSize = _minSize;
		recalcBorders();
	}
	
	//!
	public void setMinSize(float x, float y)
	{
		setMinSize(new Vector2(x, y));
	}
	
	//!
	public void setMaxSize(Vector2 _maxSize)
	{
		maxSize = _maxSize;
		recalcBorders();
	}
	
	//!
	public void setMaxSize(float x, float y)
	{
		setMaxSize(new Vector2(x, y));
	}

	//!
	public void setMinVelos(float _minVelos)
	{
		minVelos = _minVelos;
		recalcBorders();
	}

	//!
	public float getMinVelos()
	{
		return minVelos;
	}

	//!
	public void setMaxVelos(float _maxVelos)
	{
		maxVelos = _maxVelos;
		recalcBorders();
	}

	//!
	public float getMaxVelos()
	{
		return maxVelos;
	}
	
	//!
	public void setMinScale(float _minScale)
	{
		minScale = _minScale;
		recalcBorders();
	}

	//!
	public float getMinScale()
	{
		return minScale;
	}
	
	//!
	public void setMaxScale(float _maxScale)
	{
		maxScale = _maxScale;
		recalcBorders();
	}
	
	//!
	public float getMaxScale()
	{
		return maxScale;
	}
	
	//!
	public void setMinScaleVelos(float _minScaleVelos)
	{
		minScaleVelos = _minScaleVelos;
		recalcBorders();
	}
	
	//!
	public float getMinScaleVelos()
	{
		return minScaleVelos;
	}
	
	//!
	public void setMaxScaleVelos(float _maxScaleVelos)
	{
		maxScaleVelos = _maxScaleVelos;
		recalcBorders();
	}
	
	//!
	public float getMaxScaleVelos()
	{
		return maxScaleVelos;
	}

	//! Установить минимальный угол в диапазоне от 0 до 360
	public void setMinAngle(float _minAngle)
	{
		minAngle = _minAngle;
	}

	//! Установить мамксимальный угол в диапазоне от 0 до 360
	public void setMaxAngle(float _maxAngle)
	{
		maxAngle = _maxAngle;
	}
	
	//! Установить минимальный поворот (в градусах)
	public void setMinRotate(float _minRotate)
	{
		minRotate = _minRotate;
	}
	
	//! Установить максимальный поворот (в градусах)
	public void setMaxRotate(float _maxRotate)
	{
		maxRotate = _maxRotate;
	}
	
	//! Установить минимальный поворот (в градусах) за 1 секунду
	public void setMinRotateVelos(float _minRotateVelos)
	{
		minRotateVelos = _minRotateVelos;
	}
	
	//! Установить максимальный поворот (в градусах) за 1 секунду
	public void setMaxRotateVelos(float _maxRotateVelos)
	{
		maxRotateVelos = _maxRotateVelos;
	}

	//! Установить минимальное количество частиц за 1 секунду
	public void setMinPerSecond(float _minPerSecond)
	{
		minPerSecond = _minPerSecond;
	}

	//! Установить максимальное количество частиц за 1 секунду
	public void setMaxPerSecond(float _maxPerSecond)
	{
		maxPerSecond = _maxPerSecond;
	}

	//!
	public void setScaleByDistance(bool _scaleByDistance)
	{
		scaleByDistance = _scaleByDistance;
		recalcBorders();
	}
	
	//!
	public void setScaleDistance(float _scaleDistance)
	{
		scaleDistance = _scaleDistance;
		recalcBorders();
	}
	
	//!
	public void setMinRadius(float _minRadius)
	{
		minRadius = _minRadius;
		recalcBorders();
	}
	
	//!
	public void setMaxRadius(float _maxRadius)
	{
		maxRadius = _maxRadius;
		recalcBorders();
	}
	
	//!
	public void setMinAlphaVelos(float _minAlphaVelos)
	{
		minAlphaVelos = _minAlphaVelos;
	}
	
	//!
	public void setMaxAlphaVelos(float _maxAlphaVelos)
	{
		maxAlphaVelos = _maxAlphaVelos;
	}
	
	//!
	public void setCreateType(E_CREATE_TYPE _createType)
	{
		createType = _createType;
		recalcBorders();
	}
	
	
	//! вернуть случайное рассчитанное время
	private float randomTime()
	{
		if (maxPerSecond != 0.0f)
		{
			// The interval is the reciprocal of a random rate: a rate from 10 to 20 per second
			// gives 0.05 to 0.1 seconds. A zero maxPerSecond yields 0.
			return ((  1.0f  ) / Random.Range(minPerSecond, maxPerSecond));
		}
		else
		{
			return 0.0f;
		}
	}

	//!
	private void recalcBorders()
	{
		float xMax, yMax; // идея в том, что выставить границы таким образом, что бы объекты всегда отображались вне зависимости
		// от других параметров
		if (scaleByDistance)
		{
			xMax = maxSize.x + scaleDistance;
			yMax = maxSize.y + scaleDistance;
		}
		else
		{
			// maxScale / maxScaleVelos is the longest shrink time, and times maxVelos it is the
			// farthest travel: scale 1 shrinking at 0.5 per second lives 2 seconds, at 100 units
			// per second it moves 200, and with maxSize.x 10 the box spans -210 to 210.
			xMax = maxSize.x + maxScale / maxScaleVelos * maxVelos;
			yMax = maxSize.y + maxScale / maxScaleVelos * maxVelos;
		}
		borders.x = -xMax;
		borders.y = -yMax;
		borders.width = xMax * 2.0f;
		borders.height = yMax * 2.0f;
	}
	
	//!
	private void drawBorders()
	{
		// Shows the culling box in world space when Debugger.SHOW_OTHER_VIEW_BORDER is set.
		RenderMgr.drawRect(new UnityEngine.Rect(borders.x + getPositeX(), borders.y + getPositeY(),
			borders.width, borders.height), Debugger.OTHER_VIEW_BORDER_COLOR, false);
	}
}
