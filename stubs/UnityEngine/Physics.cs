// Stands in for the engine's physics: a plain 2-D simulation in the z = 0 plane, in the game's
// own units (it sets gravity in pixels per second squared).
// - Bodies: a Rigidbody that is not kinematic is dynamic; a kinematic one and colliders without a
//   Rigidbody stay where their transform is (the game moves them by writing the transform). The
//   transform is the body's pose: it is read at every sub-step (so a position the game writes
//   teleports the body) and a dynamic body writes its position and z rotation back to it.
// - Shapes: circles, oriented boxes and segments (see Collider.cs), found by scanning
//   GameObject.all at every sub-step and for every ray cast, so new colliders count at once.
// - Each step is cut into sub-steps of at most 1/240 s and at most 4 units of travel: gravity,
//   angular drag, then contacts (restitution above the bounce threshold, static or dynamic
//   friction, by impulses; the two materials combined as the engine does), then the move and the
//   push apart.
// - After each sub-step OnCollisionEnter goes to both objects of a pair that started touching and
//   OnCollisionExit to both of a pair that came apart; a pair with no dynamic body, a body with
//   detectCollisions off or an ignored pair has no contact and no message, and a touching pair
//   that turns into one (or loses a collider) ends without OnCollisionExit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct ContactPoint
	{
		public Vector3		point;
		public Vector3		normal;	// from the other collider into the receiver
	}

	// what the receiver hit: the other collider, its rigidbody (or null) and the contacts
	public class Collision
	{
		public Rigidbody		rigidbody;
		public Collider			collider;
		public ContactPoint[]	contacts;

		public GameObject		gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit
	{
		public float		distance;
		public Collider		collider;
	}

	public static class Physics
	{
		public static Vector3	gravity              = new Vector3(0, -9.81f, 0);
		public static float		sleepVelocity        = 0.15f;	// stored only: nothing falls asleep by itself
		public static float		sleepAngularVelocity = 0.14f;

		const float		SUBSTEP_TIME         = 1.0f / 240.0f;
		const float		SUBSTEP_TRAVEL       = 4.0f;	// most a body moves in a sub-step
		const int		MAX_SUBSTEPS         = 64;
		const int		ITERATIONS           = 8;		// impulse passes per sub-step
		const float		BOUNCE_THRESHOLD     = 2.0f;	// the engine's: slower contacts do not bounce
		const float		CONTACT_OFFSET       = 0.001f;	// shapes this close touch
		const float		SLOP                 = 0.005f;	// overlap left by the push apart (keeps a resting pair touching)
		const float		MAX_ANGULAR_VELOCITY = 7.0f;	// the engine's default limit, radians per second

		static PhysicMaterial			defaultMaterial = new PhysicMaterial();
		static HashSet<long>			ignoredPairs = new HashSet<long>();
		static List<Manifold>			touching     = new List<Manifold>();	// pairs touching after the last sub-step

		// a game object of the step: its rigidbody (or none) and its pose
		class Body
		{
			public Rigidbody	rb;
			public Transform	tm;
			public HingeJoint	hinge;
			public bool			dynamic;	// moved by the simulation
			public bool			hinged;		// dynamic, turned about pivot, not pushed
			public float		invMass;
			public float		invInertia;
			public Vector2		posite;		// transform position
			public float		angle;		// z rotation, radians
			public Vector2		scale;
			public Vector2		com;		// centre of mass (the pivot when hinged)
			public Vector2		v;
			public float		w;
			public Vector2		move;		// this sub-step's translation
			public float		turn;		// and rotation
		}

		class Shape
		{
			public Collider		col;
			public Body			body;
			public bool			circle;
			public Vector2		c;			// centre
			public float		r;			// circle radius, or bounding radius of a box
			public Vector2		ax, ay;		// box axes
			public Vector2		h;			// box half extents (a segment has h.y = 0)
		}

		// contact of shape a with shape b, normal n from a into b
		class Manifold
		{
			public Shape		a, b;
			public long			key;
			public Vector2		n;
			public int			count;
			public Vector2[]	p       = new Vector2[2];
			public float[]		pen     = new float[2];
			public float[]		jn      = new float[2];
			public float[]		jt      = new float[2];
			public float[]		target  = new float[2];
			public float[]		kn      = new float[2];
			public float[]		kt      = new float[2];
			public float		friction;
		}

		class Message
		{
			public Collider		receiver;
			public string		name;
			public Collision	collision;
		}

		//--------------
		// the game's calls
		//--------------
		public static void IgnoreCollision(Collider collider1, Collider collider2)
		{
			ignoredPairs.Add(pairKey(collider1, collider2));
		}

		// every collider the ray enters, nearest first; a collider that holds the origin is not hit
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector2 o = new Vector2(origin.x, origin.y);
			Vector2 d = new Vector2(direction.x, direction.y);
			if (d.magnitude == 0)
				return hits.ToArray();
			d = d / d.magnitude;

			List<Shape> shapes = new List<Shape>();
			collect(shapes, new List<Body>());
			foreach (Shape s in shapes)
			{
				float t;
				if (raycast(s, o, d, out t))
				{
					RaycastHit hit = new RaycastHit();
					hit.distance = t;
					hit.collider = s.col;
					hits.Add(hit);
				}
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits.ToArray();
		}

		//--------------
		// the player loop's calls
		//--------------
		internal static void step(float dt)
		{
			float fastest = 0;
			foreach (GameObject go in GameObject.all)
			{
				Rigidbody rb = go.GetComponent<Rigidbody>();
				if (rb != null && !rb.isKinematic)
					fastest = Mathf.Max(fastest, new Vector2(rb.velocity.x, rb.velocity.y).magnitude);
			}
			int count = Math.Max(Mathf.CeilToInt(dt / SUBSTEP_TIME - 0.001f), Mathf.CeilToInt(fastest * dt / SUBSTEP_TRAVEL));
			count = Mathf.Clamp(count, 1, MAX_SUBSTEPS);

			for (int i = 0; i < count; i++)
				subStep(dt / count);
		}

		internal static void reset()
		{
			gravity              = new Vector3(0, -9.81f, 0);
			sleepVelocity        = 0.15f;
			sleepAngularVelocity = 0.14f;
			ignoredPairs.Clear();
			touching.Clear();
		}

		//--------------
		// one sub-step
		//--------------
		static void subStep(float h)
		{
			List<Shape> shapes = new List<Shape>();
			List<Body> bodies = new List<Body>();
			collect(shapes, bodies);

			// gravity and angular drag
			Vector2 g = new Vector2(gravity.x, gravity.y);
			foreach (Body b in bodies)
			{
				if (!b.dynamic || b.hinged)
					continue;
				if (!b.rb.IsSleeping())
					b.v += g * h;
				b.w = Mathf.Clamp(b.w / (1.0f + b.rb.angularDrag * h), -MAX_ANGULAR_VELOCITY, MAX_ANGULAR_VELOCITY);
			}

			// contacts: every dynamic shape against every other shape
			List<Manifold> contacts = new List<Manifold>();
			Dictionary<long, Manifold> contactOf = new Dictionary<long, Manifold>();
			for (int i = 0; i < shapes.Count; i++)
			{
				Shape a = shapes[i];
				if (!a.body.dynamic)
					continue;
				for (int j = 0; j < shapes.Count; j++)
				{
					Shape b = shapes[j];
					if ((b.body.dynamic && j <= i) || (b.c - a.c).magnitude > a.r + b.r + CONTACT_OFFSET || !canTouch(a, b))
						continue;
					Manifold m = collide(a, b);
					if (m != null)
					{
						m.key = pairKey(a.col, b.col);
						contacts.Add(m);
						contactOf[m.key] = m;
					}
				}
			}

			float threshold = Mathf.Max(BOUNCE_THRESHOLD, 2.0f * g.magnitude * h);
			foreach (Manifold m in contacts)
				prepare(m, threshold);
			for (int it = 0; it < ITERATIONS; it++)
				foreach (Manifold m in contacts)
					solve(m);

			// move, then push the overlaps apart
			foreach (Body b in bodies)
			{
				if (b.dynamic && !b.hinged)
				{
					if (b.rb.IsSleeping() && (b.v.magnitude > 0 || b.w != 0))
						b.rb.WakeUp();
					b.move = b.v * h;
				}
				if (b.dynamic)
					b.turn = b.w * h;
			}
			for (int it = 0; it < 3; it++)
				foreach (Manifold m in contacts)
					pushApart(m);
			foreach (Body b in bodies)
				if (b.dynamic)
					store(b);

			sendMessages(shapes, contacts, contactOf);
		}

		// shapes of the colliders of every live game object, with their bodies
		static void collect(List<Shape> shapes, List<Body> bodies)
		{
			foreach (GameObject go in GameObject.all)
			{
				Collider[] cols = go.GetComponents<Collider>();
				Rigidbody rb = go.GetComponent<Rigidbody>();
				if (cols.Length == 0 && rb == null)
					continue;

				Body body = new Body();
				body.rb      = rb;
				body.tm      = go.transform;
				body.hinge   = go.GetComponent<HingeJoint>();
				body.dynamic = rb != null && !rb.isKinematic;
				body.hinged  = body.dynamic && body.hinge != null;
				Vector3 pos = body.tm.position;
				Quaternion q = body.tm.rotation;
				Vector3 scale = body.tm.localScale;
				body.posite = new Vector2(pos.x, pos.y);
				body.angle  = 2.0f * Mathf.Atan2(q.z, q.w);
				body.scale  = new Vector2(scale.x, scale.y);
				bodies.Add(body);

				int first = shapes.Count;
				foreach (Collider col in cols)
				{
					Shape s = makeShape(col, body);
					if (s != null)
						shapes.Add(s);
				}

				// centre of mass: the mean of the shape centres
				body.com = body.posite;
				if (shapes.Count > first)
				{
					Vector2 sum = Vector2.zero;
					for (int i = first; i < shapes.Count; i++)
						sum += shapes[i].c;
					body.com = sum / (shapes.Count - first);
				}

				if (rb != null)
				{
					body.v = new Vector2(rb.velocity.x, rb.velocity.y);
					body.w = rb.angularVelocity.z;
				}
				if (body.hinged)
				{
					// pinned at its own pivot, turned by the motor
					body.com = body.posite;
					body.v = Vector2.zero;
					if (body.hinge.useMotor)
						body.w = body.hinge.motor.targetVelocity * Mathf.Deg2Rad * (body.hinge.axis.z >= 0 ? 1 : -1);
				}
				else if (body.dynamic)
				{
					body.invMass = rb.mass > 0 ? 1.0f / rb.mass : 0;
					float inertia = 0;
					if (shapes.Count > first)
					{
						Shape s = shapes[first];
						inertia = s.circle ? 0.4f * rb.mass * s.r * s.r : rb.mass * (s.h.x * s.h.x + s.h.y * s.h.y) / 3.0f;
					}
					if (inertia > 0)
						body.invInertia = 1.0f / inertia;
					else
						body.w = 0;
				}
			}
		}

		static Shape makeShape(Collider col, Body body)
		{
			Shape s = new Shape();
			s.col  = col;
			s.body = body;
			s.ax   = rotate(Vector2.right, body.angle);
			s.ay   = rotate(Vector2.up, body.angle);

			SphereCollider sphere = col as SphereCollider;
			BoxCollider box = col as BoxCollider;
			MeshCollider mesh = col as MeshCollider;
			if (sphere != null)
			{
				s.circle = true;
				s.c = toWorld(body, sphere.center);
				s.r = sphere.radius * Mathf.Max(Mathf.Abs(body.scale.x), Mathf.Abs(body.scale.y));
			}
			else if (box != null)
			{
				s.c = toWorld(body, box.center);
				s.h = new Vector2(Mathf.Abs(box.size.x * body.scale.x), Mathf.Abs(box.size.y * body.scale.y)) * 0.5f;
				s.r = s.h.magnitude;
			}
			else if (mesh != null && mesh.sharedMesh != null)
			{
				// the segment between the two vertices farthest apart in the plane
				Vector3[] verts = mesh.sharedMesh.vertices;
				Vector2 p0 = Vector2.zero, p1 = Vector2.zero;
				float longest = 0;
				for (int i = 0; i < verts.Length; i++)
				{
					for (int j = i + 1; j < verts.Length; j++)
					{
						Vector2 vi = toWorld(body, verts[i]), vj = toWorld(body, verts[j]);
						if ((vj - vi).magnitude > longest)
						{
							longest = (vj - vi).magnitude;
							p0 = vi;
							p1 = vj;
						}
					}
				}
				if (longest == 0)
					return null;
				s.c  = (p0 + p1) * 0.5f;
				s.ax = (p1 - p0) / longest;
				s.ay = new Vector2(-s.ax.y, s.ax.x);
				s.h  = new Vector2(longest * 0.5f, 0);
				s.r  = s.h.x;
			}
			else
			{
				return null;
			}
			return s;
		}

		static bool canTouch(Shape a, Shape b)
		{
			if (a.body == b.body || (!a.body.dynamic && !b.body.dynamic))
				return false;
			if ((a.body.rb != null && !a.body.rb.detectCollisions) || (b.body.rb != null && !b.body.rb.detectCollisions))
				return false;
			if (jointed(a.body, b.body) || jointed(b.body, a.body))
				return false;
			return !ignoredPairs.Contains(pairKey(a.col, b.col));
		}

		static bool jointed(Body x, Body y)
		{
			return x.hinge != null && y.rb != null && ReferenceEquals(x.hinge.connectedBody, y.rb);
		}

		//--------------
		// impulses
		//--------------
		static void prepare(Manifold m, float threshold)
		{
			Body a = m.a.body, b = m.b.body;
			Vector2 t = new Vector2(-m.n.y, m.n.x);
			PhysicMaterial ma = m.a.col.material ?? defaultMaterial;
			PhysicMaterial mb = m.b.col.material ?? defaultMaterial;
			float bounce = combine(ma.bounciness, mb.bounciness, ma.bounceCombine, mb.bounceCombine);
			// a pair that does not slide yet holds by the static friction
			bool sliding = Mathf.Abs(Vector2.Dot(relativeVelocity(m, 0), t)) > threshold;
			if (sliding)
				m.friction = combine(ma.dynamicFriction, mb.dynamicFriction, ma.frictionCombine, mb.frictionCombine);
			else
				m.friction = combine(ma.staticFriction, mb.staticFriction, ma.frictionCombine, mb.frictionCombine);
			for (int k = 0; k < m.count; k++)
			{
				Vector2 ra = m.p[k] - a.com, rb = m.p[k] - b.com;
				m.kn[k] = a.invMass + b.invMass + a.invInertia * sqr(cross(ra, m.n)) + b.invInertia * sqr(cross(rb, m.n));
				m.kt[k] = a.invMass + b.invMass + a.invInertia * sqr(cross(ra, t)) + b.invInertia * sqr(cross(rb, t));
				float vn = Vector2.Dot(relativeVelocity(m, k), m.n);
				m.target[k] = vn < -threshold ? -bounce * vn : 0;
			}
		}

		static void solve(Manifold m)
		{
			Vector2 t = new Vector2(-m.n.y, m.n.x);
			for (int k = 0; k < m.count; k++)
			{
				if (m.kn[k] <= 0)
					continue;
				float vn = Vector2.Dot(relativeVelocity(m, k), m.n);
				float jn = Mathf.Max(m.jn[k] + (m.target[k] - vn) / m.kn[k], 0);
				applyImpulse(m, k, m.n * (jn - m.jn[k]));
				m.jn[k] = jn;

				float vt = Vector2.Dot(relativeVelocity(m, k), t);
				float limit = m.friction * m.jn[k];
				float jt = Mathf.Clamp(m.jt[k] - vt / m.kt[k], -limit, limit);
				applyImpulse(m, k, t * (jt - m.jt[k]));
				m.jt[k] = jt;
			}
		}

		// velocity of b's point against a's, at contact k
		static Vector2 relativeVelocity(Manifold m, int k)
		{
			return pointVelocity(m.b.body, m.p[k]) - pointVelocity(m.a.body, m.p[k]);
		}

		static Vector2 pointVelocity(Body body, Vector2 point)
		{
			if (!body.dynamic)
				return Vector2.zero;
			Vector2 r = point - body.com;
			return body.v + new Vector2(-body.w * r.y, body.w * r.x);
		}

		// impulse p on b at contact k, and -p on a
		static void applyImpulse(Manifold m, int k, Vector2 p)
		{
			Body a = m.a.body, b = m.b.body;
			a.v -= p * a.invMass;
			a.w -= a.invInertia * cross(m.p[k] - a.com, p);
			b.v += p * b.invMass;
			b.w += b.invInertia * cross(m.p[k] - b.com, p);
		}

		// moves (and turns) the pair so that each contact point overlaps by SLOP at most
		static void pushApart(Manifold m)
		{
			Body a = m.a.body, b = m.b.body;
			for (int k = 0; k < m.count; k++)
			{
				if (m.kn[k] <= 0)
					continue;
				Vector2 ra = m.p[k] - a.com, rb = m.p[k] - b.com;
				Vector2 shiftA = a.move + new Vector2(-a.turn * ra.y, a.turn * ra.x);
				Vector2 shiftB = b.move + new Vector2(-b.turn * rb.y, b.turn * rb.x);
				float overlap = m.pen[k] - Vector2.Dot(shiftB - shiftA, m.n);
				if (overlap <= SLOP)
					continue;
				Vector2 push = m.n * ((overlap - SLOP) * 0.8f / m.kn[k]);
				a.move -= push * a.invMass;
				a.turn -= a.invInertia * cross(ra, push);
				b.move += push * b.invMass;
				b.turn += b.invInertia * cross(rb, push);
			}
		}

		// a dynamic body's new pose and velocity back to its transform and rigidbody
		static void store(Body b)
		{
			Vector2 posite = b.com + b.move + rotate(b.posite - b.com, b.turn);
			b.tm.position = new Vector3(posite.x, posite.y, b.tm.position.z);
			if (b.turn != 0)
				b.tm.rotation = Quaternion.AngleAxis((b.angle + b.turn) * Mathf.Rad2Deg, Vector3.forward);

			bool sleeping = b.rb.IsSleeping();
			b.rb.velocity        = new Vector3(b.v.x, b.v.y, b.rb.velocity.z);
			b.rb.angularVelocity = new Vector3(b.rb.angularVelocity.x, b.rb.angularVelocity.y, b.w);
			if (sleeping && b.v.magnitude == 0 && b.w == 0)
				b.rb.Sleep();
		}

		// the engine's rule: the higher combine mode of the two materials decides
		static float combine(float x, float y, PhysicMaterialCombine modeX, PhysicMaterialCombine modeY)
		{
			PhysicMaterialCombine mode = modeX > modeY ? modeX : modeY;
			if (mode == PhysicMaterialCombine.Minimum)
				return Mathf.Min(x, y);
			if (mode == PhysicMaterialCombine.Multiply)
				return x * y;
			if (mode == PhysicMaterialCombine.Maximum)
				return Mathf.Max(x, y);
			return (x + y) * 0.5f;
		}

		//--------------
		// messages
		//--------------
		static void sendMessages(List<Shape> shapes, List<Manifold> contacts, Dictionary<long, Manifold> contactOf)
		{
			Dictionary<int, Shape> shapeOf = new Dictionary<int, Shape>();
			foreach (Shape s in shapes)
				shapeOf[s.col.id] = s;

			List<Message> messages = new List<Message>();
			HashSet<long> before = new HashSet<long>();
			foreach (Manifold old in touching)
			{
				before.Add(old.key);
				if (contactOf.ContainsKey(old.key))
					continue;
				// a pair that can no longer touch (disabled, removed, ignored...) goes without a word
				Shape a, b;
				if (!shapeOf.TryGetValue(old.a.col.id, out a) || !shapeOf.TryGetValue(old.b.col.id, out b) || !canTouch(a, b))
					continue;
				messages.Add(message(old, true, "OnCollisionExit", false));
				messages.Add(message(old, false, "OnCollisionExit", false));
			}
			foreach (Manifold m in contacts)
			{
				if (before.Contains(m.key))
					continue;
				messages.Add(message(m, true, "OnCollisionEnter", true));
				messages.Add(message(m, false, "OnCollisionEnter", true));
			}
			touching = contacts;

			foreach (Message msg in messages)
				if (msg.receiver != null)
					msg.receiver.gameObject.SendMessage(msg.name, msg.collision, SendMessageOptions.DontRequireReceiver);
		}

		static Message message(Manifold m, bool toA, string name, bool withContacts)
		{
			Shape self = toA ? m.a : m.b, other = toA ? m.b : m.a;
			Vector2 normal = toA ? -m.n : m.n;

			Collision collision = new Collision();
			collision.collider  = other.col;
			collision.rigidbody = other.body.rb;
			collision.contacts  = new ContactPoint[withContacts ? m.count : 0];
			for (int k = 0; k < collision.contacts.Length; k++)
			{
				collision.contacts[k].point  = new Vector3(m.p[k].x, m.p[k].y, 0);
				collision.contacts[k].normal = new Vector3(normal.x, normal.y, 0);
			}

			Message msg = new Message();
			msg.receiver  = self.col;
			msg.name      = name;
			msg.collision = collision;
			return msg;
		}

		//--------------
		// geometry
		//--------------
		static Manifold collide(Shape a, Shape b)
		{
			if (a.circle && b.circle)
				return circles(a, b);
			if (a.circle)
				return circleBox(a, b, false);
			if (b.circle)
				return circleBox(b, a, true);
			return boxes(a, b);
		}

		static Manifold circles(Shape a, Shape b)
		{
			Vector2 d = b.c - a.c;
			float dist = d.magnitude;
			if (dist > a.r + b.r + CONTACT_OFFSET)
				return null;
			Vector2 n = dist > 0 ? d / dist : Vector2.up;
			float pen = a.r + b.r - dist;
			return manifold(a, b, n, a.c + n * (a.r - pen * 0.5f), pen);
		}

		// circle against box (flip: the box is shape a of the pair)
		static Manifold circleBox(Shape circle, Shape box, bool flip)
		{
			Vector2 d = circle.c - box.c;
			Vector2 local = new Vector2(Vector2.Dot(d, box.ax), Vector2.Dot(d, box.ay));
			Vector2 near = new Vector2(Mathf.Clamp(local.x, -box.h.x, box.h.x), Mathf.Clamp(local.y, -box.h.y, box.h.y));
			Vector2 outward;	// from the box into the circle, local
			float pen;
			if (local.x != near.x || local.y != near.y)
			{
				Vector2 off = local - near;
				float dist = off.magnitude;
				if (dist > circle.r + CONTACT_OFFSET)
					return null;
				outward = off / dist;
				pen = circle.r - dist;
			}
			else if (box.h.x - Mathf.Abs(local.x) < box.h.y - Mathf.Abs(local.y))
			{
				outward = new Vector2(Mathf.Sign(local.x), 0);
				near.x = box.h.x * outward.x;
				pen = circle.r + box.h.x - Mathf.Abs(local.x);
			}
			else
			{
				outward = new Vector2(0, Mathf.Sign(local.y));
				near.y = box.h.y * outward.y;
				pen = circle.r + box.h.y - Mathf.Abs(local.y);
			}
			Vector2 n = box.ax * outward.x + box.ay * outward.y;
			Vector2 point = box.c + box.ax * near.x + box.ay * near.y;
			return flip ? manifold(box, circle, n, point, pen) : manifold(circle, box, -n, point, pen);
		}

		// separating axes, then the incident face clipped by the reference face's sides
		static Manifold boxes(Shape a, Shape b)
		{
			Vector2 d = b.c - a.c;
			Vector2[] axes = { a.ax, a.ay, b.ax, b.ay };
			float least = float.MaxValue;
			int best = 0;
			for (int i = 0; i < 4; i++)
			{
				float overlap = extent(a, axes[i]) + extent(b, axes[i]) - Mathf.Abs(Vector2.Dot(d, axes[i]));
				if (overlap < -CONTACT_OFFSET)
					return null;
				if (overlap < least - 0.0001f)
				{
					least = overlap;
					best = i;
				}
			}

			Shape reference = best < 2 ? a : b, incident = best < 2 ? b : a;
			Vector2 n = axes[best] * (Vector2.Dot(incident.c - reference.c, axes[best]) >= 0 ? 1 : -1);	// reference into incident
			float depth = best % 2 == 0 ? reference.h.x : reference.h.y;
			Vector2 side = best % 2 == 0 ? reference.ay : reference.ax;
			float sideExtent = best % 2 == 0 ? reference.h.y : reference.h.x;
			Vector2 face = reference.c + n * depth;

			// the incident face: the one turned most against n
			Vector2 faceNormal, faceSide;
			float faceDepth, faceExtent;
			if (Mathf.Abs(Vector2.Dot(incident.ax, n)) > Mathf.Abs(Vector2.Dot(incident.ay, n)))
			{
				faceNormal = incident.ax * (Vector2.Dot(incident.ax, n) > 0 ? -1 : 1);
				faceDepth  = incident.h.x;
				faceSide   = incident.ay;
				faceExtent = incident.h.y;
			}
			else
			{
				faceNormal = incident.ay * (Vector2.Dot(incident.ay, n) > 0 ? -1 : 1);
				faceDepth  = incident.h.y;
				faceSide   = incident.ax;
				faceExtent = incident.h.x;
			}
			Vector2 v0 = incident.c + faceNormal * faceDepth + faceSide * faceExtent;
			Vector2 v1 = incident.c + faceNormal * faceDepth - faceSide * faceExtent;

			// clip v0..v1 to the reference face's width
			float s0 = Vector2.Dot(v0 - reference.c, side), s1 = Vector2.Dot(v1 - reference.c, side);
			if (s0 != s1)
			{
				float lo = Mathf.Max(-sideExtent, Mathf.Min(s0, s1)), hi = Mathf.Min(sideExtent, Mathf.Max(s0, s1));
				if (lo > hi)
					return null;
				Vector2 w0 = v0 + (v1 - v0) * ((lo - s0) / (s1 - s0));
				Vector2 w1 = v0 + (v1 - v0) * ((hi - s0) / (s1 - s0));
				v0 = w0;
				v1 = w1;
			}

			Manifold m = null;
			Vector2[] candidates = (v1 - v0).magnitude > 0.0001f ? new Vector2[] { v0, v1 } : new Vector2[] { v0 };
			foreach (Vector2 v in candidates)
			{
				float pen = -Vector2.Dot(v - face, n);
				if (pen < -CONTACT_OFFSET)
					continue;
				Vector2 point = v + n * (pen * 0.5f);
				if (m == null)
					m = reference == a ? manifold(a, b, n, point, pen) : manifold(a, b, -n, point, pen);
				else
				{
					m.p[1] = point;
					m.pen[1] = pen;
					m.count = 2;
				}
			}
			return m;
		}

		static float extent(Shape s, Vector2 axis)
		{
			return s.h.x * Mathf.Abs(Vector2.Dot(s.ax, axis)) + s.h.y * Mathf.Abs(Vector2.Dot(s.ay, axis));
		}

		static Manifold manifold(Shape a, Shape b, Vector2 n, Vector2 point, float pen)
		{
			Manifold m = new Manifold();
			m.a = a;
			m.b = b;
			m.n = n;
			m.count = 1;
			m.p[0] = point;
			m.pen[0] = pen;
			return m;
		}

		// where the ray o + d t enters the shape (t >= 0)
		static bool raycast(Shape s, Vector2 o, Vector2 d, out float t)
		{
			t = 0;
			Vector2 f = o - s.c;
			if (s.circle)
			{
				float b = Vector2.Dot(f, d), c = Vector2.Dot(f, f) - s.r * s.r;
				if (c < 0)
					return false;
				float disc = b * b - c;
				if (disc < 0 || b > 0)
					return false;
				t = -b - Mathf.Sqrt(disc);
				return true;
			}

			Vector2 lo = new Vector2(Vector2.Dot(f, s.ax), Vector2.Dot(f, s.ay));
			Vector2 ld = new Vector2(Vector2.Dot(d, s.ax), Vector2.Dot(d, s.ay));
			if (Mathf.Abs(lo.x) < s.h.x && Mathf.Abs(lo.y) < s.h.y)
				return false;
			float enter = float.NegativeInfinity, leave = float.PositiveInfinity;
			for (int i = 0; i < 2; i++)
			{
				float p = i == 0 ? lo.x : lo.y, q = i == 0 ? ld.x : ld.y, e = i == 0 ? s.h.x : s.h.y;
				if (q == 0)
				{
					if (Mathf.Abs(p) > e)
						return false;
					continue;
				}
				float t0 = (-e - p) / q, t1 = (e - p) / q;
				enter = Mathf.Max(enter, Mathf.Min(t0, t1));
				leave = Mathf.Min(leave, Mathf.Max(t0, t1));
			}
			if (enter > leave || enter < 0)
				return false;
			t = enter;
			return true;
		}

		static Vector2 toWorld(Body body, Vector3 local)
		{
			return body.posite + rotate(new Vector2(local.x * body.scale.x, local.y * body.scale.y), body.angle);
		}

		static Vector2 rotate(Vector2 v, float angle)
		{
			float c = Mathf.Cos(angle), s = Mathf.Sin(angle);
			return new Vector2(v.x * c - v.y * s, v.x * s + v.y * c);
		}

		static float cross(Vector2 x, Vector2 y) { return x.x * y.y - x.y * y.x; }
		static float sqr(float x) { return x * x; }

		static long pairKey(Collider x, Collider y)
		{
			int lo = Math.Min(x.id, y.id), hi = Math.Max(x.id, y.id);
			return ((long)lo << 32) | (uint)hi;
		}
	}
}
