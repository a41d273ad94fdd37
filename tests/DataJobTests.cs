// Jobs of the game's data and saved state: plates, nation packages, world map options, clear results, sound, replays.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Each test loads a scene with Host.Load, acts through Program taps and commands or direct calls,
/// advances time with EngineHost.Frame or Run, then checks the user's stored money and the text and
/// sprites of the UI.
/// </summary>
public class DataJobTests : GameTest
{
	/// <summary>
	/// Read from SceneSingleton on every use instead of being kept, so after a scene load or
	/// Host.Reset the assertions see the instance that is current then.
	/// </summary>
	static UserDataManager User { get { return SceneSingleton<UserDataManager>.Instance; } }

	/// <summary>
	/// The label is found by the string name of a field, so a renamed field fails only when the
	/// test runs.
	/// </summary>
	static UILabel Label(Component c, string field)
	{
		return Builder.Get<UILabel>(c, field);
	}

	/// <summary>
	/// Taps the named handler on WorldMapManager and runs one frame so what the tap started can
	/// take effect; the last T in the order FindObjectsOfType gives is returned, so that order
	/// decides the pick when several exist.
	/// </summary>
	static T Open<T>(string button) where T : Component
	{
		Program.Tap("WorldMapManager", button);
		EngineHost.Frame();
		return Object.FindObjectsOfType<T>().Last();
	}

	[Fact]
	public void PlatesAreBoughtWithMinesAndStarsThenUsed()
	{
		Host.Load("WorldMap");
		User.Mine = 600;
		User.Star = 50;
		ShopPopup shop = Open<ShopPopup>("OnShopButtonClicked");
		// The true argument includes inactive plates as well, so all four are listed whatever the
		// grid shows.
		PlateItemObject[] plates = shop.gridPlate.gameObject.GetComponentsInChildren<PlateItemObject>(true);
		Assert.Equal(new[] { "plate_basic", "plate_wood", "plate_silver", "plate_gold" }, plates.Select(p => p.itemData.Name));
		Assert.Equal("500", plates[1].priceLabel.text);
		Assert.Equal("icon_mine02", plates[1].buttonIconSprite.spriteName);
		Assert.Equal("icon_star", plates[2].buttonIconSprite.spriteName);
		// Plate 0, the basic plate, is in use before anything is bought.
		Assert.Equal("In use", plates[0].statusLabel.text);

		// The wooden plate takes 500 of the 600 mines; the silver plate's star price shows only
		// through the balance, 50 − 20 = 30 stars.
		plates[1].OnBuyNUseButtionClicked();
		plates[2].OnBuyNUseButtionClicked();
		Assert.Equal(100, User.Mine);
		Assert.Equal(20, User.Star);
		Assert.True(User.IsBuyedPlate(1) && User.IsBuyedPlate(2));
		// A bought plate that is not in use offers "Use" and hides its price, and the world map's
		// labels show the new balances with no frame run.
		Assert.Equal("Use", plates[2].statusLabel.text);
		Assert.False(plates[2].priceLabel.gameObject.activeSelf);
		WorldMapManager map = SceneSingleton<WorldMapManager>.Instance;
		Assert.Equal("100", Label(map, "labelMine").text);
		Assert.Equal("20", Label(map, "labelStar").text);

		// A press on a bought plate selects it: the shop's bonus labels show the silver plate's 10
		// mines, 1 star and 1 ad chance, the basic plate drops back to "Use", and the stars stay
		// at 20, so using costs nothing.
		plates[2].OnBuyNUseButtionClicked();
		Assert.Equal(2, User.UsingPlate);
		Assert.Equal(new[] { "10", "1", "1" }, new[] { "labelBonusMine", "labelBonusStar", "labelBonusAdChance" }.Select(f => Label(shop, f).text));
		Assert.Equal("bt_using", plates[2].buttonBg.spriteName);
		Assert.Equal("Use", plates[0].statusLabel.text);
		Assert.Equal("plate_pattern_2", Builder.Get<UISprite>(map, "spritePlatePattern").spriteName);
		Assert.Equal(20, User.Star);
	}

