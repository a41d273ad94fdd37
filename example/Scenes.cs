// The scenes, built as their scene files would be (engine scenes are not written): objects with the
// game's components, their fields filled, prefabs for what the code instantiates.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Scenes
{
	public static readonly string[] Flags = { "Argentina", "Brazil", "Canada", "Default", "Egypt", "France", "Germany", "Japan", "Korea", "Mexico", "Spain", "United States" };

	public static void Register()
	{
		EngineHost.RegisterScene("WorldMap", () => WorldMap("World", "Korea", "Japan", "France", "Brazil", "Egypt"));
		EngineHost.RegisterScene("Game", Game);
		EngineHost.RegisterScene("MapEdit", MapEdit);
		EngineHost.RegisterScene("PixelColor", PixelColor);
		EngineHost.RegisterScene("SimpleZip", SimpleZip);
		// The nation packages' scenes: the world map of the package's nations.
		EngineHost.RegisterScene("Game_Europe", () => WorldMap("Europe", "Germany", "Spain"));
		EngineHost.RegisterScene("Game_Africa", () => WorldMap("Africa", "Kenya", "Morocco"));
		EngineHost.RegisterScene("Game_Oceania", () => WorldMap("Oceania", "Australia", "Fiji"));
	}

	// Every sprite name the code sets or the data names, 16x16 cells of one texture; buttons have borders.
	static UIAtlas MakeAtlas(GameObject root)
	{
		UIAtlas atlas = Builder.Child(root, "Atlas").AddComponent<UIAtlas>();
		atlas.texture = new Texture2D(512, 512);
		string[] names = { "Default", "bt_buy", "bt_play_1x", "bt_play_2x", "bt_small_blue", "bt_sound_off", "bt_sound_on", "bt_using",
			"bt_vibe_off", "bt_vibe_on", "btn_notice_off", "btn_notice_on", "btn_sound_off", "btn_sound_on", "icon_mine", "icon_mine02",
			"icon_star", "icon_star02", "ui_tab01", "ui_tab02", "block_grid", "block_lock", "block_lock_minimap" };
		names = names.Concat(Flags).Concat(Enumerable.Range(0, 4).SelectMany(i => new[] { "plate_thumb_" + i, "plate_pattern_" + i })).Distinct().ToArray();
		for (int i = 0; i < names.Length; i++)
			atlas.spriteList.Add(new UISpriteData { name = names[i], x = i % 32 * 16, y = i / 32 * 16, width = 16, height = 16, borderLeft = 4, borderRight = 4, borderTop = 4, borderBottom = 4 });
		return atlas;
	}

	// A UI camera: one world unit a pixel, NGUI's near plane.
	static Camera UICamera(Camera camera)
	{
		camera.orthographic = true;
		camera.orthographicSize = Screen.height / 2f;
		camera.nearClipPlane = -10f;
		return camera;
	}

	// Engine objects: the atlas, the main camera and the UI root, which it returns.
	static GameObject Common()
	{
		GameObject root = Builder.Root("Common");
		Builder.Atlas = MakeAtlas(root);
		UICamera(Builder.Add<Camera>(Builder.Child(root, "Main Camera"))).tag = "MainCamera";
		GameObject ui = Builder.Root("UI Root");
		Builder.Add<UIRoot>(ui);
		Builder.Add<UIPanel>(ui);
		return ui;
	}

	// Managers both scenes hold; GameManager and AdsManager on roots of their own, as they stay through scene loads.
	static void Managers()
	{
		Builder.Add<GameManager>(Builder.Root("GameManager"));
		Builder.Add<AdsManager>(Builder.Root("AdsManager"));
		GameObject root = Builder.Root("Managers");
		Builder.Add<UserDataManager>(root);
		Builder.Add<NotificationCenter>(root);
		Builder.Add<NetworkHandler>(root);
		Builder.Add<EventTrackingManager>(root);
		Builder.Add<NativeShareManager>(root);
		Builder.Add<ReplayManager>(root);
		Builder.Add<LanguageSetting>(root);
		GameSceneSound sound = Builder.Add<GameSceneSound>(root);
		foreach (string name in Enum.GetNames(typeof(EGameSceneSound)))
			sound.clipList.Add(new SFXClip(name, AudioClip.Create(name, 4410, 1, 44100, false), 1f, false));
	}

	// The world map's and the game's start: the managers wake first, as the UI's OnEnable finds them (a loaded
	// scene's objects are all there at its first Awake); the engine objects; the popups' parent, loading panel and resolution.
	static GameObject Popups(out GameObject ui)
	{
		Builder.Begin();
		Managers();
		ui = Common();
		GameObject popups = Builder.Child(ui, "Popups");
		LoadingUIPannel loading = Builder.Add<LoadingUIPannel>(Builder.Child(ui, "LoadingUIPannel"));
		loading.loadingObject.SetActive(false);
		Builder.Add<ViewResoution>(Builder.Child(ui, "ViewResoution"));
		return popups;
	}

	static void Buttons(List<IapPurchaseButton> list, GameObject parent)
	{
		foreach (string sku in new[] { "star_100", "star_550", "star_1200" })
		{
			IapPurchaseButton button = Builder.Add<IapPurchaseButton>(Builder.Child(parent, sku));
			button.sku = sku;
			list.Add(button);
		}
	}

	static void BackKey(MonoBehaviour target, string methodName)
	{
		BackKey back = target.gameObject.AddComponent<BackKey>();
		back.target = target;
		back.methodName = methodName;
	}

	// The GameManager kept from the scene before, else this scene's own.
	static GameManager LiveGameManager()
	{
		return UnityEngine.Object.FindObjectOfType<GameManager>() ?? Builder.Shared<GameManager>();
	}

	// The world map of these nations, whose maps and covers lie under the prefix.
	public static void WorldMap(string resourcePathPrefix, params string[] nationNames)
	{
		GameObject ui;
		GameObject popups = Popups(out ui);
		LiveGameManager().resourcePathPrefix = resourcePathPrefix;
		// The nations of the world map: a texture to paint and a collider to tap, side by side.
		GameObject nations = Builder.Root("Nations");
		int i = 0;
		foreach (string nation in nationNames)
		{
			GameObject go = Builder.Child(nations, nation);
			go.transform.localPosition = new Vector3(-240 + 120 * i++, 0, 0);
			UITexture texture = go.AddComponent<UITexture>();
			texture.mainTexture = new Texture2D(100, 100) { name = nation };
			texture.width = texture.height = 100;
			go.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
			go.AddComponent<Nation>();
		}
		TileManager tiles = Builder.Add<TileManager>(Builder.Child(ui, "TileManager"));
		WorldMapManager manager = Builder.Add<WorldMapManager>(Builder.Child(ui, "WorldMapManager"));
		Builder.Set(manager, "popupParent", popups);
		Builder.Set(manager, "mainCamera", Builder.Shared<Camera>());
		Unset(manager);
		NationInfoEventUI eventUI = Builder.Get<NationInfoEventUI>(manager, "nationInfoEventUI");
		tiles.cMeshEvent = Builder.Get<CustomMeshTile>(eventUI, "customMeshImage");
		PixelEditor painter = Builder.Add<PixelEditor>(Builder.Child(ui, "PixelEditor"));
		// Until a paint picks a nation, its keys act on the first nation's texture.
		painter.texture = nations.transform.GetChild(0).GetComponent<UITexture>();
		PaletteItemObject palette = Builder.Prefab(typeof(PaletteItemObject)).GetComponent<PaletteItemObject>();
		for (int n = 0; n < 9; n++)
			palette.colorButtonList.Add(Builder.Add<PaletteColorButton>(Builder.Child(palette.gameObject, "color" + n)));
		foreach (Type type in new[] { typeof(ShopPopup), typeof(NationPackagePopup) })
			Buttons(Builder.Get<List<IapPurchaseButton>>(Builder.Prefab(type).GetComponent(type), "iapPurchaseButtonList"), Builder.Prefab(type));
		BackKey(manager, "OnExitButtonClicked");
		BackKey(Builder.Prefab(typeof(ExitPopup)).GetComponent<ExitPopup>(), "OnCancelButtonClicked");
		// The tournament panel's ticket icons, whose sizes the ticket effect reads.
		foreach (string icon in new[] { "ticketEffectStartObject", "ticketEffectTargetObject" })
			Builder.Add<UISprite>(Builder.Get<GameObject>(Builder.Get<TournamentUI>(manager, "tournamentUI"), icon));
		Builder.End();
	}

	// The selected nation and the popup that is up are the code's to set: none in the scene.
	static void Unset(WorldMapManager manager)
	{
		UnityEngine.Object.DestroyImmediate(manager.selectedNation.gameObject);
		UnityEngine.Object.DestroyImmediate(manager.currentAppearedPopup);
		manager.selectedNation = null;
		manager.currentAppearedPopup = null;
	}

	// The game screen for GameManager.gameNation: the nation played, the manager and the result popups.
	public static void Game()
	{
		GameObject ui;
		GameObject popups = Popups(out ui);
		// The GameManager kept from the world map; loaded without a game to play, the scene plays Korea.
		GameManager live = LiveGameManager();
		if (string.IsNullOrEmpty(live.gameNation))
		{
			live.isGameMode = true;
			live.gameNation = "Korea";
		}
		GameObject nation = Builder.Root(live.gameNation);
		nation.AddComponent<UITexture>().mainTexture = new Texture2D(100, 100);
		nation.AddComponent<Nation>();
		// The game's WorldMapManager has no event panel: the next event is shown when the world map starts.
		WorldMapManager manager = Builder.Add<WorldMapManager>(Builder.Child(ui, "WorldMapManager"));
		Unset(manager);
		UnityEngine.Object.DestroyImmediate(Builder.Get<NationInfoEventUI>(manager, "nationInfoEventUI").gameObject);
		TileManager tiles = Builder.Add<TileManager>(Builder.Child(ui, "TileManager"));
		Builder.Set(tiles, "popupParent", popups);
		GameObject replay = Builder.Get<GameObject>(tiles, "replayControllerObject");
		Builder.Add<ReplayControllerUI>(replay);
		// The result popup's firework goes back to the pool after its 3 s flight and a second of burst.
		Builder.Prefab(typeof(MineFireworkEffect)).AddComponent<AutoDestoryEffect>().duration = 4f;
		Buttons(Builder.Get<List<IapPurchaseButton>>(Builder.Prefab(typeof(UndoIapPopup)).GetComponent<UndoIapPopup>(), "iapPurchaseButtonList"), Builder.Prefab(typeof(UndoIapPopup)));
		Builder.End();
	}

	// The map editor: the UI under its own camera away from the map, the map's mesh at the origin under the main camera.
	public static void MapEdit()
	{
		Builder.Begin();
		GameObject ui = Common();
		ui.transform.localPosition = new Vector3(10000, 0, 0);
		Camera uiCamera = UICamera(Builder.Child(ui, "UI Camera").AddComponent<Camera>());
		MapEditManager manager = Builder.Add<MapEditManager>(Builder.Child(ui, "MapEditManager"));
		Builder.Set(manager, "uiCamera", uiCamera);
		Builder.Set(manager, "packagePrefix", "World");
		CustomMeshTile mesh = Builder.Get<CustomMeshTile>(manager, "cMesh");
		mesh.transform.parent = Builder.Root("Map").transform;
		mesh.transform.localPosition = Vector3.zero;
		mesh.gameObject.AddComponent<BoxCollider>();
		mesh.gameObject.AddComponent<UIWidget>();
		foreach (string label in new[] { "labelRows", "labelCols", "labelDifficulty" })
			Builder.Get<UILabel>(manager, label).text = "1";
		Builder.End();
	}

	// The pixel painter: a texture with a collider under the camera.
	public static void PixelColor()
	{
		Builder.Begin();
		GameObject ui = Common();
		PixelColorChange painter = Builder.Add<PixelColorChange>(Builder.Child(ui, "PixelColorChange"));
		UITexture texture = Builder.Get<UITexture>(painter, "texture");
		texture.transform.parent = painter.pixelTextureParent.transform;
		texture.mainTexture = new Texture2D(100, 100) { name = "pixel" };
		texture.width = texture.height = 100;
		texture.gameObject.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
		painter.mainCamera2 = painter.mainCamera;
		painter.fillColor = new Color(1f, 0f, 0f, 1f);
		Builder.End();
	}

	public static void SimpleZip()
	{
		Builder.Begin();
		GameObject ui = Common();
		Builder.Add<Assets.SimpleZip.Example>(Builder.Child(ui, "Example"));
		Builder.End();
	}
}
