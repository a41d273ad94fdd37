// The game screen's manager: a round's start and end (replay recording, result popups, best clears, the event stage, the undo chance),
// pause and resume, navigation, the option, share, ticket, no-ads and fail popups, the undo chance's ad, replay start, and minimaps of nations' maps.
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using CogooJSON;

public class TileManager : SceneSingleton<TileManager>
{
	// The event map's minimap on the world map.
	public CustomMeshTile cMeshEvent;

	public bool isPaused;

	[SerializeField]
	private GameObject popupParent;
	[SerializeField]
	private GameObject optionPopupPrefab;
	[SerializeField]
	private GameObject tournamentOptionPopupPrefab;
	[SerializeField]
	private GameObject notEnoughTicketPopupPrefab;
	[SerializeField]
	private GameObject noAdPopupPrefab;
	[SerializeField]
	private GameObject sharePopupPrefab;
	[SerializeField]
	private GameObject tournamentFailPopupPrefab;
	[SerializeField]
	private GameObject successPopupPrefab;
	[SerializeField]
	private GameObject tournamentSuccessPopupPrefab;
	[SerializeField]
	private GameObject replaySuccessPopupPrefab;
	[SerializeField]
	private GameObject undoChancePopupPrefab;
	[SerializeField]
	private GameObject undoIapPopupPrefab;

	[SerializeField]
	private GameObject replayControllerObject;
	[SerializeField]
	private ReplayStartCounter replayStartCounter;

	// The result popup hidden while its share popup is open.
	private GameObject sharedPopup;
	private GameObject sharePopup;

	// The round's undo chances by ad: one, plus the bonus ad of the plate in use.
	private int undoAdChance;

	void OnEnable()
	{
		NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
		if (notificationCenter != null)
		{
			notificationCenter.AddObserver(On_AdsManager_Ads_WatchFinished, Message.AdsManager_Ads_WatchFinished, null);
		}
	}

	void OnDisable()
	{
		NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
		if (notificationCenter != null)
		{
			notificationCenter.RemoveObserver(On_AdsManager_Ads_WatchFinished);
		}
	}

	void Start()
	{
		GameManager gameManager = SceneSingleton<GameManager>.Instance;
		// On the world map this manager only draws minimaps and shows popups.
		if (!gameManager.isGameMode)
		{
			return;
		}

		bool replaying = gameManager.gameReplay != null;
		if (replayControllerObject != null)
		{
			replayControllerObject.SetActive(replaying);
		}
		if (replaying)
		{
			SceneSingleton<ReplayManager>.Instance.LoadFromData(gameManager.gameReplay);
			StartCoroutine(StartCounterCoroutine());
		}
		else
		{
			SceneSingleton<ReplayManager>.Instance.Init();
		}
		undoAdChance = 1 + gameManager.GetPlateItemData(SceneSingleton<UserDataManager>.Instance.UsingPlate).BonusAd;
		// The player's tournament row that the world map's tournament panel found, or this run's new best since.
		FindObjectOfType<Nation>().WorldRankingMe = gameManager.gameRankingMe;
	}

	// Waits a frame, so that the counter has started (and hidden itself) before it counts.
	IEnumerator StartCounterCoroutine()
	{
		yield return null;
		replayStartCounter.StartCounter();
	}

	void Update()
	{
		if (sharedPopup != null && sharePopup == null)
		{
			sharedPopup.SetActive(true);
			sharedPopup = null;
		}
	}

	bool IsEventMap()
	{
		NationInfoData data = SceneSingleton<GameManager>.Instance.GetNationInfoData(SceneSingleton<GameManager>.Instance.gameNation);
		return data != null && data.MapType == (int)EMapType.eventmap;
	}

	void LoadScene(string sceneName)
	{
		// The replay's play speed ends with the game.
		Time.timeScale = 1f;
		SceneManager.LoadScene(sceneName);
	}