	// Too little money: nothing is bought, and the money popup shows the price's coin.
	[Theory]
	[InlineData(1, "icon_mine", "Not enough mines.")]
	[InlineData(3, "icon_star02", "Not enough stars.")]
	public void APlateBeyondTheMoneyOpensTheMoneyPopup(int plate, string icon, string text)
	{
		// 499 mines are one short of the wooden plate's 500 and 99 stars fall short of plate 3,
		// the gold one, so each case fails on its own coin.
		Host.Load("WorldMap");
		User.Mine = 499;
		User.Star = 99;
		ShopPopup shop = Open<ShopPopup>("OnShopButtonClicked");
		shop.gridPlate.gameObject.GetComponentsInChildren<PlateItemObject>(true)[plate].OnBuyNUseButtionClicked();
		// The frame lets the money popup appear before it is looked up; the balances checked after
		// it show nothing was taken.
		EngineHost.Frame();
		NotEnoughMoneyPopup popup = Object.FindObjectOfType<NotEnoughMoneyPopup>();
		Assert.Equal(icon, Builder.Get<UISprite>(popup, "moneyIcon").spriteName);
		Assert.Equal(text, Label(popup, "descLabel").text);
		Assert.False(User.IsBuyedPlate(plate));
		Assert.Equal(499, User.Mine);
		Assert.Equal(99, User.Star);
	}

	[Fact]
	public void NationPackagesAreBoughtWithStarsAndStartTheirScene()
	{
		Host.Load("WorldMap");
		// 60 stars buy Europe at 50 but not Africa, so one balance tests both outcomes.
		User.Star = 60;
		NationPackagePopup popup = Open<NationPackagePopup>("OnNationPackageButtonClicked");
		NationPackageItemObject[] items = popup.grid.gameObject.GetComponentsInChildren<NationPackageItemObject>(true);
		Assert.Equal(new[] { "Europe", "Africa", "Oceania" }, items.Select(i => i.nameLabel.text));
		Assert.Equal("50", items[0].priceLabel.text);
		Assert.Equal("banner", items[0].packageTexture.mainTexture.name);
		Assert.Equal(new[] { false, true, true }, items.Select(i => i.packageNew.gameObject.activeSelf));

		items[1].OnBuyNPlayButtionClicked();
		EngineHost.Frame();
		Assert.Equal("icon_star02", Builder.Get<UISprite>(Object.FindObjectOfType<NotEnoughMoneyPopup>(), "moneyIcon").spriteName);
		Assert.False(User.IsBuyedNationPackage("Africa"));

		// 60 − 50 leaves the 10 stars checked below; a bought package then offers Start instead of
		// its price.
		items[0].OnBuyNPlayButtionClicked();
		Assert.Equal(10, User.Star);
		Assert.True(User.IsBuyedNationPackage("Europe"));
		Assert.Equal("Start", items[0].statusLabel.text);
		Assert.Equal("10", Label(SceneSingleton<WorldMapManager>.Instance, "labelStar").text);

		// The review item's button opens a Play Store page, which shows up in
		// Application.openedUrls.
		popup.grid.gameObject.GetComponentsInChildren<RequestNationPackageItemObject>(true)[0].OnWriteReviewButtionClicked();
		Assert.Contains(Application.openedUrls, u => u.StartsWith("https://play.google.com/store/apps/details?id="));

		// A second press on the bought package, plus one frame for the load, switches to its scene
		// Game_Europe.
		items[0].OnBuyNPlayButtionClicked();
		EngineHost.Frame();
		Assert.Equal("Game_Europe", SceneManager.GetActiveScene().name);
	}

	// A package's scene: the world map of its nations, which play on its maps for their rewards; the world map is the world's again.
	[Fact]
	public void APackageNationPlaysAndClearsAsAWorldNationDoes()
	{
		Host.Load("Game_Europe");
		Assert.Equal(new[] { "Germany", "Spain" }, Object.FindObjectsOfType<Nation>().Select(n => n.NationName));
		// The click at screen point (240, 640) must land so that the start button begins Spain;
		// moving that nation on the package's map breaks this test.
		Program.Command(new[] { "click", "240", "640" });
		Program.Command(new[] { "tap", "WorldMapManager", "OnNationStartButtonClicked" });
		GameManager game = SceneSingleton<GameManager>.Instance;
		Assert.Equal("Spain", game.gameNation);
		// The clear gives 40 mines and 2 stars, and the star balance of exactly 2 after collecting
		// shows the package scene credits them as a world nation does.
		SuccessPopup popup = Clear("40");
		Assert.Equal(new[] { "40", "2" }, Labels(popup, "labelTotalMineCount", "labelTotalStarCount"));
		Program.Tap("SuccessPopup", "OnCollectButtonClicked");
		Assert.Equal(2, User.Star);
		// After the world map button and a frame the resource prefix is back to "World", so the
		// game is no longer on the package's resources.
		Program.Tap("SuccessPopup", "OnWorldMapButtonClicked");
		EngineHost.Frame();
		Assert.Equal("World", game.resourcePathPrefix);
	}

