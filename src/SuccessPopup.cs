/*
 * Runs the level-clear results popup. SetData must be called after the popup is created: it
 * formats the clear and best times, works out the mine and star totals from the nation info, the
 * clear record and the plate bonus, and stores them in reward_mine and reward_star. Start copies
 * the user's mine, star and star-reward-mine counts into the current* fields for display and
 * starts an endless firework coroutine. The collect button credits UserDataManager at once, then
 * spawns pooled effects whose animation coroutines advance the displayed counts as each effect
 * lands. A finished DoubleMines rewarded ad, reported through NotificationCenter, multiplies
 * reward_mine by five before collection.
 */
#define USE_AD

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SuccessPopup : MonoBehaviour
{
    [SerializeField] private UILabel labelCurrentTime;
    [SerializeField] private UILabel labelBestTime;
    [SerializeField] private GameObject shareButton;
    
    [SerializeField] private GameObject fireworkEffectPrefabSample;
    [SerializeField] private GameObject effectStartPos;
    [SerializeField] private UILabel labelTotalMineCount;
    [SerializeField] private UILabel labelTotalStarCount;
    [SerializeField] private UILabel labelCollectedMineCount;
    [SerializeField] private UILabel labelFirstClearStarCount;
    [SerializeField] private UILabel labelPlateBonusMineCount;
    [SerializeField] private UILabel labelPlateBonusStarCount;

    [SerializeField] private GameObject mineObject;
    [SerializeField] private GameObject starObject;
    [SerializeField] private GameObject mineTargetObject;
    [SerializeField] private GameObject starTargerObject;

    [SerializeField] private GameObject starRewardMineObject;
    [SerializeField] private GameObject starRewardMineIconObject;
    [SerializeField] private GameObject starRewardMineAnimationObject;
    [SerializeField] private UIProgressBar starRewardMineProgressbar;

    [SerializeField] private UILabel userMineCountLabel;
    [SerializeField] private UILabel userStarCountLabel;
    [SerializeField] private UILabel userStarRewardMineCountLabel;

    [SerializeField] private GameObject mineCollectEffectPrefabSample;
    [SerializeField] private GameObject starCollectEffectPrefabSample;

    [SerializeField] private GameObject homeButtonObject;
    [SerializeField] private GameObject retryButtonObject;
    [SerializeField] private GameObject nextButtonObject;

    [SerializeField] private GameObject adButtonObject;
    [SerializeField] private GameObject collectButtonObject;
    [SerializeField] private UILabel doubleMineCountLabel;
    [SerializeField] private GameObject sharePopupPrefabSample;

    /// <summary>
    /// reward_mine and reward_star hold the totals set by SetData, including the plate bonus and
    /// any ad multiplier, that the collect coroutines credit.
    /// </summary>
    private int reward_mine;
    private int reward_star;
    /// <summary>
    /// Number of mine effects still in flight; CreateCollectMineEffectCoroutine sets it, each
    /// landing decrements it, and the reward-star animation polls it so it waits until every mine
    /// has arrived.
    /// </summary>
    private int check_effect_count;
    /// <summary>
    /// Display-side counters taken from UserDataManager in Start and advanced per landed effect, so
    /// the labels count up while the stored totals are already updated.
    /// </summary>
    private int currentStarRewardMine;
    private int currentMine;
    private int currentStar;

    /// <summary>
    /// Set by SetData; the button handlers read its NationName, so SetData must run before collect
    /// or double-mine is clicked.
    /// </summary>
    private Nation _nation;

	private void Awake()
	{
        // The observer stays registered for the popup's lifetime and is removed in OnDestroy.
        NotificationCenter notiCenter = SceneSingleton<NotificationCenter>.Instance;
		if (notiCenter != null)
		{
            notiCenter.AddObserver(On_AdsManager_Ads_WatchFinished, Message.AdsManager_Ads_WatchFinished, null);
		}
    }
	// Use this for initialization
	void Start ()
	{
		adButtonObject.SetActive(true);
		// The delegate's Method.Name gives the coroutine's name, so it can be started by string
		// and later stopped by the same string in OnDestroy; stopping first keeps only one
		// firework loop running.
		System.Func<IEnumerator> playFirework = PlayFireworkAnimation;
        StopCoroutine(playFirework.Method.Name);
		StartCoroutine(playFirework.Method.Name);
		
		currentMine = SceneSingleton<UserDataManager>.Instance.Mine;
		userMineCountLabel.text = string.Format("{0:N0}", currentMine);

		currentStar = SceneSingleton<UserDataManager>.Instance.Star;
		userStarCountLabel.text = string.Format("{0:N0}", currentStar);

		currentStarRewardMine = SceneSingleton<UserDataManager>.Instance.StarRewardMine;
        // Fraction of the way to the next star earned from mines; e.g. 30 of 100 gives 0.3, shown
        // as "30%" and used as the progress bar value.
        float percent = ((float)currentStarRewardMine) / ((float)SceneSingleton<GameManager>.Instance.REWARD_MINE_PER_STAR);
		userStarRewardMineCountLabel.text = string.Format("{0:N0}%", percent * 100.0f);
		starRewardMineProgressbar.value = percent;

		// Only the collect and ad buttons are offered until the rewards are collected.
		homeButtonObject.SetActive(false);
		retryButtonObject.SetActive(false);
		nextButtonObject.SetActive(false);

		collectButtonObject.SetActive(true);
    }
	
	// Update is called once per frame
	void Update ()
	{
		
    }

	private void OnDestroy()
	{
        NotificationCenter notiCenter = SceneSingleton<NotificationCenter>.Instance;
		if (notiCenter != null)
		{
			notiCenter.RemoveObserver(On_AdsManager_Ads_WatchFinished);
		}
		
		// Only a coroutine started by name can be stopped by name, which is why Start uses the
		// string form.
		System.Func<IEnumerator> playFirework = PlayFireworkAnimation;
		StopCoroutine(playFirework.Method.Name);
	}

	public void OnWorldMapButtonClicked()
	{
		// The popup removes itself before handing navigation to TileManager.
		DestroyObject(gameObject);
		SceneSingleton<TileManager>.Instance.OnWorldMapButtonClicked();
	}
    
	public void OnRestartButtonClicked()
	{
		DestroyObject(gameObject);
        SceneSingleton<TileManager>.Instance.OnRestartButtonClicked();
    }
	
	public void OnNextButtonClicked()
	{
		DestroyObject(gameObject);
		SceneSingleton<TileManager>.Instance.OnWorldMapButtonClicked();
		// Returns to the world map, then raises WorldMapManager's select event to move on.
		SceneSingleton<WorldMapManager>.Instance.OnSelectEvent();
	}
	
	public void OnCollectButtonClicked()
	{
		// Mine and star effects run concurrently; each is stopped by name first, so a repeat click
		// restarts the coroutine rather than duplicating it.
		System.Func<IEnumerator> collectMine = CreateCollectMineEffectCoroutine;
		StopCoroutine(collectMine.Method.Name);
		StartCoroutine(collectMine.Method.Name);
		
		System.Func<IEnumerator> collectStar = CreateCollectStarEffectCoroutine;
		StopCoroutine(collectStar.Method.Name);
		StartCoroutine(collectStar.Method.Name);

        homeButtonObject.SetActive(true);

        var nationInfoData = SceneSingleton<GameManager>.Instance.GetNationInfoData(_nation.NationName);
        // MapType 1 maps offer a next button and all others a retry button, shown beside the home
        // button.
        if (nationInfoData.MapType == (int)EMapType.eventmap)
		{
			nextButtonObject.SetActive(true);
		}
		else
		{
			retryButtonObject.SetActive(true);
		}
		adButtonObject.SetActive(false);
		collectButtonObject.SetActive(false);
	}
	public void OnDoubleMineButtonClicked()
	{
        var nationInfoData = SceneSingleton<GameManager>.Instance.GetNationInfoData(_nation.NationName);
        // The tracking event is chosen by MapType: 0 and 1 each report to their own event, and
        // other types send none.
        if (nationInfoData.MapType == (int)EMapType.nation)
        {
            SceneSingleton<EventTrackingManager>.Instance.EventDoubleMineAd(_nation.NationName);
        }
        else if (nationInfoData.MapType == (int)EMapType.eventmap)
        {
            SceneSingleton<EventTrackingManager>.Instance.Double_Mine_Ad_EventMap(_nation.NationName);
        }
		// If the ad is not loaded yet, a one-shot request-finished observer is registered and the
		// loading panel stays up until On_AdsManager_Ads_RequestFinished hides it and shows either
		// the ad or the no-ads popup.
		if(AdsManager.Instance.IsReady("DoubleMines"))
		{
			AdsManager.Instance.ShowAds("DoubleMines");
		}
		else
		{
			var notiCenter = SceneSingleton<NotificationCenter>.Instance;
			if (notiCenter != null)
			{
				notiCenter.AddObserver(On_AdsManager_Ads_RequestFinished, Message.AdsManager_Ads_RequestFinished, null);
				SceneSingleton<LoadingUIPannel>.Instance.Show();
				AdsManager.Instance.LoadAd("DoubleMines");
			}
			else
			{
				SceneSingleton<TileManager>.Instance.ShowNoAdsAlertPopup("DoubleMines");
			}
		}
	}

	public void OnEffectButtonClicked()
	{
		// Overwrites the rewards with a fixed 100 mines and 10 stars and runs the same collect
		// coroutines, crediting UserDataManager with those amounts.
		reward_mine = 100;
		reward_star = 10;
		System.Func<IEnumerator> collectMine = CreateCollectMineEffectCoroutine;
		StopCoroutine(collectMine.Method.Name);
		StartCoroutine(collectMine.Method.Name);
		
		System.Func<IEnumerator> collectStar = CreateCollectStarEffectCoroutine;
		StopCoroutine(collectStar.Method.Name);
		StartCoroutine(collectStar.Method.Name);
	}
	
	public void SetData(Nation nation, RawMapData rawMapData, double currentTime)
	{
        _nation = nation;
		// Splits seconds into minutes, seconds and milliseconds; e.g. 75.25 gives 1, 15 and 250,
		// shown as "01:15:250".
		int milisecond = (int)((currentTime % 1) * 1000);
		int second = (int)currentTime % 60;
		int minute = (int)currentTime / 60;
		labelCurrentTime.text = string.Format("{0:D2}:{1:D2}:{2:D3}", minute, second, milisecond);
		
		var clearNationData = SceneSingleton<UserDataManager>.Instance.GetClearNationData(nation);
		double bestTime = 0;
		// With no prior clear, or with a time equal to or faster than the stored one, the current
		// time becomes the best time.
		if (clearNationData == null || currentTime <= clearNationData.time)
		{
			bestTime = currentTime;
		}
		else
		{
			bestTime = clearNationData.time;
		}
		milisecond = (int)((bestTime % 1) * 1000);
		second = (int)bestTime % 60;
		minute = (int)bestTime / 60;
		labelBestTime.text = string.Format("{0:D2}:{1:D2}:{2:D3}", minute, second, milisecond);
		
		int first_clear_star = rawMapData.CalcWinGrade((int)bestTime);
		int usingPlateIdx = SceneSingleton<UserDataManager>.Instance.UsingPlate;
		PlateItemData plateItemData = SceneSingleton<GameManager>.Instance.GetPlateItemData(usingPlateIdx);
		
		var nationInfoData = SceneSingleton<GameManager>.Instance.GetNationInfoData(nation.NationName);

        // These locals shadow the fields of the same names; the fields are set only at the end,
        // from the totals.
        int reward_mine = nationInfoData.Mine;
		int bonus_mine = plateItemData.BonusMine;
		int reward_star = nationInfoData.Grade;

        // The base star reward is the nation's grade, fixed at 5 on MapType 1 maps and set to zero
        // once the nation has been cleared before, so only a first clear earns it; the plate's
        // bonus star is always added.
        if (nationInfoData.MapType == (int)EMapType.eventmap)
		{
			reward_star = 5;
		}

		if (clearNationData != null)
		{
			reward_star = 0;
		}
		int bonus_star = plateItemData.BonusStar;
		int reward_total_star = reward_star + bonus_star;
		int reward_total_mine = reward_mine + bonus_mine;
		
		labelTotalMineCount.text = string.Format("{0:N0}", reward_total_mine);
		labelTotalStarCount.text = string.Format("{0:N0}", reward_total_star);
		
		// Zero amounts show "-" instead of "0".
		if (reward_star > 0)
		{
			labelFirstClearStarCount.text = string.Format("{0:N0}", reward_star);
		}
		else
		{
			labelFirstClearStarCount.text = "-";
		}
		
		labelCollectedMineCount.text = string.Format("{0:N0}", reward_mine);
		
		if (bonus_mine > 0)
		{
			labelPlateBonusMineCount.text = string.Format("{0:N0}", bonus_mine);
		}
		else
		{
			labelPlateBonusMineCount.text = "-";
		}
		
		if (bonus_star > 0)
		{
			labelPlateBonusStarCount.text = string.Format("{0:N0}", bonus_star);
		}
		else
		{
			labelPlateBonusStarCount.text = "-";
		}
		
		this.reward_mine = reward_total_mine;
		this.reward_star = reward_total_star;
		// Shows the total the ad would give, five times the current mine reward.
		doubleMineCountLabel.text = string.Format("{0:N0}", this.reward_mine * 5);
	}
	
	private void CreateFireworkEffect(Vector3 startPos, Vector3 targetPos)
	{
        // The pooled firework is parented to the popup, so startPos and targetPos are read in the
        // popup's local space.
        GameObject fireworkEffectObject = GameObjectPool.Instantiate(fireworkEffectPrefabSample.gameObject);
        fireworkEffectObject.transform.parent = this.gameObject.transform;
        fireworkEffectObject.transform.localScale = Vector3.one;
        fireworkEffectObject.transform.localPosition = startPos;
        MineFireworkEffect effect = fireworkEffectObject.GetComponent<MineFireworkEffect>();
        effect.startPos = startPos;
        effect.explosionPos = targetPos;
        fireworkEffectObject.SetActive(true);
        effect.PlayEffect();
	}
	
	private IEnumerator PlayFireworkAnimation()
	{
		while (true)
		{
			// Loops until stopped, firing a rocket every 0.3 to 0.7 s toward a point with x in
			// -300..300 and y in 250..300, truncated to whole units.
			float randWaitTime = Random.Range(0.3f, 0.7f);
			Vector3 targetPos = new Vector3((int)Random.Range(-300f, 300f), (int)Random.Range(250f, 300f), 0f);
			CreateFireworkEffect(effectStartPos.transform.localPosition, targetPos);
			yield return new WaitForSeconds(randWaitTime);
		}
	}
    
	private IEnumerator CreateCollectMineEffectCoroutine()
	{
        // The stored mine total is credited up front; the label catches up as the effects land.
        SceneSingleton<UserDataManager>.Instance.Mine += reward_mine;
		int starRewardMine = SceneSingleton<UserDataManager>.Instance.StarRewardMine;
		// Stars earned by crossing the threshold; e.g. with REWARD_MINE_PER_STAR of 100, 80
		// carried and 45 rewarded, (80 + 45) / 100 credits 1 star. Integer division drops the
		// remainder.
		int reward_starRewardMine = (currentStarRewardMine + reward_mine) / SceneSingleton<GameManager>.Instance.REWARD_MINE_PER_STAR;
        SceneSingleton<UserDataManager>.Instance.Star += reward_starRewardMine;
		// Mines fly in groups of ten, with the remainder in the last group; e.g. 23 gives three
		// effects carrying 10, 10 and 3, while 20 gives two effects of 10. Zero mines spawn no
		// effects and leave check_effect_count at zero.
		int mineCount = reward_mine;
        int extraMineCOunt = mineCount % 10;
        int effectCount = (int)Mathf.Ceil(mineCount / 10.0f);
        check_effect_count = effectCount;
		for (int i = 0; i < effectCount; ++i)
		{
			GameSceneSound.Instance.PlaySound(EGameSceneSound.Flag);
	        GameObject mineCollectEffectObject = GameObjectPool.Instantiate(mineCollectEffectPrefabSample.gameObject);
	        mineCollectEffectObject.transform.parent = this.gameObject.transform;
	        mineCollectEffectObject.transform.localScale = Vector3.one;
	        mineCollectEffectObject.transform.position = mineObject.gameObject.transform.position;
	        MineCollectEffect effect = mineCollectEffectObject.GetComponent<MineCollectEffect>();
	        int collectMineCount = 10;
	        if (extraMineCOunt > 0 && i == effectCount - 1)
	        {
		        collectMineCount = extraMineCOunt;
	        }
			effect.collectMineCount = collectMineCount;
	        mineCollectEffectObject.SetActive(true);
			System.Func<object, IEnumerator> PlayAnimation = PlayMineCollectAnimationCoroutine;
			// Started by name because StartCoroutine(string, object) passes the effect object as
			// the single argument.
			StartCoroutine(PlayAnimation.Method.Name, mineCollectEffectObject);
			
			// Yields one frame between spawns so the effects launch staggered.
			yield return null;
		}
	}
	
	private IEnumerator PlayMineCollectAnimationCoroutine(object obj)
	{
		// Each effect bursts to a random offset in 0.4 s, holds for the rest of the 0.8 s wait,
		// then flies to the target in 0.4 s.
		float animationTime = 0.4f;
		
		GameObject mineCollectEffectObject = (GameObject)obj;
		MineCollectEffect effect = mineCollectEffectObject.GetComponent<MineCollectEffect>();
		int collectMineCount = effect.collectMineCount;

		TransformBehaviour tbEffect = TransformBehaviour.GetTransformBehaviour(mineCollectEffectObject.gameObject);
		
		// Unity's integer Random.Range excludes the maximum, so offsets run from -100 to 99.
		Vector3 randomPos = new Vector3(Random.Range(-100, 100), Random.Range(-100,100), 0f);
		Vector3 effectPos = mineCollectEffectObject.transform.localPosition + randomPos;
		tbEffect.PlayAnimation<Vector3>(tbEffect.moveLocalFunc, new TransformData<Vector3>(mineCollectEffectObject.transform.localPosition,
			effectPos, animationTime, TransformMethod.EaseIn));
		
		yield return new WaitForSeconds(animationTime * 2);
		
		Vector3 targetPos = mineTargetObject.gameObject.transform.position;
		tbEffect.PlayAnimation<Vector3>(tbEffect.moveWorldFunc, new TransformData<Vector3>(mineCollectEffectObject.transform.position,
			targetPos, animationTime, TransformMethod.EaseIn));
		yield return new WaitForSeconds(animationTime);

		GameObjectPool.Destroy(mineCollectEffectObject.gameObject);
		GameSceneSound.Instance.PlaySound(EGameSceneSound.CollectMine);
		
		currentMine += collectMineCount;
        userMineCountLabel.text = string.Format("{0:N0}", currentMine);
        // Decrementing here, after the count is shown, is what releases the waiting reward-star
        // animations.
        check_effect_count--;

        // Landed mines fill the star-reward bar. Each time it reaches REWARD_MINE_PER_STAR, the
        // icon pulses, a reward star is spawned, and the whole multiples are subtracted so the bar
        // restarts from the remainder; e.g. 95 + 10 with 100 per star pulses and leaves 5, shown
        // as 5%. Only one reward star is spawned per landing, however large checkCount is.
        currentStarRewardMine += collectMineCount;
        int checkCount = currentStarRewardMine / SceneSingleton<GameManager>.Instance.REWARD_MINE_PER_STAR;
		if (checkCount > 0)
		{
			StartCoroutine(PlayCreateStarInRewardIcon());
			CreateCollectRewardStarEffect();

			currentStarRewardMine = currentStarRewardMine - (SceneSingleton<GameManager>.Instance.REWARD_MINE_PER_STAR * checkCount);
		}
		float percent = ((float)currentStarRewardMine) / ((float)SceneSingleton<GameManager>.Instance.REWARD_MINE_PER_STAR);
		userStarRewardMineCountLabel.text = string.Format("{0:N0}%", percent * 100.0f);
		starRewardMineProgressbar.value = percent;
		
		yield return null;
	}
	
	private IEnumerator CreateCollectStarEffectCoroutine()
	{
        // Stars are credited to the stored total at once; one effect per star is spawned a frame
        // apart, and each adds 1 to the label on arrival.
        SceneSingleton<UserDataManager>.Instance.Star += reward_star;
        int effectCount = reward_star;
		for (int i = 0; i < effectCount; ++i)
		{
			GameSceneSound.Instance.PlaySound(EGameSceneSound.Flag);
	        GameObject starCollectEffectObject = GameObjectPool.Instantiate(starCollectEffectPrefabSample.gameObject);
	        starCollectEffectObject.transform.parent = this.gameObject.transform;
	        starCollectEffectObject.transform.localScale = Vector3.one;
	        starCollectEffectObject.transform.position = starObject.gameObject.transform.position;
	        StarCollectEffect effect = starCollectEffectObject.GetComponent<StarCollectEffect>();
			effect.collectStarCount = 1;
            starCollectEffectObject.SetActive(true);
			System.Func<object, IEnumerator> PlayAnimation = PlayStarCollectAnimationCoroutine;
			StartCoroutine(PlayAnimation.Method.Name, starCollectEffectObject);

			yield return null;
		}
	}
	
	private IEnumerator PlayStarCollectAnimationCoroutine(object obj)
	{
		float animationTime = 0.4f;

		GameObject starCollectEffectObject = (GameObject)obj;
		StarCollectEffect effect = starCollectEffectObject.GetComponent<StarCollectEffect>();
		int collectStarCount = effect.collectStarCount;

		TransformBehaviour tbEffect = TransformBehaviour.GetTransformBehaviour(starCollectEffectObject.gameObject);

		Vector3 randomPos = new Vector3(Random.Range(-100, 100), Random.Range(-100,100), 0f);
        Vector3 effectPos = starCollectEffectObject.transform.localPosition + randomPos;
		tbEffect.PlayAnimation<Vector3>(tbEffect.moveLocalFunc, new TransformData<Vector3>(starCollectEffectObject.transform.localPosition,
			effectPos, animationTime, TransformMethod.EaseIn));
		
		yield return new WaitForSeconds(animationTime * 2);
		
		Vector3 targetPos = starTargerObject.gameObject.transform.position;
		tbEffect.PlayAnimation<Vector3>(tbEffect.moveWorldFunc, new TransformData<Vector3>(starCollectEffectObject.transform.position,
			targetPos, animationTime, TransformMethod.EaseIn));
		yield return new WaitForSeconds(animationTime);
		
		
		GameObjectPool.Destroy(starCollectEffectObject.gameObject);
		GameSceneSound.Instance.PlaySound(EGameSceneSound.CollectMine);
		
		currentStar += collectStarCount;
        userStarCountLabel.text = string.Format("{0:N0}", currentStar);
        
        yield return null;
	}
	
	private void CreateCollectRewardStarEffect()
	{
		GameSceneSound.Instance.PlaySound(EGameSceneSound.Flag);
        GameObject starCollectEffectObject = GameObjectPool.Instantiate(starCollectEffectPrefabSample.gameObject);
        // Parented to the reward icon, so the effect starts at the icon (local zero) and moves to
        // starRewardMineObject's local position plus a random offset.
        starCollectEffectObject.transform.parent = starRewardMineIconObject.transform;
        starCollectEffectObject.transform.localScale = Vector3.one;
        StarCollectEffect effect = starCollectEffectObject.GetComponent<StarCollectEffect>();
        effect.collectStarCount = 1;
        starCollectEffectObject.SetActive(true);
        System.Func<object, IEnumerator> PlayAnimation = PlayStarCollectAnimationCoroutinebyReward;
        StartCoroutine(PlayAnimation.Method.Name, starCollectEffectObject);
	}
	
	private IEnumerator PlayStarCollectAnimationCoroutinebyReward(object obj)
	{
		float animationTime = 0.4f;

		GameObject starCollectEffectObject = (GameObject)obj;
		StarCollectEffect effect = starCollectEffectObject.GetComponent<StarCollectEffect>();
		int collectStarCount = effect.collectStarCount;

		TransformBehaviour tbEffect = TransformBehaviour.GetTransformBehaviour(starCollectEffectObject.gameObject);

		Vector3 randomPos = new Vector3(Random.Range(-100, 100), Random.Range(-100,100), 0f);
		Vector3 effectPos = starRewardMineObject.transform.localPosition + randomPos;
		tbEffect.PlayAnimation<Vector3>(tbEffect.moveLocalFunc, new TransformData<Vector3>(Vector3.zero,
			effectPos, animationTime, TransformMethod.EaseIn));
		
		// Holds at its burst position until every mine effect has landed, so reward stars fly to
		// the star counter last.
		while (check_effect_count > 0)
		{
			yield return null;
		}
		
		yield return new WaitForSeconds(animationTime * 2);
		
		Vector3 targetPos = starTargerObject.gameObject.transform.position;
		tbEffect.PlayAnimation<Vector3>(tbEffect.moveWorldFunc, new TransformData<Vector3>(starCollectEffectObject.transform.position,
			targetPos, animationTime, TransformMethod.EaseIn));
		yield return new WaitForSeconds(animationTime);
		
		
		GameObjectPool.Destroy(starCollectEffectObject.gameObject);
		GameSceneSound.Instance.PlaySound(EGameSceneSound.CollectMine);
		
		// Reads the current value back from the label, stripping the group separators that N0 inserts, so it
		// adds on top of whatever the star-collect animations have already shown; this local
		// shadows the currentStar field, which is left unchanged.
		int currentStar = System.Convert.ToInt32(userStarCountLabel.text.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberGroupSeparator, string.Empty)); 
		currentStar += collectStarCount;
		userStarCountLabel.text = string.Format("{0:N0}", currentStar);
        
		yield return null;
	}

	private IEnumerator PlayCreateStarInRewardIcon()
	{
		TransformBehaviour tbEffect = TransformBehaviour.GetTransformBehaviour(starRewardMineAnimationObject.gameObject);
		// A quick pulse: scale goes from 1 to 1.5 and back, 0.1 s each way.
		tbEffect.PlayAnimation<float>(tbEffect.scaleFunc, new TransformData<float>(1.0f, 1.5f, 0.1f, TransformMethod.EaseOut));
		yield return new WaitForSeconds(0.1f);
		tbEffect.PlayAnimation<float>(tbEffect.scaleFunc, new TransformData<float>(1.5f, 1.0f, 0.1f, TransformMethod.EaseIn));
	}
	
    private void On_AdsManager_Ads_WatchFinished(Notification notification)
	{
        // userInfo must carry result, zoneId and watchCountDict; only a finished DoubleMines ad
        // changes anything.
        EAdsResult result = (EAdsResult)notification.userInfo["result"];
		string zoneId = (string)notification.userInfo["zoneId"];
		Dictionary<string, int> watchCountDict = (Dictionary<string, int>)notification.userInfo["watchCountDict"];
		if (result == EAdsResult.Finished)
		{
			if (zoneId.Equals("DoubleMines"))
			{
				// Resets to the pre-collect state with only the collect button, centred
				// horizontally because the ad button beside it is hidden.
				homeButtonObject.SetActive(false);
				retryButtonObject.SetActive(false);
				nextButtonObject.SetActive(false);
				adButtonObject.SetActive(false);
				collectButtonObject.SetActive(true);
				
				Vector3 pos = collectButtonObject.transform.localPosition;
				pos.x = 0.0f;
				collectButtonObject.transform.localPosition = pos;

				// Multiplies the stored total, bonus included; e.g. 30 becomes 150, and the
				// collect coroutines then credit 150.
				reward_mine = reward_mine * 5;
				labelTotalMineCount.text = string.Format("{0:N0}", reward_mine);
			}
		}
	}
	
	private void On_AdsManager_Ads_RequestFinished(Notification notification)
	{
		EAdsReadyState state = (EAdsReadyState)notification.userInfo["state"];
        string zoneId = (string)notification.userInfo["zoneId"];
		SceneSingleton<LoadingUIPannel>.Instance.Hide();
		// Both NotReady and a Ready state whose IsReady check still fails show the no-ads popup;
		// other states only hide the loading panel.
		if (zoneId.Equals("DoubleMines"))
		{
			if (state == EAdsReadyState.NotReady)
			{
                SceneSingleton<TileManager>.Instance.ShowNoAdsAlertPopup("DoubleMines");
			}
			else if (state == EAdsReadyState.Ready)
			{
				if(AdsManager.Instance.IsReady("DoubleMines"))
				{
					AdsManager.Instance.ShowAds("DoubleMines");
				}
				else
				{
                    SceneSingleton<TileManager>.Instance.ShowNoAdsAlertPopup("DoubleMines");
				}
			}
		}
		// Unregisters after any zone's response, which makes the observer one-shot per double-mine
		// attempt.
		SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_AdsManager_Ads_RequestFinished);
	}

    public void OnShareButtonClicked()
    {
        // Passes the popup's own object to TileManager.
        SceneSingleton<TileManager>.Instance.OnShareButtonClicked(this.gameObject);
    }
}
