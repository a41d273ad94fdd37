/*
 * Success popup after a tournament run. SetData shows the run time and the best time, then reports
 * to the server. If there is no stored WorldRankingMe or the run is no slower, the record is
 * uploaded with replay data. Otherwise only the user's existing record is fetched. In both cases
 * the first RankUser in the reply sets the rank label and WorldMapManager's tournament button
 * ranking. An empty reply leaves a retry message.
 */
using UnityEngine;
using System.Collections.Generic;


using System;
public class TournamentSuccessPopup : MonoBehaviour 
{
	[SerializeField]
	UILabel labelCurrentTime;
	[SerializeField]
	UILabel labelBestTime;
	[SerializeField]
	UILabel labelBestRank;
	[SerializeField]
	UILabel labelNation;
	[SerializeField]
	GameObject shareButton;

	[SerializeField]
	GameObject fireworkEffectPrefabSample;

	[SerializeField]
	GameObject sharePopupPrefabSample;

	Nation _nation;

	void Awake()
	{
	}

	void Start()
	{
	}

	void Update()
	{

	}

	void OnDestroy()
	{
	}



	public void OnWorldMapButtonClicked()
	{
		// DestroyObject takes effect after the current frame, so TileManager is still called after
		// it.
		DestroyObject(this.gameObject);
		SceneSingleton<TileManager>.Instance.OnWorldMapButtonClicked();

	}
	public void OnRestartButtonClicked()
	{
		DestroyObject(this.gameObject);
		SceneSingleton<TileManager>.Instance.OnRestartButtonClicked();

	}


	public void SetData(Nation nation, Tournament tournamentData, double currentTime)
	{
		_nation = nation;

		// Example: 65.25 seconds gives 250 ms, 5 s and 1 min, shown as "01:05:250".
		int millSec = (int)(currentTime % 1 * 1000);
		int sec = (int)currentTime % 60;
		int min = (int)currentTime / 60;
		labelCurrentTime.text = string.Format("{0:D2}:{1:D2}:{2:D3}", min, sec, millSec);

		labelNation.text = Localization.Get(nation.NationName);

		bool thisRecord = false;
		double bestTime = 0;
		// A tie with the stored best counts as a new record, because the comparison uses <=.
		if (_nation.WorldRankingMe == null || currentTime <= _nation.WorldRankingMe.time)
		{
			bestTime= currentTime;
			thisRecord = true;
		}
		else
		{
			bestTime = _nation.WorldRankingMe.time;
		}

		millSec = (int)(bestTime % 1 * 1000);
		sec = (int)bestTime % 60;
		min = (int)bestTime / 60;
		labelBestTime.text = string.Format("{0:D2}:{1:D2}:{2:D3}", min, sec, millSec);

		if (!thisRecord)
		{
			// This placeholder stays until the record query answers.
			labelBestRank.text = "Loading.";
			SceneSingleton<NetworkHandler>.Instance.selectTournamentMyRecords(tournamentData.nation, tournamentData.tournamentKey,
				(NetworkResult result) =>
			{
				List<RankUser> list = NetworkHandlerCallback.OnSelectNationRecords(result);
				if (list.Count == 0)
				{
					labelBestRank.text = "Please refresh later.!";
				}
				else
				{
					RankUser rankUser = list[0];
					labelBestRank.text = string.Format("{0}", rankUser.ranking);
					SceneSingleton<WorldMapManager>.Instance.UpdateTournamentButtonRanking(rankUser.ranking);
				}
				
			});
		}
		else
		{
			// The record carries the nation name, this run's time and the user's last used palette
			// color.
			ClearNationData data = new ClearNationData(_nation.NationName, currentTime, SceneSingleton<UserDataManager>.Instance.LastUsedPaletteColor);

			string replayData = SceneSingleton<ReplayManager>.Instance.GetReplayData();
			string replayDataCompressed = string.Empty;
			bool compressed = false;

			try
			{
				// The replay is GZip-compressed and then Base64-encoded. If that throws, the raw
				// string is sent instead and compressed is false, so the server can tell which
				// form it got.
				byte[] compress = GZipCompressor.Compress(replayData);

				replayDataCompressed = Convert.ToBase64String(compress);

				Debug.Log("[BASE64] - " + replayDataCompressed);

				compressed = true;
			}
			catch (Exception e)
			{
				Debug.Log(e.ToString());
				compressed = false;
				replayDataCompressed = replayData;

			}

			SceneSingleton<NetworkHandler>.Instance.updateTournamentRecordWithReplay(data, tournamentData.tournamentKey, replayDataCompressed, compressed,
				(NetworkResult result) =>
				{
					List<RankUser> list = NetworkHandlerCallback.OnSelectNationRecords(result);
					if (list.Count == 0)
					{
						Debug.Log("Failed to update tournament clear data");
						labelBestRank.text = "Please refresh later.!";
					}
					else
					{
						RankUser rankUser = list[0];
						labelBestRank.text = string.Format("{0}", rankUser.ranking);
						SceneSingleton<WorldMapManager>.Instance.UpdateTournamentButtonRanking(rankUser.ranking);
					}


				});

		}
	}
	public void OnShareButtonClicked ()
	{
		SceneSingleton<TileManager>.Instance.OnShareButtonClicked(base.gameObject);
	}
}
