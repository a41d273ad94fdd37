// The jobs that rest on the NGUI stand-in: language, back key and exit, small popups and loading, screen fitting and drawing.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Screen tests, each on a fresh world from GameTest; most load a scene with Host.Load and then
/// drive it through Program.Tap or Program.Command.
/// </summary>
public class ScreenJobTests : GameTest
{
	[Theory]
	[InlineData(SystemLanguage.Korean, "Korean")]
	[InlineData(SystemLanguage.Japanese, "English")]
	public void LanguageIsTheSystemsWhereKnownElseEnglish(SystemLanguage system, string language)
	{
		// The system language is set before the scene loads, because the language is chosen during
		// the load; in the second case, Japanese falls back to English.
		Application.systemLanguage = system;
		Host.Load("WorldMap");
		Assert.Equal(language, Localization.language);
	}

	[Fact]
	public void ChosenLanguageWinsOverTheSystems()
	{
		Host.Load("WorldMap");
		Program.Tap("WorldMapManager", "OnLanguageButtonClicked");
		Assert.Equal("Korean", Localization.language);
		// Reloading the scene checks that the tapped choice outlives the scene it was made in.
		Host.Load("WorldMap");
		Assert.Equal("Korean", Localization.language);
		Assert.Equal("광석이 부족합니다.", Localization.Get("not_enough_mine"));
		Program.Tap("WorldMapManager", "OnLanguageButtonClicked");
		// A second tap switches back to English, and the reload still shows English under a Korean
		// system language, so a stored choice beats the system's.
		Application.systemLanguage = SystemLanguage.Korean;
		Host.Load("WorldMap");
		Assert.Equal("English", Localization.language);
	}

	[Fact]
	public void EscapeReachesOnlyTheTopmostBackKey()
	{
		Host.Load("WorldMap");
		// The first Escape reaches only the world map, which opens exactly one exit popup.
		Program.Command(new[] { "key", "Escape" });
		Assert.Single(Object.FindObjectsOfType<ExitPopup>());
		// The popup's own back key cancels it, and the world map's stays quiet.
		Program.Command(new[] { "key", "Escape" });
		Assert.Empty(Object.FindObjectsOfType<ExitPopup>());
		Assert.False(Application.quitRequested);
		// Escape reopens the popup, and only its exit button requests the quit.
		Program.Command(new[] { "key", "Escape" });
		Program.Command(new[] { "tap", "ExitPopup", "OnExitButtonClicked" });
		Assert.Empty(Object.FindObjectsOfType<ExitPopup>());
		Assert.True(Application.quitRequested);
	}

	// The alert shows its text; each small popup closes with its button (the money and ticket popups' other
	// parts are in the shop's, event map's and tournaments' tests).
	[Fact]
	public void SmallPopupsShowTheirTextAndClose()
	{
		Host.Load("WorldMap");
		WorldMapManager manager = WorldMapManager.Instance;
		manager.ShowAlertMessagePopup("Hello");
		Assert.Equal("Hello", Builder.Get<UILabel>(Object.FindObjectOfType<AlertMessagePopup>(), "labelDesc").text);
		manager.ShowNoAdsAlertPopup("zone");
		// These three popups have no opener on the manager here, so their prefabs go straight
		// under the manager's popupParent, and one frame lets them start.
		System.Type[] types = { typeof(InvalidRecordPopup), typeof(NotEnoughMoneyPopup), typeof(NotEnoughTicketPopup) };
		foreach (System.Type type in types)
			NGUITools.AddChild(Builder.Get<GameObject>(manager, "popupParent"), Builder.Prefab(type));
		EngineHost.Frame();
		// Each entry splits at spaces into a tap command of object type and method; the ticket
		// popup closes through its cancel button.
		foreach (string close in new[] { "AlertMessagePopup OnOkButtonClicked", "NoAdPopup OnOkButtonClicked", "InvalidRecordPopup OnOkButtonClicked", "NotEnoughMoneyPopup OnOkButtonClicked", "NotEnoughTicketPopup OnCancelButtonClicked" })
			Program.Command(("tap " + close).Split(' '));
		Assert.All(types.Concat(new[] { typeof(AlertMessagePopup), typeof(NoAdPopup) }), t => Assert.Null(Object.FindObjectOfType(t)));
	}

	[Fact]
	public void LoadingShowsGrowingDotsThatWrap()
	{
		Host.Load("WorldMap");
		GameObject loading = LoadingUIPannel.Instance.loadingObject;
		UILabel label = Builder.Get<UILabel>(loading.GetComponent<LoadingObject>(), "labelText");
		Assert.False(loading.activeSelf);
		LoadingUIPannel.Instance.Show();
		// The 0.15-second head start puts each check between dot steps; each 0.3-second run then
		// adds one dot, and i % 6 wraps the count from five dots back to none, so i = 6 expects
		// "Loading" alone.
		EngineHost.Run(0.15f);
		for (int i = 0; i < 8; i++)
		{
			Assert.Equal("Loading" + new string('.', i % 6), label.text);
			EngineHost.Run(0.3f);
		}
		LoadingUIPannel.Instance.Hide();
		Assert.False(loading.activeSelf);
	}

