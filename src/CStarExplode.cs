/*
 * Particle burst of up to 21 spinning star sprites that share one mesh and texture. create loads
 * the mesh and texture and allocates the slots, and it must run before process or draw. Once
 * enable is set, process fires three waves of seven particles 0.1 s apart. Each live particle then
 * flies outward, spins and shrinks until its scale reaches zero. isWorked reports whether any
 * particle was live in the latest process call.
 */
using UnityEngine;

public class CStarExplode : CDrawed {
	const float MIN_SCALE = 1.3f;
	const float MAX_SCALE = 1.5f;

	const float SCALE_SPEED = 2.0f;

	const float MIN_ROTATE_SPEED = 180.0f;
	const float MAX_ROTATE_SPEED = 540.0f;

	const int EXPLODES_COUNT = 3;
	const float EXPLODE_DELTA_TIME = 0.1f;
	const int STARS_PER_EXPLODE = 7;

	public bool enable;
	public float leftTime;

	float viewDistance;

	/// <summary>
	/// Only the constructor resets this, so each instance bursts once.
	/// </summary>
	int curExplode;
	float leftExplodeTime;
	bool work;

	/// <summary>
	/// Array of structs, so parts[idx].field writes change the element in place.
	/// </summary>
	SParticle[] parts;
	Mesh mesh;
	RszTexture rszTex;

	public CStarExplode() {
		mesh = null;
		parts = null;
		enable = false;
		curExplode = 0;
		leftExplodeTime = 0;
	}

	public void create() {
		viewDistance = 0.975f * ResConfig.starVelos;

		if(mesh != null) {
			GameObject.DestroyImmediate(mesh);
		}
		rszTex = ResourcesMgr.getResource(ResConfig.ROT_OBJECTS_IMAGE_FILENAME).texture;
		mesh = ResourcesMgr.getResource(ResConfig.ROT_OBJECTS_SPRITE_FILENAME).sprite.buildMeshNxN(ResConfig.ROT_OBJECTS_IMAGE_FILENAME, 22, 2);

		// 21 = 3 waves × 7 particles.
		parts = new SParticle[21];
		for(int idx = 0; idx < parts.Length; ++idx) {
			parts[idx].enable = false;
		}
	}

	public override void draw() {
		if(showed && rszTex != null) {
			bool drawed = false;
			CRect rectViewObj = new CRect(getPositeX() - viewDistance, getPositeY() - viewDistance, viewDistance * 2, viewDistance * 2);
			if(RenderMgr.cameraRect.isCross(rectViewObj)) {
				drawed = true;
			}

			if(drawed) {
				RenderMgr.setupMaterial(1, rszTex.orignTex);

				Vector3 position;
				Vector3 scale = Vector3.one;
				position.z = 0;
				for(int idx = 0; idx < parts.Length; ++idx) {
					if(parts[idx].enable) {
						position.x = getPositeX() + parts[idx].posite.x;
						position.y = getPositeY() + parts[idx].posite.y;
						scale.x = parts[idx].scale;
						scale.y = parts[idx].scale;

						Quaternion quat = Quaternion.AngleAxis(parts[idx].rotate, new Vector3(0.0f, 0.0f, 1.0f));
						RenderMgr.meshesDrawed++;
						Graphics.DrawMeshNow(
							mesh, 
							Matrix4x4.TRS(position, quat, scale)
						);
					}
				}
			}

			if(Debugger.SHOW_OTHER_VIEW_BORDER) {
				drawBorders();
			}
		}
	}

	public override void release() {
		base.release();
		if(mesh != null) {
			GameObject.Destroy(mesh);
			mesh = null;
		}
	}

	public bool isWorked() {
		return work;
	}

