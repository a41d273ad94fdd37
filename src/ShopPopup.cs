/*
 * Runs the shop popup. On Start it makes itself the listener of every IAP button and of IAPHelper,
 * shows the mine and star balances, builds pooled palette and plate rows from GameManager data,
 * and opens the palette tab. IAP callbacks enable only the buttons that have a price. A completed
 * star purchase flies batches of star effects to the counter and adds each batch to the label.
 * Item rows receive this popup through Set, and UpdateMoneyUI re-reads both balances from
 * UserDataManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing;


public class ShopPopup : MonoBehaviour, IIAPHelperListener {

	public PaletteItemObject paletteObjectPrefab;
	public UIGrid gridPalette;

	public PlateItemObject plateObjectPrefab;
	public UIGrid gridPlate;

	/// <summary>
	/// These lists are filled by the Init methods, and the Update methods loop over them, so rows
	/// must be built first.
	/// </summary>
	private List<PaletteItemObject> paletteObjList = new List<PaletteItemObject>();
	private List<PlateItemObject> plateObjList = new List<PlateItemObject>();

	[SerializeField]
	private UILabel labelBonusMine;

	[SerializeField]
	private UILabel labelBonusStar;

	[SerializeField]
	private UILabel labelBonusAdChance;

	[SerializeField]
	private UISprite thumbnailSprite;

	[SerializeField]
	private GameObject plateShopObj;

	[SerializeField]
	private GameObject paletteShopObj;

	[SerializeField]
	private UISprite tabPlateBg;

	[SerializeField]
	private UISprite tabPaletteBg;

	[SerializeField]
	private UILabel tabPlateLabel;

	[SerializeField]
	private UILabel tabPaletteLabel;

	public List<IapPurchaseButton> iapPurchaseButtonList;

	[SerializeField]
	private GameObject starCollectEffectPrefabSample;

	[SerializeField]
	private GameObject starTargerObject;

	[SerializeField]
	private UILabel userStarCountLabel;

	[SerializeField]
	private UILabel userMineCountLabel;

	[SerializeField]
	private GameObject starObject;

	[SerializeField]
	private GameObject notEnoughMoneyPopupPrefabSample;

	// Use this for initialization
	void Awake()
	{
	}

	// Use this for initialization
	void Start()
	{
		// Each button gets its listener before IAPHelper.InitializeItemList is asked to load
		// items.
		foreach(IapPurchaseButton iapButton in iapPurchaseButtonList)
		{
			iapButton.iApHelperListener = this;
		}

		IAPHelper.Instance.InitializeItemList(this);

		int mineCount = SceneSingleton<UserDataManager>.Instance.Mine;
		userMineCountLabel.text = string.Format("{0:N0}", mineCount);

		int starCount = SceneSingleton<UserDataManager>.Instance.Star;
		userStarCountLabel.text = string.Format("{0:N0}", starCount);

		// Order matters: UpdatePaletteItem and UpdateUsingPlateItem iterate the lists filled by
		// the Init calls just before them.
		InitPaletteItem();
		UpdatePaletteItem();
		InitPlateItem();

		UpdateUsingPlateItem();

		OnTabPalette();
	}

	private void InitPaletteItem()
	{
		var dataList = SceneSingleton<GameManager>.Instance.GetAllPaletteItemDataList();
		foreach(var data in dataList)
		{
			var itemObj = GameObjectPool.Instantiate<PaletteItemObject>(paletteObjectPrefab.gameObject);
			itemObj.Set(data, this);
			// Setting parent keeps the world transform, so scale, position and rotation are reset
			// to grid-local defaults before Reposition lays out all rows once the loop ends.
			itemObj.transform.parent = gridPalette.transform;
			itemObj.transform.localScale = Vector3.one;
			itemObj.transform.localPosition = Vector3.zero;
			itemObj.transform.localRotation = Quaternion.identity;

			paletteObjList.Add(itemObj);
		}
		gridPalette.Reposition();
	}

	public void UpdatePaletteItem()
	{
		foreach(PaletteItemObject item in paletteObjList)
		{
			item.UpdatePaletteUI();
		}
	}

	public void PaletteItmeSelected(int index)
	{
		PaletteItemData data = SceneSingleton<GameManager>.Instance.GetPaletteItemData(index);
		if(data != null)
		{
		}
	}

	private void InitPlateItem()
	{
		var dataList = SceneSingleton<GameManager>.Instance.GetAllPlateItemDataList();
		foreach(var data in dataList)
		{
			var itemObj = GameObjectPool.Instantiate<PlateItemObject>(plateObjectPrefab.gameObject);
			itemObj.Set(data, this);
			itemObj.transform.parent = gridPlate.transform;
			itemObj.transform.localScale = Vector3.one;
			itemObj.transform.localPosition = Vector3.zero;
			itemObj.transform.localRotation = Quaternion.identity;

			plateObjList.Add(itemObj);
		}
		gridPlate.Reposition();
	}

	public void UpdateUsingPlateItem()
	{
		// Marks only the row whose Index equals UsingPlate and fills the bonus panel from it; if
		// no row matches, the panel keeps its previous text.
		int usingPlateIndex = SceneSingleton<UserDataManager>.Instance.UsingPlate;
		foreach(PlateItemObject item in plateObjList)
		{
			if(item.itemData.Index == usingPlateIndex)
			{
				item.SetUsingPlate(true);
				PlateItmeSelected(usingPlateIndex);
			}
			else
			{
				item.SetUsingPlate(false);
			}
		}
	}

	public void PlateItmeSelected(int index)
	{
		PlateItemData data = SceneSingleton<GameManager>.Instance.GetPlateItemData(index);
		if(data != null)
		{
			// N0 adds group separators and drops decimals, for example 12345 becomes "12,345"
			// under an en-US culture.
			labelBonusMine.text = string.Format("{0:N0}", data.BonusMine);
			labelBonusStar.text = string.Format("{0:N0}", data.BonusStar);
			labelBonusAdChance.text = string.Format("{0:N0}", data.BonusAd);
			thumbnailSprite.spriteName = data.Thumbnail;
		}
	}

	public void OnOkButtonClicked()
	{
		// Both buttons only return the popup to GameObjectPool; nothing is committed here.
		GameObjectPool.Destroy(gameObject);
	}

	public void OnCancelButtonClicked()
	{
		GameObjectPool.Destroy(gameObject);
	}

	/// <summary>
	/// Each tab swaps the active panel, the tab sprites and the label colours, then logs the tab.
	/// Start calls OnTabPalette, so "palette" is logged on every opening.
	/// </summary>
	public void OnTabPlate()
	{
		plateShopObj.SetActive(true);
		paletteShopObj.SetActive(false);

		tabPlateBg.spriteName = "ui_tab01";
		tabPaletteBg.spriteName = "ui_tab02";
		tabPlateLabel.color = new Color(24 / 255f, 70 / 255f, 106 / 255f);
		tabPaletteLabel.color = new Color(44 / 255f, 73 / 255f, 97 / 255f);

		SceneSingleton<EventTrackingManager>.Instance.EventShop("skin");
	}

	public void OnTabPalette()
	{
		plateShopObj.SetActive(false);
		paletteShopObj.SetActive(true);

		tabPlateBg.spriteName = "ui_tab02";
		tabPaletteBg.spriteName = "ui_tab01";
		tabPlateLabel.color = new Color(44 / 255f, 73 / 255f, 97 / 255f);
		tabPaletteLabel.color = new Color(24 / 255f, 70 / 255f, 106 / 255f);

		SceneSingleton<EventTrackingManager>.Instance.EventShop("palette");
	}
	private void UpdateIapButtonStatus()
	{
		// A button is enabled only when IAPHelper has data for its sku with a non-empty price;
		// InitControl runs for every button either way.
		foreach(IapPurchaseButton iapButton in iapPurchaseButtonList)
		{
			IapData iapData = IAPHelper.Instance.GetIapData(iapButton.sku);
			if(iapData == null)
			{
				iapButton.SetEnable(false);
			}
			else if(string.IsNullOrEmpty(iapData.price))
			{
				iapButton.SetEnable(false);
			}
			else
			{
				Debug.Log("UpdateIapButtonStatus :: SKU: " + iapData.Sku + " Price: " + iapData.price);
				iapButton.SetEnable(true);
			}

			iapButton.InitControl();
		}
	}

	public void RequestComplete(List<IapData> _itemList)
	{
		UpdateIapButtonStatus();
	}

	public void RequestFailed()
	{
		SceneSingleton<LoadingUIPannel>.Instance.Hide();

		// A failed request still refreshes the buttons, which disables any button without loaded
		// data.
		UpdateIapButtonStatus();
	}

	public void PurchaseComplete(string _sku)
	{
		SceneSingleton<LoadingUIPannel>.Instance.Hide();

		IapData iapData = IAPHelper.Instance.GetIapData(_sku);
		if(iapData == null)
			return;

		// Only ProductType 1 with Reward 1 plays the star effect, using Value as the star count.
		// Restarting by name stops an earlier purchase from spawning more effects, though effects
		// already flying finish.
		if(iapData.ProductType == 1 && iapData.Reward == 1)
		{
			int starCount = iapData.Value;
			StopCoroutine("CreateCollectStarEffectCoroutine");
			StartCoroutine("CreateCollectStarEffectCoroutine", starCount);
		}
	}

	public void PurchaseFailed(string _sku)
	{
		SceneSingleton<LoadingUIPannel>.Instance.Hide();
		Debug.Log("Fail to buy iap item");
	}

	IEnumerator CreateCollectStarEffectCoroutine(object obj)
	{
		int starCount = (int)obj;

		// Splits the stars into batches of ten, with the last batch holding the remainder: 25
		// gives 3 effects of 10, 10 and 5, while 30 gives 3 full batches because extraStarCount is
		// 0.
		int extraStarCount = starCount % 10;
		int effectCount = (int)Mathf.Ceil((float)starCount / 10);

		for(int i = 0; i < effectCount; i++)
		{
			GameSceneSound.Instance.PlaySound(EGameSceneSound.Flag);

			GameObject starCollectEffectObject = GameObjectPool.Instantiate(starCollectEffectPrefabSample.gameObject);
			starCollectEffectObject.transform.parent = gameObject.transform;
			starCollectEffectObject.transform.localScale = Vector3.one;
			starCollectEffectObject.transform.position = starObject.gameObject.transform.position;

			StarCollectEffect effect = starCollectEffectObject.GetComponent<StarCollectEffect>();

			int collectStarCount = 10;
			if(extraStarCount > 0 && i == effectCount - 1)
			{
				collectStarCount = extraStarCount;
			}
			effect.collectStarCount = collectStarCount;

			starCollectEffectObject.SetActive(true);
			StartCoroutine("PlayStarCollectAnimationCoroutine", starCollectEffectObject);

			// Spawns one effect per frame.
			yield return null;
		}
	}

	IEnumerator PlayStarCollectAnimationCoroutine(object obj)
	{
		float animationTime = 0.4f;

		GameObject starCollectEffectObject = (GameObject)obj;
		StarCollectEffect effect = starCollectEffectObject.GetComponent<StarCollectEffect>();
		int collectStarCount = effect.collectStarCount;

		TransformBehaviour tbEffect = TransformBehaviour.GetTransformBehaviour(starCollectEffectObject.gameObject);

		// Integer Random.Range excludes its upper bound, so each effect drifts to an offset from
		// -100 to 99 on each axis, waits 0.8 s, then flies to the star counter in world space over
		// 0.4 s.
		Vector3 randomPos = new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), 0);

		Vector3 effectPos = starCollectEffectObject.transform.localPosition + randomPos;
		tbEffect.PlayAnimation(tbEffect.moveLocalFunc, new TransformData<Vector3>(starCollectEffectObject.transform.localPosition, effectPos, animationTime, TransformMethod.EaseIn));

		yield return new WaitForSeconds(animationTime * 2);

		Vector3 targetPos = starTargerObject.gameObject.transform.position;
		tbEffect.PlayAnimation(tbEffect.moveWorldFunc, new TransformData<Vector3>(starCollectEffectObject.transform.position, targetPos, animationTime, TransformMethod.EaseIn));

		yield return new WaitForSeconds(animationTime);

		GameObjectPool.Destroy(starCollectEffectObject.gameObject);
		GameSceneSound.Instance.PlaySound(EGameSceneSound.CollectMine);

		// The running total is read back from the label by stripping the current culture's group
		// separator, so "1,230" plus a batch of 10 becomes "1,240". The label is not re-read from
		// UserDataManager here.
		int currentStar = System.Convert.ToInt32(userStarCountLabel.text.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberGroupSeparator, string.Empty));
		currentStar += collectStarCount;

		userStarCountLabel.text = string.Format("{0:N0}", currentStar);

		yield return null;
	}

	public void ShowNotEnoughMoneyPopup(EMoneyType coinType)
	{
		// The popup is added under this popup's parent, not as its child, so it is not destroyed
		// along with the shop.
		GameObject notEnoughMoneyPopupObject = NGUITools.AddChild(gameObject.transform.parent.gameObject, notEnoughMoneyPopupPrefabSample.gameObject);
		if(notEnoughMoneyPopupObject != null)
		{
			NotEnoughMoneyPopup popup = notEnoughMoneyPopupObject.GetComponent<NotEnoughMoneyPopup>();
			if(popup != null)
			{
				popup.SetMoneyType(coinType);
			}
		}
	}

	public void UpdateMoneyUI()
	{
		// Resets both labels to the stored balances, replacing any total built up by the star
		// animation.
		int mineCount = SceneSingleton<UserDataManager>.Instance.Mine;
		userMineCountLabel.text = string.Format("{0:N0}", mineCount);

		int starCount = SceneSingleton<UserDataManager>.Instance.Star;
		userStarCountLabel.text = string.Format("{0:N0}", starCount);
	}
}