	/// <summary>
	/// Opens the option popup from the world map and returns its sound and vibration sprite names,
	/// whose _on or _off ending tells each option's state.
	/// </summary>
	static string[] OptionSprites()
	{
		WorldMapOptionPopup popup = Open<WorldMapOptionPopup>("OnOptionButtonClicked");
		return new[] { Builder.Get<UISprite>(popup, "sfxSprite").spriteName, Builder.Get<UISprite>(popup, "vibrateSprite").spriteName };
	}

	[Fact]
	public void WorldMapOptionsAreKeptAcrossRuns()
	{
		Host.Load("WorldMap");
		Assert.Equal(new[] { "btn_sound_on", "btn_notice_on" }, OptionSprites());
		Program.Tap("WorldMapOptionPopup", "OnSfxButtonClicked");
		Program.Tap("WorldMapOptionPopup", "OnVibrateButtonClicked");
		WorldMapOptionPopup popup = Object.FindObjectOfType<WorldMapOptionPopup>();
		Assert.Equal("btn_sound_off", Builder.Get<UISprite>(popup, "sfxSprite").spriteName);
		Assert.Equal("btn_notice_off", Builder.Get<UISprite>(popup, "vibrateSprite").spriteName);

		// Host.Reset over the same dataPath starts a new run on the data the last run saved, so
		// both options read back as off.
		Host.Reset(dataPath);
		Host.Load("WorldMap");
		Assert.False(OptionManager.Instance.SFX);
		Assert.Equal(new[] { "btn_sound_off", "btn_notice_off" }, OptionSprites());

		// Only a change of language is checked, not which one follows, so the test holds whatever
		// language it starts in.
		string language = Localization.language;
		Program.Tap("WorldMapOptionPopup", "OnLanguageButtonClicked");
		EngineHost.Frame();
		Assert.NotEqual(language, Localization.language);
		Assert.Null(Object.FindObjectOfType<WorldMapOptionPopup>());
	}

	// The clear results in the game scene, as the game's end shows them.
	static SuccessPopup Clear(string time)
	{
		// The end command takes the play time in seconds; "75.25" shows as "01:15:250", that is
		// minutes, seconds and milliseconds.
		Program.Command(new[] { "end", time });
		return Object.FindObjectOfType<SuccessPopup>();
	}

	static string[] Labels(SuccessPopup popup, params string[] fields)
	{
		// Texts come back in the order of the field names, so the expected arrays list them the
		// same way.
		return fields.Select(f => Label(popup, f).text).ToArray();
	}

	// A first clear with the silver plate: Korea's 30 mines and grade 1 star, the plate's 10 mines and 1 star;
	// 95 mines carried towards a star, so the 40 mines cross REWARD_MINE_PER_STAR (100) once.
	[Fact]
	public void AFirstClearCreditsItsRewardsAndCountsThemUp()
	{
		Host.Load("Game");
		// The silver plate (2) adds its 10 mines and 1 star; the 95 mines already carried towards
		// a star make the 40 earned cross 100 with 35 left over.
		User.Mine = 95;
		User.Star = 3;
		User.UsingPlate = 2;
		SuccessPopup popup = Clear("75.25");
		// Totals: 30 + 10 = 40 mines and 1 + 1 = 2 stars; doubleMineCountLabel offers 200, five
		// times the 40.
		Assert.Equal(new[] { "01:15:250", "01:15:250", "40", "2", "30", "1", "10", "1", "200" }, Labels(popup, "labelCurrentTime", "labelBestTime",
			"labelTotalMineCount", "labelTotalStarCount", "labelCollectedMineCount", "labelFirstClearStarCount", "labelPlateBonusMineCount", "labelPlateBonusStarCount", "doubleMineCountLabel"));
		// Before collecting, the user labels still show the old 95 mines, 3 stars and 95% of the
		// way to the next star.
		Assert.Equal(new[] { "95", "3", "95%" }, Labels(popup, "userMineCountLabel", "userStarCountLabel", "userStarRewardMineCountLabel"));

		Program.Tap("SuccessPopup", "OnCollectButtonClicked");
		// 95 + 40 = 135 mines; 3 + 2 stars plus 1 for crossing 100 carried mines gives 6; 135
		// carried − 100 leaves 35.
		Assert.Equal(135, User.Mine);
		Assert.Equal(6, User.Star);
		Assert.Equal(35, User.StarRewardMine);
		// Three seconds let the labels count up to the new balances; after that home and retry
		// show, and next and collect are hidden.
		EngineHost.Run(3f);
		Assert.Equal(new[] { "135", "6", "35%" }, Labels(popup, "userMineCountLabel", "userStarCountLabel", "userStarRewardMineCountLabel"));
		GameObject[] buttons = new[] { "homeButtonObject", "retryButtonObject", "nextButtonObject", "collectButtonObject" }.Select(f => Builder.Get<GameObject>(popup, f)).ToArray();
		Assert.Equal(new[] { true, true, false, false }, buttons.Select(b => b.activeSelf));
	}

