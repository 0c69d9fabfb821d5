using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The level jobs, played through the real start (GameRun) on the host's 480x800 Android player:
/// with the README's input scripts (example/input/level-*.txt) on the shipped levels, or on levels
/// built with the game's own LevelMgr.add* calls and saved as the resume file that Play opens.
/// </summary>
public class LevelTests
{
	// an input script of the README, read from the repository
	static string script(string name)
	{
		DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
		while (!File.Exists(Path.Combine(dir.FullName, "Game.sln")))
			dir = dir.Parent;
		return File.ReadAllText(Path.Combine(dir.FullName, "example", "input", name));
	}

	// the game exposes its scenes and panels only through private fields
	static object peek(object owner, string name)
	{
		Type type = owner as Type ?? owner.GetType();
		for (; type != null; type = type.BaseType)
		{
			FieldInfo info = type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
			if (info != null)
				return info.GetValue(owner is Type ? null : owner);
		}
		throw new MissingFieldException(name);
	}

	static object scene { get { return peek(typeof(ScenesMgr), "curScene"); } }
	static string state { get { return peek(scene, "state").ToString(); } }
	static CPig pig { get { return LevelMgr.getPig(); } }

	// the script loaded by the last play goes on for the given frames
	static void go(int frames)
	{
		Player.run(frames);
		Assert.Empty(Player.exceptions);
	}

	// runs frames until the condition holds (at most max frames)
	static void until(GameRun run, Func<bool> done, int max = 400)
	{
		for (int i = 0; i < max && !done(); i++)
			run.wait(1);
		Assert.True(done());
	}

	// a world point on the screen (pixels, origin bottom-left)
	static Vector2 screen(Vector2 world)
	{
		return (world - TouchMgr.toCameraCoords(Vector2.zero)) * RenderMgr.getScale();
	}

	// a drag from one screen point to another in five steps, then the finger goes up
	static string drag(Vector2 from, Vector2 to)
	{
		Func<Vector2, string> at = p => p.x.ToString("F1", CultureInfo.InvariantCulture) + " " + p.y.ToString("F1", CultureInfo.InvariantCulture);
		string text = "0 touch down " + at(from) + "\n";
		for (int i = 1; i <= 5; i++)
			text += (2 * i) + " touch move " + at(Vector2.Lerp(from, to, i / 5f)) + "\n";
		return text + "14 touch up " + at(to);
	}

	// grabs the pig, pulls it back by (dx, dy) screen pixels and lets go
	static void pull(GameRun run, float dx, float dy, int framesAfter = 30)
	{
		Vector2 from = screen(pig.getPosite() + pig.getCenter());
		run.play(drag(from, from + new Vector2(dx, dy)), framesAfter);
	}

	// levels.dat: stars (-1 locked), score and touch count (9999: none yet) of a level
	static int[] onDisk(string save, int zone, int level)
	{
		using (BinaryReader reader = new BinaryReader(File.OpenRead(Path.Combine(save, "levels.dat"))))
		{
			reader.BaseStream.Position = 13 + (zone * LevelsData.getLevelsPerZone() + level) * 20;
			int stars = reader.ReadInt32(), score = reader.ReadInt32();
			reader.ReadDouble();
			return new[] { stars, score, reader.ReadInt32() };
		}
	}

	// Play from the menu opens the given level fresh (no resume file); waits for its intro pan
	static void startLevel(GameRun run, int zone, int level)
	{
		until(run, () => scene is CSceneMenu);
		LevelsData.setLast(zone, level);
		run.tap(240, 491);
		until(run, () => scene is CSceneLevel && !LevelMgr.getCamera().isDemo());
	}

	// the win panel's Next, once the panel has settled
	static void tapNext(GameRun run)
	{
		until(run, () => ((CGuiWinPanel)peek(scene, "winPanel")).isStabil());
		run.tap(336, 237);
	}

