/*
 * Drives the game's menu by playing the README input scripts through GameRun and asserting on what
 * the screens hold after set frame counts. After the first play, go keeps the same script running
 * and fails on any exception Player has collected. Screens and widgets are read by reflection
 * through peek, starting from ScenesMgr's current scene, and starsOnDisk reads levels.dat straight
 * from the save folder. The UI culture is switched to en-US for each test and restored afterwards,
 * so the English text checks hold on any machine.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu jobs, played through the real start with the README's input scripts
/// (example/input/menu-*.txt) on the host's 480x800 Android player with an English device.
/// </summary>
public class MenuTests : IDisposable
{
	/// <summary>
	/// A field initializer runs before the constructor body, so this holds the machine's culture
	/// from before the switch, and Dispose puts it back.
	/// </summary>
	readonly CultureInfo culture = CultureInfo.CurrentUICulture;

	public MenuTests()
	{
		// xUnit builds a new instance for every test, so each test starts in en-US; the
		// "Play|Select level|Settings" check depends on this.
		CultureInfo.CurrentUICulture = new CultureInfo("en-US");
	}

	public void Dispose()
	{
		CultureInfo.CurrentUICulture = culture;
	}

	// an input script of the README, read from the repository
	static string script(string name)
	{
		DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
		// Walks up from the test binary folder to the repository root; if no folder up to the
		// drive root holds Game.sln, dir becomes null and FullName throws.
		while (!File.Exists(Path.Combine(dir.FullName, "Game.sln")))
			dir = dir.Parent;
		return File.ReadAllText(Path.Combine(dir.FullName, "example", "input", name));
	}

	// the script loaded by the first play goes on for the given frames (its frames count from the start)
	static void go(int frames)
	{
		Player.run(frames);
		// An exception thrown inside any frame does not stop the player, so it surfaces only here,
		// as a non-empty list.
		Assert.Empty(Player.exceptions);
	}

	// the game exposes its screens only through private fields
	static object peek(object owner, string name)
	{
		Type type = owner as Type ?? owner.GetType();
		// A Type owner selects static fields and otherwise the runtime type is used; the walk up
		// BaseType is needed because GetField does not return private fields declared in a base
		// class.
		for (; type != null; type = type.BaseType)
		{
			FieldInfo info = type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
			if (info != null)
				return info.GetValue(owner is Type ? null : owner);
		}
		// Reached only when no class in the chain declares the name, so a renamed game field fails
		// loudly instead of returning null.
		throw new MissingFieldException(name);
	}

	/// <summary>
	/// Null until the first scene exists, as the one-frame check in the first test expects.
	/// </summary>
	static object menu { get { return peek(typeof(ScenesMgr), "curScene"); } }
	static string screen { get { return peek(menu, "state").ToString(); } }
	static object part(string name) { return peek(menu, name); }
	static string text(object owner, string name) { return ((CText)peek(peek(owner, name), "whiteText")).getText(); }

	static int starsOnDisk(string save, int zone, int level)
	{
		using (BinaryReader reader = new BinaryReader(File.OpenRead(Path.Combine(save, "levels.dat"))))
		{
			// Skips 13 bytes and then 20 bytes for each earlier level and reads the record's first
			// int, which the tests treat as its star count; for zone 0, level 3 the offset is 13 +
			// 3 * 20 = 73.
			reader.BaseStream.Position = 13 + (zone * LevelsData.getLevelsPerZone() + level) * 20;
			return reader.ReadInt32();
		}
	}

	[Fact]
	public void StartCachesTheMenuThenShowsItsButtons()
	{
		using (GameRun run = new GameRun())
		{
			// A single frame with no script: no scene is current yet and the resource cache is not
			// finished.
			run.wait(1);
			Assert.Null(menu);
			Assert.False(ResourcesMgr.isCacheDone());

			run.play(script("menu-start.txt"), 100);
			Assert.IsType<CSceneMenu>(menu);
			Assert.Equal("MAIN_MENU", screen);
			object main = part("mainMenu");
			foreach (string name in new[] { "play", "select", "settings", "facebook", "twitter", "gift" })
			{
				CGuiButton button = (CGuiButton)peek(main, name);
				Assert.True(button.showed && button.selEnable, name);
			}
			Assert.Equal("Play|Select level|Settings", text(main, "play") + "|" + text(main, "select") + "|" + text(main, "settings"));
		}
	}

	[Fact]
	public void ZonesAndTheirLevelsAreBrowsedAndBackGoesUpOneScreen()
	{
		using (GameRun run = new GameRun())
		{
			// level 1 won with 2 stars, level 2 open
			LevelsData.setLast(0, 0);
			LevelsData.setLastLevelScore(300, 2, 20, 3);
			LevelsData.unlockLevel(0, 1);

			// select, the arrows (right, right, left, left), the open zone, back, the zone, Escape, Escape
			run.play(script("menu-zones.txt"), 70);
			CGuiSelectZone zones = (CGuiSelectZone)part("selectZone");
			Assert.Equal("SEL_ZONE", screen);
			Assert.Equal(0, zones.getViewZone());
			Assert.True(zones.selEnable);
			go(20);
			// Zone 1 is still locked with 2 stars, and the counter shows 30, the same threshold
			// AZoneOpensAtItsStarCount uses for zone 1.
			Assert.Equal(1, zones.getViewZone());
			Assert.False(zones.selEnable);
			Assert.Equal("30", ((CGuiStarsCount)peek(zones, "starsCount")).getText());
			go(20);
			Assert.Equal(2, zones.getViewZone());
			// Forty frames cover the two left arrows and return the view to zone 0.
			go(40);
			Assert.Equal(0, zones.getViewZone());

			go(20);
			Assert.Equal("SEL_LEVEL", screen);
			// tile frames: 7 locked, 8 + stars open
			CGuiLevel[] levels = (CGuiLevel[])peek(part("selectLevel"), "levels");
			Assert.Equal(20, levels.Length);
			// Level 0 won with 2 stars shows frame 8 + 2 = 10, the unlocked level 1 shows 8, and
			// every locked tile shows 7.
			Assert.Equal(8 + 2, levels[0].getCurrentFrame());
			Assert.True(levels[1].selEnable);
			Assert.Equal(8, levels[1].getCurrentFrame());
			Assert.False(levels[2].selEnable);
			Assert.Equal(7, levels[19].getCurrentFrame());

			go(20);
			Assert.Equal("SEL_ZONE", screen);
			go(20);
			Assert.Equal("SEL_LEVEL", screen);
			go(20);
			Assert.Equal("SEL_ZONE", screen);
			go(20);
			Assert.Equal("MAIN_MENU", screen);
		}
	}

	[Fact]
	public void OptionsSwitchSoundAndMusicResetAndCycleTheLanguage()
	{
		string save;
		using (GameRun run = new GameRun())
		{
			// Keeps the save folder path so the file can be read here and the second run can start
			// from it.
			save = run.handOn();
			LevelsData.setLast(0, 3);
			LevelsData.setLastLevelScore(500, 3, 20, 2);
			LevelsData.saveData();
			Assert.Equal(3, starsOnDisk(save, 0, 3));

			// settings, sound, music, about, ok, reset, yes, ok, language seven times, back
			run.play(script("menu-settings.txt"), 90);
			object options = part("options");
			Assert.Equal("OPTIONS", screen);
			Assert.False(SoundsMgr.isEnabled());
			Assert.Equal("Sound: off", text(options, "sound"));
			go(20);
			Assert.False(MusicMgr.isEnabled());
			Assert.Equal("Music: off", text(options, "music"));

			go(20);
			Assert.NotNull(peek(options, "dialog"));
			go(20);
			Assert.Null(peek(options, "dialog"));
			go(40);
			// After the reset is confirmed, the on-disk record that held 3 stars reads -1.
			Assert.Equal(-1, starsOnDisk(save, 0, 3));
			Assert.Equal(0, LevelsData.getSumStarsCount());
			go(20);
			Assert.Null(peek(options, "dialog"));

			string languages = "";
			for (int i = 0; i < 7; i++)
			{
				go(20);
				languages += Localization.getLanguageString() + " ";
			}
			// Seven presses starting from en go through ru, ch, de, fr, he, back to en and then
			// ru, so the cycle has six languages and ends on Russian.
			Assert.Equal("ru ch de fr he en ru ", languages);
			Assert.Equal("Звук: выкл", text(options, "sound"));

			go(50);
			Assert.Equal("MAIN_MENU", screen);
			Assert.Equal("Играть", text(part("mainMenu"), "play"));
		}

		// the next run starts with what settings.dat holds
		using (GameRun run = new GameRun(save, new string[0]))
		{
			Assert.False(SoundsMgr.isEnabled());
			Assert.False(MusicMgr.isEnabled());
			Assert.Equal("ru", Localization.getLanguageString());
		}
	}

	[Fact]
	public void GiftSharesTheGameAndTheSocialButtonsOpenTheirPages()
	{
		using (GameRun run = new GameRun())
		{
			run.play(script("menu-share.txt"), 160);
			Assert.Contains("share Share via | A fun puzzle game | I am playing a puzzle game about a little pig. Try it too: http://market.android.com/details?id=", run.printed);
			Assert.Contains("OpenURL http://www.facebook.com/", run.printed);
			Assert.Contains("OpenURL http://twitter.com/", run.printed);
		}
	}

	[Fact]
	public void APendingRateMeOpensTheStoreLinkFromTheMenu()
	{
		string save = Path.Combine(Path.GetTempPath(), "game_run_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(save);
		// These eight bytes in rateme.dat make the prompt show at start, before any script input.
		File.WriteAllBytes(Path.Combine(save, "rateme.dat"), new byte[] { 1, 0, 0, 0, 1, 0, 0, 0 });
		using (GameRun run = new GameRun(save, new string[0]))
		{
			run.play(script("menu-rateme.txt"), 50);
			Assert.True(RateMe.isShowed());
			// While the prompt is up, the menu's play button takes no taps.
			Assert.False(((CGuiButton)peek(part("mainMenu"), "play")).selEnable);

			go(40);
			Assert.Contains("OpenURL market://details?id=", run.printed);
			Assert.False(RateMe.isShowed());
			Assert.True(((CGuiButton)peek(part("mainMenu"), "play")).selEnable);
			// the answer is kept: rated
			Assert.Equal(2, File.ReadAllBytes(Path.Combine(save, "rateme.dat"))[4]);
		}
	}

	[Fact]
	public void EscapeOpensTheExitDialogNoClosesItYesSavesAndQuits()
	{
		using (GameRun run = new GameRun())
		{
			run.play(script("menu-exit.txt"), 70);
			object main = part("mainMenu");
			Assert.NotNull(peek(main, "exitDialog"));
			Assert.False(((CGuiButton)peek(main, "play")).selEnable);
			go(20);
			Assert.Null(peek(main, "exitDialog"));
			Assert.True(((CGuiButton)peek(main, "play")).selEnable);
			Assert.False(Player.quitRequested);

			go(100);
			Assert.True(Player.quitRequested);
			// The quit must come before frame 130, within the 70 + 20 frames used so far plus 40
			// of the last 100.
			Assert.True(Player.frameCount < 130);
			foreach (string file in new[] { "settings.dat", "levels.dat", "store.dat", "rateme.dat" })
				Assert.True(File.Exists(Path.Combine(run.save, file)), file);
		}
	}

	[Fact]
	public void AZoneOpensAtItsStarCount()
	{
		using (GameRun run = new GameRun())
		{
			run.wait(40);
			CSceneMenu scene = (CSceneMenu)menu;
			CGuiSelectZone zones = (CGuiSelectZone)part("selectZone");
			// Each zone's threshold is checked at one star below and exactly at it; the stars are
			// spread at 3 per level, so 29 stars fill levels 0 to 9 with the last one getting 2.
			int[] needed = { 0, 30, 70, 120, 160, 200 };
			for (int zone = 1; zone < needed.Length; zone++)
			{
				foreach (int stars in new[] { needed[zone] - 1, needed[zone] })
				{
					LevelsData.resetData();
					for (int level = 0; level * 3 < stars; level++)
					{
						// level / 20 and level % 20 spill into later zones; 160 stars need 54
						// levels, and the last one lands in zone 2.
						LevelsData.setLast(level / 20, level % 20);
						LevelsData.setLastLevelScore(100, Math.Min(3, stars - level * 3), 20, 2);
					}
					scene.modeSelectZone(zone);
					Assert.Equal(stars == needed[zone], zones.selEnable);
				}
			}

			// a tap on a locked zone opens nothing
			LevelsData.resetData();
			scene.modeSelectZone(1);
			// A tap in the 480x800 player's coordinates, made while zone 1 is locked after the
			// reset above.
			run.tap(240, 620);
			Assert.Equal("SEL_ZONE", screen);
		}
	}

	[Fact]
	public void NoAndLaterAnswersLeaveEverythingAsItWas()
	{
		string save = Path.Combine(Path.GetTempPath(), "game_run_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(save);
		File.WriteAllBytes(Path.Combine(save, "rateme.dat"), new byte[] { 1, 0, 0, 0, 1, 0, 0, 0 });
		using (GameRun run = new GameRun(save, new string[0]))
		{
			run.wait(40);
			// rate-me "later": no store link, and no second prompt in this run
			run.tap(240, 307);
			Assert.False(RateMe.isShowed());

			// gift "no": nothing shared
			run.tap(428, 607);
			run.tap(310, 307);
			Assert.Null(peek(part("mainMenu"), "giftDialog"));
			Assert.False(RateMe.isShowed());

			// reset "no": the progress stays
			LevelsData.setLast(0, 0);
			LevelsData.setLastLevelScore(300, 3, 20, 2);
			// These three taps must leave the 3 stars set just above and close the options dialog.
			run.tap(240, 279);
			run.tap(240, 208);
			run.tap(310, 307);
			Assert.Equal(3, LevelsData.getLevelData(0, 0).starsCount);
			Assert.Null(peek(part("options"), "dialog"));

			// None of the answers in this test may open a link or share the game.
			Assert.DoesNotContain("OpenURL", run.printed);
			Assert.DoesNotContain("share ", run.printed);
		}
	}
}
