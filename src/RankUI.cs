/*
 * Fills one leaderboard row: rank, record time, user name, nationality flag, a marker for the
 * local player and a replay button. SetRankUser draws a loaded entry, or a placeholder row for a
 * null user. Loading draws an interim row. The replay handler either starts the stored user's
 * replay on the world map or reports a map version mismatch through the callback given to
 * SetRankUser.
 */
using UnityEngine;

public class RankUI : MonoBehaviour {

    [SerializeField]
    private UILabel labelWorldRanking;

    [SerializeField]
    private UILabel labelWorldRecordTime;

    [SerializeField]
    private UILabel labelWorldRecordUserName;

    [SerializeField]
    private GameObject replayButtonObject;

    [SerializeField]
    private UISprite spriteNationality;

    [SerializeField]
    private UISprite spriteRound;


    private RankUser rankuser;

    /// <summary>
    /// Rank 1 gets the first color for its rank and time labels, and every other rank the second.
    /// Components are 0 to 255 values scaled to the 0 to 1 range.
    /// </summary>
    private Color color1st = new Color(255.0f / 255.0f, 215.0f/255.0f, 26.0f/255.0f, 255/255f);
    private Color color2nd = new Color(145.0f / 255.0f, 195.0f /255.0f, 229.0f /255.0f, 255/255f);
    
    public OnRankUIErrorCallback callback;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetRankUser(int rank, RankUser user, OnRankUIErrorCallback callback)
    {
        this.callback = callback;
        this.rankuser = user;
        if (rank == 1)
        {
            labelWorldRanking.color = color1st;
            labelWorldRecordTime.color = color1st;
        }
        else
        {
            labelWorldRanking.color = color2nd;
            labelWorldRecordTime.color = color2nd;
        }
        labelWorldRanking.text = string.Format("{0}.", rank);
        
        if (user != null)
        {
            // Splits the time into minutes, seconds and milliseconds. For example, 75.25 gives 1,
            // 15 and 250, shown as "01:15:250". Minutes are not capped, so times over an hour keep
            // counting up.
            int milliseconds = (int)((user.time % 1) * 1000);
            int sec = ((int)user.time) % 60;
            int minutes = ((int)user.time) / 60;
            labelWorldRecordTime.text = string.Format("{0:D2}:{1:D2}:{2:D3}", minutes, sec, milliseconds);
            labelWorldRecordUserName.text = string.Format("[{0}]", user.userName);

            if (user.existReplay)
            {
                replayButtonObject.SetActive(true);

                NationInfoData nationInfoData = SceneSingleton<GameManager>.Instance.GetNationInfoData(user.nation);
                // A replay recorded on a different map version from the current nation data is
                // still shown but greyed, and the click handler refuses to play it.
                if(user.mapVersion != nationInfoData.MapVersion)
                {
                    replayButtonObject.GetComponent<UISprite>().color = Color.gray;
                }
                else
                {
                    replayButtonObject.GetComponent<UISprite>().color = Color.white;
                }

            }
            else
            {
                replayButtonObject.SetActive(false);
            }

            spriteNationality.gameObject.SetActive(true);
            // A null or empty nationality falls back to the sprite named Default.
            if (!string.IsNullOrEmpty(user.nationality))
            {
                spriteNationality.spriteName = user.nationality;
            }
            else
            {
                spriteNationality.spriteName = "Default";
            }

            // The round marker highlights the local user's own row, matched by user ID.
            if (user.userId.Equals(SceneSingleton<UserDataManager>.Instance.UID))
            {
                spriteRound.gameObject.SetActive(true);
            }
            else
            {
                spriteRound.gameObject.SetActive(false);
            }
        }
        else
        {
            // With no user, the row still shows its rank and color but clears every detail.
            labelWorldRecordTime.text = "--:--:---";
            labelWorldRecordUserName.text = string.Empty;
            replayButtonObject.SetActive(false);
            spriteNationality.gameObject.SetActive(false);
            spriteRound.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Uses the same rank coloring as SetRankUser but leaves the stored user and callback from any
    /// earlier call.
    /// </summary>
    public void Loading(int rank)
    {
        if (rank == 1)
        {
            labelWorldRanking.color = color1st;
            labelWorldRecordTime.color = color1st;
        }
        else
        {
            labelWorldRanking.color = color2nd;
            labelWorldRecordTime.color = color2nd;
        }
        labelWorldRanking.text = string.Format("{0}.", rank);
        
        labelWorldRecordTime.text = "Loading...";
        labelWorldRecordUserName.text = string.Empty;
        replayButtonObject.SetActive(false);
        spriteNationality.gameObject.SetActive(false);
        spriteRound.gameObject.SetActive(false);
    }

    public void OnReplayButtonClicked()
    {
        GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);

        if (rankuser != null && rankuser.existReplay)
        {
            NationInfoData nationInfoData = SceneSingleton<GameManager>.Instance.GetNationInfoData(rankuser.nation);
            if (rankuser.mapVersion != nationInfoData.MapVersion)
            {
                if (callback != null)
                {
                    string errMsg = Localization.Get("invalid_record_1", true);
                    // The {map_version} placeholder in the localized text becomes the record's
                    // version. With no callback, the mismatch is dropped without a message.
                    errMsg = errMsg.Replace("{map_version}", rankuser.mapVersion.ToString());

                    callback(errMsg);
                }
                return;
            }

            SceneSingleton<WorldMapManager>.Instance.PlayReplayDate(rankuser);
            SceneSingleton<EventTrackingManager>.Instance.EventReplay(rankuser.nation);
        }
    }

}