	// The round won in that time: the replay kept, the result popup of its mode, the success tracked; a nation's
	// new best clear is kept (after its popup has read the one before) and uploaded with its replay; an event map
	// won at the current stage moves the event on.
	public void OnGameSuccess(double time)
	{
		GameManager gameManager = SceneSingleton<GameManager>.Instance;
		EventTrackingManager tracking = SceneSingleton<EventTrackingManager>.Instance;
		Nation nation = FindObjectOfType<Nation>();
		if (gameManager.gameReplay != null)
		{
			NGUITools.AddChild(popupParent, replaySuccessPopupPrefab).GetComponent<ReplaySuccessPopup>().SetData(nation, time, gameManager.gameReplay._userName, gameManager.gameReplay._tournamentkey);
			return;
		}

		SceneSingleton<ReplayManager>.Instance.Save();
		if (gameManager.gameTournament != null)
		{
			tracking.EventTournamentSuccess(nation.NationName);
			NGUITools.AddChild(popupParent, tournamentSuccessPopupPrefab).GetComponent<TournamentSuccessPopup>().SetData(nation, gameManager.gameTournament, time);
			// A new best is the row that the next round of this tournament compares with.
			if (gameManager.gameRankingMe == null)
			{
				gameManager.gameRankingMe = new RankUser { time = time };
			}
			else if (time <= gameManager.gameRankingMe.time)
			{
				gameManager.gameRankingMe.time = time;
			}
			return;
		}

		UserDataManager user = SceneSingleton<UserDataManager>.Instance;
		ClearNationData best = user.GetClearNationData(nation);
		NGUITools.AddChild(popupParent, successPopupPrefab).GetComponent<SuccessPopup>().SetData(nation, LoadRawMapData(nation.NationName), time);
		bool eventMap = IsEventMap();
		if (eventMap)
		{
			tracking.GameSuccess_EventMap(nation.NationName);
			if (nation.NationName == gameManager.GetEventNationName(user.EventStage))
			{
				user.EventStage++;
			}
		}
		else
		{
			tracking.EventGameSuccess(nation.NationName);
		}

		if (best == null || time < best.time)
		{
			ClearNationData data = new ClearNationData(nation.NationName, time, user.LastUsedPaletteColor);
			user.SetClearNationData(data);
			if (!eventMap)
			{
				string replay = System.Convert.ToBase64String(GZipCompressor.Compress(SceneSingleton<ReplayManager>.Instance.GetReplayData()));
				SceneSingleton<NetworkHandler>.Instance.updateNationRecordWithReplay(data, replay, true, (result) => { });
			}
		}
	}

	// The round lost: the undo chance, by an ad while the round has ad chances left, else by a purchase.
	public void OnGameOver()
	{
		isPaused = true;
		NGUITools.AddChild(popupParent, undoAdChance > 0 ? undoChancePopupPrefab : undoIapPopupPrefab);
	}

	// The option button: the game pauses under the option popup of its mode.
	public void OnOptionButtonClicked()
	{
		isPaused = true;
		bool tournament = SceneSingleton<GameManager>.Instance.gameTournament != null;
		NGUITools.AddChild(popupParent, tournament ? tournamentOptionPopupPrefab : optionPopupPrefab);
	}

	public void OnResumeGame()
	{
		isPaused = false;
	}

	public void OnWorldMapButtonClicked()
	{
		GameManager gameManager = SceneSingleton<GameManager>.Instance;
		gameManager.isGameMode = false;
		gameManager.gameTournament = null;
		gameManager.gameReplay = null;
		LoadScene("WorldMap");
	}

	// Plays the same nation again, in the same mode.
	public void OnRestartButtonClicked()
	{
		GameManager gameManager = SceneSingleton<GameManager>.Instance;
		EventTrackingManager tracking = SceneSingleton<EventTrackingManager>.Instance;
		if (gameManager.gameTournament != null)
		{
			tracking.EventRetry_Tournament(gameManager.gameNation);
		}
		else if (IsEventMap())
		{
			tracking.Retry_EventMap(gameManager.gameNation);
		}
		else
		{
			tracking.EventRetry(gameManager.gameNation);
		}
		LoadScene("Game");
	}

	// After a replay, the player plays the replayed nation.
	public void OnChallengeButtonClicked()
	{
		GameManager gameManager = SceneSingleton<GameManager>.Instance;
		gameManager.gameTournament = null;
		gameManager.gameReplay = null;
		SceneSingleton<EventTrackingManager>.Instance.EventChallenge(gameManager.gameNation);
		LoadScene("Game");
	}

	// The result popup is hidden under the share popup and comes back when it closes.
	public void OnShareButtonClicked(GameObject popup)
	{
		if (IsEventMap())
		{
			SceneSingleton<EventTrackingManager>.Instance.Share_EventMap(SceneSingleton<GameManager>.Instance.gameNation);
		}
		popup.SetActive(false);
		sharedPopup = popup;
		sharePopup = NGUITools.AddChild(popupParent, sharePopupPrefab);
	}

