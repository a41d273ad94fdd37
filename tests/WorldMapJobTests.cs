// Jobs of the world map's managers: the event map, the PMA tour notice, share, painting a nation.
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldMapJobTests : GameTest
{
	static WorldMapManager LoadMap()
	{
		Utility.saveValue<bool>("user_nick_setting", true);
		Host.Load("WorldMap");
		EngineHost.Run(1f);
		return SceneSingleton<WorldMapManager>.Instance;
	}

	// 6: the notice once a run; OK shows the stage's event nation with its minimap; buying the first stages is free.
	[Fact]
	public void EventMap()
	{
		WorldMapManager map = LoadMap();
		EventNotiPopup notice = Object.FindObjectOfType<EventNotiPopup>();
		Assert.Same(notice.gameObject, map.currentAppearedPopup);
		Program.Command(new[] { "tap", "EventNotiPopup", "OnOkButtonClicked" });
		Assert.Null(map.currentAppearedPopup);
		NationInfoEventUI ui = Object.FindObjectOfType<NationInfoEventUI>();
		Assert.Equal("1.Iceland", Builder.Get<UILabel>(ui, "labelName").text);
		// Iceland's map has 67 tiles, the first in the colour its map gives it.
		Mesh mesh = SceneSingleton<TileManager>.Instance.cMeshEvent.GetComponent<MeshFilter>().mesh;
		Assert.Equal(67 * 4, mesh.vertices.Length);
		Assert.Equal("577590", ColorUtility.ToHtmlStringRGB(mesh.colors[0]));

		map.OnEventBuyButtonClicked();
		EngineHost.Frame();
		Assert.Equal("Free", Builder.Get<UILabel>(Object.FindObjectOfType<BuyEventPopup>(), "priceLabel").text);
		Program.Command(new[] { "tap", "BuyEventPopup", "OnOkButtonClicked" });
		GameManager game = SceneSingleton<GameManager>.Instance;
		Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.True(game.isGameMode);
		Assert.Equal("Iceland", game.gameNation);

		// Back on the world map, the notice is not shown again.
		Program.Command(new[] { "tap", "TileManager", "OnWorldMapButtonClicked" });
		Assert.NotNull(SceneSingleton<WorldMapManager>.Instance);
		Assert.Null(Object.FindObjectOfType<EventNotiPopup>());
	}

	// 6: from stage 4 the event map costs 50 mines; too few opens the money popup and starts nothing.
	[Theory]
	[InlineData(49, 49, "WorldMap")]
	[InlineData(60, 10, "Game")]
	public void EventMapPrice(int mines, int left, string scene)
	{
		WorldMapManager map = LoadMap();
		UserDataManager user = SceneSingleton<UserDataManager>.Instance;
		Utility.saveValue<int>("user_event_stage", 4);
		user.Mine = mines;
		map.OnEventBuyButtonClicked();
		EngineHost.Frame();
		Assert.Equal("50", Builder.Get<UILabel>(Object.FindObjectOfType<BuyEventPopup>(), "priceLabel").text);
		Program.Command(new[] { "tap", "BuyEventPopup", "OnOkButtonClicked" });
		Assert.Equal(left, user.Mine);
		Assert.Equal(scene, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		if (mines < 50)
		{
			// The minimap hidden under the popups comes back with the money popup's OK.
			Assert.False(SceneSingleton<TileManager>.Instance.cMeshEvent.gameObject.activeSelf);
			Program.Command(new[] { "tap", "NotEnoughMoneyPopup", "OnOkButtonClicked" });
			Assert.True(SceneSingleton<TileManager>.Instance.cMeshEvent.gameObject.activeSelf);
		}
	}

	// 10: the open tournament's notice, once a run, when the event notice is not up; close clears the map's popup.
	[Fact]
	public void PMATourNotice()
	{
		LoadMap();
		Assert.Null(Object.FindObjectOfType<PMATourNotiPopup>());
		Program.Command(new[] { "tap", "EventNotiPopup", "OnCloseButtonClicked" });
		WorldMapManager map = LoadMap();
		PMATourNotiPopup notice = Object.FindObjectOfType<PMATourNotiPopup>();
		Assert.Same(notice.gameObject, map.currentAppearedPopup);
		Tournament t = SceneSingleton<GameManager>.Instance.tournamentDataList.Find(x => x.nation == "Korea");
		Assert.Equal("'" + t.tournamentKey.Split('/')[0] + " PMA TOUR", Builder.Get<UILabel>(notice, "pmaTourTitle").text);
		Assert.Equal(string.Format("{0:yyyy.M.d} ~ {1:M.d} (UTC)", t.startedAt, t.finishedAt), Builder.Get<UILabel>(notice, "tournamentDuration").text);
		Assert.Equal("10,000", Builder.Get<UILabel>(notice, "rewardAmount").text);
		Assert.Equal("Korea", Builder.Get<UILabel>(notice, "labelName").text);
		Program.Command(new[] { "tap", "PMATourNotiPopup", "OnCloseButtonClicked" });
		Assert.Null(map.currentAppearedPopup);
		Assert.Null(Object.FindObjectOfType<PMATourNotiPopup>());
		LoadMap();
		Assert.Null(Object.FindObjectOfType<PMATourNotiPopup>());
	}

	// 13: the camera takes a screenshot and shows it, share hands it on and tracks it, OK deletes it.
	[Fact]
	public void Share()
	{
		WorldMapManager map = LoadMap();
		map.OnShareButtonClicked();
		Assert.Equal(EWorldMapMode.ScreenShotMode, map.worldmapMode);
		Program.Command(new[] { "tap", "SharePopup", "OnCameraButtonClicked" });
		Assert.Equal(EWorldMapMode.ShareMode, map.worldmapMode);
		SharePopup popup = Object.FindObjectOfType<SharePopup>();
		UITexture shot = Builder.Get<UITexture>(popup, "captureImageTexture");
		Assert.Equal(720, shot.mainTexture.width);
		Assert.Equal(337, shot.width);
		Assert.True(Builder.Get<GameObject>(popup, "buttonShare").activeSelf);

		Program.Command(new[] { "tap", "SharePopup", "OnSoicalShareButtonClicked" });
		var call = AndroidJavaObject.Calls.Single();
		Assert.Equal("ShareScreenshot", call.methodName);
		string file = (string)call.args[0];
		Assert.True(System.IO.File.Exists(file));
		Assert.Equal("#minesweeper", call.args[1]);
		Assert.Contains(Facebook.Unity.FB.LoggedEvents, e => e.logEvent == "share");

		Program.Command(new[] { "tap", "SharePopup", "OnOkButtonClicked" });
		Assert.Equal(EWorldMapMode.NationSelectMode, map.worldmapMode);
		Assert.False(System.IO.File.Exists(file));
		Assert.Null(Object.FindObjectOfType<SharePopup>());
	}

	static readonly Color Blue = new Color(0f, 0f, 1f);

	static Texture2D Painted(string nation)
	{
		return (Texture2D)GameObject.Find(nation).GetComponent<UITexture>().mainTexture;
	}

	// 15: in paint mode a click on a cleared nation fills the 5x5 cell under it; an uncleared one stays; W, G, S, L.
	[Fact]
	public void PaintClearedNation()
	{
		WorldMapManager map = LoadMap();
		Program.Command(new[] { "tap", "EventNotiPopup", "OnCloseButtonClicked" });
		UserDataManager user = SceneSingleton<UserDataManager>.Instance;
		user.SetClearNationData(new ClearNationData("Korea", 10, Color.white));
		user.LastUsedPaletteColor = Blue;
		Program.Command(new[] { "tap", "WorldMapManager", "OnPaintButtonClicked" });
		Assert.Contains(Facebook.Unity.FB.LoggedEvents, e => e.logEvent == "paint");
		// Korea's centre is at (-240, 0) on the map, the screen's (120, 640): this is its pixel (62, 57).
		Program.Command(new[] { "click", "132", "647" });
		Texture2D korea = Painted("Korea");
		Assert.Equal(Blue, korea.GetPixel(60, 55));
		Assert.Equal(Blue, korea.GetPixel(64, 59));
		Assert.NotEqual(Blue, korea.GetPixel(65, 59));
		Assert.NotEqual(Blue, korea.GetPixel(62, 54));
		Program.Command(new[] { "click", "252", "647" });
		Assert.Same(GameObject.Find("Japan").GetComponent<Nation>(), map.selectedNation);
		Assert.NotEqual(Blue, Painted("Japan").GetPixel(62, 57));

		// Keys act on the last painted texture: save, reset to white, load back, grid.
		Program.Command(new[] { "key", "S" });
		Program.Command(new[] { "key", "W" });
		Assert.Equal(Color.white, korea.GetPixel(62, 57));
		Program.Command(new[] { "key", "L" });
		Assert.Equal(Blue, korea.GetPixel(62, 57));
		Program.Command(new[] { "key", "G" });
		Assert.Equal(Color.black, korea.GetPixel(60, 57));
		Assert.Equal(Blue, korea.GetPixel(61, 57));

		// Out of paint mode a click paints nothing.
		Program.Command(new[] { "tap", "WorldMapManager", "OnPaintButtonClicked" });
		Program.Command(new[] { "click", "132", "657" });
		Assert.NotEqual(Blue, korea.GetPixel(62, 67));
	}
}
