/*
 * Coordinates ads for the game: Awake builds the zone table and attaches the AdMob platform, which
 * registers itself and starts loading. Callers use a game-facing zone name such as "DoubleMines",
 * which zoneIdDictByAdsPlatform maps to a platform unit id and ad kind. Callers then call IsReady
 * to pick and cache a ready platform and ShowAds to play it. Platform callbacks come back through
 * AdsLoadComplete, AdsLoadFail and AdsCallbackhandler, which post RequestFinished or WatchFinished
 * notifications carrying the zone held in currentZoneId at that moment. Platforms are tried in the
 * order of the priority array.
 */
#define USE_AD
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Pairs a platform unit id with its ad kind; the kind decides whether AdsAdMob builds an
/// InterstitialAd for it or routes it to the shared rewarded video object.
/// </summary>
public class AdZoneIdType
{
	public string zoneId;
	public EAdsType adType;

	public AdZoneIdType(string zoneId, EAdsType adType)
	{
		this.zoneId = zoneId;
		this.adType = adType;
	}
}

public class AdsManager : MonoBehaviour
{
	//업데이트 시 리스트에 추가해준다...
	private string[] priority = new string[] {
		"admob"
	};
	/// <summary>
	/// Set only by a successful IsReady and cleared by a failed one, so ShowAds plays nothing
	/// unless IsReady returned true first.
	/// </summary>
	private IAdsPlatform readyAdsPlatform;
	/// <summary>
	/// Holds a platform from its first load success until a load failure leaves none of its zones
	/// ready.
	/// </summary>
	private Dictionary<string, IAdsPlatform> loadedAdsDict = new Dictionary<string, IAdsPlatform>();
	/// <summary>
	/// Filled by AdsPlatformInitialized when a platform wakes up; LoadAd can reach only platforms
	/// registered here.
	/// </summary>
	private Dictionary<string, IAdsPlatform> adsPlatformDict = new Dictionary<string, IAdsPlatform>();
	/// <summary>
	/// Shared by all calls: IsReady, LoadAd and ShowAds overwrite it, and every notification
	/// reports whatever value it holds when the callback arrives.
	/// </summary>
	private string currentZoneId;
	/// <summary>
	/// Keyed first by platform name, which must equal IAdsPlatform.Name, then by zone name, giving
	/// the unit id and ad kind for that platform.
	/// </summary>
	public Dictionary<string, Dictionary<string, AdZoneIdType>> zoneIdDictByAdsPlatform = new Dictionary<string, Dictionary<string, AdZoneIdType>>();
	public int interstialAdShowCount;

	#region single ton
	private static AdsManager __instance;
	/// <summary>
	/// Finds an existing manager or creates one on a new GameObject; AddComponent runs Awake at
	/// once, so the platform is attached before the getter returns.
	/// </summary>
	public static AdsManager Instance
	{
		get
		{
			if (__instance == null)
			{
				__instance = FindObjectOfType<AdsManager>();
				if (__instance == null)
				{
					GameObject go = new GameObject("AdsManager");
					__instance = go.AddComponent<AdsManager>();
				}
				DontDestroyOnLoad(__instance.gameObject);
			}
			return __instance;
		}
	}

	void Awake()
	{
		// The search includes this object, so any second manager destroys itself and the first one
		// keeps its setup.
		AdsManager[] objects = FindObjectsOfType<AdsManager>();
		if (objects.Length > 1)
		{
			DestroyImmediate(this.gameObject);
		}
		else
		{
			DontDestroyOnLoad(this.gameObject);

			// The zone table must exist before AdsAdMob is added, because AdsAdMob.Awake runs
			// inside AddComponent and reads it right away.
			InitPlacement();
			interstialAdShowCount = 0;

			gameObject.AddComponent<AdsAdMob>();
		}
	}

	void OnDestroy()
	{
		// Clears the static only when the live instance is destroyed, so a destroyed duplicate
		// leaves the singleton in place.
		if (__instance != null)
		{
			if (__instance == this)
			{
				__instance = null;
			}
		}
	}
	#endregion

