// Jobs of the game screen's manager: options, the tournament's retry and fail, replay playback, the undo chance and its events.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using Xunit;

public class GameJobTests : GameTest
{
	static GameManager Game { get { return SceneSingleton<GameManager>.Instance; } }

	static int Tickets { get { return SceneSingleton<UserDataManager>.Instance.PMATicket; } set { SceneSingleton<UserDataManager>.Instance.PMATicket = value; } }

	// The game scene for Korea, in a tournament or replaying when given, as WorldMapManager starts it.
	static TileManager LoadGame(Tournament tournament = null, NationReplayData replay = null)
	{
		Host.Load("Game");
		if (tournament != null || replay != null)
		{
			Game.gameTournament = tournament;
			Game.gameReplay = replay;
			Host.Load("Game");
		}
		return SceneSingleton<TileManager>.Instance;
	}

	static Tournament Tour()
	{
		return new Tournament { tournamentKey = "25 W23/Korea", nation = "Korea", status = "started" };
	}

	static void Tap(string component, string method)
	{
		Program.Command(new[] { "tap", component, method });
	}

	static bool Logged(string name)
	{
		return FB.LoggedEvents.Any(e => e.logEvent == name);
	}

	// The round lost and the undo chance declined, as the game's play ends it.
	static void Lose()
	{
		Program.Command(new[] { "lose" });
		Tap("UndoChancePopup", "OnCancelButtonClicked");
	}

	// 17: the option popup pauses; sound and vibration toggle with their sprites; full screen; resume, restart, world map.
	[Fact]
	public void Options()
	{
		TileManager tiles = LoadGame();
		Tap("TileManager", "OnOptionButtonClicked");
		Assert.True(tiles.isPaused);
		OptionPopup popup = Object.FindObjectOfType<OptionPopup>();
		bool sfx = OptionManager.Instance.SFX, vibrate = OptionManager.Instance.Vibrate;
		Tap("OptionPopup", "OnSfxButtonClicked");
		Tap("OptionPopup", "OnVibrateButtonClicked");
		Assert.Equal(!sfx, OptionManager.Instance.SFX);
		Assert.Equal(!vibrate, OptionManager.Instance.Vibrate);
		Assert.Equal(sfx ? "bt_sound_off" : "bt_sound_on", Builder.Get<UISprite>(popup, "sfxSprite").spriteName);
		Assert.Equal(vibrate ? "bt_vibe_off" : "bt_vibe_on", Builder.Get<UISprite>(popup, "vibrateSprite").spriteName);
		Tap("OptionPopup", "OnFullScreenButtonClicked");
		Assert.False(Screen.fullScreen);
		Assert.Equal(1152, Screen.width);
		Tap("OptionPopup", "OnCancelButtonClicked");
		Assert.False(tiles.isPaused);
		Assert.Null(Object.FindObjectOfType<OptionPopup>());

		Tap("TileManager", "OnOptionButtonClicked");
		Tap("OptionPopup", "OnRestartButtonClicked");
		Assert.True(Logged("retry"));
		Assert.NotSame(tiles, SceneSingleton<TileManager>.Instance);
		Assert.False(SceneSingleton<TileManager>.Instance.isPaused);

		Tap("TileManager", "OnOptionButtonClicked");
		Tap("OptionPopup", "OnWorldMapButtonClicked");
		Assert.Equal("WorldMap", SceneManager.GetActiveScene().name);
		Assert.False(Game.isGameMode);
	}

	// 17, 20: a tournament's restart, from its option popup or its fail popup, spends a ticket and plays
	// again, once however often it is tapped during the ticket effect; without a ticket it opens the
	// ticket popup, whose ad adds tickets.
	[Theory]
	[InlineData("TournamentOptionPopup", 2)]
	[InlineData("TournamentOptionPopup", 0)]
	[InlineData("TournamentFailPopup", 2)]
	[InlineData("TournamentFailPopup", 0)]
	public void TournamentRestart(string popup, int tickets)
	{
		TileManager tiles = LoadGame(Tour());
		if (popup == "TournamentOptionPopup")
			Tap("TileManager", "OnOptionButtonClicked");
		else
			Lose();
		Assert.Equal("10/10", Builder.Get<UILabel>((Component)Object.FindObjectOfType(System.Type.GetType(popup + ", Game")), "ticketCount").text);
		Tickets = tickets;
		Tap(popup, "OnRestartButtonClicked");
		if (tickets > 0)
		{
			EngineHost.Run(0.5f);
			Tap(popup, "OnRestartButtonClicked");
		}
		EngineHost.Run(2f);
		if (tickets > 0)
		{
			Assert.Equal(1, Tickets);
			Assert.Single(FB.LoggedEvents, e => e.logEvent == "retry_tournament");
			Assert.NotSame(tiles, SceneSingleton<TileManager>.Instance);
			Assert.NotNull(Game.gameTournament);
		}
		else
		{
			Assert.Same(tiles, SceneSingleton<TileManager>.Instance);
			Tap("NotEnoughTicketPopup", "OnShowAdButtonClicked");
			Assert.Equal(GameManager.REWARD_CHARGE_TICKET_COUNT, Tickets);
		}
	}

	// 20: the fail popup of a tournament: share hides it until the share popup closes; world map.
	[Fact]
	public void TournamentFail()
	{
		LoadGame(Tour());
		Lose();
		TournamentFailPopup popup = Object.FindObjectOfType<TournamentFailPopup>();
		Tap("TournamentFailPopup", "OnShareButtonClicked");
		Assert.False(popup.gameObject.activeSelf);
		Tap("SharePopup", "OnOkButtonClicked");
		Assert.True(popup.gameObject.activeSelf);
		Tap("TournamentFailPopup", "OnWorldMapButtonClicked");
		Assert.Equal("WorldMap", SceneManager.GetActiveScene().name);
		Assert.Null(Game.gameTournament);
	}

