/*
 * Wraps the Google Mobile Ads SDK as the "admob" platform for AdsManager. Awake registers with the
 * AdsManager on the same GameObject, reads its zone table, keeps one shared rewarded video object
 * and one InterstitialAd per interstitial unit id, and starts loading all of them. Load, IsReady
 * and Show take the interstitial path when the id is a key of interstitialAdDict and the rewarded
 * path otherwise. SDK events return through shared handlers that report load and watch results to
 * the manager and reload after every close.
 */
#define USE_AD
using GoogleMobileAds.Api;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdsAdMob : MonoBehaviour, IAdsPlatform
{
	/// <summary>
	/// Set in Awake from the AdsManager on this GameObject; every handler reports through it.
	/// </summary>
	private AdsManager manager;

	public string Name
	{
		get
		{
			// Must match the "priority" entry and the zone table key in AdsManager, or this
			// platform is never selected.
			return "admob";
		}
	}
	public AdsManager AdsManager
	{
		set
		{
			this.manager = value;
		}
	}

	private string appId = "YOUR_ADMOB_APP_ID";

	private RewardBasedVideoAd rewardBasedVideoAd;
	/// <summary>
	/// Set when the shown video rewards, so its close reports no Skipped.
	/// </summary>
	private bool rewarded;
	/// <summary>
	/// Keyed by unit id, not zone name, because Show, Load and the close handler receive unit ids.
	/// </summary>
	Dictionary<string, InterstitialAd> interstitialAdDict;

	/// <summary>
	/// Copies the values of this platform's zone table into an array and returns null when no entry
	/// exists under Name.
	/// </summary>
	private AdZoneIdType[] GetZoneIdTypes()
	{
		if (manager.zoneIdDictByAdsPlatform.ContainsKey(this.Name) == true)
		{
			Dictionary<string, AdZoneIdType> zoneDict = manager.zoneIdDictByAdsPlatform[this.Name];
			AdZoneIdType[] placements = new AdZoneIdType[zoneDict.Count];
			int index = 0;
			foreach(AdZoneIdType zone in zoneDict.Values)
			{
				placements[index] = zone;
				index++;
			}

			return placements;
		}
		else
		{
			Debug.LogWarning("adcolony zoneid not exist!!");
			return null;
		}
	}

	private void Awake()
	{
		this.AdsManager = this.GetComponent<AdsManager>();

		// Registration must come first so AdsManager.LoadAd can reach this platform once loading
		// starts below.
		this.manager.AdsPlatformInitialized(this);


		// Initialize the Google Mobile Ads SDK.
		MobileAds.Initialize(appId);

		AdZoneIdType[] placementTypes = this.GetZoneIdTypes();

		// RewardBasedVideoAd is a single shared object, so all rewarded zones share one loaded
		// video.
		rewardBasedVideoAd = RewardBasedVideoAd.Instance;
		interstitialAdDict = new Dictionary<string, InterstitialAd>();

		rewardBasedVideoAd.OnAdLoaded += HandleOnAdLoaded;
		rewardBasedVideoAd.OnAdFailedToLoad += HandleOnAdFailedToLoad;
		rewardBasedVideoAd.OnAdOpening += HandleOnAdOpening;
		rewardBasedVideoAd.OnAdStarted += HandleOnAdStarted;
		rewardBasedVideoAd.OnAdRewarded += HandleOnAdRewarded;
		rewardBasedVideoAd.OnAdLeavingApplication += HandleOnAdLeavingApplication;
		rewardBasedVideoAd.OnAdClosed += HandleOnAdClosed;

		// Every rewarded zone overwrites the id, so only the last one found is loaded, and only
		// once.
		bool exsistedVideoPlacement = false;
		string videoPlacementId = string.Empty;

		for (int i = 0; i < placementTypes.Length; ++i)
		{
			AdZoneIdType zoneData = placementTypes[i];
			if (zoneData.adType == EAdsType.Interstitial)
			{
				InterstitialAd interstitialAd = new InterstitialAd(zoneData.zoneId);
				interstitialAd.OnAdLoaded += HandleOnAdLoaded;
				interstitialAd.OnAdFailedToLoad += HandleOnAdFailedToLoad;
				interstitialAd.OnAdOpening += HandleOnAdOpening;
				interstitialAd.OnAdClosed += HandleOnAdClosed;
				interstitialAd.OnAdLeavingApplication += HandleOnAdLeavingApplication;
				// Two interstitial zones with the same unit id would make Add throw here.
				interstitialAdDict.Add(zoneData.zoneId, interstitialAd);
				LoadInterstitialAd(zoneData.zoneId);
			}
			else if (zoneData.adType == EAdsType.RewardedVideo)
			{
				exsistedVideoPlacement = true;
				videoPlacementId = zoneData.zoneId;
			}
		}
		if (exsistedVideoPlacement)
			LoadVideoAd(videoPlacementId);
	}

	private void LoadVideoAd(string placementId)
	{
		//https://developers.google.com/admob/unity/quick-start#request_an_interstitial_ad

		AdRequest request = new AdRequest.Builder().
			AddTestDevice("YOUR_TEST_DEVICE_ID_1").
			Build();

		// The unit id is given per request because the rewarded object is shared across
		// placements.
		rewardBasedVideoAd.LoadAd(request, placementId);
	}

	private void LoadInterstitialAd(string placementId)
	{
		//https://developers.google.com/admob/unity/quick-start#request_an_interstitial_ad

		AdRequest request = new AdRequest.Builder().
			AddTestDevice("YOUR_TEST_DEVICE_ID_1").
			AddTestDevice("YOUR_TEST_DEVICE_ID_2").
			Build();

		// An id without an InterstitialAd is ignored, so nothing is requested and no callback
		// fires.
		if (interstitialAdDict.ContainsKey(placementId))
		{
			InterstitialAd interstitialAd = interstitialAdDict[placementId];
			interstitialAd.LoadAd(request);
		}
	}

	/// <summary>
	/// Always false, so AdsManager's zone-less readiness check never selects this platform.
	/// </summary>
	public bool IsReady()
	{
		Debug.LogWarning("AdMob not support this method [IsReady()]. you must use zoneId!!");
		return false;
	}

	/// <summary>
	/// Interstitials are checked per unit id. Rewarded readiness ignores placementId and asks the
	/// shared video object, so any loaded rewarded unit counts for every rewarded zone.
	/// </summary>
	public bool IsReady(string placementId, EAdsType adType)
	{
		UnityEngine.Debug.Log("AdsAbmob Ad IsReady()");
		if (adType == EAdsType.Interstitial)
		{
			if (interstitialAdDict.ContainsKey(placementId))
			{
				InterstitialAd interstitialAd = interstitialAdDict[placementId];
				if (interstitialAd != null)
				{
					Debug.Log("AdsAbmob Ad IsReady return " + interstitialAd.IsLoaded());
					return interstitialAd.IsLoaded();
				}
			}
		}
		else if (adType == EAdsType.RewardedVideo)
		{
			if (rewardBasedVideoAd.IsLoaded())
			{
				return true;
			}
		}

		return false;
	}

	public void Show()
	{
		Debug.LogWarning("AdMob not support this method [Show()]. you must use zoneId!!");
	}

	/// <summary>
	/// A placement that is not an interstitial key, including a raw zone name passed through by
	/// AdsManager, shows whatever the shared rewarded object has loaded.
	/// </summary>
	public void Show(string placement)
	{
		Debug.Log("AdsAbmob Show() :" + placement);
		if (interstitialAdDict.ContainsKey(placement))
		{
			InterstitialAd interstitialAd = interstitialAdDict[placement];
			if (interstitialAd != null)
			{
				Debug.Log("AdsAbmob interstitialAd - Show() :" + placement);
				interstitialAd.Show();
			}
		}
		else
		{
			Debug.Log(string.Format("AdsAbmob rewardBasedVideoAd - Show({0}::Mediation{1}", placement, rewardBasedVideoAd.MediationAdapterClassName()));
			rewardBasedVideoAd.Show();
		}
	}

	public void Load(string placementId)
	{
		if (interstitialAdDict.ContainsKey(placementId))
		{
			LoadInterstitialAd(placementId);
		}
		else
		{
			LoadVideoAd(placementId);
		}
	}

	/// <summary>
	/// Shared by both ad kinds; the sender's type only changes the log line, and the manager is
	/// told the platform loaded.
	/// </summary>
	public void HandleOnAdLoaded(object sender, EventArgs args)
	{
		if (sender is RewardBasedVideoAd)
		{
			RewardBasedVideoAd obj = (RewardBasedVideoAd)sender;
			Debug.Log("RewardVideo ad loaded.:" + obj.adUnitId);
		}
		else
		{
			InterstitialAd interstitialAd = (InterstitialAd)sender;
			Debug.Log("InterstitialAd ad loaded." + interstitialAd.adUnitId);
		}

		manager.AdsLoadComplete(this);
	}

	public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log("RewardVideo Failed to load: " + args.Message);
		// AdsManager keeps the platform loaded while another of its ads is still loaded.
		manager.AdsLoadFail(this);
	}

	public void HandleOnAdOpening(object sender, EventArgs args)
	{
		Debug.Log("RewardVideo ad opening.");
	}

	public void HandleOnAdStarted(object sender, EventArgs args)
	{
		Debug.Log("RewardVideo ad started playing.");
	}

	public void HandleOnAdRewarded(object sender, Reward args)
	{
		string type = args.Type;
		double amount = args.Amount;
		Debug.Log("User rewarded with: " + amount.ToString() + " " + type);
		// Reports Finished when the reward arrives; the close that follows reports nothing more.
		rewarded = true;
		manager.AdsCallbackhandler(EAdsResult.Finished);
	}

	public void HandleOnAdLeavingApplication(object sender, EventArgs args)
	{
		Debug.Log("RewardVideo ad LeavingApplication.");
	}

	public void HandleOnAdClosed(object sender, EventArgs args)
	{
		if (sender is RewardBasedVideoAd)
		{
			Debug.Log("RewardVideo ad did closed.");
            RewardBasedVideoAd currentVideoAd = (RewardBasedVideoAd)sender;
			// Reloads the same unit id so the shared video is ready for the next show.
			LoadVideoAd(currentVideoAd.adUnitId);
		}
		else
		{
			Debug.Log("############# Interstitial ad did closed.");

			InterstitialAd interstitialAd = (InterstitialAd)sender;
			string zoneId = interstitialAd.adUnitId;

			Debug.Log("Interstitial ad zoneid is " + zoneId);

			// An InterstitialAd object can be shown only once, so it is destroyed and replaced
			// with a fresh object. The handlers must be attached again before loading.
			interstitialAdDict.Remove(zoneId);
			interstitialAd.Destroy();
			InterstitialAd nextInterstitialAd = new InterstitialAd(zoneId);
			nextInterstitialAd.OnAdLoaded += HandleOnAdLoaded;
			nextInterstitialAd.OnAdFailedToLoad += HandleOnAdFailedToLoad;
			nextInterstitialAd.OnAdOpening += HandleOnAdOpening;
			nextInterstitialAd.OnAdClosed += HandleOnAdClosed;
			nextInterstitialAd.OnAdLeavingApplication += HandleOnAdLeavingApplication;
			interstitialAdDict.Add(zoneId, nextInterstitialAd);

			LoadInterstitialAd(zoneId);
		}
		// Sent on every close but one after a reward, which has reported Finished.
		if (!rewarded)
		{
			manager.AdsCallbackhandler(EAdsResult.Skipped);
		}
		rewarded = false;
	}
}
