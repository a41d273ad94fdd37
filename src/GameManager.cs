// The game's tables (nations, plates, palettes, nation packages, zones) read from the JSON files in Assets/Resources/Data, the ticket and reward constants, the game mode and the tournaments from the server.
using UnityEngine;
using System.Collections.Generic;
using CogooJSON;

public class GameManager : SceneSingleton<GameManager>
{
	public const int DAILY_CHARGE_TICKET_COUNT = 10;
	public const int ENTER_TICKET_FEE = 1;
	public const int REWARD_CHARGE_TICKET_COUNT = 2;

	public int REWARD_MINE_PER_STAR = 100;

	// Folder of the world's maps (Json/<prefix>/) and nation covers (Texture/<prefix>/Cover/).
	public string resourcePathPrefix = "World";

	public bool isGameMode;

	// The game that WorldMapManager starts, carried into the game scene, and whether the world map
	// shows the event nation when it is back.
	public string gameNation;
	public Tournament gameTournament;
	public NationReplayData gameReplay;
	// The player's row in the tournament's ranking, as the world map found it.
	public RankUser gameRankingMe;
	public bool selectEventOnWorldMap;

	public List<Tournament> tournamentDataList = new List<Tournament>();
	public List<TournamentResult> tournamentResultDataList = new List<TournamentResult>();

	List<NationInfoData> nationInfoDataList;
	List<PlateItemData> plateItemDataList;
	List<PaletteItemData> paletteItemDataList;
	List<NationPackageItemData> nationPackageItemDataList;
	List<ZoneData> zoneDataList;

	// One GameManager lives on through scene loads (keep it on a root object of its own); a later
	// scene's own copy gives way to it.
	void Awake()
	{
		if (Instance != this)
		{
			Destroy(this);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}

	static T LoadTable<T>(string name)
	{
		TextAsset textAsset = Resources.Load<TextAsset>("Data/" + name);
		return Json.Deserialize<T>(textAsset.text);
	}

	// Read once, at the first question.
	void LoadTables()
	{
		if (nationInfoDataList != null)
			return;

		nationInfoDataList = LoadTable<List<NationInfoData>>("NationInfo");
		plateItemDataList = LoadTable<List<PlateItemData>>("PlateItem");
		nationPackageItemDataList = LoadTable<List<NationPackageItemData>>("NationPackageItem");
		zoneDataList = LoadTable<List<ZoneData>>("Zone");

		// PaletteItemData keeps its columns in [SerializeField] fields, which Unity's serializer fills.
		paletteItemDataList = JsonUtility.FromJson<JsonTable<PaletteItemData>>(Resources.Load<TextAsset>("Data/PaletteItem").text).items;
	}

	// A table read by JsonUtility, which takes an object, not an array.
	[System.Serializable]
	public class JsonTable<T>
	{
		public List<T> items;
	}

	public NationInfoData GetNationInfoData(string nation)
	{
		LoadTables();
		return nationInfoDataList.Find(data => data.Name == nation);
	}

	// The event maps (map type 1) in table order are the stages, from stage 1; null past the last.
	public string GetEventNationName(int eventStage)
	{
		LoadTables();
		List<NationInfoData> eventNations = nationInfoDataList.FindAll(data => data.MapType == (int)EMapType.eventmap);
		if (eventStage < 1 || eventStage > eventNations.Count)
			return null;
		return eventNations[eventStage - 1].Name;
	}

	public List<PlateItemData> GetAllPlateItemDataList()
	{
		LoadTables();
		return plateItemDataList;
	}

	public PlateItemData GetPlateItemData(int index)
	{
		LoadTables();
		return plateItemDataList.Find(data => data.Index == index);
	}

	public List<PaletteItemData> GetAllPaletteItemDataList()
	{
		LoadTables();
		return paletteItemDataList;
	}

	public PaletteItemData GetPaletteItemData(int index)
	{
		LoadTables();
		return paletteItemDataList.Find(data => data.Index == index);
	}

	public List<NationPackageItemData> GetAllNationPackageItemDataList()
	{
		LoadTables();
		return nationPackageItemDataList;
	}

	public ZoneData GetZoneData(string zoneName)
	{
		LoadTables();
		return zoneDataList.Find(data => data.Name == zoneName);
	}

	public Tournament GetTournamentData(string tournamentKey)
	{
		return tournamentDataList.Find(data => data.tournamentKey == tournamentKey);
	}
}
