// The zip example and ads, through the game's classes.
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Tests that run the zip example scene and the ads manager through the game's own classes, each on
/// the fresh world and server that GameTest sets up.
/// </summary>
public class PluginJobTests : GameTest
{
	[Fact]
	public void ZipExampleShowsPlainCompressedAndDecompressed()
	{
		Host.Load("SimpleZip");
		// The example's label holds the plain, compressed and decompressed text as blocks
		// separated by one blank line, so the split must give exactly three parts.
		string[] parts = Object.FindObjectOfType<Assets.SimpleZip.Example>().Text.text.Split("\n\n");
		Assert.Equal(3, parts.Length);
		string plain = parts[0].Substring("Plain text: ".Length);
		Assert.StartsWith("El perro de San Roque no tiene rabo porque Ramón", plain);
		// The round trip holds only if the decompressed block repeats the plain text word for word
		// after its own prefix.
		Assert.Equal("Decompressed: " + plain, parts[2]);
	}

	// Each notification of the ads manager as (message, state or result, zone).
	static List<string> Listen()
	{
		List<string> heard = new List<string>();
		// The observers hang on a new NotificationCenter, and the returned list fills as the ads
		// manager posts, so a caller clears it before each step it checks.
		NotificationCenter center = new GameObject("Managers").AddComponent<NotificationCenter>();
		center.AddObserver(n => heard.Add("request " + n.userInfo["state"] + " " + n.userInfo["zoneId"]), Message.AdsManager_Ads_RequestFinished);
		center.AddObserver(n => heard.Add("watch " + n.userInfo["result"] + " " + n.userInfo["zoneId"]), Message.AdsManager_Ads_WatchFinished);
		return heard;
	}

	[Fact]
	public void AdsLoadShowAndNotifyByZone()
	{
		List<string> heard = Listen();
		AdsManager ads = AdsManager.Instance;
		EngineHost.Run(0.5f);
		// Startup loads have already posted their notices, and clearing them here leaves only the
		// steps below to compare.
		heard.Clear();

		Assert.True(ads.IsReady("DoubleMines"));
		Program.Tap("AdsManager", "ShowAds", "DoubleMines");
		EngineHost.Run(0.5f);
		// A show posts its watch result first, then the same zone's new load posts Ready, which
		// leaves the zone ready again.
		Assert.Equal(new[] { "watch Finished DoubleMines", "request Ready DoubleMines" }, heard);
		heard.Clear();

		Assert.True(ads.IsReady("RetryVideo"));
		Program.Tap("AdsManager", "ShowAds", "RetryVideo");
		EngineHost.Run(0.5f);
		// The same path for RetryVideo reports Skipped, still followed by a new load of that zone.
		Assert.Equal(new[] { "watch Skipped RetryVideo", "request Ready RetryVideo" }, heard);
		heard.Clear();

		ads.LoadAd("TournamentEnter");
		EngineHost.Run(0.5f);
		// A load without a show posts only the request notice.
		Assert.Equal(new[] { "request Ready TournamentEnter" }, heard);
		heard.Clear();

		// A failed load: NotReady for its zone, which is not ready until a load succeeds; the loaded video stays ready.
		MobileAds.NoFill = true;
		ads.LoadAd("RetryVideo");
		EngineHost.Run(0.5f);
		Assert.Equal(new[] { "request NotReady RetryVideo" }, heard);
		Assert.False(ads.IsReady("RetryVideo"));
		Assert.True(ads.IsReady("DoubleMines"));
		MobileAds.NoFill = false;
		ads.LoadAd("RetryVideo");
		// No engine run comes between this load and the check, so the zone is ready as soon as
		// LoadAd returns.
		Assert.True(ads.IsReady("RetryVideo"));
	}
}
