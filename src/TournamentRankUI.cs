/*
 * One row of a tournament leaderboard. SetRankUser fills the row from a RankUser, or blanks it
 * when the user is null. Loading shows a placeholder, and OnReplayButtonClicked uses the stored
 * user to start a replay through WorldMapManager. Rank 1 uses color1st and every other rank uses
 * color2nd. A replay whose mapVersion differs from the nation's current MapVersion is greyed out.
 * Clicking it then sends a localized message to the optional callback instead of playing.
 */
using UnityEngine;

using System;

public class TournamentRankUI : MonoBehaviour
{
	[SerializeField]
	UILabel labelWorldRanking;
	[SerializeField]
	UILabel labelWorldRecordTime;
	[SerializeField]
	UILabel labelWorldRecordUserName;
	[SerializeField]
	GameObject replayButtonObject;
	[SerializeField]
	UISprite spriteNationality;
	[SerializeField]
	UISprite spriteRound;
	[SerializeField]
	GameObject rewardObject;
	[SerializeField]
	UILabel labelRewardAmount;

	private RankUser rankuser;

	/// <summary>
	/// Colors are given as RGBA in the 0..1 range, each channel divided by 255.
	/// </summary>
	private Color color1st = new Color(1, 215/255.0f, 26/255.0f, 255/255.0f);
	private Color color2nd = new Color(145/255.0f, 195/255.0f, 229/255.0f, 255/255.0f);

	public OnTournamentRankUIErrorCallback callback;
	void Start()
	{
	}

	void Update()
	{
	}

	public void SetRankUser(int rank, RankUser user, OnTournamentRankUIErrorCallback callback = null)
	{
		this.callback = callback;

		rankuser = user;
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
			// Example: a time of 83.5 seconds gives millSec 500, sec 23 and min 1, shown as
			// "01:23:500". Minutes are not capped at 60.
			int millSec = (int)(user.time % 1 * 1000);
			int sec = (int)user.time % 60;
			int min = (int)user.time / 60;
			labelWorldRecordTime.text = string.Format("{0:D2}:{1:D2}:{2:D3}", min, sec, millSec);
			labelWorldRecordUserName.text = string.Format("{0}", user.userName);
			if (user.existReplay)
			{
				replayButtonObject.SetActive(true);

				NationInfoData data = SceneSingleton<GameManager>.Instance.GetNationInfoData(user.nation);

				// A mismatched map version still shows the button, only tinted gray.
				// OnReplayButtonClicked makes the same check before playing.
				if (user.mapVersion != data.MapVersion)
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
			if (!string.IsNullOrEmpty(user.nationality))
			{
				spriteNationality.spriteName = user.nationality;
			}
			else
			{
				spriteNationality.spriteName = "Default";
			}
			// The round marker marks only the local user's own entry, and only when that entry's
			// ranking is worse than 3. The check uses user.ranking, not the rank argument.
			if (user.ranking > 3 && user.userId.Equals(SceneSingleton<UserDataManager>.Instance.UID))
			{
				spriteRound.gameObject.SetActive(true);
			}
			else
			{
				spriteRound.gameObject.SetActive(false);
			}
			int reward = 0;
			// Reward tiers as a share of the tournament pool: ranks 1–10 get 2.5%, 11–30 get
			// 1.75%, 31–60 get 1%, 61–100 get 0.25%, and the rest get nothing. With a pool of
			// 1000, rank 5 gets 25 and rank 75 gets (int)2.5 = 2. TournamentRewardPopup uses the
			// same table.
			Tournament tournament = SceneSingleton<GameManager>.Instance.GetTournamentData(rankuser.tournamentKey);
			int totalReward = tournament.reward;
			if (rank <= 10)
			{
				reward = (int)(totalReward * 2.5f/100);
			}
			else if( rank <= 30)
			{
				reward = (int)(totalReward * 1.75f/100);
			}
			else if( rank <= 60)
			{
				reward = (int)(totalReward * 1f/100);
			}
			else if( rank <= 100)
			{
				reward = (int)(totalReward *0.25f/100);
			}
			else
			{	
				reward = 0;
			}

			// Truncation can bring a share down to 0. A pool of 100 at rank 80 gives (int)0.25 =
			// 0, which hides the reward icon.
			if (reward > 0) 
			{
				rewardObject.SetActive(true);
				labelRewardAmount.text = string.Format("x{0}", reward);
			} 
			else 
			{
				rewardObject.SetActive(false);
			}
		}
		else 
		{
			labelWorldRecordTime.text = "--:--:---";
			labelWorldRecordUserName.text = string.Empty;
			replayButtonObject.SetActive(false);
			spriteNationality.gameObject.SetActive(false);	
			spriteRound.gameObject.SetActive(false);
			rewardObject.SetActive(false);
		}
	}
	/// <summary>
	/// Uses the same color rule as SetRankUser and hides every extra element. rankuser is left as
	/// it was.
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
		rewardObject.SetActive(false);
	}
	public void OnReplayButtonClicked()
	{
		GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);

		if (rankuser != null)
		{
			if (rankuser.existReplay)
			{
				NationInfoData data = SceneSingleton<GameManager>.Instance.GetNationInfoData(rankuser.nation);

				// On a version mismatch, "{map_version}" in the localized text is replaced with
				// the record's version. The method returns whether or not a callback was supplied.
				if (rankuser.mapVersion != data.MapVersion)
				{
					if (callback != null) 
					{
						string text = Localization.Get("invalid_record_1");
						text = text.Replace("{map_version}", rankuser.mapVersion.ToString());
						callback(text);
					}
					return;
				}
					
				// The replay is started first, then the replay event is reported for the record's
				// nation.
				SceneSingleton<WorldMapManager>.Instance.PlayReplayDate(rankuser);
				SceneSingleton<EventTrackingManager>.Instance.EventReplay(rankuser.nation);
			}
		}
	}
}
