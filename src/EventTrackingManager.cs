using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

public class EventTrackingManager : SceneSingleton<EventTrackingManager>
{

	void Start()
	{
		
	}

	void Update()
	{
		
	}

	void Awake ()
	{
		if (!FB.IsInitialized) {
			// Initialize the Facebook SDK
			FB.Init(InitCallback, null);
		} else
		{
			// Already initialized, signal an app activation App Event
			FB.ActivateApp();
		}
	}

	void InitCallback()
	{
		if (FB.IsInitialized) 
		{
			// Signal an app activation App Event
			FB.ActivateApp();
		} else
		{
			Debug.Log("Failed to Initialize the Facebook SDK");
		}
	}
	/// <summary>
	/// Events the game over.
	/// </summary>
	/// <param name="nation">Nation.</param>
	public void EventGameOver(string nation)
	{
		var parameters = new Dictionary<string, object>();
		parameters.Add("nation", nation);

		FB.LogAppEvent(
			"gameover",
			1,
			parameters
		);
	}
	/// <summary>
	/// Events the game success.
	/// </summary>
	/// <param name="nation">Nation.</param>
	public void EventGameSuccess(string nation)
	{
		var parameters = new Dictionary<string, object>();
		parameters.Add("nation", nation);

		FB.LogAppEvent(
			"gamesuccess",
			1,
			parameters 
		);
	}
	/// <summary>
	/// Events the tournament success.
	/// </summary>
	/// <param name="nation">Nation.</param>
	public void EventTournamentSuccess(string nation)
	{
		var parameters = new Dictionary<string, object>(); 
		parameters.Add("nation", nation);

		FB.LogAppEvent(
			"tournamentsuccess",
			1,
			parameters
		);
	}
	/// <summary>
	/// Events the try reward ad.
	/// </summary>
	/// <param name="nation">Nation.</param>
	public void EventTryRewardAd(string nation)
	{
		var parameters = new Dictionary<string, object>(); 
		parameters.Add("nation", nation);

		FB.LogAppEvent(
			"try_rewardad",
			1,
			parameters
		);
	}
	/// <summary>
	/// Events the ad no fill.
	/// </summary>
	/// <param name="position">Position.</param>
	public void EventAdNoFill(string position)
	{
		var parameters = new Dictionary<string, object>(); 
		parameters.Add("position", position);

		FB.LogAppEvent(
			"ad_nofill",
			1,
			parameters
		);
	}
	/// <summary>
	/// Events the reward ad.
	/// </summary>
	/// <param name="nation">Nation.</param>
	public void EventRewardAd(string nation)
	{
		var parameters = new Dictionary<string, object>(); 
		parameters.Add("nation", nation);

		FB.LogAppEvent(
			"rewardad",
			1,
			parameters
		);
	}
	/// <summary>
	/// Events the double mine ad.
	/// </summary>
	/// <param name="nation">Nation.</param>
	public void EventDoubleMineAd(string nation)
	{
		var parameters = new Dictionary<string, object>(); 
		parameters.Add("nation", nation);

		FB.LogAppEvent(
			"double_mine_ad",
			1,
			parameters
		);
	}
	/// <summary>
	/// Events the tournament ad.
	/// </summary>
	/// <param name="nation">Nation.</param>
	public void EventTournamentAd(string nation)
	{
		var parameters = new Dictionary<string, object>(); 
		parameters.Add("nation", nation);

		FB.LogAppEvent(
			"tournament_ticket_ad",
			1,
			parameters
		);
	}
	/// <summary>
	/// Events the retry.
	/// </summary>
	/// <param name="nation">Nation.</param>
	public void EventRetry(string nation)
	{
		var parameters = new Dictionary<string, object>(); 
		parameters.Add("nation", nation);

		FB.LogAppEvent(
			"retry",
			1,
			parameters
		);
	}
	/// <summary>
	/// Events the retry tournament.
	/// </summary>
	/// <param name="nation">Nation.</param>
	public void EventRetry_Tournament(string nation)
	{
		var parameters = new Dictionary<string, object>(); 
		parameters.Add("nation", nation);

		FB.LogAppEvent(
			"retry_tournament",
			1,
			parameters
		);
	}
	/// <summary>
	/// Events the challenge.
	/// </summary>
	/// <param name="nation">Nation.</param>
	public void EventChallenge(string nation)
	{
		var parameters = new Dictionary<string, object>(); 
		parameters.Add("nation", nation);

		FB.LogAppEvent(
			"challenge",
			1,
			parameters
		);
	}
	/// <summary>
	/// Events the game start.
	/// </summary>
	/// <param name="nation">Nation.</param>
	public void EventGameStart(string nation)
	{
		var parameters = new Dictionary<string, object>(); 
		parameters.Add("nation", nation);

		FB.LogAppEvent(
			"gamestart",
			1,
			parameters 
		);
	}
	/// <summary>
	/// Events the share.
	/// </summary>
	/// <param name="position">Position.</param>
	public void EventShare(string position)
	{
		var parameters = new Dictionary<string, object>(); 
		parameters.Add("position", position);

		FB.LogAppEvent(
			"share",
			1,
			parameters
		);
	}
	/// <summary>
	/// Events the shop.
	/// </summary>
	/// <param name="tab">Tab.</param>
	public void EventShop(string tab)
	{
		var parameters = new Dictionary<string, object>();
		parameters.Add("tab", tab);

		FB.LogAppEvent(
			"shop",
			1,
			parameters 
		);
	}
	/// <summary>
	/// Events the replay.
	/// </summary>
	/// <param name="nation">Nation.</param>
	public void EventReplay(string nation)
	{
		var parameters = new Dictionary<string, object>(); 
		parameters.Add("nation", nation);

		FB.LogAppEvent(
			"replay",
			1,
			parameters
		);
	}
	/// <summary>
	/// Events the paint.
	/// </summary>
	public void EventPaint()
	{
		FB.LogAppEvent(
			"paint",
			1
		);
	}
	/// <summary>
	/// Events the buy skin.
	/// </summary>
	/// <param name="skinIndex">Skin index.</param>
	public void EventBuySkin(int skinIndex)
	{
		var parameters = new Dictionary<string, object>();
		parameters.Add("skin", skinIndex);

		FB.LogAppEvent(
			"buy_skin",
			1,
			parameters
		);
	}
	/// <summary>
	/// Events the buy palette.
	/// </summary>
	/// <param name="paletteIndex">Palette index.</param>
	public void EventBuyPalette(int paletteIndex)
	{
		var parameters = new Dictionary<string, object>();
		parameters.Add("palette", paletteIndex);

		FB.LogAppEvent(
			"buy_palette",
			1,
			parameters
		);
	}
	/// <summary>
	/// Events the buy package.
	/// </summary>
	/// <param name="packageName">Package name.</param>
	public void EventBuyPackage(string packageName)
	{
		var parameters = new Dictionary<string, object>();
		parameters.Add("package", packageName);

		FB.LogAppEvent(
			"buy_package",
			1,
			parameters
		);
	}
	/// <summary>
	/// Events the go palette shop.
	/// </summary>
	public void EventGoPaletteShop()
	{
		FB.LogAppEvent(
			"palette_shop",
			1
		);
	}
	/// <summary>
	/// Games the start event map.
	/// </summary>
	/// <param name="nation">Nation.</param>
	public void GameStart_EventMap(string nation)
	{
		var parameters = new Dictionary<string, object>(); 
		parameters.Add("nation", nation);

		FB.LogAppEvent(
			"gamestart_eventmap",
			1,
			parameters 
		);
	}
	/// <summary>
	/// Games the over event map.
	/// </summary>
	/// <param name="nation">Nation.</param>
	public void GameOver_EventMap(string nation)
	{
		var parameters = new Dictionary<string, object>();
		parameters.Add("nation", nation);

		FB.LogAppEvent(
			"gameover_eventmap",
			1,
			parameters
		);
	}
	/// <summary>
	/// Games the success event map.
	/// </summary>
	/// <param name="nation">Nation.</param>
	public void GameSuccess_EventMap(string nation)
	{
		var parameters = new Dictionary<string, object>();
		parameters.Add("nation", nation);

		FB.LogAppEvent(
			"gamesuccess_eventmap",
			1,
			parameters
		);
	}
	/// <summary>
	/// Retrys the event map.
	/// </summary>
	/// <param name="nation">Nation.</param>
	public void Retry_EventMap(string nation)
	{
		var parameters = new Dictionary<string, object>();
		parameters.Add("nation", nation);

		FB.LogAppEvent(
			"retry_eventmap",
			1,
			parameters 
		);
	}
	/// <summary>
	/// Buys the next event map.
	/// </summary>
	/// <param name="nation">Nation.</param>
	public void Buy_Next_EventMap(string nation)
	{
		var parameters = new Dictionary<string, object>(); 
		parameters.Add("nation", nation);

		FB.LogAppEvent(
			"buy_next_eventmap",
			1,
			parameters
		);
	}
	/// <summary>
	/// Events the double mine ad event map.
	/// </summary>
	/// <param name="nation">Nation.</param>
	public void Double_Mine_Ad_EventMap(string nation)
	{
		var parameters = new Dictionary<string, object>();
		parameters.Add("nation", nation);

		FB.LogAppEvent(
			"double_mine_ad_eventmap",
			1,
			parameters
		);
	}
	/// <summary>
	/// Events the try reward ad event map.
	/// </summary>
	/// <param name="nation">Nation.</param>
	public void Try_Reward_Ad_EventMap(string nation)
	{
		var parameters = new Dictionary<string, object>();
		parameters.Add("nation", nation);

		FB.LogAppEvent(
			"try_reward_ad_eventmap",
			1,
			parameters 
		);
	}
	/// <summary>
	/// Events the share event map.
	/// </summary>
	/// <param name="nation">Nation.</param>
	public void Share_EventMap(string nation)
	{
		var parameters = new Dictionary<string, object>();
		parameters.Add("nation", nation);

		FB.LogAppEvent(
			"share_eventmap",
			1,
			parameters
		);
	}
	/// <summary>
	/// Events the coming soon event map.
	/// </summary>
	/// <param name="nation">Nation.</param>
	public void ComingSoon_EventMap(string nation)
	{
		var parameters = new Dictionary<string, object>();
		parameters.Add("nation", nation);

		FB.LogAppEvent(
			"comingsoon_eventmap",
			1,
			parameters
		);
	}
	/// <summary>
	/// Events the lack mine buy next event map.
	/// </summary>
	/// <param name="nation">Nation.</param>
	public void Lack_Mine_Buy_next_EventMap(string nation)
	{
		var parameters = new Dictionary<string, object>();
		parameters.Add("nation", nation);

		FB.LogAppEvent(
			"lack_mine_buy_next_eventmap",
			1,
			parameters
		);
	}
	/// <summary>
	/// Buttons the click event map.
	/// </summary>
	public void ButtonClick_EventMap()
	{
		FB.LogAppEvent(
			"buttonclick_Event",
			1
		);
	}
	/// <summary>
	/// Popups the click event map.
	/// </summary>
	public void PopupClick_EventMap()
	{
		FB.LogAppEvent(
			"popupclick_event",
			1
		);
	}

	/// <summary>
	/// Games the start event tournament.
	/// </summary>
	/// <param name="nation">Nation.</param>
	public void EventTournamentStart(string nation)
	{
		var parameters = new Dictionary<string, object>();
		parameters.Add("nation", nation);

		FB.LogAppEvent(
			"tournamenttart",
			1,
			parameters
		);
	}
}
