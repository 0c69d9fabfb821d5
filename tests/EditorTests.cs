using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The level editor's jobs, each played by its input script of example/input (the README's
/// commands) through the host's start with --editor: a desktop editor on 480x800, mouse and keys.
/// </summary>
public class EditorTests
{
	// an input script of the repo's example/input
	static string script(string name)
	{
		DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
		while (!File.Exists(Path.Combine(dir.FullName, "Game.sln")))
			dir = dir.Parent;
		return File.ReadAllText(Path.Combine(dir.FullName, "example", "input", name));
	}

	// the editor started with the script loaded (its frames count from the start)
	static GameRun editor(string text)
	{
		GameRun run = new GameRun(null, new[] { "--editor" });
		run.play(text, 0);
		return run;
	}

	// plays the loaded script on to the given frame
	static void playTo(int frame)
	{
		Player.run(frame - Player.frameCount);
		Assert.Empty(Player.exceptions);
	}

	static List<ILevelObject> objects()
	{
		List<ILevelObject> list = new List<ILevelObject>();
		for (int i = 0; i < LevelMgr.getObjectsCount(); i++)
			list.Add(LevelMgr.getObject(i));
		return list;
	}

	// the object types in order, a run of one type as TYPE*count
	static string types(IEnumerable<ILevelObject> list)
	{
		List<string> runs = new List<string>();
		string last = null;
		int count = 0;
		foreach (ILevelObject obj in list.Concat(new ILevelObject[] { null }))
		{
			string type = obj == null ? null : obj.getType().ToString();
			if (type == last)
			{
				count++;
				continue;
			}
			if (last != null)
				runs.Add(count > 1 ? last + "*" + count : last);
			last = type;
			count = 1;
		}
		return string.Join(" ", runs);
	}

	static void assertAt(float x, float y, ILevelObject obj)
	{
		Assert.Equal(x, obj.getObject().getPositeX(), 1);
		Assert.Equal(y, obj.getObject().getPositeY(), 1);
	}

	[Fact]
	public void ResolutionChangeKeepsTheLevelAndNewLevelEmptiesIt()
	{
		using (GameRun run = editor(script("editor-resolution.txt")))
		{
			playTo(300);

			Assert.Equal(768f, ResourcesMgr.getResoScreenWidth());
			Assert.Equal(32f, ResConfig.getCellSize());
			// the two stars went with the new level; the jelly placed at (240, 400) in x540 came
			// through the change, at the same place of the level
			Assert.Equal("BONUS", types(objects()));
			assertAt(240 * 768 / 540f, 400 * 768 / 540f, objects()[0]);
		}
	}

	[Fact]
	public void EveryEntryOfTheObjectWindowPlacesItsObject()
	{
		using (GameRun run = editor(script("editor-place.txt")))
		{
			playTo(820);

			List<ILevelObject> all = objects();
			Assert.Equal("WALL*34 PIG SPRING BUTTON*8 LIGHTING*2 LEVER*4 DOOR*4 ROTATER*2 VELCRO*4 COBWEB*4 FAN*2 " +
			             "BRICK*6 HONEY RAT*2 TRAP SUNLIGHT STAR BONUS*4 STAR BONUS WALL*" + (all.Count - 84), types(all));
			// the pig went to its right-click point: (150, 320) at zoom 0.1 around the camera (240, 400)
			assertAt(-660, -400, all[34]);

			// the borders: a frame of walls with its corners at (0, 0) and (768, 1024)
			Assert.True(all.Count - 84 > 4);
			CWall[] corners = all.Skip(84).Cast<CWall>().Where(w => w.getWallType() >= ObjectTypes.E_WALL_TYPE.ANGLE_UL && w.getWallType() <= ObjectTypes.E_WALL_TYPE.ANGLE_DR).ToArray();
			Assert.Equal(4, corners.Length);
			assertAt(0, 0, corners.Single(w => w.getWallType() == ObjectTypes.E_WALL_TYPE.ANGLE_DL));
			assertAt(768, 1024, corners.Single(w => w.getWallType() == ObjectTypes.E_WALL_TYPE.ANGLE_UR));
		}
	}

