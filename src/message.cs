/*
 * Notification names that the ads manager posts for load and watch results.
 */
using UnityEngine;

public class Message {
	#region MainGame
	public static string AdsManager_Ads_WatchFinished = "AdsManager_Ads_WatchFinished";
	public static string AdsManager_Ads_RequestFinished = "AdsManager_Ads_RequestFinished";
	#endregion

}
