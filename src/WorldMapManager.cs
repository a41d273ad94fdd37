// The world map's manager: its popups, property and rank labels, a nation's ranking rows, world map modes, and the starts of the nation, event, tournament and replay games.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WorldMapManager : SceneSingleton<WorldMapManager>
{
	public Camera mainCamera;
	public EWorldMapMode worldmapMode = EWorldMapMode.NationSelectMode;
	public Nation selectedNation;
	// The last tap on the selected nation in paint mode, in its texture's space (origin at the texture's centre).
	public Vector3 touchPosIntexture;
	public GameObject currentAppearedPopup;
	public double prevRemainTime = -1d;

	[SerializeField]
	private GameObject popupParent;
	[SerializeField]
	private GameObject alertMessagePopupPrefab;
	[SerializeField]
	private GameObject noAdPopupPrefab;
	[SerializeField]
	private GameObject tournamentRewardPopupPrefab;
	[SerializeField]
	private GameObject pmaTourNotiPopupPrefab;
	[SerializeField]
	private GameObject nicknamePopupPrefab;
	[SerializeField]
	private GameObject sharePopupPrefab;
	[SerializeField]
	private GameObject buyEventPopupPrefab;
	[SerializeField]
	private GameObject eventNotiPopupPrefab;
	[SerializeField]
	private GameObject shopPopupPrefab;
	[SerializeField]
	private GameObject nationPackagePopupPrefab;
	[SerializeField]
	private GameObject worldMapOptionPopupPrefab;
	[SerializeField]
	private GameObject exitPopupPrefab;

	[SerializeField]
	private UILabel labelMine;
	[SerializeField]
	private UILabel labelStar;
	[SerializeField]
	private UILabel labelNickname;
	[SerializeField]
	private UISprite spritePlate;
	[SerializeField]
	private UISprite spritePlatePattern;
	[SerializeField]
	private UILabel labelTournamentRanking;
	[SerializeField]
	private GameObject blurObject;

	[SerializeField]
	private NationInfoEventUI nationInfoEventUI;
	[SerializeField]
	private TournamentUI tournamentUI;
	// The selected nation's world record and the player's own row.
	[SerializeField]
	private RankUI rankUIWR;
	[SerializeField]
	private RankUI rankUIMe;

	void Start()
	{
		GameManager gameManager = SceneSingleton<GameManager>.Instance;
		// In the game scene this manager only answers the calls of the game's popups.
		if (gameManager.isGameMode)
		{
			return;
		}

		UpdatePropertyUI();
		UpdateNickname();
		UpdatePlate();

		if (nicknamePopupPrefab != null && !SceneSingleton<UserDataManager>.Instance.IsUNickSetting)
		{
			currentAppearedPopup = NGUITools.AddChild(popupParent, nicknamePopupPrefab);
		}
		// The event notice once a run, when no other popup is up.
		else if (Singleton<FlagManager>.Instance.isFirstEventNotiPoup)
		{
			Singleton<FlagManager>.Instance.isFirstEventNotiPoup = false;
			currentAppearedPopup = NGUITools.AddChild(popupParent, eventNotiPopupPrefab);
		}

		if (gameManager.selectEventOnWorldMap)
		{
			gameManager.selectEventOnWorldMap = false;
			StartCoroutine(SelectEventCoroutine());
		}

		// Results are asked for after the tournaments, so that their reward popups find their tournament.
		SceneSingleton<NetworkHandler>.Instance.selectTournament((result) =>
		{
			gameManager.tournamentDataList = NetworkHandlerCallback.OnSelectTournament(result);

			Tournament tournament = GetOpenTournament();
			if (tournament != null && currentAppearedPopup == null && Singleton<FlagManager>.Instance.isFirstPMATourNotiPoup)
			{
				Singleton<FlagManager>.Instance.isFirstPMATourNotiPoup = false;
				currentAppearedPopup = NGUITools.AddChild(popupParent, pmaTourNotiPopupPrefab);
				currentAppearedPopup.GetComponent<PMATourNotiPopup>().SetTournamentData(tournament);
			}

			SceneSingleton<NetworkHandler>.Instance.selectTournamentMyResult((myResult) =>
			{
				gameManager.tournamentResultDataList = NetworkHandlerCallback.OnSelectTournamentMyResult(myResult);
				MakeTournamentResultPopup();
			});
		});
	}

	// A tap on a nation selects it; in paint mode it also gives the point on its texture that PixelEditor paints,
	// in select mode a normal nation's rankings are shown.
	void Update()
	{
		if (mainCamera == null || !(Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)))
		{
			return;
		}

		RaycastHit hit;
		if (Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out hit))
		{
			Nation nation = hit.collider.GetComponentInParent<Nation>();
			if (nation != null)
			{
				selectedNation = nation;
				if (worldmapMode == EWorldMapMode.NationPaintMode)
				{
					touchPosIntexture = nation.NationTexture.transform.InverseTransformPoint(hit.point);
				}
				else if (worldmapMode == EWorldMapMode.NationSelectMode && Input.GetMouseButtonDown(0) && SceneSingleton<GameManager>.Instance.GetNationInfoData(nation.NationName).MapType == (int)EMapType.nation)
				{
					ShowNationRanking(nation);
				}
			}
		}
	}

	// The world record (rank 1) and the player's own row, from the server's records of the nation.
	void ShowNationRanking(Nation nation)
	{
		rankUIWR.Loading(1);
		rankUIMe.Loading(0);
		SceneSingleton<NetworkHandler>.Instance.selectNationRecords(nation.NationName, (result) =>
		{
			List<RankUser> rankUserList = NetworkHandlerCallback.OnSelectNationRecords(result) ?? new List<RankUser>();
			nation.WR = rankUserList.Count > 0 ? rankUserList[0] : null;
			nation.WorldRankingMe = rankUserList.Find((rankUser) => rankUser.userId == SceneSingleton<UserDataManager>.Instance.UID);
			rankUIWR.SetRankUser(1, nation.WR, tournamentUI.ShowInvalidRecordPopup);
			rankUIMe.SetRankUser(nation.WorldRankingMe != null ? nation.WorldRankingMe.ranking : 0, nation.WorldRankingMe, tournamentUI.ShowInvalidRecordPopup);
		});
	}

	// Waits a frame, so that the event panel has started before it is filled.
	IEnumerator SelectEventCoroutine()
	{
		yield return null;
		OnSelectEvent();
	}

	Tournament GetOpenTournament()
	{
		return SceneSingleton<GameManager>.Instance.tournamentDataList.Find((t) => t.status != "finished" && t.status != "processing");
	}

	public void ShowAlertMessagePopup(string message)
	{
		GameObject popup = NGUITools.AddChild(popupParent, alertMessagePopupPrefab);
		popup.GetComponent<AlertMessagePopup>().SetDescription(message);
	}

	public void ShowNoAdsAlertPopup(string zoneId)
	{
		SceneSingleton<EventTrackingManager>.Instance.EventAdNoFill(zoneId);
		NGUITools.AddChild(popupParent, noAdPopupPrefab);
	}

	// Shows the next result not shown yet; the reward popup asks again while results remain.
	public void MakeTournamentResultPopup()
	{
		List<TournamentResult> results = SceneSingleton<GameManager>.Instance.tournamentResultDataList;
		if (results.Count == 0)
		{
			return;
		}

		TournamentResult result = results[0];
		results.RemoveAt(0);

		GameObject popup = NGUITools.AddChild(popupParent, tournamentRewardPopupPrefab);
		popup.GetComponent<TournamentRewardPopup>().SetData(result);
	}

	public void UpdatePropertyUI()
	{
		labelMine.text = string.Format("{0:N0}", SceneSingleton<UserDataManager>.Instance.Mine);
		labelStar.text = string.Format("{0:N0}", SceneSingleton<UserDataManager>.Instance.Star);
	}

	public void UpdateNickname()
	{
		labelNickname.text = SceneSingleton<UserDataManager>.Instance.UNick;
	}

	public void UpdatePlate()
	{
		PlateItemData plateData = SceneSingleton<GameManager>.Instance.GetPlateItemData(SceneSingleton<UserDataManager>.Instance.UsingPlate);
		if (plateData != null)
		{
			spritePlate.color = plateData.PlateColor;
			spritePlatePattern.spriteName = plateData.Pattern;
		}
	}

	public void UpdateTournamentButtonRanking(int ranking)
	{
		if (labelTournamentRanking != null)
		{
			labelTournamentRanking.text = string.Format("{0}", ranking);
		}
	}

	public void PlayBlurEffect(bool play)
	{
		if (blurObject != null)
		{
			blurObject.SetActive(play);
		}
	}

	public void OnFullScreenButtonClicked()
	{
		SceneSingleton<ViewResoution>.Instance.OnFullScreenButtonClicked();
	}

	// Moves to the next known language, skipping the entries LanguageSetting skips, and keeps it.
	public void OnLanguageButtonClicked()
	{
		string[] languages = Localization.knownLanguages;
		int index = System.Array.IndexOf(languages, Localization.language);
		for (int i = 1; i <= languages.Length; i++)
		{
			string language = languages[(index + i) % languages.Length];
			if (language.Contains("*") || language.Contains("_Key"))
			{
				continue;
			}
			Localization.language = language;
			LanguageSetting.SetLanguage(language);
			return;
		}
	}

	// Shows the nation of the current event stage, nothing past the last; from the game scene, it is shown when the world map starts.
	public void OnSelectEvent()
	{
		if (nationInfoEventUI == null)
		{
			SceneSingleton<GameManager>.Instance.selectEventOnWorldMap = true;
			return;
		}

		GameManager gameManager = SceneSingleton<GameManager>.Instance;
		string nation = gameManager.GetEventNationName(SceneSingleton<UserDataManager>.Instance.EventStage);
		NationInfoData data = gameManager.GetNationInfoData(nation);
		if (data != null)
		{
			nationInfoEventUI.SetNationInfoData(data);
		}
		else
		{
			SceneSingleton<EventTrackingManager>.Instance.ComingSoon_EventMap(gameManager.GetEventNationName(SceneSingleton<UserDataManager>.Instance.EventStage - 1));
		}
	}

	// The event panel's start button: the event map is bought first, with its minimap hidden under the popup.
	public void OnEventBuyButtonClicked()
	{
		SceneSingleton<TileManager>.Instance.cMeshEvent.gameObject.SetActive(false);
		NGUITools.AddChild(popupParent, buyEventPopupPrefab);
	}

	public void OnEventStartButtonClicked()
	{
		string nation = SceneSingleton<GameManager>.Instance.GetEventNationName(SceneSingleton<UserDataManager>.Instance.EventStage);
		SceneSingleton<EventTrackingManager>.Instance.GameStart_EventMap(nation);
		StartGame(nation, null, null);
	}

	// The start button of the selected normal nation.
	public void OnNationStartButtonClicked()
	{
		SceneSingleton<EventTrackingManager>.Instance.EventGameStart(selectedNation.NationName);
		StartGame(selectedNation.NationName, null, null);
	}

	// The tournament button: the open tournament's panel, for its nation.
	public void OnTournamentButtonClicked()
	{
		Tournament tournament = GetOpenTournament();
		if (tournament == null)
		{
			return;
		}

		foreach (Nation nation in FindObjectsOfType<Nation>())
		{
			if (nation.NationName == tournament.nation)
			{
				selectedNation = nation;
			}
		}
		tournamentUI.SetTournamentData(SceneSingleton<GameManager>.Instance.GetNationInfoData(tournament.nation), tournament);
	}

	public void OnTournamentStartButtonClicked(Tournament tournament)
	{
		SceneSingleton<EventTrackingManager>.Instance.EventTournamentStart(tournament.nation);
		StartGame(tournament.nation, tournament, null);
	}

	// Fetches the record's replay (a tournament record's when it has a tournament key), unzips it as the upload zipped it, and plays it back in the game scene, whose ReplayManager loads it.
	public void PlayReplayDate(RankUser rankUser)
	{
		OnNetworkResult callback = (result) =>
		{
			if (!result.success || result.data == null || !result.data.ContainsKey("replay"))
			{
				ShowAlertMessagePopup("Failed to load the replay. Please try again later.");
				return;
			}

			string replay = result.data["replay"] as string;
			if ("1".Equals(result.data["iscompressed"]))
			{
				replay = GZipCompressor.Decompress(System.Convert.FromBase64String(replay));
			}

			NationReplayData replayData = new NationReplayData();
			replayData._nation = rankUser.nation;
			replayData._userName = rankUser.userName;
			replayData._tournamentkey = rankUser.tournamentKey;
			replayData._rawReplayData = replay;

			StartGame(rankUser.nation, null, replayData);
		};

		if (string.IsNullOrEmpty(rankUser.tournamentKey))
		{
			SceneSingleton<NetworkHandler>.Instance.selectNationReplayData(rankUser, callback);
		}
		else
		{
			SceneSingleton<NetworkHandler>.Instance.selectTournamentReplayData(rankUser, callback);
		}
	}

	void StartGame(string nation, Tournament tournament, NationReplayData replayData)
	{
		GameManager gameManager = SceneSingleton<GameManager>.Instance;
		gameManager.isGameMode = true;
		gameManager.gameNation = nation;
		gameManager.gameTournament = tournament;
		gameManager.gameReplay = replayData;
		gameManager.gameRankingMe = tournament != null ? selectedNation.WorldRankingMe : null;
		SceneManager.LoadScene("Game");
	}

	// The world map's buttons.
	public void OnShopButtonClicked()
	{
		NGUITools.AddChild(popupParent, shopPopupPrefab);
	}

	public void OnNationPackageButtonClicked()
	{
		NGUITools.AddChild(popupParent, nationPackagePopupPrefab);
	}

	public void OnOptionButtonClicked()
	{
		NGUITools.AddChild(popupParent, worldMapOptionPopupPrefab);
	}

	// The back key on the world map.
	public void OnExitButtonClicked()
	{
		NGUITools.AddChild(popupParent, exitPopupPrefab);
	}

	// The paint button: paint mode on and off.
	public void OnPaintButtonClicked()
	{
		if (worldmapMode == EWorldMapMode.NationPaintMode)
		{
			worldmapMode = EWorldMapMode.NationSelectMode;
			return;
		}
		worldmapMode = EWorldMapMode.NationPaintMode;
		SceneSingleton<EventTrackingManager>.Instance.EventPaint();
	}

	// The share button: screenshot mode, with the share popup.
	public void OnShareButtonClicked()
	{
		worldmapMode = EWorldMapMode.ScreenShotMode;
		NGUITools.AddChild(popupParent, sharePopupPrefab);
	}

	public void OnMakeScreenShotCompleteButtonClicked()
	{
		worldmapMode = EWorldMapMode.ShareMode;
	}

	public void OnShareCompleteButtonClicked()
	{
		worldmapMode = EWorldMapMode.NationSelectMode;
	}
}
