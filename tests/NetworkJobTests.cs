// The game's server calls and the screens built on them, against the server stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class NetworkJobTests : GameTest
{
	static readonly HttpClient http = new HttpClient();
	const string Replay = "1:2;3:4;\n10:0.500:1:2:0;20:1.250:3:4:1;";

	// A call to the server's own method over HTTP, as another player's game makes it.
	static JObject Post(string method, object token)
	{
		FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string> { { "token", JsonConvert.SerializeObject(token) } });
		return JObject.Parse(http.PostAsync(NetworkHandler.SERVER_IP + method, form).Result.Content.ReadAsStringAsync().Result);
	}

	// A player's best time on a tournament's board, with a replay made on that map version.
	static void Record(string user, string key, string nation, double time, int mapVersion = 1, string replay = "", string compressed = "0")
	{
		Post("access.jsp", new { userid = user, username = "P" + user, nationality = "Japan" });
		Post("updateTournamentRecordWithReplay.jsp", new { userid = user, tournamentkey = key, nation, record = time, mapversion = mapVersion, replay, iscompressed = compressed });
	}

	static T Find<T>() where T : Object
	{
		return Object.FindObjectsOfType<T>().LastOrDefault();
	}

	static string Text(Component c, string field)
	{
		return Builder.Get<UILabel>(c, field).text;
	}

	static bool Shown(Component c, string field)
	{
		object o = Builder.Get<object>(c, field);
		return (o as GameObject ?? ((Component)o).gameObject).activeSelf;
	}

	static GameManager Game => SceneSingleton<GameManager>.Instance;
	static UserDataManager User => SceneSingleton<UserDataManager>.Instance;
	static WorldMapManager Map => SceneSingleton<WorldMapManager>.Instance;

	// The world map, with the server's tournaments in GameManager.
	static void WorldMap()
	{
		Host.Load("WorldMap");
		EngineHost.Run(0.5f);
	}

	// The first run asks for a nickname; a flag from section K; OK keeps both and registers with the server.
	[Fact]
	public void NicknameAndNationalityRegisterWithTheServer()
	{
		WorldMap();
		NicknamePopup popup = Find<NicknamePopup>();
		Program.Tap("NicknamePopup", "OnNationalityButtonClicked");
		EngineHost.Frame();
		NationalitySectionObject[] sections = Object.FindObjectsOfType<NationalitySectionObject>();
		Assert.Equal(Enumerable.Range('A', 26).Select(c => ((char)c).ToString()), sections.Select(s => s.section.text));
		NationalityFlagObject[] flags = Object.FindObjectsOfType<NationalityFlagObject>();
		Assert.Equal(Scenes.Flags, flags.Select(f => f.flagSprite.spriteName).OrderBy(n => n, StringComparer.Ordinal));
		Assert.All(flags, f => Assert.Equal(f.flagSprite.spriteName.Substring(0, 1), f.GetComponentInParent<NationalitySectionObject>().section.text));
		flags.Single(f => f.flagSprite.spriteName == "Korea").OnClick();
		Assert.Equal("Korea", Text(popup, "labelNationality"));
		Assert.Equal("Korea", Builder.Get<UISprite>(popup, "spriteFlag").spriteName);

		Builder.Get<UILabel>(popup, "labelNickName").text = "";
		popup.OnOkButtonClicked();
		EngineHost.Frame();
		Assert.NotNull(Find<NicknamePopup>());
		Builder.Get<UILabel>(popup, "labelNickName").text = "Mina";
		popup.OnOkButtonClicked();
		EngineHost.Run(0.5f);
		Assert.Null(Find<NicknamePopup>());
		Assert.Equal("Mina", Text(Map, "labelNickname"));
		Assert.Equal("Korea", User.UNationality);
		JObject me = Post("selectUserDataForMobile.jsp", new { session_token = User.sessionToken })["data"] as JObject;
		Assert.Equal("Mina", (string)me["username"]);
		Assert.Equal("Korea", (string)me["nationality"]);
	}

	// The open tournament's panel: labels, the ranking sorted into podium, list and own row; start spends a ticket and starts the game.
	[Fact]
	public void TournamentPanelShowsRankingsAndStartsTheGame()
	{
		WorldMap();
		Tournament tour = Game.tournamentDataList[0];
		for (int i = 1; i <= 51; i++)
			Record("u" + i, tour.tournamentKey, "Korea", 60 + i);
		Record(User.UID, tour.tournamentKey, "Korea", 200);
		Map.OnTournamentButtonClicked();
		EngineHost.Run(1f);
		TournamentUI ui = Find<TournamentUI>();
		Assert.Equal("'" + tour.tournamentKey.Split('/')[0] + " PMA TOUR", Text(ui, "weekRankingTitle"));
		Assert.Equal(string.Format("{0:yyyy.M.d} ~ {1:M.d} (UTC)", tour.startedAt, tour.finishedAt), Text(ui, "tournamentDuration"));
		Assert.Matches(@"^\d+:\d\d:\d\d$", Text(ui, "remainTime"));
		Assert.Equal(new[] { "10000", "250", "175", "100", "25" }, new[] { "rewardAmount", "labelGrade1RewardAmount", "labelGrade2RewardAmount", "labelGrade3RewardAmount", "labelGrade4RewardAmount" }.Select(f => Text(ui, f)));
		Assert.Equal("10/10", Text(ui, "ticketCount"));
		Assert.Equal(1f, Builder.Get<UIWidget>(ui, "mapInfoObject").alpha);
		Assert.Equal("Pu2", Text(Builder.Get<TournamentRankUI>(ui, "rankUI_2nd"), "labelWorldRecordUserName"));
		List<TournamentRankUI> rows = Builder.Get<List<TournamentRankUI>>(ui, "rankUIList");
		Assert.Equal(Enumerable.Range(4, 47).Select(r => r + "."), rows.Select(r => Text(r, "labelWorldRanking")));
		TournamentRankUI mine = Builder.Get<TournamentRankUI>(ui, "rankUIMe");
		Assert.True(mine.gameObject.activeSelf);
		Assert.Equal("52.", Text(mine, "labelWorldRanking"));
		Assert.True(Shown(mine, "spriteRound"));
		Assert.Equal("52", Text(Map, "labelTournamentRanking"));

		Program.Tap("TournamentUI", "OnTournamentStartButtonClicked");
		Assert.Equal("9/10", Text(ui, "ticketCount"));
		Assert.NotNull(Find<TicketUseEffect>());
		EngineHost.Run(2f);
		Assert.Equal("Game", SceneManager.GetActiveScene().name);
		Assert.Equal(tour.tournamentKey, Game.gameTournament.tournamentKey);
		Assert.Equal(9, User.PMATicket);
	}

	// Too few tickets open the ticket popup, whose ad adds tickets; a finished tournament shows its closed state.
	[Fact]
	public void TournamentPanelTicketsAndClosedState()
	{
		WorldMap();
		Map.OnTournamentButtonClicked();
		EngineHost.Run(1f);
		TournamentUI ui = Find<TournamentUI>();
		Assert.Equal(Localization.Get("empty_ranking"), Text(ui, "labelEmptyRankingUI"));
		User.PMATicket = 0;
		ui.OnTournamentStartButtonClicked();
		Program.Tap("NotEnoughTicketPopup", "OnShowAdButtonClicked");
		EngineHost.Run(1f);
		Assert.Null(Find<NotEnoughTicketPopup>());
		Assert.Equal("WorldMap", SceneManager.GetActiveScene().name);
		Assert.Equal(GameManager.REWARD_CHARGE_TICKET_COUNT, User.PMATicket);
		Assert.Equal("2/10", Text(ui, "ticketCount"));

		Tournament closed = Game.tournamentDataList.Single(t => t.status == "finished");
		ui.SetTournamentData(Game.GetNationInfoData(closed.nation), closed);
		EngineHost.Run(1f);
		Assert.Equal("Tournament Closed", Text(ui, "remainTime"));
		Assert.True(Shown(ui, "labelFinishedTournament"));
		Assert.False(Shown(ui, "btnStartCollider"));
	}

	// A tournament row shows time, name, flag and reward; another map version's replay is refused, the row's compressed replay is played.
	[Fact]
	public void TournamentRowsPlayTheirReplays()
	{
		WorldMap();
		string key = Game.tournamentDataList[0].tournamentKey;
		Record("u1", key, "Korea", 61.5, 1, Convert.ToBase64String(GZipCompressor.Compress(Replay)), "1");
		Record("u2", key, "Korea", 62.25, 2, Replay);
		Map.OnTournamentButtonClicked();
		EngineHost.Run(1f);
		TournamentUI ui = Find<TournamentUI>();
		TournamentRankUI first = Builder.Get<TournamentRankUI>(ui, "rankUI_1st"), second = Builder.Get<TournamentRankUI>(ui, "rankUI_2nd");
		Assert.Equal(new[] { "1.", "01:01:500", "Pu1", "x250" }, new[] { "labelWorldRanking", "labelWorldRecordTime", "labelWorldRecordUserName", "labelRewardAmount" }.Select(f => Text(first, f)));
		Assert.Equal("Japan", Builder.Get<UISprite>(first, "spriteNationality").spriteName);
		Assert.False(Shown(first, "spriteRound"));
		Assert.Equal(Color.gray, Builder.Get<GameObject>(second, "replayButtonObject").GetComponent<UISprite>().color);

		second.OnReplayButtonClicked();
		Assert.Contains("version 2 ", Text(Find<InvalidRecordPopup>(), "desc"));
		first.OnReplayButtonClicked();
		EngineHost.Run(0.5f);
		Assert.Equal("Game", SceneManager.GetActiveScene().name);
		Assert.Equal(Replay, Game.gameReplay._rawReplayData);
		Assert.Equal(key, Game.gameReplay._tournamentkey);
		Assert.Equal(2, SceneSingleton<ReplayManager>.Instance.loadedReplayDataDic.Count);
		Assert.True(Builder.Get<GameObject>(SceneSingleton<TileManager>.Instance, "replayControllerObject").activeSelf);
	}

	// Two players clear Korea, this one through the game screen, which uploads its best with its replay; a tap on Korea shows the
	// faster as the world record with its replay and the player's own row, an uncleared nation no time; the replay and the start play Korea.
	[Fact]
	public void NationRankingRowsPlayTheReplayAndTheNation()
	{
		Post("access.jsp", new { userid = "u1", username = "Pu1", nationality = "Japan" });
		Post("updateNationRecordWithReplay.jsp", new { userid = "u1", nation = "Korea", record = 30.5, mapversion = 1, replay = Replay, iscompressed = "0" });
		Host.Load("Game");
		Post("access.jsp", new { userid = User.UID });
		User.UNick = "Me";
		Program.Command(new[] { "end", "40" });
		WorldMap();
		RankUI wr = Builder.Get<RankUI>(Map, "rankUIWR"), me = Builder.Get<RankUI>(Map, "rankUIMe");
		string[] fields = { "labelWorldRanking", "labelWorldRecordTime", "labelWorldRecordUserName" };
		Program.Command(new[] { "click", "240", "640" });
		Assert.Equal("--:--:---", Text(me, "labelWorldRecordTime"));
		Program.Command(new[] { "click", "120", "640" });
		Assert.Equal(new[] { "1.", "00:30:500", "[Pu1]" }, fields.Select(f => Text(wr, f)));
		Assert.True(Shown(wr, "replayButtonObject"));
		Assert.Equal(new[] { "2.", "00:40:000", "[Me]" }, fields.Select(f => Text(me, f)));
		Assert.True(Shown(me, "spriteRound"));

		wr.OnReplayButtonClicked();
		EngineHost.Run(0.5f);
		Assert.Equal("Game", SceneManager.GetActiveScene().name);
		Assert.Equal(Replay, Game.gameReplay._rawReplayData);
		Program.Command(new[] { "tap", "TileManager", "OnWorldMapButtonClicked" });
		Program.Command(new[] { "click", "120", "640" });
		Program.Command(new[] { "tap", "WorldMapManager", "OnNationStartButtonClicked" });
		Assert.Equal("Game", SceneManager.GetActiveScene().name);
		Assert.Equal("Korea", Game.gameNation);
		Assert.Null(Game.gameReplay);
	}

	// A finished tournament's result shows rank, time and the reward of its band; Get credits the stars once, a second Get is refused.
	// Past rank 100 the reward is none, and Get closes the popup all the same.
	[Theory]
	[InlineData(10, "11", 175)]
	[InlineData(100, "101", 0)]
	public void TournamentRewardIsCreditedOnce(int ahead, string rank, int reward)
	{
		WorldMap();
		Tournament closed = Game.tournamentDataList.Single(t => t.status == "finished");
		for (int i = 1; i <= ahead; i++)
			Record("u" + i, closed.tournamentKey, closed.nation, 60 + i * 0.1);
		Record(User.UID, closed.tournamentKey, closed.nation, 83.5);
		Host.Load("WorldMap");
		EngineHost.Run(0.5f);
		TournamentRewardPopup popup = Find<TournamentRewardPopup>();
		Assert.Equal(new[] { "'" + closed.tournamentKey.Split('/')[0] + " PMA TOUR", "01:23:500", rank, "x" + reward }, new[] { "labelTitle", "labelBestTime", "labelBestRank", "labelRewardAmount" }.Select(f => Text(popup, f)));
		TournamentResult result = Builder.Get<TournamentResult>(popup, "tournamentResultData");
		popup.OnGetButtonClicked();
		EngineHost.Run(3f);
		Assert.Null(Find<TournamentRewardPopup>());
		Assert.Equal(reward, User.Star);
		Assert.Equal(reward.ToString(), Text(Map, "labelStar"));

		Game.tournamentResultDataList.Add(result);
		Map.MakeTournamentResultPopup();
		Find<TournamentRewardPopup>().OnGetButtonClicked();
		EngineHost.Run(0.5f);
		Assert.Null(Find<TournamentRewardPopup>());
		Assert.Equal("Failed to get reward!. Please try again later.", Text(Find<AlertMessagePopup>(), "labelDesc"));
		Assert.Equal(reward, User.Star);
	}

	// A tournament started from its panel and cleared uploads the compressed replay and shows the rank the server gives;
	// a slower restart compares with that best and asks for the player's records, a faster one is a new best and is uploaded,
	// and a round started again from the panel compares with the row that the panel found.
	[Fact]
	public void TournamentClearUploadsTheReplayAndShowsTheRank()
	{
		WorldMap();
		Tournament tour = Game.tournamentDataList[0];
		Record("u1", tour.tournamentKey, "Korea", 50);
		Post("access.jsp", new { userid = User.UID, username = "Me" });
		var mine = new { userid = User.UID, nation = "Korea", tournamentkey = tour.tournamentKey, index = 0 };
		string[] fields = { "labelCurrentTime", "labelBestTime", "labelBestRank" };
		var rounds = new[] { ("75.5", "01:15:500"), ("90", "01:15:500"), ("70", "01:10:000"), ("80", "01:10:000") };
		foreach ((string time, string best) in rounds)
		{
			if (time == "80")
				Program.Command(new[] { "tap", "TournamentSuccessPopup", "OnWorldMapButtonClicked" });
			if (time == "75.5" || time == "80")
			{
				Map.OnTournamentButtonClicked();
				EngineHost.Run(1f);
				Program.Tap("TournamentUI", "OnTournamentStartButtonClicked");
			}
			else
				Program.Command(new[] { "tap", "TournamentSuccessPopup", "OnRestartButtonClicked" });
			EngineHost.Run(2f);
			Program.Command(new[] { "end", time });
			Assert.Equal(new[] { best, "2" }, fields.Skip(1).Select(f => Text(Find<TournamentSuccessPopup>(), f)));
			JToken record = Post("selectTournamentMyRecords.jsp", mine)["data"]["records"][0];
			Assert.Equal(best, TimeSpan.FromSeconds((double)record["record"]).ToString(@"mm\:ss\:fff"));
			if (time == "75.5")
			{
				JToken sent = Post("selectTournamentReplayData.jsp", mine with { index = (int)record["idx"] })["data"];
				Assert.Equal("1", (string)sent["iscompressed"]);
				Assert.Equal(SceneSingleton<ReplayManager>.Instance.GetReplayData(), GZipCompressor.Decompress(Convert.FromBase64String((string)sent["replay"])));
			}
		}
		Assert.Equal("2", Text(SceneSingleton<WorldMapManager>.Instance, "labelTournamentRanking"));
	}

	// The server keeps its state in its own file: restarted on it, it knows the session and the records, and seeds its tournaments once.
	[Fact]
	public void RestartedServerKeepsSessionAndRecords()
	{
		string key = (string)Post("selectTournament.jsp", new { })["data"]["tournaments"][0]["tournamentkey"];
		Record("u1", key, "Korea", 61.5);
		string token = (string)Post("access.jsp", new { userid = "u1" })["data"]["session_token"];
		Host.StartServer();
		Assert.Equal("Pu1", (string)Post("selectUserDataForMobile.jsp", new { session_token = token })["data"]["username"]);
		Assert.Equal(61.5, (double)Post("selectTournamentRecords.jsp", new { tournamentkey = key, nation = "Korea" })["data"]["records"].Single()["record"]);
		Assert.Equal(3, Post("selectTournament.jsp", new { })["data"]["tournaments"].Count());
	}

	// Each call posts its token with the defaults (user and session) and hands on the parsed answer; no network and an empty answer
	// (a refused answer: the tournament reward's second Get).
	[Fact]
	public void ServerCallsPostTheTokenAndParseTheAnswer()
	{
		WorldMap();
		NetworkHandler net = SceneSingleton<NetworkHandler>.Instance;
		List<NetworkResult> got = new List<NetworkResult>();
		net.access("access_token", User.UID, "Ann", "Japan", r => { NetworkHandlerCallback.onAccess(r); got.Add(r); });
		EngineHost.Run(0.2f);
		net.updatePropertyForMobile(5, 7, got.Add);
		EngineHost.Run(0.2f);
		Application.internetReachability = NetworkReachability.NotReachable;
		net.access("access_token", User.UID, "Ann", "Japan", got.Add);
		NetworkHandler.SERVER_IP += "none/";
		net.version(got.Add);
		EngineHost.Run(0.2f);
		Assert.Equal(new[] { "200", "200", "999", "500" }, got.Select(r => r.code));
		Assert.Equal(new[] { true, true, false, false }, got.Select(r => r.success));
		Assert.Equal(User.UID, got[0].data["userid"]);
		Assert.Equal("Ann", User.UNick);
		Assert.Equal(7L, got[1].data["star"]);
	}
}