	public override void process() {
		base.process();
		// Rebuilt every call, and it stays false when no particle is live.
		work = false;

		if(rszTex != null) {
			for(int idx = 0; idx < parts.Length; ++idx) {
				if(parts[idx].enable) {
					// Particles shrink at 2/s down to 0.2·maxScale, then at 0.2/s. With maxScale
					// 1.4 that is 0.56 s + 1.4 s, about 2 s of life.
					if(parts[idx].scale > parts[idx].maxScale * 0.2f) {
						parts[idx].scale -= SCALE_SPEED * Time.deltaTime;
					}  else {
						parts[idx].scale -= 0.2f * Time.deltaTime;
					}
					if(parts[idx].scale <= 0) {
						parts[idx].enable = false;
					}  else {
						// The speed factor is 1 above 0.2·maxScale, then 2·maxScale·scale −
						// 0.15·maxScale down to 0.1·maxScale, then 0.15. For maxScale 1.4, the
						// middle band runs from 0.574 down to 0.182.
						if(parts[idx].scale >= parts[idx].maxScale * 0.2f) {
							parts[idx].posite += parts[idx].velos * Time.deltaTime;
						}  else if(parts[idx].scale >= parts[idx].maxScale * 0.1f){
							parts[idx].posite += parts[idx].velos * (parts[idx].scale * (parts[idx].maxScale * 0.2f / 0.1f) - parts[idx].maxScale * 0.15f) * Time.deltaTime;
						}  else {
							parts[idx].posite += parts[idx].velos * 0.15f * Time.deltaTime;
						}
						parts[idx].rotate += parts[idx].rotateVelos * Time.deltaTime;
						// C# % keeps the sign, so a negative angle needs +360 to land in [0, 360).
						parts[idx].rotate %= 360;
						if(parts[idx].rotate < 0) {
							parts[idx].rotate += 360;
						}
						work = true;
					}
				}
			}
			if(enable) {
				if(leftExplodeTime > 0) {
					leftExplodeTime -= Time.deltaTime;
				}
				if(leftExplodeTime <= 0 && curExplode < EXPLODES_COUNT) {
					leftExplodeTime = EXPLODE_DELTA_TIME;

					float angleDelta = 2 * Mathf.PI / STARS_PER_EXPLODE;
					// angleDelta is 2π/7, and wave k starts at k·angleDelta/3. Each particle takes
					// the next sector plus a random angle within it.
					float angle = curExplode * angleDelta / EXPLODES_COUNT;

					// The search resumes at the last slot it used, and a particle with no free
					// slot is skipped.
					int ptrPart = 0;
					for(int idx = 0; idx < STARS_PER_EXPLODE; ++idx) {
						for(int idxPart = ptrPart; idxPart < parts.Length; ++idxPart) {
							ptrPart = idxPart;
							if(!parts[idxPart].enable) {
								parts[idxPart].enable = true;
								parts[idxPart].posite.x = 0;
								parts[idxPart].posite.y = 0;
								float localAngle = Random.Range(0, angleDelta);
								parts[idxPart].velos.x = Mathf.Sin(angle + localAngle) * ResConfig.starVelos;
								parts[idxPart].velos.y = Mathf.Cos(angle + localAngle) * ResConfig.starVelos;
								angle += angleDelta;
								parts[idxPart].rotateVelos = Random.Range(MIN_ROTATE_SPEED, MAX_ROTATE_SPEED);
								if(Utils.randomBool()) {
									parts[idxPart].rotateVelos = -parts[idxPart].rotateVelos;
								}
								parts[idxPart].maxScale = Random.Range(MIN_SCALE, MAX_SCALE);
								parts[idxPart].scale = parts[idxPart].maxScale;
								parts[idxPart].rotate = Random.Range(0f, 360f);
								break;
							}
						}
					}
					curExplode++;
				}
			}
		}
	}

	void drawBorders() {
		RenderMgr.drawRect(new Rect(getPositeX() - viewDistance, getPositeY() - viewDistance, viewDistance * 2, viewDistance * 2), Debugger.OTHER_VIEW_BORDER_COLOR, false);
	}

	struct SParticle {
		public Vector2 posite;
		public Vector2 velos;
		public float scale;
		public float rotate;
		public float rotateVelos;
		public float maxScale;

		public bool enable;
	};
}