	// a closed room of the shipped levels' size (545.6 x 787.5): border walls and corners
	static void room()
	{
		for (int i = 0; i < 9; i++)
		{
			LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.BORD_VERT_L, new Vector2(0, 90 + 90 * i));
			LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.BORD_VERT_R, new Vector2(545.6f, 90 * i));
		}
		for (int i = 0; i < 6; i++)
		{
			LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.BORD_HORIZ, new Vector2(22.5f + 90 * i, 22.5f));
			LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.BORD_HORIZ, new Vector2(22.5f + 90 * i, 787.5f));
		}
		LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.ANGLE_UL, new Vector2(0, 787.5f));
		LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.ANGLE_UR, new Vector2(545.6f, 787.5f));
		LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.ANGLE_DL, new Vector2(0, 0));
		LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.ANGLE_DR, new Vector2(545.6f, 0));
	}

	// the game at its main menu with the level's files cached beside the menu's, and a level built
	// there as level 1-2: a room, the pig at pigAt, and what objects() adds
	static GameRun build(Vector2 pigAt, Action objects)
	{
		GameRun run = new GameRun();
		until(run, () => scene is CSceneMenu);
		ResourcesMgr.cacheFiles(new CSceneMenu(CSceneMenu.E_MODE.NONE).getCacheList().Union(new CSceneLevel().getCacheList())
			.Union(((IScene)peek(typeof(ScenesMgr), "loadScene")).getCacheList()).ToArray());
		until(run, () => ResourcesMgr.isCacheDone());
		LevelsData.setLast(0, 1);
		LevelMgr.beginConstructLevel(LevelsData.getZoneData(0).theme);
		room();
		LevelMgr.addPig(LevelMgr.genId(), pigAt);
		objects();
		LevelMgr.endConstructLevel();
		return run;
	}

	// Play opens a built level: it is saved as the game saves a level that is left (LevelsData.
	// saveData while it plays), so Play resumes it
	static GameRun playBuilt(Vector2 pigAt, Action objects)
	{
		GameRun run = build(pigAt, objects);
		LevelsData.saveData();
		LevelMgr.destroyLevel();
		run.tap(240, 491);
		until(run, () => scene is CSceneLevel);
		return run;
	}

	// a tap on the pig where it is now
	static void tapPig(GameRun run, int framesAfter)
	{
		Vector2 at = screen(pig.getPosite() + pig.getCenter());
		run.tap(at.x, at.y, framesAfter);
	}

	// the level as the resume file holds it (every object with its live state), and back
	static byte[] saveLevel()
	{
		MemoryStream stream = new MemoryStream();
		LevelMgr.saveToWriter(new BinaryWriter(stream), false);
		return stream.ToArray();
	}

	static void loadLevel(byte[] data)
	{
		LevelMgr.beginConstructLevel(LevelsData.getZoneData(0).theme);
		LevelMgr.loadFromReader(new BinaryReader(new MemoryStream(data)));
		LevelMgr.endConstructLevel();
	}

	[Fact]
	public void PlayShowsTheComicOnceAndThenResumesTheLeftLevel()
	{
		string save;
		using (GameRun run = new GameRun())
		{
			save = run.handOn();
			run.play(script("level-play.txt"), 145);
			Assert.IsType<CSceneBeginComix>(scene);
			go(155);
			Assert.IsType<CSceneLevel>(scene);
			Assert.Equal("TUTORIAL", state);
			// a launch, then the level is left for the main menu
			go(180);
			Assert.Equal(CPigContainer.E_STATE.IDLE, pig.getState());
			Assert.Equal(1, LevelMgr.getLevelsPigTouches());
			go(210);
			Assert.IsType<CSceneMenu>(scene);
			Assert.True(File.Exists(Path.Combine(save, "last_level.dat")));
			// Play: the level as it was left, then quit
			go(210);
			Assert.IsType<CSceneLevel>(scene);
			Assert.Equal(1, LevelMgr.getLevelsPigTouches());
			go(30);
			Assert.True(Player.quitRequested);
		}
		using (GameRun run = new GameRun(save, new string[0]))
		{
			run.play(script("level-resume.txt"), 250);
			Assert.IsType<CSceneLevel>(scene);
			Assert.Equal(1, LevelMgr.getLevelsPigTouches());
			// level 1-1 picked in the level list: the comic, then the level fresh
			go(380);
			Assert.IsType<CSceneBeginComix>(scene);
			go(150);
			Assert.IsType<CSceneLevel>(scene);
			Assert.Equal(0, LevelMgr.getLevelsPigTouches());
			Assert.True(LevelMgr.getCamera().isDemo());
		}
	}

	[Fact]
	public void AWinShowsThePanelSavesTheResultAndItsButtonsLeadOn()
	{
		string save;
		using (GameRun run = new GameRun())
		{
			save = run.handOn();
			run.play(script("level-win-panel.txt"), 590);
			CGuiWinPanel panel = (CGuiWinPanel)peek(scene, "winPanel");
			Assert.Equal("WIN", state);
			Assert.Equal(1, panel.starsCount);
			Assert.True(panel.score > 0);
			Assert.Equal(new[] { 1, panel.score, 1 }, onDisk(run.save, 0, 0));
			Assert.Equal(new[] { 0, 0, 9999 }, onDisk(run.save, 0, 1));

			// Next: 1-2, whose pig stands higher
			go(100);
			Assert.Equal(1, LevelsData.getLastLevel());
			Assert.Equal(227.1f, pig.getPositeY(), 1);
			Assert.Equal("GAME", state);
			// Replay after its win: 1-2 from its start
			go(200);
			Assert.Equal("GAME", state);
			Assert.Equal(1, LevelsData.getLastLevel());
			Assert.Equal(0, LevelMgr.getLevelsPigTouches());
			go(350);
			Assert.Equal("SEL_LEVEL", state);
			Assert.Equal(0, onDisk(run.save, 0, 2)[0]);
		}
		// the next start reads each level's touch count back
		using (GameRun run = new GameRun(save, new string[0]))
			Assert.Equal(new[] { 1, 1, 9999 }, new[] { 0, 1, 2 }.Select(level => LevelsData.getLevelData(0, level).touchesCount));
	}

	[Fact]
	public void TheLastLevelOfAZoneLeadsToTheZonesAndTheVeryLastToTheEnding()
	{
		using (GameRun run = new GameRun())
		{
			startLevel(run, 0, 19);
			pull(run, -60, -60, 120);
			Assert.Equal("WIN", state);
			tapNext(run);
			until(run, () => scene is CSceneMenu);
			Assert.Equal("SEL_ZONE", state);

			// Escape: the main menu
			run.play("0 key down Escape\n2 key up Escape", 30);
			startLevel(run, 5, 19);
			pull(run, -60, -60, 120);
			tapNext(run);
			until(run, () => scene is CSceneEndComix);
		}
	}

	[Fact]
	public void ThePigIsAimedAndFlungAfterThePanAndADragAwayScrolls()
	{
		using (GameRun run = new GameRun())
		{
			// the pan: from the sunlight to the pig
			run.play(script("level-launch.txt"), 300);
			Assert.True(LevelMgr.getCamera().isDemo());
			Assert.Equal(305.6f, Camera2D.getPositeX(), 1);
			go(99);
			Assert.False(LevelMgr.getCamera().isDemo());
			Assert.Equal(240f, Camera2D.getPositeX(), 1);
			// the drag scrolls
			go(50);
			Assert.Equal(305.6f, Camera2D.getPositeX(), 1);
			Assert.Equal(CPigContainer.E_STATE.IDLE, pig.getState());
			// the launch: up and left, off the wall and back
			float vx = 0;
			for (int i = 0; i < 30; i++)
			{
				go(1);
				if (vx >= 0 && pig.getVelocity().x < 0)
					vx = pig.getVelocity().x;
				else if (vx < 0 && pig.getVelocity().x > 0)
					break;
			}
			Assert.True(vx < 0 && pig.getVelocity().x > 0);
			Assert.Equal(1, LevelMgr.getLevelsPigTouches());
			// the star
			go(190);
			Assert.Equal(1, LevelMgr.getLevelStarsCount());
			Assert.True(((CQuadSprite[])peek(scene, "stars"))[0].showed);
			Assert.False(((CQuadSprite[])peek(scene, "stars"))[1].showed);
			Assert.Equal(CPigContainer.E_STATE.IDLE, pig.getState());
		}
	}

	[Fact]
	public void ASpringThrowsThePigUpToAVelcroThatHoldsItForTheNextLaunch()
	{
		using (GameRun run = playBuilt(new Vector2(100, 300), () =>
		{
			LevelMgr.addSpring(LevelMgr.genId(), new Vector2(100, 60));
			LevelMgr.addStar(LevelMgr.genId(), new Vector2(100, 450));
			LevelMgr.addVelcro(LevelMgr.genId(), ObjectTypes.E_VELCRO_TYPE.DOWN, new Vector2(100, 700));
		}))
		{
			until(run, () => pig.getState() == CPigContainer.E_STATE.SPRING);
			until(run, () => pig.getState() == CPigContainer.E_STATE.FLY);
			Assert.Equal(ResConfig.springPushVelos, pig.getVelocity().y, 0);
			until(run, () => pig.getState() == CPigContainer.E_STATE.VELCRO);
			Assert.Equal(1, LevelMgr.getLevelStarsCount());
			Vector2 stuck = pig.getPosite();
			run.wait(30);
			Assert.Equal(stuck, pig.getPosite());

			// pulled up and to the right, it flies down and to the left
			pull(run, 60, 40, 17);
			Assert.Equal(CPigContainer.E_STATE.FLY, pig.getState());
			Assert.True(pig.getVelocity().x < 0 && pig.getPosite().x < stuck.x);
			Assert.Equal(1, LevelMgr.getLevelsPigTouches());
		}
	}

	[Fact]
	public void PadsOnAWallEndLeaveTheLongerPadsGapOpen()
	{
		// each wall has two pads over one end, the one reaching further in placed first; the
		// strips of each half of the wall start: the half without pads at its end, the padded half
		// where the longer pad ends
		CWall vert = null, horiz = null;
		using (GameRun run = build(new Vector2(300, 400), () =>
		{
			vert = LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.VERT4, new Vector2(200, 300));
			LevelMgr.addVelcro(LevelMgr.genId(), ObjectTypes.E_VELCRO_TYPE.LEFT, new Vector2(205, 230));
			LevelMgr.addVelcro(LevelMgr.genId(), ObjectTypes.E_VELCRO_TYPE.LEFT, new Vector2(205, 210));
			horiz = LevelMgr.addWall(LevelMgr.genId(), ObjectTypes.E_WALL_TYPE.HORIZ4, new Vector2(200, 100));
			LevelMgr.addVelcro(LevelMgr.genId(), ObjectTypes.E_VELCRO_TYPE.DOWN, new Vector2(220, 95));
			LevelMgr.addVelcro(LevelMgr.genId(), ObjectTypes.E_VELCRO_TYPE.DOWN, new Vector2(200, 95));
		}))
		{
			Func<CWall, string> strips = wall => string.Join(" ", ((System.Collections.ArrayList)peek(wall, "colliders")).Cast<CTmpPart>().Select(strip => strip.getPosite()));
			Assert.Equal("(211.5, 210.0) (200.0, 269.0)", strips(vert));
			Assert.Equal("(260.0, 88.5) (200.0, 77.0)", strips(horiz));
		}
	}

	[Theory]
	[InlineData(ObjectTypes.E_OBJECT_TYPE.COBWEB, CPigContainer.E_STATE.COBWEB)]
	[InlineData(ObjectTypes.E_OBJECT_TYPE.RAT, CPigContainer.E_STATE.RATING)]
	[InlineData(ObjectTypes.E_OBJECT_TYPE.TRAP, CPigContainer.E_STATE.TRAP)]
	public void ACaughtPigLosesAndTheLevelStartsAgainFresh(ObjectTypes.E_OBJECT_TYPE hazard, CPigContainer.E_STATE caught)
	{
		// the pig falls into the cobweb's corner, onto the trap, or lands beside the rat's hole
		using (GameRun run = playBuilt(new Vector2(58, 300), () =>
		{
			if (hazard == ObjectTypes.E_OBJECT_TYPE.COBWEB)
				LevelMgr.addCobweb(LevelMgr.genId(), ObjectTypes.E_COBWEB_TYPE.DOWN_LEFT, new Vector2(60, 60));
			else if (hazard == ObjectTypes.E_OBJECT_TYPE.RAT)
				LevelMgr.addRat(LevelMgr.genId(), ObjectTypes.E_RAT_TYPE.LEFT, new Vector2(23, 70));
			else
				LevelMgr.addTrap(LevelMgr.genId(), new Vector2(58, 45));
		}))
		{
			until(run, () => pig.getState() == caught, 300);
			int lost = Player.frameCount;
			until(run, () => LevelMgr.isPlaying() && LevelMgr.getObjectsCount(hazard) == 0, 120);
			Assert.InRange(Player.frameCount - lost, 55, 75);
			Assert.Equal(1, LevelsData.getLastLevel());
			Assert.Equal(new Vector2(78.8f, 227.1f).ToString(), pig.getPosite().ToString());
			Assert.Equal(CPigContainer.E_STATE.IDLE, pig.getState());
		}
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AButtonOrLeverHitByThePigSwitchesItsJoints(bool lever)
	{
		using (GameRun run = playBuilt(new Vector2(100, 300), () =>
		{
			CSwitcher switcher = lever ? (CSwitcher)LevelMgr.addLever(LevelMgr.genId(), ObjectTypes.E_LEVER_TYPE.DOWN, new Vector2(100, 50))
				: LevelMgr.addButton(LevelMgr.genId(), ObjectTypes.E_BUTTON_TYPE.RED, new Vector2(100, 40));
			switcher.jointIds.Add(LevelMgr.addDoor(LevelMgr.genId(), ObjectTypes.E_DOOR_TYPE.NORMAL, new Vector2(300, 400)).getId());
			switcher.jointIds.Add(LevelMgr.addFan(LevelMgr.genId(), ObjectTypes.E_FAN_TYPE.LEFT, new Vector2(450, 600)).getId());
			switcher.jointIds.Add(LevelMgr.addRotater(LevelMgr.genId(), ObjectTypes.E_ROTATER_TYPE.HORIZONTAL, new Vector2(300, 200)).getId());
			switcher.jointIds.Add(LevelMgr.addLighting(LevelMgr.genId(), ObjectTypes.E_LIGHTING_TYPE.HORIZONTAL, new Vector2(300, 700)).getId());
		}))
		{
			// door, fan, rotater, beam
			Func<string> working = () => string.Join(" ", new[] { ObjectTypes.E_OBJECT_TYPE.DOOR, ObjectTypes.E_OBJECT_TYPE.FAN,
				ObjectTypes.E_OBJECT_TYPE.ROTATER, ObjectTypes.E_OBJECT_TYPE.LIGHTING }.Select(t => LevelMgr.getObject(t, 0).getJoint().isActionDo()));
			Assert.Equal("False False True True", working());
			until(run, () => working() == "True True False False", 60);
		}
	}

	[Fact]
	public void AnAllOnJointSwitchedOnAgainInItsCountdownStopsItsTicking()
	{
		using (GameRun run = playBuilt(new Vector2(100, 300), () =>
		{
			CDoor door = LevelMgr.addDoor(LevelMgr.genId(), ObjectTypes.E_DOOR_TYPE.NORMAL, new Vector2(300, 400));
			door.switchType = ObjectTypes.E_SWITCH_TYPE.ALL_ON;
			door.energyTime = 5;
			LevelMgr.addButton(LevelMgr.genId(), ObjectTypes.E_BUTTON_TYPE.RED, new Vector2(100, 40)).jointIds.Add(door.getId());
		}))
		{
			// the pig on the button opens the door; launched up off it, the door's countdown ticks;
			// back on the button, the countdown ends with its ticking and the door stays open
			CJoint door = LevelMgr.getObject(ObjectTypes.E_OBJECT_TYPE.DOOR, 0).getJoint();
			until(run, () => pig.getState() == CPigContainer.E_STATE.IDLE && door.isActionDo());
			pull(run, 0, -80, 15);
			until(run, () => (bool)peek(door, "waitEnergy"), 30);
			CSound ticking = (CSound)peek(door, "loopSound");
			Assert.True(ticking.isPlaying());
			until(run, () => !(bool)peek(door, "waitEnergy"), 60);
			Assert.True(door.isActionDo());
			Assert.False(ticking.isPlaying());
		}
	}

	[Fact]
	public void TheBeamThrowsThePigBackBeesPushItAndHardHitsBreakRedBricks()
	{
		using (GameRun run = playBuilt(new Vector2(100, 700), () =>
			LevelMgr.addLighting(LevelMgr.genId(), ObjectTypes.E_LIGHTING_TYPE.HORIZONTAL, new Vector2(100, 300))))
		{
			until(run, () => pig.getState() == CPigContainer.E_STATE.LIGHTING);
			until(run, () => pig.getState() == CPigContainer.E_STATE.FLY);
			run.wait(5);
			Assert.True(pig.getVelocity().y > 0 && pig.getPositeY() > 330);
		}
		// a bee left of the falling pig's path
		using (GameRun run = playBuilt(new Vector2(100, 700), () =>
			LevelMgr.addHoneyBee(LevelMgr.genId(), new Vector2(80, 400), Vector2.zero, new Vector2(6, 6), Vector2.zero)))
		{
			until(run, () => pig.getVelocity().x > 0, 60);
		}
		// the fall cracks the brick, the bounce after it breaks it into its splinters
		using (GameRun run = playBuilt(new Vector2(100, 700), () =>
			LevelMgr.addBrick(LevelMgr.genId(), ObjectTypes.E_BRICK_TYPE.RED, new Vector2(100, 40))))
		{
			ILevelObject brick = LevelMgr.getObject(ObjectTypes.E_OBJECT_TYPE.BRICK, 0);
			until(run, () => peek(brick, "state").ToString() == "CRACKED");
			until(run, () => LevelMgr.getObjectsCount(ObjectTypes.E_OBJECT_TYPE.BRICK) == 0);
			Assert.Contains(Enumerable.Range(0, LevelMgr.getObjectsCount(ObjectTypes.E_OBJECT_TYPE.SPLINTER)),
				i => Math.Abs(((CSplinter)LevelMgr.getObject(ObjectTypes.E_OBJECT_TYPE.SPLINTER, i)).getPositeX() - 100) < 50);
		}
	}

	[Fact]
	public void ATakenBonusIsUsedByATapOnTheFlyingPig()
	{
		// the pig falls through the bonus and is tapped: ice freezes it into a block, jelly turns it
		// to jelly, boletus splits it into six mini pigs
		var uses = new[] { new { bonus = ObjectTypes.E_BONUS_TYPE.ICE, tapped = CPigContainer.E_STATE.ICED },
			new { bonus = ObjectTypes.E_BONUS_TYPE.JELLY, tapped = CPigContainer.E_STATE.JELLY },
			new { bonus = ObjectTypes.E_BONUS_TYPE.BOLETUS, tapped = CPigContainer.E_STATE.BOLETUS } };
		foreach (var use in uses)
		using (GameRun run = playBuilt(new Vector2(100, 700), () => LevelMgr.addBonus(LevelMgr.genId(), use.bonus, new Vector2(100, 550))))
		{
			Func<string, bool> effect = type => Enumerable.Range(0, LevelMgr.getObjectsCount(ObjectTypes.E_OBJECT_TYPE.EFFECT))
				.Any(i => peek(LevelMgr.getObject(ObjectTypes.E_OBJECT_TYPE.EFFECT, i), "effectType").ToString().StartsWith(type));
			until(run, () => pig.getCurrentBonus() == use.bonus);
			Assert.Equal(0, LevelMgr.getObjectsCount(ObjectTypes.E_OBJECT_TYPE.BONUS));
			Assert.True(pig.bonusesGui.showed);
			if (use.bonus == ObjectTypes.E_BONUS_TYPE.JELLY)
			{
				// held but not yet tapped, the jelly bursts nowhere on a hard landing
				until(run, () => pig.getVelocity().y > 0, 60);
				Assert.False(effect("JELLY_"));
			}
			run.wait(4);
			tapPig(run, 4);
			Assert.Equal(use.tapped, pig.getState());
			if (use.bonus == ObjectTypes.E_BONUS_TYPE.JELLY)
			{
				// it bounces on the jumped-pig material and bursts jelly where it lands hard; at rest
				// it is a plain pig, to be launched again
				Assert.Same(ResourcesMgr.getResource(ResConfig.JUMPED_PIG_MATERIAL_NAME).physicMaterial, pig.getCollider().material);
				until(run, () => effect("JELLY_UP"), 60);
				until(run, () => pig.getState() == CPigContainer.E_STATE.IDLE);
				Assert.Same(ResourcesMgr.getResource("pig_mat.material").physicMaterial, pig.getCollider().material);
			}
			if (use.bonus != ObjectTypes.E_BONUS_TYPE.BOLETUS)
				continue;

			// a tap on one of the mini pigs, once they have landed, joins them there
			CMiniPig[] minis = Enumerable.Range(0, 6).Select(i => (CMiniPig)LevelMgr.getObject(ObjectTypes.E_OBJECT_TYPE.MINI_PIG, i)).ToArray();
			Assert.All(minis, mini => Assert.True(mini.isActive()));
			run.wait(40);
			Vector2 at = minis[2].getPosite();
			run.tap(screen(at).x, screen(at).y, 15);
			Assert.Equal(CPigContainer.E_STATE.FLY, pig.getState());
			Assert.All(minis, mini => Assert.False(mini.isActive()));
			Assert.True((pig.getPosite() - minis[2].getPosite()).magnitude < 60);
		}
	}

	[Fact]
	public void ATapOnTheMiniPigsJoinsThemAtAShownOneNotAtAShrunkOne()
	{
		// the pig falls through a boletus bonus and is tapped; a mini pig that came to rest shrinks
		// away beside one still shown, and a tap on that spot joins them at the shown one
		using (GameRun run = playBuilt(new Vector2(450, 700), () => LevelMgr.addBonus(LevelMgr.genId(), ObjectTypes.E_BONUS_TYPE.BOLETUS, new Vector2(450, 550))))
		{
			until(run, () => pig.getCurrentBonus() == ObjectTypes.E_BONUS_TYPE.BOLETUS);
			run.wait(4);
			tapPig(run, 4);
			CMiniPig[] minis = Enumerable.Range(0, 6).Select(i => (CMiniPig)LevelMgr.getObject(ObjectTypes.E_OBJECT_TYPE.MINI_PIG, i)).ToArray();
			until(run, () => minis.Any(mini => !mini.showed));
			CMiniPig hidden = minis.First(mini => !mini.showed);
			Vector2 at = screen(hidden.getPosite() + hidden.getCenter());
			run.tap(at.x, at.y, 15);
			Assert.False(hidden.isActive());
			Assert.Equal(CPigContainer.E_STATE.FLY, pig.getState());
		}
	}

	[Fact]
	public void AFanARotaterAJellyAndAResetBonusInLevels11To13()
	{
		using (GameRun run = new GameRun())
		{
			Func<ObjectTypes.E_OBJECT_TYPE, bool> working = type => LevelMgr.getObject(type, 0).getJoint().isActionDo();
			// 1-11: the button switches the fan on, and the fan pushes the pig into the sunlight
			run.play(script("level-fan-rotater-jelly.txt"), 1370);
			Assert.Equal(10, LevelsData.getLastLevel());
			Assert.True(working(ObjectTypes.E_OBJECT_TYPE.FAN));
			go(30);
			Assert.True(pig.getVelocity().x > 100);
			// 1-12: the lever turns the rotater
			go(140);
			Assert.False(working(ObjectTypes.E_OBJECT_TYPE.ROTATER));
			go(20);
			Assert.True(working(ObjectTypes.E_OBJECT_TYPE.ROTATER));
			// 1-13: the tap turns the pig to jelly; the reset bonus clears the jelly and hides it
			go(280);
			Assert.Equal(CPigContainer.E_STATE.JELLY, pig.getState());
			go(130);
			Assert.Equal(ObjectTypes.E_BONUS_TYPE.RESETOR, pig.getCurrentBonus());
			Assert.False(pig.bonusesGui.showed);
			go(300);
			for (int level = 10; level <= 12; level++)
				Assert.Equal(1, onDisk(run.save, 0, level)[0]);
		}
	}

	[Fact]
	public void PauseResumesRestartsSkipsAndLeavesAndTheSightSwitchIsKept()
	{
		string save;
		Func<Vector3> dots = () => ((CQuadSprite)peek(pig.guiDirect, "sight")).getPosite();
		using (GameRun run = new GameRun())
		{
			save = run.handOn();
			// skip: level 1-2, open in levels.dat
			run.play(script("level-pause.txt"), 470);
			Assert.Equal(1, LevelsData.getLastLevel());
			Assert.Equal(0, onDisk(save, 0, 1)[0]);
			go(60);
			Assert.Equal("PAUSE", state);
			go(40);
			Assert.Equal("GAME", state);
			// the pull shows the flight path; pause and refresh start the level again
			go(42);
			Assert.NotEqual(Vector3.zero, dots());
			go(88);
			Assert.Equal(1, LevelMgr.getLevelsPigTouches());
			go(60);
			Assert.Equal(0, LevelMgr.getLevelsPigTouches());
			// so does the level's refresh button
			go(140);
			Assert.Equal(1, LevelMgr.getLevelsPigTouches());
			go(60);
			Assert.Equal(0, LevelMgr.getLevelsPigTouches());
			// the sight button: the pull shows no flight path
			go(100);
			Assert.False(Store.isSightEnable());
			go(52);
			Assert.Equal(CPigContainer.E_STATE.TOUCH, pig.getState());
			Assert.Equal(Vector3.zero, dots());
			go(278);
			Assert.Equal("MAIN_MENU", state);
			go(20);
		}
		using (GameRun run = new GameRun(save, new string[0]))
		{
			Assert.False(Store.isSightEnable());
		}
	}

	[Fact]
	public void TutorialLevelsShowTheirPanelFirstAndPlayGoesOnAfterIt()
	{
		// zone, level, the panel's picture
		int[,] tutorials = { { 0, 0, 0 }, { 0, 2, 1 }, { 0, 9, 8 }, { 1, 0, 2 }, { 2, 0, 3 }, { 3, 0, 5 }, { 3, 3, 6 }, { 4, 0, 4 } };
		for (int i = 0; i < tutorials.GetLength(0); i++)
		using (GameRun run = new GameRun())
		{
			until(run, () => scene is CSceneMenu);
			LevelsData.setLast(tutorials[i, 0], tutorials[i, 1]);
			run.tap(240, 491);
			// 1-1 of a new player: the comic first
			until(run, () => scene is CSceneLevel || scene is CSceneBeginComix);
			if (scene is CSceneBeginComix)
				run.tap(240, 400);
			until(run, () => scene is CSceneLevel);
			run.wait(30);
			Assert.Equal("TUTORIAL", state);
			Assert.Equal(tutorials[i, 2], ((CGuiTutorialPanel)peek(scene, "tutorial")).getCurrentFrame());
			Assert.Equal(0f, LevelMgr.getLevelTime());
			run.tap(404, 295);
			Assert.Equal("GAME", state);
			Assert.True(LevelMgr.getLevelTime() > 0);
			// the panel gone, its caption (1-10's) is gone too
			CGuiTutorialPanel panel = (CGuiTutorialPanel)peek(scene, "tutorial");
			until(run, panel.isHide);
			CGuiLabel caption = (CGuiLabel)peek(panel, "description");
			Assert.False(caption.showText && caption.getText().Length > 0);
		}
	}

	[Fact]
	public void EscapeInALevelAsksToExitHoldingThePigAndYesSavesAndQuits()
	{
		using (GameRun run = new GameRun())
		{
			run.play(script("level-exit.txt"), 480);
			Assert.NotNull(peek(scene, "exitDialog"));
			Vector2 held = pig.getPosite();
			go(30);
			Assert.Equal(held, pig.getPosite());
			// no
			go(20);
			Assert.Null(peek(scene, "exitDialog"));
			Assert.NotEqual(held, pig.getPosite());
			Assert.False(File.Exists(Path.Combine(run.save, "last_level.dat")));
			// yes
			go(100);
			Assert.True(Player.quitRequested);
			Assert.True(File.Exists(Path.Combine(run.save, "last_level.dat")));
		}
	}

	[Fact]
	public void TheScoreGrowsWithTheLevelAndItsStarsAndShrinksWithTimeAndLaunches()
	{
		// level 2-10 won in 17 s with one launch: 250 * (star bonus + 20 / sqrt(17 + 3)), down to a
		// multiple of 5; the bonus is 0, 1, 3 or 6 for 0 to 3 stars
		int[] scores = new int[4];
		using (GameRun run = build(new Vector2(100, 60), () => { }))
		for (int stars = 0; stars <= 3; stars++)
		{
			LevelsData.setLast(1, 9);
			LevelMgr.beginConstructLevel(LevelsData.getZoneData(0).theme);
			LevelMgr.addPig(LevelMgr.genId(), new Vector2(100, 60));
			LevelMgr.endConstructLevel();
			typeof(LevelMgr).GetField("levstTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 17f);
			LevelMgr.pigTouch();
			for (int i = 0; i < stars; i++)
				LevelMgr.starTaked();
			LevelMgr.winLevel();
			scores[stars] = (int)peek(typeof(LevelMgr), "levstScore");
		}
		Assert.Equal(new[] { 1115, 1365, 1865, 2615 }, scores);
	}

	[Fact]
	public void AWinOpensTheNextZoneOnlyWithTheStarsItAsks()
	{
		using (GameRun run = new GameRun())
		{
			startLevel(run, 0, 19);
			// 29 stars on the first ten levels: zone 2 asks for 30, the player stays on 1-20
			for (int i = 0; i < 10; i++)
			{
				LevelsData.setLast(0, i);
				LevelsData.setLastLevelScore(100, i == 0 ? 2 : 3, 10, 1);
			}
			LevelsData.setLast(0, 19);
			CSceneLevel level = (CSceneLevel)scene;
			level.onLevelWin(100);
			Assert.Equal(new[] { 0, 19 }, new[] { LevelsData.getLastZone(), LevelsData.getLastLevel() });
			// the star of 1-20 itself makes 30
			LevelMgr.starTaked();
			level.onLevelWin(100);
			Assert.Equal(new[] { 1, 0 }, new[] { LevelsData.getLastZone(), LevelsData.getLastLevel() });
		}
	}

	[Fact]
	public void EveryObjectAndThePigsStateComeBackFromALevelFile()
	{
		CVelcro velcro = null;
		using (GameRun run = build(new Vector2(300, 400), () =>
		{
			Func<int> id = LevelMgr.genId;
			CDoor door = LevelMgr.addDoor(id(), ObjectTypes.E_DOOR_TYPE.VERTECAL_1, new Vector2(400, 300));
			CFan fan = LevelMgr.addFan(id(), ObjectTypes.E_FAN_TYPE.RIGHT, new Vector2(60, 600));
			LevelMgr.addButton(id(), ObjectTypes.E_BUTTON_TYPE.BLUE, new Vector2(200, 40)).jointIds.Add(door.getId());
			LevelMgr.addLever(id(), ObjectTypes.E_LEVER_TYPE.UP, new Vector2(300, 740)).jointIds.Add(fan.getId());
			LevelMgr.addLighting(id(), ObjectTypes.E_LIGHTING_TYPE.VERTECAL, new Vector2(480, 500)).switchType = ObjectTypes.E_SWITCH_TYPE.SWITCH;
			LevelMgr.addRotater(id(), ObjectTypes.E_ROTATER_TYPE.VERTECAL, new Vector2(150, 300));
			velcro = LevelMgr.addVelcro(id(), ObjectTypes.E_VELCRO_TYPE.LEFT, new Vector2(40, 400));
			LevelMgr.addSpring(id(), new Vector2(100, 40));
			LevelMgr.addCobweb(id(), ObjectTypes.E_COBWEB_TYPE.UP_RIGHT, new Vector2(480, 720));
			LevelMgr.addBrick(id(), ObjectTypes.E_BRICK_TYPE.VERT_RED2, new Vector2(250, 200));
			LevelMgr.addRat(id(), ObjectTypes.E_RAT_TYPE.RIGHT, new Vector2(522, 70));
			LevelMgr.addHoney(id(), new Vector2(300, 600));
			LevelMgr.addHoneyBee(id(), new Vector2(300, 600), new Vector2(40, 30), new Vector2(3, 4), new Vector2(1, 2));
			LevelMgr.addTrap(id(), new Vector2(350, 45));
			LevelMgr.addSunlight(id(), new Vector2(450, 150));
			LevelMgr.addStar(id(), new Vector2(200, 500));
			LevelMgr.addBonus(id(), ObjectTypes.E_BONUS_TYPE.RESETOR, new Vector2(250, 650));
		}))
		{
			// every type but the fan's dust, which no level holds, and the effects, which a level
			// file drops
			Assert.Equal((int)ObjectTypes.E_OBJECT_TYPE.COUNT - 3, Enumerable.Range(0, (int)ObjectTypes.E_OBJECT_TYPE.COUNT)
				.Count(type => LevelMgr.getObjectsCount((ObjectTypes.E_OBJECT_TYPE)type) > 0));
			byte[] saved = saveLevel();
			loadLevel(saved);
			Assert.Equal(saved, saveLevel());

			// the pig in flight with a bonus, stuck on a velcro, frozen in its ice block
			pig.takeBonus(ObjectTypes.E_BONUS_TYPE.ICE);
			pig.stateFly(new Vector2(120, 340));
			loadLevel(saveLevel());
			Assert.Equal(CPigContainer.E_STATE.FLY, pig.getState());
			Assert.Equal(new Vector2(120, 340), pig.getVelocity());
			Assert.Equal(ObjectTypes.E_BONUS_TYPE.ICE, pig.getCurrentBonus());
			pig.stateVelcro((CVelcro)LevelMgr.getObject(ObjectTypes.E_OBJECT_TYPE.VELCRO, 0));
			loadLevel(saveLevel());
			Assert.Equal(CPigContainer.E_STATE.VELCRO, pig.getState());
			pig.changeState(new CPigStateIced());
			loadLevel(saveLevel());
			Assert.Equal(CPigContainer.E_STATE.ICED, pig.getState());

			// a level file that cannot be opened leaves the level, its camera too, as it was
			CLevelCamera camera = LevelMgr.getCamera();
			LevelMgr.loadFromFile(Path.Combine(run.save, "none.lvs"), false, LevelsData.getZoneData(0).theme);
			Assert.Same(camera, LevelMgr.getCamera());
		}
	}

	[Fact]
	public void OnlyAPullFromThePigLaunchesItAndThePullSetsTheSpeed()
	{
		using (GameRun run = playBuilt(new Vector2(272, 56), () => { }))
		{
			until(run, () => pig.getState() == CPigContainer.E_STATE.IDLE && pig.getVelocity() == Vector2.zero);
			Vector2 at = screen(pig.getPosite() + pig.getCenter());
			// a drag that begins beside the pig scrolls the camera
			run.play(drag(at + new Vector2(ResConfig.pigTouchRadius + 10, 0), at + new Vector2(0, 0)), 20);
			Assert.Equal(CPigContainer.E_STATE.IDLE, pig.getState());
			Assert.True(Camera2D.getPositeX() > 240);
			// a pull shorter than the least aim gives up
			pull(run, 0, 10 - ResConfig.pigDirectionMinRadius, 20);
			Assert.Equal(CPigContainer.E_STATE.IDLE, pig.getState());
			Assert.Equal(0, LevelMgr.getLevelsPigTouches());
			// one past the longest aim launches at the top speed, away from the finger
			pull(run, -200, -200, 15);
			Assert.Equal(CPigContainer.E_STATE.FLY, pig.getState());
			Assert.Equal(ResConfig.pigTouchMaxVelos, pig.getVelocity().magnitude, 0);
			Assert.Equal(45f, Mathf.Atan2(pig.getVelocity().y, pig.getVelocity().x) * Mathf.Rad2Deg, 0);
			Assert.Equal(1, LevelMgr.getLevelsPigTouches());
		}
	}
}
