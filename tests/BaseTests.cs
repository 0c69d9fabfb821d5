using System;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

// The game keeps its managers in static fields: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Rules of the game's framework, run through its own start-up (Framework) on an Android player of
/// 480x800 with an APK folder and a save folder of each test's own, and the shipped Resources.
/// </summary>
public class BaseTests : IDisposable
{
	readonly string root;
	readonly string assets;

	public BaseTests()
	{
		root = Path.Combine(Path.GetTempPath(), "base_tests_" + Guid.NewGuid().ToString("N"));
		assets = Path.Combine(root, "apk", "assets");
		Directory.CreateDirectory(assets);
		Directory.CreateDirectory(Path.Combine(root, "save"));

		Player.reset();
		Screen.SetResolution(480, 800, true);
		Application.setPlatform(RuntimePlatform.Android);
		Application.setDataPath(Path.Combine(root, "apk"));
		Application.setPersistentDataPath(Path.Combine(root, "save"));
		Resources.root = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<Framework>();
	}

	public void Dispose()
	{
		Player.reset();
		Directory.Delete(root, true);
	}

	void writeAsset(string name, byte[] data)
	{
		string path = Path.Combine(assets, name);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, data);
	}

	// A Spriter 4 file: one w x h part, one frame with its base point at (x, y), one animation.
	static byte[] sprite(short w, short h, short x, short y)
	{
		MemoryStream s = new MemoryStream();
		s.WriteByte(4);
		for (int i = 0; i < 9; i++)
			s.WriteByte(2);
		short[] values = { 1, 0, 0, w, h, 1, x, y, 1, 0, 0, 0, 0, 1, 1, 0, 100 };
		foreach (short v in values)
		{
			s.WriteByte((byte)(v >> 8));
			s.WriteByte((byte)v);
		}
		return s.ToArray();
	}

	class CTestTouch : CTouch
	{
		public string log = "";

		public CTestTouch(int prioritet)
		{
			zPrioritet = prioritet;
			setPosite(100, 100);
			CTouch.SRectangle rect;
			rect.selMinX = -50;
			rect.selMinY = -50;
			rect.selWidth = 100;
			rect.selHeight = 100;
			setSelect(rect);
			enableTouch();
		}

		public override void onTouchBegin(Vector2 posite) { log += "begin "; }
		public override void onTouchEnd(Vector2 posite) { log += "end "; }
		public override void onTouchSuccess() { log += "success "; }
	}

	class CStoreReceiver : IStoreActionReceiver
	{
		public int sightChanges;
		public void onStoreAction(Store.E_ACTION action) { if (action == Store.E_ACTION.SIGHT_CHANGE) sightChanges++; }
	}

	[Fact]
	public void CacheRunsToDoneAndFindsTheScreensFiles()
	{
		// 480x800 reads the 540x level art and the 480x800 GUI.
		writeAsset("540x/s.bin", sprite(20, 10, 10, 5));
		writeAsset("540x/s.png", new Texture2D(32, 16).EncodeToPNG());
		writeAsset("gui 480x800/g.png", new Texture2D(16, 4).EncodeToPNG());

		ResourcesMgr.cacheFiles(new string[] { "@x/s.bin", "@x/s.png -bilinear", "gui @x@/g.png" });
		float progress = 0;
		for (int i = 0; i < 100 && !ResourcesMgr.isCacheDone(); i++)
		{
			Player.frame();
			Assert.True(ResourcesMgr.getCacheProgress() >= progress);
			progress = ResourcesMgr.getCacheProgress();
		}
		Assert.True(ResourcesMgr.isCacheDone());
		Assert.Equal(1f, progress);

		RszTexture tex = ResourcesMgr.getResource("@x/s.png").texture;
		Assert.Equal(32, tex.orignWidth);
		Assert.Equal(FilterMode.Bilinear, tex.orignTex.filterMode);
		Assert.Equal(4, ResourcesMgr.getResource("gui @x@/g.png -bilinear").texture.orignHeight);

		// A sprite made from the cached files can be measured at once.
		CQuadSprite spr = new CQuadSprite();
		spr.createFromFiles("@x/s.bin", "@x/s.png -bilinear");
		Assert.Equal(20f, spr.getWidth());
		Assert.Equal(10f, spr.getHeight());
		spr.release();
	}

	[Fact]
	public void MeshesAreCentredWhenAskedAndDrawnWhereTheyReachIntoTheView()
	{
		// a 20x10 frame with its base point at the bottom-left corner
		writeAsset("540x/c.bin", sprite(20, 10, 0, 0));
		writeAsset("540x/c.png", new Texture2D(32, 16).EncodeToPNG());
		ResourcesMgr.cacheFiles(new string[] { "@x/c.bin", "@x/c.png -bilinear" });
		while (!ResourcesMgr.isCacheDone())
			Player.frame();

		// a particle emitter made with centrate has the frame's middle on each particle's place
		CParticles parts = new CParticles();
		parts.create("@x/c.bin", "@x/c.png", 0, true);
		Mesh mesh = (Mesh)typeof(CParticles).GetField("mesh", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(parts);
		Assert.Equal(Vector3.zero, mesh.bounds.center);

		// scaled three times and turned toward the view from 30 past its top-right corner, a sprite
		// reaches 30 into the view and is drawn
		CQuadSprite spr = new CQuadSprite();
		spr.createFromFiles("@x/c.bin", "@x/c.png");
		spr.transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TRS;
		spr.setScale(3, 3);
		Vector2 away = new Vector2(240, 400).normalized;
		spr.setPosite(new Vector2(480, 800) + away * 30);
		spr.setRotate(180 + Mathf.Atan2(away.y, away.x) * Mathf.Rad2Deg);
		RenderMgr.beginRender();
		spr.draw();
		Assert.Equal(1, RenderMgr.meshesDrawed);
		spr.release();
	}

	[Fact]
	public void TouchGoesToTheFrontTargetAndSucceedsOnlyWhenReleasedOnIt()
	{
		CTestTouch back = new CTestTouch(5);
		CTestTouch front = new CTestTouch(-1);
		Player.loadInput(
			"1 touch down 100 100\n" +
			"3 touch up 110 90\n" +
			"5 touch down 100 100\n" +
			"7 touch move 300 300\n" +
			"9 touch up 300 300\n");
		Player.run(11);

		Assert.Equal("begin end success begin end ", front.log);
		Assert.Equal("", back.log);

		// A released target gets no more touches.
		front.release();
		Player.loadInput("12 touch down 100 100\n14 touch up 100 100\n");
		Player.run(5);
		Assert.Equal("begin end success ", back.log);
		back.release();
	}

	[Fact]
	public void TextsComeInTheChosenLanguage()
	{
		writeAsset("texts/texts_en.txt", Encoding.Unicode.GetBytes("\"yes\" = \"yes\"\r\n\"play\" = \"play\"\r\n"));
		writeAsset("texts/texts_ru.txt", Encoding.Unicode.GetBytes("\"yes\" = \"да\"\r\n\"play\" = \"играть\"\r\n"));

		Localization.setLanguage(1);
		Localization.loadTexts();
		Assert.Equal("играть", Localization.getLocText("play"));

		Localization.setLanguage(0);
		Localization.loadTexts();
		Assert.Equal("yes", Localization.getLocText("yes"));
		Assert.Equal("no_key. ", Localization.getLocText("quit"));
	}

	[Fact]
	public void SettingsComeBackAfterSaving()
	{
		Settings.init();
		Device.setAccelEnabled(true);
		Device.accelType = Device.E_ACCEL_TYPE.Y;
		Device.accelOrient = ScreenOrientation.PortraitUpsideDown;
		Device.setLeftAccelLimit(-0.4f);
		Device.setRightAccelLimit(0.6f);
		SoundsMgr.setEnable(false);
		Localization.setLanguage(3);
		Settings.pr_go = true;
		Settings.saveData();

		Device.init();
		SoundsMgr.setEnable(true);
		Localization.setLanguage(0);
		Settings.pr_go = false;
		Settings.init();

		Assert.True(Device.isAccelEnabled());
		Assert.Equal(Device.E_ACCEL_TYPE.Y, Device.accelType);
		Assert.Equal(ScreenOrientation.PortraitUpsideDown, Device.accelOrient);
		Assert.Equal(-0.4f, Device.getLeftAccelLimit());
		Assert.Equal(0.6f, Device.getRightAccelLimit());
		Assert.False(SoundsMgr.isEnabled());
		Assert.Equal(3, Localization.getLanguage());
		Assert.True(Settings.pr_go);
	}

	[Fact]
	public void SightSwitchIsToldAndComesBackAfterSaving()
	{
		Store.init();
		Assert.True(Store.isSightEnable());

		CStoreReceiver receiver = new CStoreReceiver();
		Store.receiver = receiver;
		Store.switchSight();
		Store.saveData();
		Store.switchSight();
		Assert.Equal(2, receiver.sightChanges);

		Store.init();
		Assert.False(Store.isSightEnable());
	}
}