	// 21: a replay counts 3, 2, 1, plays at 1x, 2x, 4x; a tournament's success popup has its title and no challenge;
	// another's shows the time and the player, and its challenge plays the nation at normal speed.
	[Fact]
	public void ReplayPlayback()
	{
		TileManager tiles = LoadGame(null, new NationReplayData { _nation = "Korea", _userName = "Tom", _rawReplayData = "1:1;\n1:0.5:2:3:1;", _tournamentkey = "25 W23/Korea" });
		Assert.Single(SceneSingleton<ReplayManager>.Instance.loadedReplayDataDic);
		EngineHost.Frame();
		UILabel count = Builder.Get<UILabel>(Builder.Get<ReplayStartCounter>(tiles, "replayStartCounter"), "labelCount");
		foreach (string n in new[] { "3", "2", "1" })
		{
			Assert.Equal(n, count.text);
			Assert.Equal(1f, count.alpha);
			EngineHost.Run(1.1f);
		}
		Assert.Equal(0f, count.alpha);

		ReplayControllerUI controller = Object.FindObjectOfType<ReplayControllerUI>();
		Assert.Equal("1X", Builder.Get<UILabel>(controller, "lableSpeed").text);
		foreach (var speed in new[] { (2f, "2X", "bt_play_2x"), (4f, "4X", "bt_play_2x"), (1f, "1X", "bt_play_1x") })
		{
			Tap("ReplayControllerUI", "OnPlaySpeedButtonClicked");
			Assert.Equal(speed.Item1, Time.timeScale);
			Assert.Equal(speed.Item2, Builder.Get<UILabel>(controller, "lableSpeed").text);
			Assert.Equal(speed.Item3, Builder.Get<UISprite>(controller, "spriteSpeed").spriteName);
		}

		Program.Command(new[] { "end", "5" });
		ReplaySuccessPopup tour = Object.FindObjectOfType<ReplaySuccessPopup>();
		Assert.Equal("'25 W23 PMA TOUR", Builder.Get<UILabel>(tour, "labelTitle").text);
		Assert.Equal("Korea", Builder.Get<UILabel>(tour, "labelNationName").text);
		Assert.False(Builder.Get<GameObject>(tour, "btnChallenge").activeSelf);
		Object.Destroy(tour.gameObject);

		Game.gameReplay._tournamentkey = null;
		Program.Command(new[] { "end", "65.25" });
		ReplaySuccessPopup popup = Object.FindObjectOfType<ReplaySuccessPopup>();
		Assert.Equal("01:05:250", Builder.Get<UILabel>(popup, "labelCurrentTime").text);
		Assert.Equal("[Tom]", Builder.Get<UILabel>(popup, "labelUserName").text);
		Assert.True(Builder.Get<GameObject>(popup, "btnChallenge").activeSelf);
		Tap("ReplaySuccessPopup", "OnReplayButtonClicked");
		Assert.True(Logged("challenge"));
		Assert.Null(Game.gameReplay);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Builder.Get<GameObject>(SceneSingleton<TileManager>.Instance, "replayControllerObject").activeSelf);
	}

	// 22, 27: a lost round's undo chance: cancel ends the round (a tournament's with the fail popup); the ad resumes the
	// game, or without an ad shows the no-ads popup; once the basic plate's one ad is watched, the next loss offers the
	// in-app undo, whose cancel ends the round too. Each logs its events.
	[Theory]
	[InlineData("UndoChancePopup", "OnCancelButtonClicked", false, "gameover nation=Korea")]
	[InlineData("UndoChancePopup", "OnCancelButtonClicked", true, "gameover nation=Korea")]
	[InlineData("UndoIapPopup", "OnCancelButtonClicked", false, "gameover nation=Korea")]
	[InlineData("UndoChancePopup", "OnShowAdButtonClicked", false, "try_rewardad nation=Korea rewardad nation=Korea")]
	[InlineData("UndoChancePopup", "OnShowAdButtonClicked", true, "try_rewardad nation=Korea ad_nofill position=RewardVideo")]
	public void UndoChance(string popup, string button, bool other, string events)
	{
		bool cancel = button == "OnCancelButtonClicked";
		GoogleMobileAds.Api.MobileAds.NoFill = other && !cancel;
		TileManager tiles = LoadGame(other && cancel ? Tour() : null);
		System.Type type = System.Type.GetType(popup + ", Game");
		if (type == typeof(UndoIapPopup))
		{
			Program.Command(new[] { "lose" });
			Tap("UndoChancePopup", "OnShowAdButtonClicked");
			Assert.False(tiles.isPaused);
		}
		Program.Command(new[] { "lose" });
		Assert.True(tiles.isPaused);
		FB.LoggedEvents.Clear();
		Tap(popup, button);
		Assert.Equal(events, string.Join(" ", FB.LoggedEvents.Select(e => e.logEvent + string.Concat(e.parameters.Select(p => " " + p.Key + "=" + p.Value)))));
		Assert.Null(Object.FindObjectOfType(type));
		Assert.Equal(cancel || other, tiles.isPaused);
		Assert.Equal(other && cancel, Object.FindObjectOfType<TournamentFailPopup>() != null);
		Assert.Equal(other && !cancel, Object.FindObjectOfType<NoAdPopup>() != null);
	}
}
