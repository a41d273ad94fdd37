/*
 * Popup that shows a finished tournament's result and pays its reward in stars. SetData must run
 * first. It stores the TournamentResult, formats the time and rank, and builds the title from the
 * first '/'-separated part of the tournament key. It also computes the reward with the rank-tier
 * table TournamentRankUI uses. The Get button asks NetworkHandler to mark the result received. On
 * success, CreateCollectStarEffectCoroutine spawns one flying effect per batch of up to ten stars.
 * Each batch is credited when its effect lands. When rewardedAmount equals reward, the popup opens
 * the next pending result or closes.
 */
using UnityEngine;
using System.Collections;

public class TournamentRewardPopup : MonoBehaviour
{
	[SerializeField]
	UILabel labelTitle;
	[SerializeField]
	UILabel labelBestTime;
	[SerializeField]
	UILabel labelBestRank;
	[SerializeField]
	UILabel labelRewardAmount;
	[SerializeField]
	UILabel labelNation;
	[SerializeField]
	Collider buttonCollider;

	TournamentResult tournamentResultData;

	[SerializeField]
	GameObject starObject;
	[SerializeField]
	GameObject starCollectEffectPrefabSample;
	[SerializeField]
	GameObject starTargerObject;
	/// <summary>
	/// reward is set by SetData. rewardedAmount grows by each landed batch until it matches reward.
	/// </summary>
	int reward;
	int rewardedAmount = 0;

	void Awake()
	{
		buttonCollider.enabled = true;
	}

	void Start()
	{
		GameSceneSound.Instance.PlaySound(EGameSceneSound.TaDa);
	}

	void Update()
	{
	}

	void OnDestroy()
	{
	}


	public void OnGetButtonClicked()
	{

		// Disabling the collider stops a second request while the first is pending. On failure the
		// popup is destroyed, so the collider is not turned back on.
		buttonCollider.enabled = false;
		SceneSingleton<NetworkHandler>.Instance.updateTournamentResultReceivedAt(tournamentResultData.resultIndex, tournamentResultData.tournamentKey, 
			(NetworkResult result) =>
			{
				bool received = NetworkHandlerCallback.OnUpdateTournamentResultReceivedAt(result);
				if (received)
				{
					Debug.Log("Failed to update tournament clear data");
					int starCount = reward;
					// The coroutine is stopped and started by its string name, because
					// StopCoroutine(string) only affects coroutines started by name.
					StopCoroutine("CreateCollectStarEffectCoroutine");
					StartCoroutine("CreateCollectStarEffectCoroutine", starCount);
				}
				else
				{
					// On failure no stars are paid and the popup closes right away, without
					// checking for other pending results.
					SceneSingleton<WorldMapManager>.Instance.ShowAlertMessagePopup("Failed to get reward!. Please try again later.");
					DestroyObject(this.gameObject);
				}
			});



	}

	public void SetData(TournamentResult tournamentResultData)
	{
		this.tournamentResultData = tournamentResultData;


		int millSec = (int)(tournamentResultData.time % 1 * 1000);
		int sec = (int)tournamentResultData.time % 60;
		int min = (int)tournamentResultData.time / 60;
		labelBestTime.text = string.Format("{0:D2}:{1:D2}:{2:D3}", min, sec, millSec);
		labelBestRank.text = string.Format("{0}", tournamentResultData.ranking);


		// The key needs at least two '/'-separated parts, or keys[1] throws. Only the first part
		// appears in the title.
		string[] keys = tournamentResultData.tournamentKey.Split('/');
		string tournamentWeek = keys[0];
		string tournamentNation = keys[1];

		labelTitle.text = string.Format("'{0} PMA TOUR", tournamentWeek);

		labelNation.text = Localization.Get(tournamentResultData.nation);

		Tournament tournament = SceneSingleton<GameManager>.Instance.GetTournamentData(tournamentResultData.tournamentKey);
		int totalReward = tournament.reward;

		// The tier comes from the result's own ranking. A pool of 1000 at ranking 20 gives
		// (int)17.5 = 17 stars.
		if (tournamentResultData.ranking <= 10)
		{
			reward = (int)(totalReward * 2.5f/100);
		}
		else if( tournamentResultData.ranking <= 30)
		{
			reward = (int)(totalReward * 1.75f/100);
		}
		else if( tournamentResultData.ranking <= 60)
		{
			reward = (int)(totalReward * 1f/100);
		}
		else if( tournamentResultData.ranking <= 100)
		{
			reward = (int)(totalReward *0.25f/100);
		}
		else
		{	
			reward = 0;
		}
		labelRewardAmount.text = string.Format("x{0}", reward);
	
	}

