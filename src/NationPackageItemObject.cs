/*
 * Shows one nation package as an entry in the package popup and handles its buy-or-play button.
 * Set fills the plate, name, price, banner and new badge from the item data and keeps the popup
 * reference. It then switches the button between a star price and a start label, depending on
 * whether the user already owns the package. The click handler either loads the package's scene,
 * or deducts stars, records the purchase and refreshes the world map and popup money labels. Set
 * must run before any click, since the handler reads itemData and popup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NationPackageItemObject : MonoBehaviour
{
    [SerializeField]
    public UISprite bgPlatePattern;

    [SerializeField]
    public UISprite bgPlate;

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

    [SerializeField]
    public UITexture packageTexture;

    [SerializeField]
    public UITexture shadowTexture;

    [SerializeField]
    public UISprite packageNew;

    public NationPackageItemData itemData;

    private NationPackagePopup popup;

    public void Set(NationPackageItemData itemData, NationPackagePopup popup)
    {
        this.itemData = itemData;

        // The plate index from the item data selects the plate color and pattern sprite shared
        // with the game manager's plate table.
        PlateItemData plateData = GameManager.Instance.GetPlateItemData(itemData.PlateIndex);
        bgPlate.color = plateData.PlateColor;
        bgPlatePattern.spriteName = plateData.Pattern;

        nameLabel.text = Localization.Get(itemData.Name);
        // N0 prints the price with group separators and no decimals, so 1500 shows as "1,500" in a
        // culture that groups with commas.
        priceLabel.text = string.Format("{0:N0}", itemData.Price);

        buttonIconSprite.spriteName = "icon_star";

        this.popup = popup;

        // The package and shadow textures both load the banner from a folder named after the
        // package, such as Texture/Name/banner.
        packageTexture.mainTexture = Resources.Load<Texture>(string.Format("Texture/{0}/banner", itemData.Name));
        shadowTexture.mainTexture = Resources.Load<Texture>(string.Format("Texture/{0}/banner", itemData.Name));

        // MakePixelPerfect resizes each widget to its newly loaded texture's native size.
        packageTexture.MakePixelPerfect();
        shadowTexture.MakePixelPerfect();

        if (itemData.IsNew)
        {
            packageNew.gameObject.SetActive(true);
        }
        else
        {
            packageNew.gameObject.SetActive(false);
        }

        // An owned package hides the price and star icon and shows the localized start text
        // instead. An unowned one shows the price.
        if (UserDataManager.Instance.IsBuyedNationPackage(itemData.Name))
        {
            buttonIconSprite.gameObject.SetActive(false);
            priceLabel.gameObject.SetActive(false);
            statusLabel.gameObject.SetActive(true);
            statusLabel.text = string.Format("{0}", Localization.Get("btn_start"));
            // The color components are given on a 0–255 scale and divided down to Unity's 0–1
            // range.
            statusLabel.color = new Color(7f / 255f, 92f / 255, 144f / 255);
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

    public void OnBuyNPlayButtionClicked()
    {
        if (UserDataManager.Instance.IsBuyedNationPackage(itemData.Name))
        {
            // An owned package's scene name is "Game_" followed by the package name.
            string scene = string.Format("Game_{0}", itemData.Name);

            SceneManager.LoadScene(scene);

            return;
        }

        int currentStar = UserDataManager.Instance.Star;

        // With too few stars nothing is deducted or recorded. Only the popup's star warning is
        // shown, and only if a popup was passed to Set.
        if (currentStar < itemData.Price)
        {
            Debug.Log("Not Enough Star!!");
            if (popup != null)
            {
                popup.ShowNotEnoughMoneyPopup(EMoneyType.Star);
            }
            //star is not enough
        }
        else
        {
            // The price is subtracted from the current balance, e.g. 500 stars and a price of 300
            // leave 200.
            int moneyResult = currentStar - itemData.Price;

            UserDataManager.Instance.Star = moneyResult;
            UserDataManager.Instance.BuyNationPackage(itemData.Name);

            WorldMapManager.Instance.UpdatePropertyUI();

            if (popup != null)
            {
                popup.UpdateMoneyUI();
            }

            // Ownership is re-read after the purchase so the button switches to the start label in
            // place, letting the next click load the scene.
            if (UserDataManager.Instance.IsBuyedNationPackage(itemData.Name))
            {
                buttonIconSprite.gameObject.SetActive(false);
                priceLabel.gameObject.SetActive(false);
                statusLabel.gameObject.SetActive(true);
                statusLabel.text = string.Format("{0}", Localization.Get("btn_start"));
            }

            EventTrackingManager.Instance.EventBuyPackage(itemData.Name);
        }
    }
}
