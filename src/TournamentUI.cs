/*
 * Shows one nation's weekly tournament, its ranking and its entry tickets on a panel that stays
 * hidden (alpha 0, colliders off) until it is filled. SetTournamentData fills the labels and
 * starts the timers. After half a second it reveals the panel, and it asks the server for
 * rankings, which it sorts into the podium slots, a pooled scroll list and the player's own slot.
 * Spending a ticket plays an effect coroutine, which then passes the stored tournament to
 * WorldMapManager. Ad rewards arrive through NotificationCenter observers, so tournamentData must
 * be set before any timer, button or ad callback runs.
 */
#define USE_AD
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TournamentUI : MonoBehaviour {
	[SerializeField]
	private UILabel labelName;

    [SerializeField]
    private GameObject rankUIObject;
    [SerializeField]
    private List<TournamentRankUI> rankUIList;
    [SerializeField]
    private TournamentRankUI rankUIObjectPrefabSample;
    [SerializeField]
    private UIGrid rankUIGrid;
    [SerializeField]
    private TournamentRankUI rankUIMe;
    [SerializeField]
    private TournamentRankUI rankUI_1st;
    [SerializeField]
    private TournamentRankUI rankUI_2nd;
    [SerializeField]
    private TournamentRankUI rankUI_3rd;
    [SerializeField]
    private UIScrollView rankScrollview;

    [SerializeField]
    private UIWidget mapInfoObject;

    /// <summary>
    /// Compared with the incoming nation so that a repeat call for the panel already shown is
    /// skipped; LoadMapInfoCoroutine only reveals the panel when this is set.
    /// </summary>
    private NationInfoData nationInfoData;

    /// <summary>
    /// Null until the first SetTournamentData; the countdown, the ad button and the ticket effect
    /// all read it.
    /// </summary>
    private Tournament tournamentData;

    [SerializeField]
    private Collider bgCollider;
	[SerializeField]
	private Collider btnStartCollider;
    [SerializeField]
    private Collider btnCloseCollider;

    [SerializeField]
    private GameObject popupParent;
    [SerializeField]
    private GameObject invaliedRecordPopupPrefabSample;

    [SerializeField]
    private GameObject notEnoughTicketPopupPrefabSample;

    [SerializeField]
    private GameObject ticketUseEffectPrefabSample;
    [SerializeField]
    private GameObject ticketEffectStartObject;
    [SerializeField]
    private GameObject ticketEffectTargetObject;
    [SerializeField]
    private GameObject ticketChargerObject;

    [SerializeField]
    private UILabel weekRankingTitle;
    [SerializeField]
    private UILabel tournamentDuration;
    [SerializeField]
    private UILabel remainTime;
    [SerializeField]
    private UILabel rewardAmount;
    [SerializeField]
    private UILabel labelFinishedTournament;
    [SerializeField]
    private UILabel labelEmptyRankingUI;
    [SerializeField]
    private GameObject loadingObject;

    [SerializeField]
    private UILabel labelEnterRemainTime;
    [SerializeField]
    private UILabel labelGrade1RewardAmount;
    [SerializeField]
    private UILabel labelGrade2RewardAmount;
    [SerializeField]
    private UILabel labelGrade3RewardAmount;
    [SerializeField]
    private UILabel labelGrade4RewardAmount;

    [SerializeField]
    private UILabel ticketCount;

    void Awake () {
    }


    /// <summary>
    /// Colliders stay off while the panel is invisible so taps cannot reach hidden buttons;
    /// AppearCoroutine turns them back on.
    /// </summary>
    void Start () {
		labelName.text = string.Empty;

		mapInfoObject.alpha = 0;

		bgCollider.enabled = false;
		btnStartCollider.enabled = false;
        btnCloseCollider.enabled = false;

        rankUIObject.SetActive(false);
    }


    /// <summary>
    /// Paired with OnDisable, so ad-watch rewards are only credited while this panel is enabled.
    /// </summary>
    void OnEnable () {
        NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
        if (notificationCenter != null) {
            notificationCenter.AddObserver(On_AdsManager_Ads_WatchFinished, Message.AdsManager_Ads_WatchFinished);
        }
    }

    void OnDisable () {
        NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
        if (notificationCenter != null) {
            notificationCenter.RemoveObserver(On_AdsManager_Ads_WatchFinished);
        }
    }
	


    void Update () {
    }

    /// <summary>
    /// Waits half a second before revealing. The reveal is started by name so that CloseUI can stop
    /// it by name.
    /// </summary>
    IEnumerator LoadMapInfoCoroutine() {
        yield return new WaitForSeconds(0.5f);

        if (this.nationInfoData != null) {
            StopCoroutine("AppearCoroutine");
            StartCoroutine("AppearCoroutine");
        }

        yield return null;
    }

	/// <summary>
	/// Returns early on a null tournament. It also returns when the same nation is asked for while
	/// the panel is fully shown (alpha 1), so repeated taps do not reload the ranking.
	/// </summary>
	public void SetTournamentData (NationInfoData data, Tournament tournamentData) {
        if(tournamentData == null) {
            return;
        }

        // The ticket effect hides this target at its end, so it is shown again on every call, even
        // one that returns early below.
        ticketEffectTargetObject.gameObject.SetActive(true);

        if (nationInfoData == data && mapInfoObject.alpha == 1) {
            return;
        }

        SceneSingleton<UserDataManager>.Instance.LoadTournamentTicket();
        UpdatePMATicket();

        // Only pooled rows are returned here; the podium and "me" slots are fixed widgets that are
        // reset further down instead.
        foreach(TournamentRankUI rankUI in rankUIList) {
            GameObjectPool.Destroy(rankUI.gameObject);
        }
        rankUIList.Clear();

        rankScrollview.ResetPosition();        

        // Both parts are used: the first for the title, the second as the nation; a key with no
        // '/' throws at index 1.
        string[] tournamentKeyArr = tournamentData.tournamentKey.Split('/');
        string tournamentWeek = tournamentKeyArr[0];
        string tournamentNation = tournamentKeyArr[1];
        weekRankingTitle.text = string.Format("'{0} PMA TOUR", tournamentWeek);
        
        // The start date shows year, month and day; the end date shows only month and day.
        string tournamentPeriodStart = string.Format("{0}.{1}.{2}", tournamentData.startedAt.Year, tournamentData.startedAt.Month, tournamentData.startedAt.Day);
        string tournamentPeriodEnd = string.Format("{0}.{1}", tournamentData.finishedAt.Month, tournamentData.finishedAt.Day);
        tournamentDuration.text = string.Format("{0} ~ {1} (UTC)", tournamentPeriodStart, tournamentPeriodEnd);

        // TournamentTimerCoroutine overwrites this text right away, because it runs to its first
        // yield within StartTournamentTimer below.
        TimeSpan remainTimeSpan = tournamentData.finishedAt - DateTime.UtcNow;
        remainTime.text = string.Format("{0:N0}:{1:N0}:{2:N0}", remainTimeSpan.TotalHours, remainTimeSpan.Minutes, remainTimeSpan.Seconds);

        rewardAmount.text = string.Format("{0}", tournamentData.reward);
        // Each grade gets a fixed percentage of the pool (2.5, 1.75, 1 and 0.25), cut down to an
        // int. For example, a reward of 10000 gives 250, 175, 100 and 25.
        labelGrade1RewardAmount.text = string.Format("{0:N0}", (int)(tournamentData.reward*2.5f/100f));
        labelGrade2RewardAmount.text = string.Format("{0:N0}", (int)(tournamentData.reward * 1.75f / 100f));
        labelGrade3RewardAmount.text = string.Format("{0:N0}", (int)(tournamentData.reward * 1.00f / 100f));
        labelGrade4RewardAmount.text = string.Format("{0:N0}", (int)(tournamentData.reward * 0.25f / 100f));

        // Must be stored before StartTournamentTimer, whose coroutine reads it at once.
        this.tournamentData = tournamentData;
        // Only "finished" and "processing" hide the start button and skip the daily charge
        // countdown; every other status allows entry.
        if (tournamentData.status == "finished" || tournamentData.status == "processing") {
            btnStartCollider.gameObject.SetActive(false);
            labelFinishedTournament.gameObject.SetActive(true);
        }
        else {
            btnStartCollider.gameObject.SetActive(true);
            labelFinishedTournament.gameObject.SetActive(false);
            ticketChargerObject.gameObject.SetActive(true);
            
            StartTiemrChargeRemainTimer();
        }
        // Runs for closed tournaments too; once the end time has passed it switches the panel to
        // its closed state.
        StartTournamentTimer();

        this.nationInfoData = data;
		labelName.text = string.Format("{0}", Localization.Get(data.Name));

        mapInfoObject.alpha = 0;

		StartCoroutine(LoadMapInfoCoroutine());

        // Rank 정보 세팅.

        loadingObject.SetActive(true);
        // Clears the ranking widgets before the request, so nothing from the previous nation shows
        // while loading.
        labelEmptyRankingUI.gameObject.SetActive(false);
        rankUIMe.gameObject.SetActive(false);
        rankUI_1st.SetRankUser(0, null);
        rankUI_2nd.SetRankUser(0, null);
        rankUI_3rd.SetRankUser(0, null);
        // The callback runs later. Until then loadingObject stays visible and the podium slots
        // stay reset.
        SceneSingleton<NetworkHandler>.Instance.selectTournamentRecords(data.Name, tournamentData.tournamentKey, (result) => {
            // A late answer for a nation that is no longer shown is dropped.
            if (nationInfoData != data) {
                return;
            }
            loadingObject.SetActive(false);

            // A null result means the request failed, an empty list means no entries, and anything
            // else is sorted into the slots.
            List<RankUser> rankUserList = NetworkHandlerCallback.OnSelectNationRecords(result);
            if (rankUserList == null) {
                labelEmptyRankingUI.gameObject.SetActive(true);
                labelEmptyRankingUI.text = Localization.Get("server_error");
            }
            else if (rankUserList.Count > 0) {
                labelEmptyRankingUI.gameObject.SetActive(false);
                Debug.Log("OnSelectNationRecords return rankUserList coutn is " + rankUserList.Count);

                // Reset before the scan so that it stays null when the player is not in the list.
                SceneSingleton<WorldMapManager>.Instance.selectedNation.WorldRankingMe = null;
                bool findMeInList = false;

                rankUIMe.gameObject.SetActive(false);
                for (int i=0; i<rankUserList.Count; ++i) {
                    RankUser rankUser = rankUserList[i];
                    // The player goes to the separate slot only when their ranking is larger than
                    // the list length. For example, with 50 entries and the player ranked 120,
                    // they show in rankUIMe; ranked 12, they show in their normal row and are
                    // recorded at the check below.
                    if (rankUser.userId.Equals(SceneSingleton<UserDataManager>.Instance.UID) && rankUser.ranking > rankUserList.Count) {
                        rankUIMe.gameObject.SetActive(true);
                        rankUIMe.SetRankUser(rankUser.ranking, rankUser, ShowInvalidRecordPopup);
                        SceneSingleton<WorldMapManager>.Instance.selectedNation.WorldRankingMe = rankUser;

                        SceneSingleton<WorldMapManager>.Instance.UpdateTournamentButtonRanking(rankUser.ranking);
                    }
                    else {
                        if(rankUser.ranking == 1) {
                            rankUI_1st.SetRankUser(rankUser.ranking, rankUser, ShowInvalidRecordPopup);
                        }
                        else if (rankUser.ranking == 2) {
                            rankUI_2nd.SetRankUser(rankUser.ranking, rankUser, ShowInvalidRecordPopup);
                        }
                        else if (rankUser.ranking == 3) {
                            rankUI_3rd.SetRankUser(rankUser.ranking, rankUser, ShowInvalidRecordPopup);
                        }
                        else {
                            // Ranks from 4 on become pooled rows. Setting the parent keeps the
                            // world transform, so the local scale is reset to 1 to match the grid.
                            TournamentRankUI newRankUI = GameObjectPool.Instantiate<TournamentRankUI>(rankUIObjectPrefabSample.gameObject);
                            newRankUI.transform.parent = rankUIGrid.transform;
                            newRankUI.transform.localScale = Vector3.one;
                            newRankUI.SetRankUser(rankUser.ranking, rankUser, ShowInvalidRecordPopup);

                            rankUIList.Add(newRankUI);
                        }

                        if (rankUser.userId.Equals(SceneSingleton<UserDataManager>.Instance.UID)) {
                            SceneSingleton<WorldMapManager>.Instance.selectedNation.WorldRankingMe = rankUser;

                            SceneSingleton<WorldMapManager>.Instance.UpdateTournamentButtonRanking(rankUser.ranking);
                        }
                    }
                }

                // The grid is laid out again after the rows are added, and the scroll view is
                // reset and its bounds recomputed to fit the new content.
                rankUIGrid.Reposition();
                rankScrollview.ResetPosition();
                rankScrollview.InvalidateBounds();
                
                // Scrolls to the player when they rank from 4 to 100, at 65 units per row. Rank 4
                // is the first list row, so its offset is 0; rank 10 gives (10-4)*65 = 390.
                // RestrictWithinBounds clamps the view near the end of the list.
                if (SceneSingleton<WorldMapManager>.Instance.selectedNation.WorldRankingMe != null && SceneSingleton<WorldMapManager>.Instance.selectedNation.WorldRankingMe.ranking <= 100 && SceneSingleton<WorldMapManager>.Instance.selectedNation.WorldRankingMe.ranking > 3) {
                    rankScrollview.MoveRelative(new Vector3(0, (SceneSingleton<WorldMapManager>.Instance.selectedNation.WorldRankingMe.ranking-4) * 65, 0));
                    rankScrollview.RestrictWithinBounds(true);
                }
                
                // WR is simply the first entry in the order the server returned.
                SceneSingleton<WorldMapManager>.Instance.selectedNation.WR = rankUserList[0];
                SceneSingleton<WorldMapManager>.Instance.selectedNation.WorldRankingList = rankUserList;

                // Only pooled rows are counted. A list holding nothing below rank 3, such as ranks
                // 1 to 3 only, still shows the "empty_ranking" text beside the podium.
                if(rankUIList.Count == 0) {
                    labelEmptyRankingUI.gameObject.SetActive(true);
                    labelEmptyRankingUI.text = Localization.Get("empty_ranking");
                }
            }
            else {
                Debug.Log("OnSelectNationRecords return rankUserList is null or empty!");

                // With no entries, the cached ranking on the selected nation is cleared so other
                // screens don't show the old nation's data.
                SceneSingleton<WorldMapManager>.Instance.selectedNation.WR = null;
                SceneSingleton<WorldMapManager>.Instance.selectedNation.WorldRankingList = null;
                SceneSingleton<WorldMapManager>.Instance.selectedNation.WorldRankingMe = null;

                labelEmptyRankingUI.gameObject.SetActive(true);
                labelEmptyRankingUI.text = Localization.Get("empty_ranking");
                rankUIMe.gameObject.SetActive(false);
            }
        });
	}

	/// <summary>
	/// Stops the reveal and the tournament countdown but not CheckTicketChargeRemainTimer, which
	/// keeps running while this object is active.
	/// </summary>
	public void CloseUI() {
        StopCoroutine("AppearCoroutine");
        StopCoroutine("TournamentTimerCoroutine");
            
		mapInfoObject.alpha = 0.0f;
		bgCollider.enabled = false;
		btnStartCollider.enabled = false;
        btnCloseCollider.enabled = false;

        rankUIObject.SetActive(false);

        SceneSingleton<WorldMapManager>.Instance.PlayBlurEffect(false);
    }
	/// <summary>
	/// Any alpha above 0 counts as shown; AppearCoroutine sets it to exactly 1.
	/// </summary>
	public bool IsShowUI() {
		if(mapInfoObject.alpha > 0) {
			return true;
		}
		return false;
	}

    /// <summary>
    /// Offering the ad route: the popup's callback starts the same ad flow as the ad button.
    /// </summary>
    public void ShowNotEnoughTicketPopup() {
        GameObject popup = NGUITools.AddChild(popupParent.gameObject, notEnoughTicketPopupPrefabSample.gameObject);
        if(popup != null) {
            NotEnoughTicketPopup notEnoughTicketPopup = popup.GetComponent<NotEnoughTicketPopup>();

            if (notEnoughTicketPopup != null) {
                notEnoughTicketPopup.callback = OnTournamentAdStartButtonClicked;
            }
        }
    }

    /// <summary>
    /// Parented to this panel's parent rather than popupParent.
    /// </summary>
    public void ShowInvalidRecordPopup(string description) {
        GameObject popup = NGUITools.AddChild(gameObject.transform.parent.gameObject, invaliedRecordPopupPrefabSample.gameObject);
        if (popup != null) {
            InvalidRecordPopup invalidRecordPopup = popup.GetComponent<InvalidRecordPopup>();

            if (invalidRecordPopup != null) {
                invalidRecordPopup.SetDescription(description);
            }
        }
    }

    public void StartTournamentTimer() {
        StopCoroutine("TournamentTimerCoroutine");
        StartCoroutine("TournamentTimerCoroutine");
    }
    /// <summary>
    /// Tickets are spent locally before the effect plays. The start collider is disabled so
    /// repeated taps cannot spend more during the effect, and WorldMapManager is only called when
    /// the effect ends.
    /// </summary>
    public void OnTournamentStartButtonClicked() {
        if(SceneSingleton<UserDataManager>.Instance.PMATicket < GameManager.ENTER_TICKET_FEE) {
            ShowNotEnoughTicketPopup();
            return;
        }

        SceneSingleton<UserDataManager>.Instance.PMATicket -= GameManager.ENTER_TICKET_FEE;

        UpdatePMATicket();
        
        btnStartCollider.enabled = false;

        StartCoroutine(CreateTicketUseEffectCoroutine());
    }

    /// <summary>
    /// Shows the ad at once if it is loaded. Otherwise it adds a one-time observer, shows the
    /// loading panel and asks for the ad; On_AdsManager_Ads_RequestFinished finishes the flow.
    /// Without a NotificationCenter it goes straight to the no-ads popup.
    /// </summary>
    public void OnTournamentAdStartButtonClicked() {
        SceneSingleton<EventTrackingManager>.Instance.EventTournamentAd(tournamentData.nation);

        if (AdsManager.Instance.IsReady("TournamentEnter")) {
            AdsManager.Instance.ShowAds("TournamentEnter");
        }
        else {
            NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
            if (notificationCenter != null) {
                notificationCenter.AddObserver(On_AdsManager_Ads_RequestFinished, Message.AdsManager_Ads_RequestFinished);

                SceneSingleton<LoadingUIPannel>.Instance.Show();
                AdsManager.Instance.LoadAd("TournamentEnter");
            }
            else {
                SceneSingleton<TileManager>.Instance.ShowNoAdsAlertPopup("TournamentEnter");
            }
        }
    }

    /// <summary>
    /// Started by name after a stop, so repeated SetTournamentData calls keep a single countdown
    /// running.
    /// </summary>
    public void StartTiemrChargeRemainTimer() {
        StopCoroutine("CheckTicketChargeRemainTimer");
        StartCoroutine("CheckTicketChargeRemainTimer");
    }

    /// <summary>
    /// The maximum shown is always 10. The count is not capped here, so ad rewards can show
    /// something like "12/10".
    /// </summary>
    public void UpdatePMATicket() {
        int maxPMATicket = 10;

        ticketCount.text = string.Format("{0}/{1}", SceneSingleton<UserDataManager>.Instance.PMATicket, maxPMATicket);
    }

    /// <summary>
    /// Refreshes every second. Hours are floored and minutes and seconds padded to two digits, so
    /// 5h 40m 3s reads "5:40:03". At or past the end it shows the closed state and ends the
    /// coroutine.
    /// </summary>
    IEnumerator TournamentTimerCoroutine() {
        while(true) {
            TimeSpan remainTimeSpan = tournamentData.finishedAt - DateTime.UtcNow;
            if (remainTimeSpan.TotalSeconds > 0d) {
                remainTime.text = string.Format("{0:N0}:{1:D2}:{2:D2}", Math.Floor(remainTimeSpan.TotalHours), remainTimeSpan.Minutes, remainTimeSpan.Seconds);
            }
            else {
                remainTime.text = "Tournament Closed";
                labelFinishedTournament.gameObject.SetActive(true);
                btnStartCollider.gameObject.SetActive(false);
                ticketChargerObject.gameObject.SetActive(false);

                yield break;
            }

            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// The reveal is instant; it re-enables the colliders that Start and CloseUI turned off and
    /// blurs the map behind the panel.
    /// </summary>
    IEnumerator AppearCoroutine() {
        mapInfoObject.alpha = 1;

        bgCollider.enabled = true;
        btnStartCollider.enabled = true;
        btnCloseCollider.enabled = true;

        rankUIObject.SetActive(true);

        SceneSingleton<WorldMapManager>.Instance.PlayBlurEffect(true);

        yield return null;
    }

    /// <summary>
    /// Counts down to the next UTC midnight, the date part of now plus one day. For example, at
    /// 22:30 UTC that is 1.5 hours, shown as "01:30:00".
    /// </summary>
    IEnumerator CheckTicketChargeRemainTimer() {
        ServerTimeManager pstManager = Singleton<ServerTimeManager>.Instance;
        DateTime utcTomorrow = DateTime.UtcNow.AddDays(1);
        DateTime chargeDate = new DateTime(utcTomorrow.Year, utcTomorrow.Month, utcTomorrow.Day);

        TimeSpan ts = chargeDate.Subtract(System.DateTime.UtcNow);
        double remainSecond = ts.TotalMilliseconds / 1000.0f;

        while (true) {
            ts = chargeDate.Subtract(System.DateTime.UtcNow);
            remainSecond = ts.TotalMilliseconds / 1000.0f;
            if (remainSecond > 0) {
                // Splits the seconds into parts: 5430.7 becomes 1 h, (5430.7 % 3600) / 60 = 30 m,
                // and 5430.7 % 60 = 30 s.
                int remainTimeCountH = (int)(remainSecond / 3600);
                int remainTimeCountM = (int)((remainSecond % 3600) / 60);
                int remainTimeCountS = (int)(remainSecond % 60);

                labelEnterRemainTime.text = string.Format("{3} {0:00}:{1:00}:{2:00}", remainTimeCountH, remainTimeCountM, remainTimeCountS, Localization.Get("until_charge"));
            }
            else {
                // The daily charge sets the count instead of adding to it, so extra tickets from
                // ads are replaced. The charge date is recorded, and the target moves on one day
                // so the charge happens only once per midnight.
                SceneSingleton<UserDataManager>.Instance.PMATicket = GameManager.DAILY_CHARGE_TICKET_COUNT;

                SceneSingleton<UserDataManager>.Instance.LastTournamentTicketTime = string.Format("{0}:{1}:{2}", utcTomorrow.Year, utcTomorrow.Month, utcTomorrow.Day);

                utcTomorrow = utcTomorrow.AddDays(1);
                chargeDate = new DateTime(utcTomorrow.Year, utcTomorrow.Month, utcTomorrow.Day);

                UpdatePMATicket();
            }

            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Plays the ticket flight: a 0.4 s drift with a 0.2 s resize, then a wait of 0.6 s, a 0.4 s
    /// move to the counter, a bounce with a 0.4 s wait, a nudge and a last 0.2 s. That is about 1.6
    /// s of waits before the tournament starts.
    /// </summary>
    IEnumerator CreateTicketUseEffectCoroutine() {
        int effectCount = 1;

        GameSceneSound.Instance.PlaySound(EGameSceneSound.Flag);

        GameObject ticketUseEffectObject = GameObjectPool.Instantiate(ticketUseEffectPrefabSample.gameObject);
        ticketUseEffectObject.transform.parent = gameObject.transform;
        ticketUseEffectObject.transform.localScale = Vector3.one;
        ticketUseEffectObject.transform.position = ticketEffectStartObject.gameObject.transform.position;

        TicketUseEffect effect = ticketUseEffectObject.GetComponent<TicketUseEffect>();
        ticketUseEffectObject.SetActive(true);

        float animationTime = 0.4f;

        TransformBehaviour tbEffect = TransformBehaviour.GetTransformBehaviour(effect.gameObject);

        // A fixed offset of -15 on each axis is used as the drift.
        Vector3 driftOffset = new Vector3(-15, -15, 0);
        Vector3 effectPos = ticketUseEffectObject.transform.localPosition + driftOffset;
        tbEffect.PlayAnimation(tbEffect.moveLocalFunc, new TransformData<Vector3>(ticketUseEffectObject.transform.localPosition, effectPos, animationTime, TransformMethod.EaseIn));

        float startSizeX = ticketEffectStartObject.GetComponent<UISprite>().width * ticketEffectStartObject.transform.localScale.x;
        float endSizeX = ticketEffectTargetObject.GetComponent<UISprite>().width * ticketEffectTargetObject.transform.localScale.x;

        // Starts the effect at the start sprite's size relative to the target's. For example, a
        // start width of 50 and a target width of 100 (both scale 1) start it at 0.5 and grow it
        // to the target's scale.
        float startScale = startSizeX / endSizeX;
        tbEffect.PlayAnimation(tbEffect.scaleFunc, new TransformData<float>(startScale, ticketEffectTargetObject.transform.localScale.x, 0.2f, TransformMethod.EaseIn));

        yield return new WaitForSeconds(0.2f);

        yield return new WaitForSeconds(animationTime);

        Vector3 targetPos = ticketEffectTargetObject.gameObject.transform.position;
        tbEffect.PlayAnimation(tbEffect.moveWorldFunc, new TransformData<Vector3>(ticketUseEffectObject.transform.position, targetPos, animationTime, TransformMethod.EaseIn));

        yield return new WaitForSeconds(animationTime);

        tbEffect.PlayAnimation(tbEffect.scaleFunc, new TransformData<float>(ticketEffectTargetObject.transform.localScale.x, ticketEffectTargetObject.transform.localScale.x + 0.3f, 0.2f, TransformMethod.Bounce));

        yield return new WaitForSeconds(0.4f);

        // Hidden after the bounce; SetTournamentData shows it again.
        ticketEffectTargetObject.gameObject.SetActive(false);

        effectPos = ticketUseEffectObject.transform.localPosition + new Vector3(-20, 0, 0);
        tbEffect.PlayAnimation(tbEffect.moveLocalFunc, new TransformData<Vector3>(ticketUseEffectObject.transform.localPosition, effectPos, 0.1f, TransformMethod.EaseOut));

        yield return new WaitForSeconds(0.2f);

        GameSceneSound.Instance.PlaySound(EGameSceneSound.CollectMine);
        SceneSingleton<WorldMapManager>.Instance.OnTournamentStartButtonClicked(tournamentData);

        yield return null;
    }

    /// <summary>
    /// Adds reward tickets only for a successful "TournamentEnter" ad and only while not in game
    /// mode.
    /// </summary>
    void On_AdsManager_Ads_WatchFinished(Notification notification) {
        EAdsResult result = (EAdsResult)notification.userInfo["result"];
        string zoneId = (string)notification.userInfo["zoneId"];
        Dictionary<string, int> watchCountDict = (Dictionary<string, int>)notification.userInfo["watchCountDict"];
        if (result == EAdsResult.Finished && zoneId.Equals("TournamentEnter")) {
            if(SceneSingleton<GameManager>.Instance.isGameMode) {
                return;
            }

            SceneSingleton<UserDataManager>.Instance.PMATicket += GameManager.REWARD_CHARGE_TICKET_COUNT;
            UpdatePMATicket();
        }
    }

    /// <summary>
    /// Hides the loading panel, then shows the ad if it became ready, or the no-ads alert if not.
    /// It removes itself after any result, even one for another zone, so each request is handled
    /// once.
    /// </summary>
    void On_AdsManager_Ads_RequestFinished(Notification notification) {
        EAdsReadyState result = (EAdsReadyState)notification.userInfo["state"];
        string zoneId = (string)notification.userInfo["zoneId"];

        SceneSingleton<LoadingUIPannel>.Instance.Hide();

        if (zoneId.Equals("TournamentEnter")) {
            if (result == EAdsReadyState.NotReady) {
                SceneSingleton<WorldMapManager>.Instance.ShowNoAdsAlertPopup("TournamentEnter");
            }
            else if (result == EAdsReadyState.Ready) {
                if (AdsManager.Instance.IsReady("TournamentEnter")) {
                    AdsManager.Instance.ShowAds("TournamentEnter");
                }
                else {
                    SceneSingleton<WorldMapManager>.Instance.ShowNoAdsAlertPopup("TournamentEnter");
                }
            }
        }

        SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_AdsManager_Ads_RequestFinished);
    }
}
