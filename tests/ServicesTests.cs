using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The services GameLoaderCom drives every frame: the ad banner of the win panel (CDPBannerMgr, its
/// server a web folder of the test's own) and the analytics counts (Analityc), sent when the
/// connection check succeeds.
/// </summary>
public class ServicesTests : IDisposable
{
	readonly string web = Path.Combine(Path.GetTempPath(), "services_web_" + Guid.NewGuid().ToString("N"));

	class CScene : IActionReceiver
	{
		public void onAction(int action) { }
	}

	// the ad server's answers: a config in the format CDPBannerMgr parses and a 300x100 opaque image;
	// the close circle (radius 16) sits 20 pixels in from the image's top-right corner
	public ServicesTests()
	{
		Directory.CreateDirectory(web);
		File.WriteAllText(Path.Combine(web, "config.txt"),
			"banner_path=http://ads.example/adsystem/banners\nbanner_name=banner.png\nbanner_link=https://example.com/promo\n" +
			"align_x=center\nalign_y=min\ntime_delta=0\nclose_480=280,20,16\n");
		Texture2D image = new Texture2D(300, 100);
		image.SetPixels(Enumerable.Repeat(Color.white, 300 * 100).ToArray());
		File.WriteAllBytes(Path.Combine(web, "banner.png"), image.EncodeToPNG());
	}

	public void Dispose()
	{
		Directory.Delete(web, true);
	}

	// The main menu, the level's files cached beside it, and the win panel shown as CSceneLevel
	// shows it on a win (a won level is not reachable yet).
	static CGuiWinPanel winPanel(GameRun run)
	{
		for (int i = 0; i < 300 && !ScenesMgr.isReadyForStart(); i++)
			run.wait(1);
		run.wait(2);
		ResourcesMgr.cacheFiles(new CSceneMenu(CSceneMenu.E_MODE.NONE).getCacheList().Union(new CSceneLevel().getCacheList()).ToArray());
		for (int i = 0; i < 300 && !ResourcesMgr.isCacheDone(); i++)
			run.wait(1);
		CGuiWinPanel panel = new CGuiWinPanel();
		panel.create(new CScene());
		panel.setPosite(RenderMgr.getWidth() * 0.5f, 0);
		panel.show();
		run.wait(10);
		return panel;
	}

	static int count(string text, string part)
	{
		return Regex.Matches(text, Regex.Escape(part)).Count;
	}

	[Fact]
	public void BannerShowsOnTheWinPanelOpensItsLinkClosesAndComesBackFromTheCache()
	{
		string save;
		using (GameRun run = new GameRun("--web", web))
		{
			save = run.save;
			CGuiWinPanel panel = winPanel(run);
			// the banner slid up to the bottom centre (x 90 to 390, y 0 to 100); a tap opens the link
			Assert.True(CDPBannerMgr.getBanner().isBannerShow());
			run.tap(240, 50);
			Assert.Equal(1, count(run.printed, "OpenURL https://example.com/promo"));
			Assert.False(CDPBannerMgr.getBanner().isBannerShow());

			// shown again, the close circle hides it without opening the link
			panel.show();
			run.wait(10);
			Assert.True(CDPBannerMgr.getBanner().isBannerShow());
			run.tap(370, 80);
			Assert.False(CDPBannerMgr.getBanner().isBannerShow());
			Assert.Equal(1, count(run.printed, "OpenURL"));
		}
		Assert.True(File.Exists(Path.Combine(save, "banner_config.dat")));
		Assert.True(File.Exists(Path.Combine(save, "banner_image.dat")));

		// the next run, without the server, shows the cached banner
		using (GameRun run = new GameRun(save, new string[0]))
		{
			winPanel(run);
			Assert.True(CDPBannerMgr.getBanner().isBannerShow());
			run.tap(240, 50);
			Assert.Contains("OpenURL https://example.com/promo", run.printed);
		}
	}

	[Fact]
	public void WithoutTheServerTheWinPanelShowsNoBanner()
	{
		using (GameRun run = new GameRun())
		{
			winPanel(run);
			Assert.False(CDPBannerMgr.getBanner().isBannerShow());
			run.tap(240, 50);
			Assert.DoesNotContain("OpenURL", run.printed);
		}
	}

	[Fact]
	public void LevelCountsAreSavedThenSentAndCleared()
	{
		string save;
		bool online;
		using (GameRun run = new GameRun())
		{
			save = run.save;
			// the main menu starts a send (a first run: the install), if the connection check succeeds
			run.wait(60);
			online = run.printed.Contains("analytics dispatch");
			// what CSceneLevel counts: a win and two losses of level 1.3, a refresh and a skip of 2.5
			LevelsData.setLast(0, 2);
			Analityc.finishLevel(Analityc.E_LEVEL_END.WIN);
			Analityc.finishLevel(Analityc.E_LEVEL_END.LOSE);
			Analityc.finishLevel(Analityc.E_LEVEL_END.LOSE);
			LevelsData.setLast(1, 4);
			Analityc.finishLevel(Analityc.E_LEVEL_END.REFRESH);
			Analityc.finishLevel(Analityc.E_LEVEL_END.SKIP);
		}

		// the next run's menu sends what analitycs.dat kept
		using (GameRun run = new GameRun(save, new string[0]))
		{
			run.wait(90);
			if (!online)
			{
				Assert.DoesNotContain("analytics event", run.printed);
				return;
			}
			Assert.Contains("| level_1.3 | win_count | 1", run.printed);
			Assert.Contains("| level_1.3 | lose_count | 2", run.printed);
			Assert.Contains("| level_2.5 | refresh_count | 1", run.printed);
			Assert.Contains("| level_2.5 | skip_count | 1", run.printed);
			Assert.Equal(0, count(run.printed, "level_1.3 | refresh"));
			Assert.Contains("analytics dispatch 16 events", run.printed);
		}

		// sent counts were cleared: nothing more to send
		using (GameRun run = new GameRun(save, new string[0]))
		{
			run.wait(90);
			Assert.DoesNotContain("analytics event", run.printed);
		}
	}
}