	[Fact]
	public void MaskSpriteFillsAFrameAroundItsCentre()
	{
		UIAtlas atlas = new GameObject("atlas").AddComponent<UIAtlas>();
		atlas.texture = new Texture2D(64, 64);
		// A 16x16 sprite at x = 16 in a 64x64 texture, with 4-pixel borders on each side.
		atlas.spriteList.Add(new UISpriteData { name = "frame", x = 16, width = 16, height = 16, borderLeft = 4, borderRight = 4, borderTop = 4, borderBottom = 4 });
		UIMaskSprite mask = new GameObject("mask").AddComponent<UIMaskSprite>();
		mask.atlas = atlas;
		mask.spriteName = "frame";
		mask.width = 100;
		mask.height = 60;
		mask.color = Color.green;
		List<Vector3> verts = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		List<Color> cols = new List<Color>();
		mask.OnFill(verts, uvs, cols);

		// Five by five quads but the centre one: from the edges to the centre's 10x10 hole, with the sprite's border between.
		Assert.Equal(96, verts.Count);
		// A 100x60 widget centred on zero gives half sizes of 50 and 30, so the first quad runs
		// from the corner (-50, -30) to the hole's corner (-5, -5).
		Assert.Equal(new[] { new Vector3(-50, -30), new Vector3(-50, -5), new Vector3(-5, -5), new Vector3(-5, -30) }, verts.Take(4));
		Assert.Equal(new[] { new Vector3(5, 5), new Vector3(5, 30), new Vector3(50, 30), new Vector3(50, 5) }, verts.Skip(92));
		Assert.Contains(new Vector3(-1, 1), verts);
		Assert.Equal(96, uvs.Count);
		// UVs are texels over 64 with v flipped: 16.5 sits half a texel inside the sprite's left
		// edge at 16, and 15.5 sits half a texel above its bottom row, 16 rows from the top.
		Assert.Equal(new Vector2(16.5f / 64, 1 - 15.5f / 64), uvs[0]);
		Assert.Equal(new Vector2(31.5f / 64, 1 - 0.5f / 64), uvs[94]);
		Assert.All(cols, c => Assert.Equal(Color.green, c));
		Assert.Equal(96, cols.Count);
	}

	[Theory]
	[InlineData(720, 1280, 200, 800, 1422)]
	[InlineData(1280, 720, 686, 1422, 802)]
	public void BackgroundsFitPortraitAndLandscapeScreens(int width, int height, int full, int bgWidth, int bgHeight)
	{
		Screen.SetResolution(width, height, true);
		GameObject go = new GameObject("full");
		go.SetActive(false);
		UISprite sprite = go.AddComponent<UISprite>();
		go.AddComponent<FullWidthSprite>().offsetWidth = 50;
		go.transform.localScale = new Vector3(2, 2, 1);
		// The object stays inactive while the offset and the 2x scale are set, and it is activated
		// only once both are in place.
		go.SetActive(true);
		Builder.Begin();
		GameUIMamager ui = Object.Instantiate(Builder.Prefab(typeof(GameUIMamager))).GetComponent<GameUIMamager>();
		EngineHost.Frame();
		// Each InlineData row gives the expected sizes: the 720x1280 portrait screen expects a
		// width of 200 and an 800x1422 background, the landscape screen 686 and 1422x802.
		Assert.Equal(full, sprite.width);
		UISprite bg = Builder.Get<UISprite>(ui, "bgSprite");
		Assert.Equal((bgWidth, bgHeight), (bg.width, bg.height));
	}

	[Fact]
	public void ScreenFollowersAndPinchZoom()
	{
		Host.Load("WorldMap");
		ViewResoution.Instance.ChangeResoultion();
		UIRoot root = Object.FindObjectOfType<UIRoot>();
		// After ChangeResoultion, the root uses a manual 1152x720 size fitted by height.
		Assert.Equal((1152, 720, true), (root.manualWidth, root.manualHeight, root.fitHeight));

		// Two fingers moving apart zoom in, down to 0.5, with the scroll view held still; the follower keeps the camera's size as its scale.
		Camera camera = new GameObject("camera").AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 1f;
		PinchZoom pinch = camera.gameObject.AddComponent<PinchZoom>();
		pinch.camera = camera;
		pinch.scrollView = camera.gameObject.AddComponent<UIScrollView>();
		OrthographicSizeFollower follower = new GameObject("follower").AddComponent<OrthographicSizeFollower>();
		follower.camera = camera;
		foreach (float size in new[] { 0.8f, 0.6f, 0.5f })
		{
			// Each frame moves the two touches 10 pixels further apart; the size drops by 0.2
			// twice and then stops at 0.5 on the third step.
			Input.SetTouches(new Touch { position = new Vector2(100, 100), deltaPosition = new Vector2(-10, 0) },
				new Touch { position = new Vector2(200, 100), deltaPosition = new Vector2(10, 0) });
			EngineHost.Frame();
			Assert.Equal(size, camera.orthographicSize, 4);
			Assert.Equal(size, follower.transform.localScale.x, 4);
		}
		// While touches remain, the scroll view stays disabled; an empty touch set enables it
		// again and leaves the size at 0.5.
		Assert.False(pinch.scrollView.enabled);
		Input.SetTouches();
		EngineHost.Frame();
		Assert.True(pinch.scrollView.enabled);
		Assert.Equal(0.5f, camera.orthographicSize);

		// A zone names itself and finds its data.
		GameObject prefab = Builder.Prefab(typeof(ZoneObject));
		// zoneName is set on the prefab before Instantiate so the copy starts with it; after one
		// frame, the label and the found zone data both carry the name.
		Builder.Set(prefab.GetComponent<ZoneObject>(), "zoneName", "Asia");
		ZoneObject zone = Object.Instantiate(prefab).GetComponent<ZoneObject>();
		EngineHost.Frame();
		Assert.Equal("Asia", Builder.Get<UILabel>(zone, "nameLabel").text);
		Assert.Equal("Asia", Builder.Get<ZoneData>(zone, "zoneData").Name);
	}
}