	// A retry slower than the first clear: the best time stays, no first-clear star; the ad's five times the mines.
	[Fact]
	public void AnotherClearKeepsTheBestTimeAndTheAdMultipliesTheMines()
	{
		Host.Load("Game");
		// The first clear at 60.5 s is never collected; restart begins a new play whose slower
		// 75.25 s clear keeps 01:00:500 as the best.
		Clear("60.5");
		Program.Command(new[] { "tap", "SuccessPopup", "OnRestartButtonClicked" });
		SuccessPopup popup = Clear("75.25");
		Assert.Equal(new[] { "01:15:250", "01:00:500", "30", "0", "-", "-", "-" }, Labels(popup, "labelCurrentTime", "labelBestTime",
			"labelTotalMineCount", "labelTotalStarCount", "labelFirstClearStarCount", "labelPlateBonusMineCount", "labelPlateBonusStarCount"));

		// The ad turns the 30 mines into 150, five times as many.
		Program.Command(new[] { "tap", "SuccessPopup", "OnDoubleMineButtonClicked" });
		Assert.Equal("150", Label(popup, "labelTotalMineCount").text);
		Program.Tap("SuccessPopup", "OnCollectButtonClicked");
		// 150 mines show that the uncollected first clear credited nothing; the single star fits
		// 150 carried mines crossing 100 once.
		Assert.Equal(150, User.Mine);
		Assert.Equal(1, User.Star);
	}

	// The buttons after collecting: share hides the popup under the share popup; retry, home and next load
	// their scenes. An event map (Iceland) gives 5 first-clear stars and next instead of retry, and the world map
	// then shows the next event; past the last event map (Greenland, stage 4) it shows none and tracks that more are coming.
	[Theory]
	[InlineData("Korea", "OnRestartButtonClicked", "Game")]
	[InlineData("Korea", "OnWorldMapButtonClicked", "WorldMap")]
	[InlineData("Korea", "OnShareButtonClicked", "Game")]
	[InlineData("Iceland", "OnNextButtonClicked", "WorldMap")]
	[InlineData("Greenland", "OnNextButtonClicked", "WorldMap")]
	public void TheResultButtonsLeadOn(string nation, string button, string scene)
	{
		// Event stage 4 makes Greenland the last event map reached; every other case starts at
		// stage 1.
		Utility.saveValue<int>("user_event_stage", nation == "Greenland" ? 4 : 1);
		Host.Load("Game");
		// The nation is set on GameManager after a first load, and the scene is loaded again so
		// that it is built for that nation.
		SceneSingleton<GameManager>.Instance.gameNation = nation;
		Host.Load("Game");
		SuccessPopup popup = Clear("10");
		// Korea's clear gives 1 star, an event map's first clear 5.
		Assert.Equal(nation == "Korea" ? "1" : "5", Label(popup, "labelTotalStarCount").text);
		Program.Tap("SuccessPopup", "OnCollectButtonClicked");
		// Three seconds for the count-up before the button state is checked.
		EngineHost.Run(3f);
		Assert.Equal(nation == "Korea", Builder.Get<GameObject>(popup, "retryButtonObject").activeSelf);
		Assert.Equal(nation != "Korea", Builder.Get<GameObject>(popup, "nextButtonObject").activeSelf);
		Program.Tap("SuccessPopup", button);
		EngineHost.Frame();
		Assert.Equal(scene, SceneManager.GetActiveScene().name);
		// isGameMode follows the scene: true in Game, false on the world map.
		Assert.Equal(scene == "Game", SceneSingleton<GameManager>.Instance.isGameMode);
		if (button == "OnShareButtonClicked")
		{
			Assert.False(popup.gameObject.activeSelf);
			Assert.NotNull(Object.FindObjectOfType<SharePopup>());
		}
		if (button == "OnNextButtonClicked")
		{
			// One second lets the world map fill its event info; the coming-soon event is checked
			// in the log that FB keeps of logged events.
			EngineHost.Run(1f);
			Assert.Equal(nation == "Iceland" ? "2.Madagascar" : "", Label(Object.FindObjectOfType<NationInfoEventUI>(), "labelName").text);
			Assert.Equal(nation == "Greenland", Facebook.Unity.FB.LoggedEvents.Any(e => e.logEvent == "comingsoon_eventmap"));
		}
	}

