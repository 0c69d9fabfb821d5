using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The services GameLoaderCom drives every frame, through a real win of level 1-1 played with the
/// README's scripts (example/input/services-*.txt): the ad banner of the win panel (CDPBannerMgr,
/// its server the folder example/input/web) and the analytics counts (Analityc), sent when the
/// connection check succeeds.
/// </summary>
public class ServicesTests
{
	// what the connection check (the replacement of the Connection plugin) finds on this machine:
	// a network interface that is up
	static readonly bool online = NetworkInterface.GetAllNetworkInterfaces().Any(i =>
		i.OperationalStatus == OperationalStatus.Up && i.NetworkInterfaceType != NetworkInterfaceType.Loopback);

	static string repo
	{
		get
		{
			DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
			while (!File.Exists(Path.Combine(dir.FullName, "Game.sln")))
				dir = dir.Parent;
			return dir.FullName;
		}
	}

	static string script(string name) { return File.ReadAllText(Path.Combine(repo, "example", "input", name)); }

	static string web { get { return Path.Combine(repo, "example", "input", "web"); } }

	static string newFolder()
	{
		return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "services_" + Guid.NewGuid().ToString("N"))).FullName;
	}

	// the script loaded by the last play goes on for the given frames
	static void go(int frames)
	{
		Player.run(frames);
		Assert.Empty(Player.exceptions);
	}

	// the game keeps the scene's state and the analytics counts in private fields
	static object peek(object owner, string name)
	{
		Type type = owner as Type ?? owner.GetType();
		return type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(owner is Type ? null : owner);
	}

	static string sceneState { get { return peek(peek(typeof(ScenesMgr), "curScene"), "state").ToString(); } }

	static bool bannerShown { get { return CDPBannerMgr.getBanner().isBannerShow(); } }

	// Analityc's unsent count of one outcome (win, lose, refresh, skip) of level 1-1
	static int kept(string outcome)
	{
		object level = ((Array)((Array)peek(typeof(Analityc), "levels")).GetValue(0)).GetValue(0);
		return (int)peek(peek(level, outcome), "sumCount");
	}

	static int count(string text, string part)
	{
		return Regex.Matches(text, Regex.Escape(part)).Count;
	}

	[Fact]
	public void BannerOnTheWinPanelOpensItsLinkClosesAndComesBackFromTheCache()
	{
		string cache = newFolder();
		using (GameRun run = new GameRun("--web", web))
		{
			// the first win panel shows the banner; a tap on it opens its link and hides it
			run.play(script("services-banner.txt"), 590);
			Assert.True(bannerShown);
			go(40);
			Assert.False(bannerShown);
			Assert.Equal(1, count(run.printed, "OpenURL https://example.com/promo?from=game"));

			// replayed and won again: the banner is back; a tap in its close circle hides it
			go(320);
			Assert.True(bannerShown);
			go(40);
			Assert.False(bannerShown);
			Assert.Equal(1, count(run.printed, "OpenURL"));
			foreach (string file in new[] { "banner_config.dat", "banner_image.dat" })
				File.Copy(Path.Combine(run.save, file), Path.Combine(cache, file));
		}

		// a new game without the server, with only the cached config and image
		using (GameRun run = new GameRun(cache, new string[0]))
		{
			run.play(script("services-banner.txt"), 630);
			Assert.Equal(1, count(run.printed, "OpenURL https://example.com/promo?from=game"));
		}
	}

	// A 404 from the ad server disables the banner and empties its cache; then, without the server,
	// there is nothing to restore: the win panel shows no banner and a tap in its place opens nothing.
	[Fact]
	public void A404EmptiesTheBannerCacheAndWithoutTheServerTheWinPanelHasNone()
	{
		string save;
		using (GameRun run = new GameRun("--web", web))
		{
			save = run.handOn();
			run.wait(10);
			Assert.True(CDPBannerMgr.getBanner().isReady());
		}
		using (GameRun run = new GameRun(save, new[] { "--web", Path.Combine(save, "web") }))
		{
			run.handOn();
			run.wait(10);
			Assert.False(CDPBannerMgr.getBanner().isReady());
		}
		using (GameRun run = new GameRun(save, new string[0]))
		{
			run.play(script("services-banner.txt"), 630);
			Assert.Equal("WIN", sceneState);
			Assert.False(CDPBannerMgr.getBanner().isReady());
			Assert.DoesNotContain("OpenURL", run.printed);
		}
	}

	// Sent only when the connection check succeeds; otherwise kept in analitycs.dat for a later send.
	[Fact]
	public void LevelCountsAreSavedSentAndCleared()
	{
		string save;
		using (GameRun run = new GameRun())
		{
			save = run.handOn();
			// the win panel sends the win of 1-1; the refresh after the replay is only counted
			run.play(script("services-analytics.txt"), 800);
			Assert.Equal(online, run.printed.Contains("| level_1.1 | win_count | 1"));
			Assert.DoesNotContain("refresh_count", run.printed);
		}

		// the next start reads what analitycs.dat kept; its main menu sends it and clears it
		using (GameRun run = new GameRun(save, new string[0]))
		{
			run.handOn();
			Assert.Equal(online ? 0 : 1, kept("win"));
			Assert.Equal(1, kept("refresh"));
			run.wait(60);
			Assert.Equal(online, run.printed.Contains("| level_1.1 | refresh_count | 1"));
			Assert.DoesNotContain("win_count", run.printed);
		}

		// the start after that has nothing left to send
		using (GameRun run = new GameRun(save, new string[0]))
		{
			Assert.Equal(online ? 0 : 1, kept("refresh"));
			run.wait(60);
			Assert.DoesNotContain("analytics event", run.printed);
		}
	}
}