	void InitPlacement()
	{
		Dictionary<string, AdZoneIdType> AdMobDict = new Dictionary<string, AdZoneIdType>();

		AdMobDict.Add("RewardVideo", new AdZoneIdType("YOUR_ANDROID_REWARDED_AD_UNIT_ID", EAdsType.RewardedVideo));
		AdMobDict.Add("DoubleMines", new AdZoneIdType("YOUR_ANDROID_REWARDED_AD_UNIT_ID", EAdsType.RewardedVideo));
		AdMobDict.Add("TournamentEnter", new AdZoneIdType("YOUR_ANDROID_REWARDED_AD_UNIT_ID", EAdsType.RewardedVideo));
		AdMobDict.Add("RetryVideo", new AdZoneIdType("YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID", EAdsType.Interstitial));

		Dictionary<string, AdZoneIdType> AdMobDict_Amazon = new Dictionary<string, AdZoneIdType>();

		AdMobDict_Amazon.Add("RewardVideo", new AdZoneIdType("YOUR_ANDROID_REWARDED_AD_UNIT_ID", EAdsType.RewardedVideo));
		AdMobDict_Amazon.Add("DoubleMines", new AdZoneIdType("YOUR_ANDROID_REWARDED_AD_UNIT_ID", EAdsType.RewardedVideo));
		AdMobDict_Amazon.Add("TournamentEnter", new AdZoneIdType("YOUR_ANDROID_REWARDED_AD_UNIT_ID", EAdsType.RewardedVideo));
		AdMobDict_Amazon.Add("RetryVideo", new AdZoneIdType("YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID", EAdsType.Interstitial));
        
		Dictionary<string, AdZoneIdType> IOSAdMobDict = new Dictionary<string, AdZoneIdType>();

		IOSAdMobDict.Add("RewardVideo", new AdZoneIdType("YOUR_IOS_REWARDED_AD_UNIT_ID", EAdsType.RewardedVideo));
		IOSAdMobDict.Add("DoubleMines", new AdZoneIdType("YOUR_IOS_REWARDED_AD_UNIT_ID", EAdsType.RewardedVideo));
		IOSAdMobDict.Add("TournamentEnter", new AdZoneIdType("YOUR_IOS_REWARDED_AD_UNIT_ID", EAdsType.RewardedVideo));
		IOSAdMobDict.Add("RetryVideo", new AdZoneIdType("YOUR_IOS_INTERSTITIAL_AD_UNIT_ID", EAdsType.Interstitial));

		// Only one table is registered under "admob", chosen by device type.
		if (Utility.IsAmazonDevice)
		{
			zoneIdDictByAdsPlatform.Add("admob", AdMobDict_Amazon);
		}
		else
		{
			zoneIdDictByAdsPlatform.Add("admob", AdMobDict);
		}
	}

	/// <summary>
	/// Walks platforms in priority order and returns true for the first loaded one whose zone
	/// placement reports ready, caching it for ShowAds. Example: IsReady("RetryVideo") looks up the
	/// interstitial entry and asks AdsAdMob whether that InterstitialAd has loaded.
	/// </summary>
	public bool IsReady(string zoneId)
	{
		for (int i = 0; i < priority.Length; i++)
		{
			string platformName = priority[i];
			Debug.Log(@"ads platform check = " + platformName);

			if (loadedAdsDict.ContainsKey(platformName))
			{
				IAdsPlatform adsPlatform = loadedAdsDict[platformName];

				// When the zone is null or unmapped, the check falls back to the platform's
				// parameterless IsReady, which AdsAdMob always answers with false.
				if (zoneId != null && zoneIdDictByAdsPlatform.ContainsKey(platformName) && zoneIdDictByAdsPlatform[platformName].ContainsKey(zoneId))
				{
					currentZoneId = zoneId;
					AdZoneIdType zoneData = zoneIdDictByAdsPlatform[platformName][zoneId];
					string placementId = zoneData.zoneId;
					if (adsPlatform.IsReady(placementId, zoneData.adType) == true)  //zone이 ready상태면..
					{
						readyAdsPlatform = adsPlatform;
						Debug.Log(string.Format(@"ready platform {0}", adsPlatform.Name));
						return true;
					}
					else
					{
						Debug.Log(string.Format(@"not ready platform {0}", adsPlatform));
					}
				}
				else
				{
					if (adsPlatform.IsReady() == true)
					{
						readyAdsPlatform = adsPlatform;
						Debug.Log(string.Format(@"ready platform {0}", adsPlatform.Name));
						return true;
					}
					else
					{
						Debug.Log(string.Format(@"not ready platform {0}", adsPlatform));
					}
				}
			}
			else
			{
				Debug.LogWarning(@"not exist platform name : " + platformName);
			}
		}
		// Nothing ready: the cache is cleared so a later ShowAds only logs a warning.
		readyAdsPlatform = null;
		return false;
	}

