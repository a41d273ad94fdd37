/*
 * Popup offering undo chances bought through in-app purchase buttons: Start makes itself the
 * listener of every listed button and asks IAPHelper for the item list. Both request outcomes
 * refresh the buttons, enabling only those whose SKU has data with a non-empty price. A completed
 * purchase hides the loading panel and closes the popup, while cancelling notifies TileManager
 * first.
 */
using UnityEngine;
using System.Collections.Generic;

public class UndoIapPopup : MonoBehaviour, IIAPHelperListener
{
    public List<IapPurchaseButton> iapPurchaseButtonList;

    // Use this for initialization
    void Start()
    {
        foreach (IapPurchaseButton temp in iapPurchaseButtonList)
        {
            temp.iApHelperListener = this;
        }

        IAPHelper.Instance.InitializeItemList(this);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void UpdateIapButtonStatus()
    {
        foreach (IapPurchaseButton temp in iapPurchaseButtonList)
        {
            IapData data = IAPHelper.Instance.GetIapData(temp.sku);
            // Missing data or an empty price both disable the button; InitControl runs in every
            // case.
            if (data == null)
            {
                temp.SetEnable(false);
            }
            else if (string.IsNullOrEmpty(data.price))
            {
                temp.SetEnable(false);
            }
            else
            {
                Debug.Log("UpdateIapButtonStatus :: SKU: " + data.Sku + " Price: " + data.price);
                temp.SetEnable(true);
            }
            temp.InitControl();
        }
    }

    public void OnCancelButtonClicked()
    {
        TileManager.Instance.OnCancelUndoChance();
        DestroyObject(gameObject);
    }

    #region IIAPHelperListener implementation

    public void RequestComplete(List<IapData> _itemList)
    {
        UpdateIapButtonStatus();
    }

    /// <summary>
    /// Buttons are still refreshed on failure, so any SKU without price data ends up disabled.
    /// </summary>
    public void RequestFailed()
    {
        LoadingUIPannel.Instance.Hide();
        UpdateIapButtonStatus();
    }

    public void PurchaseComplete(string _sku)
    {
        LoadingUIPannel.Instance.Hide();
        DestroyObject(gameObject);
    }

    public void PurchaseFailed(string _sku)
    {
        LoadingUIPannel.Instance.Hide();
        Debug.Log("Fail to buy iap item");
    }

    #endregion
}
