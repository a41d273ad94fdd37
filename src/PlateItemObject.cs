/*
 * One entry in the shop's plate list. Set fills it from a PlateItemData and remembers the owning
 * shop popup. SetUsingPlate switches the button between the in-use, owned and for-sale looks. The
 * buy-or-use handler either equips an owned plate or buys it with the matching currency, through
 * the user data singleton, then asks the world map and shop popup to refresh. With a null popup,
 * user data still changes but the shop callbacks are skipped, and so is the world map plate update
 * when equipping.
 */
using UnityEngine;

public class PlateItemObject : MonoBehaviour {

	[SerializeField]
	public UISprite patternSprite;
	
	[SerializeField]
	public UILabel nameLabel;
	
	[SerializeField]
	public UILabel priceLabel;
	
	[SerializeField]
	public UISprite buttonBg;

    [SerializeField]
    public UISprite buttonIconSprite;

    [SerializeField]
    public UILabel statusLabel;

    private ShopPopup popup;

    public PlateItemData itemData;

    public void Set(PlateItemData plateItemData, ShopPopup popup)
    {
        this.itemData = plateItemData;

        patternSprite.spriteName = plateItemData.Thumbnail;
        nameLabel.text = Localization.Get(plateItemData.Name, true);
        priceLabel.text = string.Format("{0:N0}", plateItemData.Price);
        // Price types other than Mine and Star leave the icon sprite unchanged.
        if (plateItemData.PriceType == EMoneyType.Mine)
        {
            buttonIconSprite.spriteName = "icon_mine02";
        }
        else if (plateItemData.PriceType == EMoneyType.Star)
        {
            buttonIconSprite.spriteName = "icon_star";
        }

        this.popup = popup;
    }

    public void SetUsingPlate(bool use)
    {
        // The in-use case is checked first, so a plate that is both owned and in use shows the
        // in-use look.
        if (use)
        {
            buttonIconSprite.gameObject.SetActive(false);
            priceLabel.gameObject.SetActive(false);
            statusLabel.gameObject.SetActive(true);
            statusLabel.text = string.Format("{0}", Localization.Get("using", true));
            statusLabel.color = new Color(0.5647059f, 0f, 0f);
            buttonBg.spriteName = "bt_using";
        }
        else if (SceneSingleton<UserDataManager>.Instance.IsBuyedPlate(itemData.Index))
        {
            buttonIconSprite.gameObject.SetActive(false);
            priceLabel.gameObject.SetActive(false);
            statusLabel.gameObject.SetActive(true);
            statusLabel.text = string.Format("{0}", Localization.Get("use", true));
            statusLabel.color = new Color(0.02745098f, 0.36078432f, 0.5647059f);
            buttonBg.spriteName = "bt_buy";
        }
        else
        {
            buttonIconSprite.gameObject.SetActive(true);
            priceLabel.gameObject.SetActive(true);
            statusLabel.gameObject.SetActive(false);
            buttonBg.spriteName = "bt_small_blue";
        }
    }

    /// <summary>
    /// Tapping the entry only reports selection; buying or equipping goes through the button
    /// handler.
    /// </summary>
    public void OnClick()
    {
        if (popup != null)
        {
            popup.PlateItmeSelected(itemData.Index);
        }
    }

    public void OnBuyNUseButtionClicked()
    {
        if (SceneSingleton<UserDataManager>.Instance.IsBuyedPlate(itemData.Index))
        {
            // Pressing the button on the plate already in use returns early, before the final
            // selection callback.
            if (SceneSingleton<UserDataManager>.Instance.UsingPlate == itemData.Index)
            {
                return;
            }
            SceneSingleton<UserDataManager>.Instance.UsingPlate = itemData.Index;

            if (popup != null)
            {
                popup.UpdateUsingPlateItem();

                SceneSingleton<WorldMapManager>.Instance.UpdatePlate();
            }
        }
        else
        {
            // Buy Item
            int propertyAmmount = 0;

            // The balance stays 0 for any other price type, so such a purchase succeeds only when
            // the price is 0 or less.
            if (itemData.PriceType == EMoneyType.Mine)
            {
                propertyAmmount = SceneSingleton<UserDataManager>.Instance.Mine;
            }
            else if (itemData.PriceType == EMoneyType.Star)
            {
                propertyAmmount = SceneSingleton<UserDataManager>.Instance.Star;
            }

            // Example: with 500 Mine and a 300 Mine price, the check passes and 200 is written
            // back as the new Mine balance.
            if (propertyAmmount < itemData.Price)
            {
                Debug.Log("Not Enough Star!!");

                if (popup != null)
                {
                    popup.ShowNotEnoughMoneyPopup(itemData.PriceType);
                }
            }
            else
            {
                int remainMoney = propertyAmmount - itemData.Price;
                if (itemData.PriceType == EMoneyType.Mine)
                {
                    SceneSingleton<UserDataManager>.Instance.Mine = remainMoney;
                }
                else if (itemData.PriceType == EMoneyType.Star)
                {
                    SceneSingleton<UserDataManager>.Instance.Star = remainMoney;
                }

                SceneSingleton<UserDataManager>.Instance.BuyPlateItem(itemData.Index);
                SceneSingleton<WorldMapManager>.Instance.UpdatePropertyUI();

                if (popup != null)
                {
                    popup.UpdateMoneyUI();
                }

                // After buying, only the icon, price and status text switch to the owned look; the
                // button background and label color stay as they were.
                if (SceneSingleton<UserDataManager>.Instance.IsBuyedPlate(itemData.Index))
                {
                    buttonIconSprite.gameObject.SetActive(false);
                    priceLabel.gameObject.SetActive(false);
                    statusLabel.gameObject.SetActive(true);
                    statusLabel.text = string.Format("{0}", Localization.Get("use", true));
                }
                SceneSingleton<EventTrackingManager>.Instance.EventBuySkin(itemData.Index);
            }
        }

        // Equipping and buying, including a failed purchase, both end by reporting this plate as
        // selected to the popup.
        if (popup != null)
        {
            popup.PlateItmeSelected(itemData.Index);
        }
    }
}