	/// <summary>
	/// Asks every registered platform to load the placement for this zone. The zone must be mapped
	/// for each platform, or the dictionary indexer throws KeyNotFoundException.
	/// </summary>
	public void LoadAd(string zoneId)
	{
		Debug.Log("AdsManager.LoadAd :" + zoneId);
		for (int i = 0; i < priority.Length; i++)
		{
			string platformName = priority[i];
			Debug.Log(@"ads platform check = " + platformName);

			if (adsPlatformDict.ContainsKey(platformName))
			{
				IAdsPlatform adsPlatform = adsPlatformDict[platformName];

				currentZoneId = zoneId;
				AdZoneIdType zoneData = zoneIdDictByAdsPlatform[platformName][zoneId];
				string placementId = zoneData.zoneId;
				adsPlatform.Load(placementId);
			}
			else
			{
				Debug.LogWarning(@"not exist platform name : " + platformName);
			}
		}
	}

	/// <summary>
	/// Conditional("USE_AD") removes calls to these methods wherever USE_AD is not defined at the
	/// call site.
	/// </summary>
	[Conditional("USE_AD")]
	public void ShowAds()
	{
		if (readyAdsPlatform != null)
		{
			readyAdsPlatform.Show();
		}
	}

	[Conditional("USE_AD")]
	public void ShowAds(string zoneId)
	{
		if (readyAdsPlatform != null)
		{
			string platformName = readyAdsPlatform.Name;
			if (zoneIdDictByAdsPlatform.ContainsKey(platformName) == true)
			{
				Dictionary<string, AdZoneIdType> zoneDict = zoneIdDictByAdsPlatform[platformName];
				if (zoneDict.ContainsKey(zoneId))
				{
					currentZoneId = zoneId;
					string placement = zoneDict[zoneId].zoneId;
					readyAdsPlatform.Show(placement);
				}
				else
				{
					currentZoneId = zoneId;
					readyAdsPlatform.Show(zoneId);
				}
			}
			else
			{
				currentZoneId = zoneId;
				readyAdsPlatform.Show(zoneId);
			}
		}
		else
		{
			Debug.LogWarning("AdPlatformNotReady");
		}
	}

	[Conditional("USE_AD")]
	public void AdsPlatformInitialized(IAdsPlatform platform)
	{
		// Re-registering a platform with the same name replaces the earlier entry.
		adsPlatformDict[platform.Name] = platform;
	}

	[Conditional("USE_AD")]
	public void AdsLoadComplete(IAdsPlatform platform)
	{
		if (platform == null)
		{
			return;
		}

		// Marks the whole platform as loaded, not one zone, because callbacks carry only the
		// platform.
		loadedAdsDict[platform.Name] = platform;

		if (SceneSingleton<NotificationCenter>.Instance != null)
		{
			Dictionary<string, object> paramDict = new Dictionary<string, object>();
			paramDict.Add("state", EAdsReadyState.Ready);
			paramDict.Add("zoneId", currentZoneId);
			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.AdsManager_Ads_RequestFinished, paramDict, 0.1f);
		}
	}

	[Conditional("USE_AD")]
	public void AdsLoadFail(IAdsPlatform platform)
	{
		// The platform stays loaded while another of its zones is ready; the notification below is
		// posted either way.
		bool zoneReady = false;
		if (zoneIdDictByAdsPlatform.ContainsKey(platform.Name))
		{
			foreach (AdZoneIdType zoneData in zoneIdDictByAdsPlatform[platform.Name].Values)
			{
				zoneReady = zoneReady || platform.IsReady(zoneData.zoneId, zoneData.adType);
			}
		}
		if (loadedAdsDict.ContainsKey(platform.Name) && !zoneReady)
		{
			loadedAdsDict.Remove(platform.Name);
		}

		Dictionary<string, object> paramDict = new Dictionary<string, object>();
		paramDict.Add("state", EAdsReadyState.NotReady);
		paramDict.Add("zoneId", currentZoneId);
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.AdsManager_Ads_RequestFinished, paramDict, 0.1f);

	}

	[Conditional("USE_AD")]
	public void AdsCallbackhandler(EAdsResult result)
	{
		switch (result)
		{
			case EAdsResult.Finished:
				Debug.Log("AdsManager :: Ad Finished. Rewarding player...");
				break;
			case EAdsResult.Skipped:
				Debug.Log("AdsManager :: Ad skipped. Son, I am dissapointed in you");
				break;
			case EAdsResult.Failed:
				Debug.Log("AdsManager :: I swear this has never happened to me before");
				break;
		}
		Dictionary<string, object> paramDict = new Dictionary<string, object>();
		paramDict.Add("result", result);
		paramDict.Add("zoneId", currentZoneId);
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.AdsManager_Ads_WatchFinished, paramDict);
	}
}