	[Fact]
	public void SelectDragNudgeDeleteAndTheView()
	{
		using (GameRun run = editor(script("editor-move.txt")))
		{
			playTo(200);

			// the dragged wall in grid steps of 5.625, nudged one step right and up; the other deleted
			Assert.Equal("WALL", types(objects()));
			assertAt(286.875f, 433.125f, objects()[0]);
			Assert.Equal(new Vector2(290, 420), Camera2D.getPosite());
			Assert.Equal(1.5f, RenderMgr.getScale());
		}
	}

	[Fact]
	public void PropertiesWindowsChangeTheObjects()
	{
		using (GameRun run = editor(script("editor-properties.txt")))
		{
			playTo(460);

			Assert.Equal(new object[] { 1 }, ((CButton)LevelMgr.findObject(2)).jointIds.ToArray());
			CDoor door = (CDoor)LevelMgr.findObject(1);
			Assert.True(door.isActionDo());
			Assert.Equal(2.5f, door.energyTime);
			CRat rat = (CRat)LevelMgr.findObject(3);
			Assert.Equal(new[] { 1.5f, 4f }, new[] { rat.minTime, rat.maxTime });
			CHoney honey = (CHoney)LevelMgr.findObject(4);
			Assert.Equal(5, honey.beesCount);
			Assert.Equal(new Vector2(200, 100), honey.beesRadius);
			Assert.Equal(3f, ((CRotater)LevelMgr.findObject(5)).turnoverTime);
			CBrick brick = (CBrick)LevelMgr.findObject(6);
			Assert.Equal("CRACKED", typeof(CBrick).GetField("state", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(brick).ToString());
		}
	}

	[Fact]
	public void SavedLevelIsWrittenAndLoadsBack()
	{
		string folder = Path.Combine(Path.GetTempPath(), "editor_tests_" + Guid.NewGuid().ToString("N"));
		string file = Path.Combine(folder, "editor-level.lvs").Replace('\\', '/');
		Directory.CreateDirectory(folder);
		// a name with a digit run longer than an int: the window still sorts 2 before it
		File.WriteAllBytes(Path.Combine(folder, "x2.lvs"), new byte[0]);
		File.WriteAllBytes(Path.Combine(folder, "x12345678901.lvs"), new byte[0]);
		try
		{
			using (GameRun run = editor(script("editor-save-load.txt").Replace("/tmp/editor/level.lvs", file)))
			{
				playTo(190);

				// the file: format 21, the id counter, zeroed statistics, the four objects
				using (BinaryReader bin = new BinaryReader(File.OpenRead(file)))
				{
					Assert.Equal(new[] { 21, 4, 0, 0 }, new[] { bin.ReadInt32(), bin.ReadInt32(), bin.ReadInt32(), bin.ReadInt32() });
					Assert.Equal(0.0, bin.ReadDouble());
					Assert.Equal(new[] { 0, 4 }, new[] { bin.ReadInt32(), bin.ReadInt32() });
				}
				// after a new level and the load, the level is back, in edit mode
				Assert.Equal("PIG SUNLIGHT WALL STAR", types(objects()));
				assertAt(150, 300, objects()[0]);
				assertAt(250, 450, objects()[3]);
				Assert.True(objects().All(o => o.isEditing()));
				Assert.Equal(new[] { "editor-level.lvs", "x2.lvs", "x12345678901.lvs" }, ((System.Collections.ArrayList)typeof(EditGuiSelectFile).GetField("files", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Cast<string>());
			}
		}
		finally
		{
			Directory.Delete(folder, true);
		}
	}

	[Fact]
	public void TestPlayWinsRefreshesAndReturnsToTheEditor()
	{
		using (GameRun run = editor(script("editor-test-play.txt")))
		{
			// the launched pig reached the sunlight
			playTo(205);
			Assert.Equal(CPigContainer.E_STATE.WIN, LevelMgr.getPig().getState());

			// refresh: the level plays again from its start
			playTo(235);
			Assert.True(LevelMgr.isPlaying());
			Assert.NotEqual(CPigContainer.E_STATE.WIN, LevelMgr.getPig().getState());
			Assert.Equal(0, LevelMgr.getLevelsPigTouches());

			// the editor again: the level as before the test (no splinters or mini pigs of the play)
			playTo(260);
			Assert.Equal("PIG SUNLIGHT WALL", types(objects()));
			assertAt(150, 300, objects()[0]);
			Assert.True(objects().All(o => o.isEditing()));
			Assert.False(LevelMgr.isPlaying());
		}
	}
}
