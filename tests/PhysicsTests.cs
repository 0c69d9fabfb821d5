using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Physics as the level objects meet it: walls made by CWall.create, bodies with CPhysicObject2D's
/// collider and body, collisions told through ComPhysicCaller. The game runs to its main menu, the
/// level's files are cached beside the menu's and a level is begun with the first zone's theme.
/// </summary>
public class PhysicsTests : System.IDisposable
{
	readonly GameRun run = new GameRun();

	// a wall that notes whom it was told it met
	class CTestWall : CWall
	{
		public List<CPhysicObject2D> met = new List<CPhysicObject2D>();

		public override void onCollisionEnter(Collision collision, CPhysicObject2D callObj) { met.Add(callObj); }
	}

	// a pig-sized ball with the pig's material, noting whom it met and the contact normals
	class CBall : CPhysicObject2D
	{
		public List<CPhysicObject2D> met = new List<CPhysicObject2D>();
		public List<Vector3> normals = new List<Vector3>();

		public CBall(float x, float y, float vx)
		{
			enableGameObject();
			enableColliders();
			enablePhysic();
			addSphereCollider(Vector2.zero, 20);
			getCollider().material = ResourcesMgr.getResource("pig_mat.material").physicMaterial;
			setPosite(x, y);
			setVelocity(new Vector2(vx, 0));
		}

		public Vector3 at { get { return getGameObject().transform.position; } }

		public override void onCollisionEnter(Collision collision, CPhysicObject2D callObj)
		{
			met.Add(callObj);
			normals.Add(collision.contacts[0].normal);
		}
	}

	public PhysicsTests()
	{
		for (int i = 0; i < 300 && !ScenesMgr.isReadyForStart(); i++)
			run.wait(1);
		run.wait(2);
		ResourcesMgr.cacheFiles(new CSceneMenu(CSceneMenu.E_MODE.NONE).getCacheList().Union(new CSceneLevel().getCacheList()).ToArray());
		for (int i = 0; i < 300 && !ResourcesMgr.isCacheDone(); i++)
			run.wait(1);
		LevelMgr.beginConstructLevel(LevelsData.getZoneData(0).theme);
	}

	public void Dispose()
	{
		run.Dispose();
	}

	static CTestWall wall(ObjectTypes.E_WALL_TYPE type, float x, float y)
	{
		CTestWall w = new CTestWall();
		w.create(1, type, new Vector2(x, y));
		return w;
	}

	[Fact]
	public void DroppedBodyBouncesThenRestsOnTheWall()
	{
		// HORIZ4 at (240, 200): a 90 x 23 box from x 240 to 330 whose top is y 200
		CTestWall floor = wall(ObjectTypes.E_WALL_TYPE.HORIZ4, 240, 200);
		CBall ball = new CBall(285, 400, 0);
		run.wait(90);

		Assert.InRange(ball.at.y, 219.5f, 220.5f);
		Assert.True(ball.getVelocity().magnitude < 1);
		Assert.Same(floor, ball.met[0]);
		Assert.True(ball.normals[0].y > 0.99f);
		Assert.Same(ball, floor.met[0]);
	}

	[Fact]
	public void FastBodyBouncesBackFromAThinWallThatIsTold()
	{
		// VERT2 at (240, 400): 23 wide, from y 355 to 400; the ball covers it in under a frame
		CTestWall side = wall(ObjectTypes.E_WALL_TYPE.VERT2, 240, 400);
		CBall ball = new CBall(100, 378, 3000);
		run.wait(5);

		Assert.True(ball.at.x < 220);
		Assert.True(ball.getVelocity().x < 0);
		Assert.Equal(new CPhysicObject2D[] { ball }, side.met);
		Assert.True(ball.normals[0].x < -0.99f);
	}

	[Fact]
	public void IgnoredPairAndBodyWithoutDetectionFallThroughUntold()
	{
		CTestWall floor = wall(ObjectTypes.E_WALL_TYPE.HORIZ4, 240, 200);
		CBall ignored = new CBall(260, 300, 0);
		CBall blind = new CBall(310, 300, 0);
		Physics.IgnoreCollision(ignored.getCollider(), floor.getCollider());
		blind.getRigidbody().detectCollisions = false;
		run.wait(30);

		Assert.True(ignored.at.y < 150 && blind.at.y < 150);
		Assert.Empty(ignored.met);
		Assert.Empty(blind.met);
		Assert.Empty(floor.met);
	}
}
