// A palette in the shop's palette list: its name, price and nine colours, bought with mines or stars.
using UnityEngine;
using System.Collections.Generic;

public class PaletteItemObject : MonoBehaviour {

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
	public List<PaletteColorButton> colorButtonList;

	private ShopPopup popup;

	public PaletteItemData itemData;

	public void Set(PaletteItemData paletteItemData, ShopPopup popup)
	{
		this.itemData = paletteItemData;

		nameLabel.text = Localization.Get(paletteItemData.Name, true);
		priceLabel.text = string.Format("{0:N0}", paletteItemData.Price);
		if (paletteItemData.PriceType == EMoneyType.Mine)
		{
			buttonIconSprite.spriteName = "icon_mine02";
		}
		else if (paletteItemData.PriceType == EMoneyType.Star)
		{
			buttonIconSprite.spriteName = "icon_star";
		}

		for (int i = 0; i < colorButtonList.Count; i++)
		{
			colorButtonList[i].SetColor(paletteItemData.PaletteColor(i));
		}

		this.popup = popup;
	}

	public void UpdatePaletteUI()
	{
		bool buyed = SceneSingleton<UserDataManager>.Instance.IsBuyedPalette(itemData.Index);

		buttonIconSprite.gameObject.SetActive(!buyed);
		priceLabel.gameObject.SetActive(!buyed);
		statusLabel.gameObject.SetActive(buyed);
		if (buyed)
		{
			statusLabel.text = string.Format("{0}", Localization.Get("purchased", true));
			buttonBg.spriteName = "bt_buy";
		}
		else
		{
			buttonBg.spriteName = "bt_small_blue";
		}

		// The colours of a palette the player owns can be picked; the last used one is checked.
		Color lastUsedColor = SceneSingleton<UserDataManager>.Instance.LastUsedPaletteColor;
		foreach (PaletteColorButton colorButton in colorButtonList)
		{
			colorButton.SetLock(!buyed);
			colorButton.SetSelect(buyed && colorButton.GetColor() == lastUsedColor);
		}
	}

	// A tap on the n-th colour: for an owned palette it becomes the last used palette colour.
	public void OnColorButtonClicked(int n)
	{
		if (colorButtonList[n].IsLock())
		{
			return;
		}
		SceneSingleton<UserDataManager>.Instance.LastUsedPaletteColor = colorButtonList[n].GetColor();

		popup.UpdatePaletteItem();
		popup.PaletteItmeSelected(itemData.Index);
	}

	// Buys the palette with the money of its price type, as a plate is bought.
	public void OnBuyButtonClicked()
	{
		UserDataManager user = SceneSingleton<UserDataManager>.Instance;
		if (!user.IsBuyedPalette(itemData.Index))
		{
			int money = itemData.PriceType == EMoneyType.Mine ? user.Mine : user.Star;
			if (money < itemData.Price)
			{
				popup.ShowNotEnoughMoneyPopup(itemData.PriceType);
			}
			else
			{
				if (itemData.PriceType == EMoneyType.Mine)
				{
					user.Mine = money - itemData.Price;
				}
				else
				{
					user.Star = money - itemData.Price;
				}

				user.BuyPaletteItem(itemData.Index);
				SceneSingleton<WorldMapManager>.Instance.UpdatePropertyUI();
				popup.UpdateMoneyUI();
				UpdatePaletteUI();
				SceneSingleton<EventTrackingManager>.Instance.EventBuyPalette(itemData.Index);
			}
		}

		popup.PaletteItmeSelected(itemData.Index);
	}
}