	/// <summary>
	/// While GameManager still lists pending tournament results, the next result popup is opened
	/// before this one is destroyed.
	/// </summary>
	void CheckOtherTournamentRestul()
	{
		if (SceneSingleton<GameManager>.Instance.tournamentResultDataList.Count > 0)
		{
			SceneSingleton<WorldMapManager>.Instance.MakeTournamentResultPopup();
			DestroyObject(this.gameObject);
		}
		else
		{
			DestroyObject(this.gameObject);
		}
	}
	IEnumerator CreateCollectStarEffectCoroutine(object obj)
	{
		int starCount = (int)obj;
		// Example: a reward of 25 gives extraStarCount 5 and effectCount ceil(2.5) = 3, paid as
		// 10, 10 and 5. A reward of 30 gives three batches of 10. A reward of 0 spawns nothing and
		// moves on at once.
		int extraStarCount = starCount % 10;
		int effectCount =(int)Mathf.Ceil(starCount / 10.0f);
		if (effectCount == 0)
		{
			CheckOtherTournamentRestul();
		}

		for (int i = 0; i < effectCount; ++i)
		{
			GameSceneSound.Instance.PlaySound(EGameSceneSound.Flag);

			GameObject starCollectEffectObject = GameObjectPool.Instantiate(starCollectEffectPrefabSample.gameObject); 
			starCollectEffectObject.transform.parent = this.gameObject.transform;
			starCollectEffectObject.transform.localScale = Vector3.one;
			starCollectEffectObject.transform.position = starObject.gameObject.transform.position;
			StarCollectEffect effect =  starCollectEffectObject.GetComponent<StarCollectEffect>();
			int collectStarCount = 10;
			// Only the last batch carries the remainder. When the reward divides by 10 evenly,
			// every batch is 10.
			if (extraStarCount > 0 && i == effectCount -1)
			{
				collectStarCount = extraStarCount;
			}
			effect.collectStarCount = collectStarCount;
			starCollectEffectObject.SetActive(true);
			// Each effect runs in its own coroutine. The yield below spaces the spawns one frame
			// apart, so several batches are in flight at once.
			StartCoroutine("PlayStarCollectAnimationCoroutine", starCollectEffectObject);

			yield return null;
		}
	}

	IEnumerator PlayStarCollectAnimationCoroutine(object obj)
	{
		float animationTime = 0.4f;
		GameObject starCollectEffectObject = (GameObject)obj;
		StarCollectEffect effect =  starCollectEffectObject.GetComponent<StarCollectEffect>();
		int collectStarCount = effect.collectStarCount;

		TransformBehaviour tbEffect = TransformBehaviour.GetTransformBehaviour(starCollectEffectObject.gameObject);
		// The integer Random.Range excludes its upper bound, so each axis is offset by -100 to 99
		// local units.
		Vector3 randomPos = new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), 0);
		Vector3 effectPos = starCollectEffectObject.transform.localPosition + randomPos;

		tbEffect.PlayAnimation<Vector3>(
			tbEffect.moveLocalFunc,
		new TransformData<Vector3>(starCollectEffectObject.transform.localPosition, effectPos, animationTime, TransformMethod.EaseIn));

		// The wait is twice the 0.4s drift before the star flies to the target's world position
		// for another 0.4s.
		yield return new WaitForSeconds(animationTime * 2);

		Vector3 targetPos = starTargerObject.gameObject.transform.position;

		tbEffect.PlayAnimation<Vector3>(
			tbEffect.moveWorldFunc,
		new TransformData<Vector3>(starCollectEffectObject.transform.position, targetPos, animationTime, TransformMethod.EaseIn));

		yield return new WaitForSeconds(animationTime);

		GameObjectPool.Destroy(starCollectEffectObject.gameObject);
		GameSceneSound.Instance.PlaySound(EGameSceneSound.CollectMine);

		// Stars are credited batch by batch as each effect lands, and the property UI is refreshed
		// each time.
		SceneSingleton<UserDataManager>.Instance.Star += collectStarCount;
		SceneSingleton<WorldMapManager>.Instance.UpdatePropertyUI();

		rewardedAmount+=collectStarCount;

		// The end is detected by the running total. For a reward of 25, the third landing brings
		// rewardedAmount to 10 + 10 + 5 = 25.
		if (reward == rewardedAmount)
		{
			CheckOtherTournamentRestul();
		}

		yield return null;
	}
}
