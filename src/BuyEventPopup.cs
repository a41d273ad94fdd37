/*
 * Prompt for buying entry to the next event map. On start it shows the player's Mine balance and
 * sets the price: free while EventStage is below 4, and 50 otherwise. Confirming either opens the
 * not-enough-money popup and logs the shortfall, or deducts the price, clears the event timers,
 * starts the event map through WorldMapManager and logs the purchase. Each button handler ends by
 * destroying this popup.
 */
using UnityEngine;

public class BuyEventPopup : MonoBehaviour
{
	[SerializeField]
	int price = 0;

	[SerializeField]
	UILabel labelDesc = null;

	[SerializeField]
	UILabel titleDesc = null;

	[SerializeField]
	UILabel priceLabel = null;

	[SerializeField]
	UILabel mineLabel = null;

	[SerializeField]
	GameObject notEnoughMoneyPopupPrefabSample = null;


	// Use this for initialization
	void Start ()
	{
		// N0 groups thousands and shows no decimals, e.g. 12345 becomes 12,345 with the current
		// culture's separator.
		mineLabel.text = string.Format ("{0:N0}", SceneSingleton<UserDataManager>.Instance.Mine);

		//초반 이벤트는 무료로 다녀오도록 기획됨.
		if (SceneSingleton<UserDataManager>.Instance.EventStage < 4) {
			price = 0;
			priceLabel.text = Localization.Get ("free");
		} else {
			price = 50;
			priceLabel.text = price.ToString ();
		}
		SetDescription ("buy_eventmap_desc");
	}

	public void SetDescription(string desc)
	{
		labelDesc.text = Localization.Get (desc);
	}

	public void OnOkButtonClicked()
	{
		int mine = 0;

		mine = SceneSingleton<UserDataManager>.Instance.Mine;

		// The price comes from Start, so Start must have run first; with price 0 a non-negative
		// balance never takes this branch, while 30 Mine against 50 does.
		if (mine < price) {
			//돈이 부족함.
			ShowNotEnoughMoneyPopup(EMoneyType.Mine);

			//광석 부족 추적 로그(이벤트 건너뛰기)
			string nation = SceneSingleton<GameManager>.Instance.GetEventNationName(SceneSingleton<UserDataManager>.Instance.EventStage);
			SceneSingleton<EventTrackingManager>.Instance.Lack_Mine_Buy_next_EventMap(nation);
			// The shortage popup was added under this popup's parent rather than under this
			// object, so it stays alive after this destroy.
			UnityEngine.Object.DestroyObject (gameObject);
			return;
		}

		// e.g. 120 Mine at price 50 leaves 70.
		int mineRemaining = mine - price;
		SceneSingleton<UserDataManager>.Instance.Mine = mineRemaining;

		SceneSingleton<WorldMapManager>.Instance.UpdatePropertyUI ();

		//다음 맵은 시간 맞추어 바로 뜨도록 남은 시간을 -1로 잡아준다.
		SceneSingleton<UserDataManager>.Instance.LastEventTime = -1d;
		SceneSingleton<WorldMapManager>.Instance.prevRemainTime = -1d; //어차피 ui 틱마다 갱신됨.

		//맵 시작
		SceneSingleton<WorldMapManager>.Instance.OnEventStartButtonClicked ();

		//다음 이벤트 타일을 구매했을 시 로그 추가
		string nationName = SceneSingleton<GameManager>.Instance.GetEventNationName (SceneSingleton<UserDataManager>.Instance.EventStage);
		// EventStage is read after OnEventStartButtonClicked returns, so the logged nation follows
		// whatever stage is current at that point.
		SceneSingleton<EventTrackingManager>.Instance.Buy_Next_EventMap (nationName);

		UnityEngine.Object.DestroyObject (gameObject);
	}

	public void OnCancelButtonClicked()
	{
		// Cancelling shows the event tile mesh again; the check skips this when no mesh is set.
		if (SceneSingleton<TileManager>.Instance.cMeshEvent != null) {
			SceneSingleton<TileManager>.Instance.cMeshEvent.gameObject.SetActive (true);
		}
		UnityEngine.Object.DestroyObject (gameObject);
	}

	//돈이 부족할 시 Popup 띄우기
	public void ShowNotEnoughMoneyPopup(EMoneyType coinType)
	{
		//원석부족 화면 띄우기.
		GameObject popup = NGUITools.AddChild (gameObject.transform.parent.gameObject, notEnoughMoneyPopupPrefabSample.gameObject);
		// The new popup is told which currency is short and given the event mesh object.
		if (popup != null) {
			NotEnoughMoneyPopup moneyPopup = popup.GetComponent<NotEnoughMoneyPopup> ();
			if (moneyPopup != null) {
				moneyPopup.SetMoneyType (coinType);
				moneyPopup.SetMeshObject (SceneSingleton<TileManager>.Instance.cMeshEvent.gameObject);
			}
		}
	}


}