	// The undo chance refused: the round is lost.
	public void OnCancelUndoChance()
	{
		GameManager gameManager = SceneSingleton<GameManager>.Instance;
		isPaused = true;
		if (IsEventMap())
		{
			SceneSingleton<EventTrackingManager>.Instance.GameOver_EventMap(gameManager.gameNation);
		}
		else
		{
			SceneSingleton<EventTrackingManager>.Instance.EventGameOver(gameManager.gameNation);
		}

		if (gameManager.gameTournament != null)
		{
			NGUITools.AddChild(popupParent, tournamentFailPopupPrefab);
		}
	}

	// The undo chance taken: a rewarded video, whose end resumes the game.
	public void OnShowAdButtonClicked()
	{
		string nation = SceneSingleton<GameManager>.Instance.gameNation;
		if (IsEventMap())
		{
			SceneSingleton<EventTrackingManager>.Instance.Try_Reward_Ad_EventMap(nation);
		}
		else
		{
			SceneSingleton<EventTrackingManager>.Instance.EventTryRewardAd(nation);
		}

		if (AdsManager.Instance.IsReady("RewardVideo"))
		{
			AdsManager.Instance.ShowAds("RewardVideo");
		}
		else
		{
			ShowNoAdsAlertPopup("RewardVideo");
		}
	}

	public void ShowNotEnoughTicketPopup()
	{
		GameObject popup = NGUITools.AddChild(popupParent, notEnoughTicketPopupPrefab);
		popup.GetComponent<NotEnoughTicketPopup>().callback = OnTicketAdButtonClicked;
	}

	void OnTicketAdButtonClicked()
	{
		SceneSingleton<EventTrackingManager>.Instance.EventTournamentAd(SceneSingleton<GameManager>.Instance.gameNation);
		if (AdsManager.Instance.IsReady("TournamentEnter"))
		{
			AdsManager.Instance.ShowAds("TournamentEnter");
		}
		else
		{
			ShowNoAdsAlertPopup("TournamentEnter");
		}
		OnResumeGame();
	}

	public void ShowNoAdsAlertPopup(string zoneId)
	{
		SceneSingleton<EventTrackingManager>.Instance.EventAdNoFill(zoneId);
		NGUITools.AddChild(popupParent, noAdPopupPrefab);
	}

	// A watched video in the game: the undo chance's resumes the game, the ticket ad's adds tickets (TournamentUI adds them on the world map).
	void On_AdsManager_Ads_WatchFinished(Notification notification)
	{
		GameManager gameManager = SceneSingleton<GameManager>.Instance;
		if (!gameManager.isGameMode || (EAdsResult)notification.userInfo["result"] != EAdsResult.Finished)
		{
			return;
		}

		string zoneId = (string)notification.userInfo["zoneId"];
		if (zoneId == "RewardVideo")
		{
			SceneSingleton<EventTrackingManager>.Instance.EventRewardAd(gameManager.gameNation);
			undoAdChance--;
			OnResumeGame();
		}
		else if (zoneId == "TournamentEnter")
		{
			SceneSingleton<UserDataManager>.Instance.PMATicket += GameManager.REWARD_CHARGE_TICKET_COUNT;
		}
	}

	// The nation's map, Json/<prefix>/<nation>, as the map editor saves it.
	RawMapData LoadRawMapData(string nationName)
	{
		return Json.Deserialize<RawMapData>(Resources.Load<TextAsset>("Json/" + SceneSingleton<GameManager>.Instance.resourcePathPrefix + "/" + nationName).text);
	}

	// Draws the nation's map into the mesh: a tile for each cell of the map, in its colour on a colour map.
	public void CreateMeshTileExternal(CustomMeshTile mesh, string nationName)
	{
		RawMapData rawMapData = LoadRawMapData(nationName);

		string[] colorList = string.IsNullOrEmpty(rawMapData.rawTileColorData) ? null : rawMapData.rawTileColorData.Split(';');
		string spriteName = colorList != null ? "block_lock_minimap" : "block_lock";

		mesh.Clear();
		mesh.maxCols = rawMapData.cols;
		mesh.maxRows = rawMapData.rows;

		int idx = 0;
		for (int row = rawMapData.rows - 1; row >= 0; row--)
		{
			for (int col = 0; col < rawMapData.cols; col++, idx++)
			{
				if (idx >= rawMapData.rawTileData.Length || rawMapData.rawTileData[idx] != 'o')
				{
					continue;
				}

				Color color = Color.white;
				if (colorList != null && idx < colorList.Length && !string.IsNullOrEmpty(colorList[idx]))
				{
					ColorUtility.TryParseHtmlString("#" + colorList[idx], out color);
				}
				mesh.AddBackgroundMesh(col, row, spriteName, color);
			}
		}
		mesh.DrawMesh();
	}
}
