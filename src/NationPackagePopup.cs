/*
 * Hosts the nation package shop, which fills a grid with one entry per nation package plus a
 * request entry and shows the user's mine and star balances. Start registers the popup as listener
 * on every purchase button and with IAPHelper, then fills the labels and the grid. IAPHelper
 * reports back through the listener methods. Request results enable or disable each button by
 * whether a price is known. A completed star purchase starts a staggered effect that raises the
 * star label as each batch of stars arrives. Package entries call back into
 * ShowNotEnoughMoneyPopup and UpdateMoneyUI.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class NationPackagePopup : MonoBehaviour, IIAPHelperListener
{
    public NationPackageItemObject nationPackageObjectPrefab;
    public RequestNationPackageItemObject requestNationPackageObjectPrefab;

    public UIGrid grid;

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

    /// <summary>
    /// Package entries created by InitNationPackageItem are added here in data order.
    /// </summary>
    private List<NationPackageItemObject> packageObjList = new List<NationPackageItemObject>();

    void Awake()
    {

    }

    void Start()
    {
        foreach (IapPurchaseButton button in iapPurchaseButtonList)
        {
            button.iApHelperListener = this;
        }

        IAPHelper.Instance.InitializeItemList(this);

        int userMineCount = UserDataManager.Instance.Mine;
        userMineCountLabel.text = string.Format("{0:N0}", userMineCount);

        int userStarCount = UserDataManager.Instance.Star;
        userStarCountLabel.text = string.Format("{0:N0}", userStarCount);

        InitNationPackageItem();
    }

    private void InitNationPackageItem()
    {
        List<NationPackageItemData> nationPackageList = GameManager.Instance.GetAllNationPackageItemDataList();

        foreach (NationPackageItemData data in nationPackageList)
        {
            // Each entry is taken from the object pool and filled before it is parented to the
            // grid.
            NationPackageItemObject itemObject = GameObjectPool.Instantiate<NationPackageItemObject>(nationPackageObjectPrefab.gameObject);
            itemObject.Set(data, this);

            // After parenting, scale, position and rotation are reset so the grid alone decides
            // where the entry sits.
            itemObject.transform.parent = grid.transform;
            itemObject.transform.localScale = Vector3.one;
            itemObject.transform.localPosition = Vector3.zero;
            itemObject.transform.localRotation = Quaternion.identity;

            packageObjList.Add(itemObject);
        }

        {
            // A single request entry is created after all package entries, and it is not kept in
            // packageObjList.
            RequestNationPackageItemObject itemObject = GameObjectPool.Instantiate<RequestNationPackageItemObject>(requestNationPackageObjectPrefab.gameObject);
            itemObject.Set(this);

            itemObject.transform.parent = grid.transform;
            itemObject.transform.localScale = Vector3.one;
            itemObject.transform.localPosition = Vector3.zero;
            itemObject.transform.localRotation = Quaternion.identity;
        }

        // Reposition lays out the grid once every child has been added.
        grid.Reposition();
    }

    public void OnOkButtonClicked()
    {
        // Both OK and cancel return the whole popup to the pool.
        GameObjectPool.Destroy(gameObject);
    }

    public void OnCancelButtonClicked()
    {
        GameObjectPool.Destroy(gameObject);
    }

    private void UpdateIapButtonStatus()
    {
        // A button is disabled when IAPHelper has no data for its sku or the price string is
        // empty. InitControl runs for every button either way.
        foreach (IapPurchaseButton button in iapPurchaseButtonList)
        {
            IapData iapData = IAPHelper.Instance.GetIapData(button.sku);

            if (iapData == null)
            {
                button.SetEnable(false);
            }
            else if (string.IsNullOrEmpty(iapData.price))
            {
                button.SetEnable(false);
            }
            else
            {
                Debug.Log("UpdateIapButtonStatus :: SKU: " + iapData.Sku + " Price: " + iapData.price);
                button.SetEnable(true);
            }

            button.InitControl();
        }
    }

    public void RequestComplete(List<IapData> _itemList)
    {
        // Button state is rebuilt by looking up each button's sku in IAPHelper, not from the
        // passed list.
        UpdateIapButtonStatus();
    }

    public void RequestFailed()
    {
        LoadingUIPannel.Instance.Hide();
        UpdateIapButtonStatus();
    }

    public void PurchaseComplete(string _sku)
    {
        LoadingUIPannel.Instance.Hide();
        IapData data = IAPHelper.Instance.GetIapData(_sku);

        if (data == null)
        {
            return;
        }

        // Only purchases with ProductType 1 and Reward 1 start the star effect. Any other
        // completed purchase just closes the loading panel.
        if (data.ProductType == 1 && data.Reward == 1)
        {
            //star
            int moneyResult = data.Value;

            // The coroutine is started by name so that this StopCoroutine call can cancel a spawn
            // loop still running from an earlier purchase. Effects already spawned keep animating.
            StopCoroutine("CreateCollectStarEffectCoroutine");
            StartCoroutine("CreateCollectStarEffectCoroutine", moneyResult);
        }
    }

    public void PurchaseFailed(string _sku)
    {
        LoadingUIPannel.Instance.Hide();
        Debug.Log("Fail to buy iap item");
    }

    /// <summary>
    /// Stars are shown in batches of ten with any remainder in the last batch. For 25 stars,
    /// extraStarCount is 5 and effectCount is 3, giving batches of 10, 10 and 5. For 30 stars the
    /// remainder is 0, so all three batches hold 10. For 0 stars nothing spawns.
    /// </summary>
    private IEnumerator CreateCollectStarEffectCoroutine(object obj)
    {
        int starCount = (int)obj;
        int extraStarCount = starCount % 10; //to make last star effect numbering
        int effectCount = (int)Mathf.Ceil(starCount / 10.0f);

        for (int i = 0; i < effectCount; ++i)
        {
            GameSceneSound.Instance.PlaySound(EGameSceneSound.Flag);

            GameObject starCollectEffectObject = GameObjectPool.Instantiate(starCollectEffectPrefabSample.gameObject);
            // Each effect is parented to the popup and starts at the star icon's world position.
            starCollectEffectObject.transform.parent = gameObject.transform;
            starCollectEffectObject.transform.localScale = Vector3.one;

            starCollectEffectObject.transform.position = starObject.gameObject.transform.position;

            StarCollectEffect effect = starCollectEffectObject.GetComponent<StarCollectEffect>();
            int collectStarCount = 10;

            if (extraStarCount > 0 && i == (effectCount - 1))
            {
                collectStarCount = extraStarCount;
            }

            effect.collectStarCount = collectStarCount;

            starCollectEffectObject.SetActive(true);

            StartCoroutine("PlayStarCollectAnimationCoroutine", starCollectEffectObject);
            // Yielding one frame between spawns staggers the batches instead of launching them
            // together.
            yield return null;
        }
    }

    private IEnumerator PlayStarCollectAnimationCoroutine(object obj)
    {
        // The effect first drifts to a random local offset over 0.4 seconds, then waits 0.8
        // seconds in total. After that it flies to the star target over 0.4 seconds, is returned
        // to the pool, and its count is added to the label.
        float animationTime = 0.4f;
        GameObject starCollectEffectObject = (GameObject)obj;
        //star animation
        StarCollectEffect effect = starCollectEffectObject.GetComponent<StarCollectEffect>();
        int collectStarCount = effect.collectStarCount;

        TransformBehaviour tbEffect = TransformBehaviour.GetTransformBehaviour(starCollectEffectObject.gameObject);

        // The integer Random.Range excludes its maximum, so each offset lies between -100 and 99
        // units.
        Vector3 randomPos = new Vector3(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-100, 100), 0);
        Vector3 effectPos = starCollectEffectObject.transform.localPosition + randomPos;
        tbEffect.PlayAnimation<Vector3>(tbEffect.moveLocalFunc,
                                        new TransformData<Vector3>(starCollectEffectObject.transform.localPosition,
                                                                    effectPos,
                                                                    animationTime,
                                                                    TransformMethod.EaseIn));
        yield return new WaitForSeconds(animationTime * 2);

        Vector3 targetPos = starTargerObject.gameObject.transform.position;
        tbEffect.PlayAnimation<Vector3>(tbEffect.moveWorldFunc,
                                        new TransformData<Vector3>(starCollectEffectObject.transform.position,
                                                                    targetPos,
                                                                    animationTime,
                                                                    TransformMethod.EaseIn));

        yield return new WaitForSeconds(animationTime);
        GameObjectPool.Destroy(starCollectEffectObject.gameObject);

        //update star count
        GameSceneSound.Instance.PlaySound(EGameSceneSound.CollectMine);

        // The running total is read back from the label rather than from user data, so each
        // arriving batch adds to what earlier batches showed. The current culture's group
        // separator is stripped before parsing, matching the N0 format, e.g. "1,200" plus 10
        // becomes "1,210".
        int currentStar = Convert.ToInt32(userStarCountLabel.text.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NumberGroupSeparator, string.Empty));
        currentStar += collectStarCount;
        userStarCountLabel.text = string.Format("{0:N0}", currentStar);

        yield return null;
    }

    public void ShowNotEnoughMoneyPopup(EMoneyType coinType)
    {
        // AddChild places the warning under this popup's parent, so it appears as a sibling of the
        // popup rather than inside it.
        GameObject notEnoughMoneyPopupObject = NGUITools.AddChild(base.gameObject.transform.parent.gameObject, notEnoughMoneyPopupPrefabSample.gameObject);

        if (notEnoughMoneyPopupObject != null)
        {
            NotEnoughMoneyPopup notEnoughMoneyPopup = notEnoughMoneyPopupObject.GetComponent<NotEnoughMoneyPopup>();

            if (notEnoughMoneyPopup != null)
            {
                notEnoughMoneyPopup.SetMoneyType(coinType);
            }
        }
    }

    public void UpdateMoneyUI()
    {
        // Both balance labels are re-read from user data, replacing any value the star effect had
        // been counting up.
        int userMineCount = UserDataManager.Instance.Mine;
        userMineCountLabel.text = string.Format("{0:N0}", userMineCount);

        int userStarCount = UserDataManager.Instance.Star;
        userStarCountLabel.text = string.Format("{0:N0}", userStarCount);
    }
}