	static HashSet<AudioClip> Playing()
	{
		// Reads the private set of clips that the game scene sound is playing, found by field
		// name.
		return Builder.Get<HashSet<AudioClip>>(GameSceneSound.Instance, "playingClipHashSet");
	}

	[Fact]
	public void SoundsPlayOnlyWithSoundOn()
	{
		Host.Load("Game");
		// Flag plays at once and is gone after 0.1 s.
		SoundManager.PlayGameSceneSound(EGameSceneSound.Flag);
		Assert.Equal("Flag", Playing().Single().name);
		EngineHost.Run(0.1f);
		Assert.Empty(Playing());

		// With the 0.5 s delay nothing plays at 0.45 s, and TaDa plays by 0.52 s.
		SoundManager.PlayGameSceneSound(EGameSceneSound.TaDa, 0.5f);
		EngineHost.Run(0.45f);
		Assert.Empty(Playing());
		EngineHost.Run(0.07f);
		Assert.Equal("TaDa", Playing().Single().name);

		// A looping sound goes to an AudioSource with loop set on the main camera, and stopping it
		// by its enum stops that source.
		SoundManager.PlayGameSceneSound(EGameSceneSound.Dogbark, true);
		AudioSource loop = Camera.main.GetComponents<AudioSource>().Single(s => s.loop);
		Assert.Equal("Dogbark", loop.clip.name);
		Assert.True(loop.isPlaying);
		SoundManager.StopGameSceneSound(EGameSceneSound.Dogbark);
		Assert.False(loop.isPlaying);

		OptionManager.Instance.SFX = false;
		// The 0.1 s run before the calls lets what was already playing end or stop, so the empty
		// checks speak only of the new calls made with SFX off.
		EngineHost.Run(0.1f);
		SoundManager.PlayGameSceneSound(EGameSceneSound.Flag);
		SoundManager.PlayGameSceneSound(EGameSceneSound.Dogbark, true);
		Assert.Empty(Playing());
		Assert.DoesNotContain(Camera.main.GetComponents<AudioSource>(), s => s.isPlaying);
	}

	[Fact]
	public void ReplaysGiveBackTheirRecords()
	{
		Host.Load("Game");
		ReplayManager replay = SceneSingleton<ReplayManager>.Instance;
		Vector2[] mines = { new Vector2(1, 2), new Vector2(5, 0) };
		// Init starts an empty record; Add takes the frame number, the time in seconds, the point
		// and the action.
		replay.Init();
		replay.Add(1, 0.5, new Vector2(3, 4), ReplayDataActionType.LClick);
		replay.Add(90, 1.25, new Vector2(6, 11), ReplayDataActionType.RClick);
		replay.Add(200, 3, new Vector2(0, 0), ReplayDataActionType.Undo);
		replay.SetMineList(mines.ToList());
		replay.Save();
		string text = replay.GetReplayData();
		// Mines come first as "x:y;" pairs, then a newline and the actions: "1:0.500:3:4:0" is
		// frame 1, time 0.5 with three decimals, point (3, 4) and action 0 for LClick, with RClick
		// as 1 and Undo as 2.
		Assert.Equal("1:2;5:0;\n1:0.500:3:4:0;90:1.250:6:11:1;200:3.000:0:0:2;", text);

		replay.Load();
		Assert.Equal(mines, replay.loadedReplayMineList);
		// Actions are keyed by frame as ulong, and the keys come back in the order added.
		Assert.Equal(new ulong[] { 1, 90, 200 }, replay.loadedReplayDataDic.Keys);
		Assert.Equal(text.Split('\n')[1], string.Concat(replay.loadedReplayDataDic.Values.Select(d => d + ";")));

		// A replay from the server, read from its text.
		NationReplayData data = new NationReplayData { _nation = "Korea", _rawReplayData = text };
		// The data's raw text is what Save produced, so LoadFromData reads the saved format back
		// and keeps the data object as the current one.
		replay.LoadFromData(data);
		Assert.Same(data, replay.currentNationReplayData);
		Assert.Equal(mines, replay.loadedReplayMineList);
		Assert.Equal(text.Split('\n')[1], string.Concat(replay.loadedReplayDataDic.Values.Select(d => d + ";")));

		// Two actions in one frame: the saved replay loads with the first of them.
		replay.Add(200, 3, new Vector2(1, 1), ReplayDataActionType.LClick);
		// Saving after the second Add at frame 200 still gives the same action text, so the Undo
		// already at that frame stays and the new LClick is dropped.
		replay.Save();
		replay.Load();
		Assert.Equal(text.Split('\n')[1], string.Concat(replay.loadedReplayDataDic.Values.Select(d => d + ";")));
	}
}
