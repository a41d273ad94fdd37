// A palette in the shop's palette list (after PlateItemObject): its name, price and nine colours, bought with mines or stars.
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

		if (popup != null)
		{
			popup.UpdatePaletteItem();
			popup.PaletteItmeSelected(itemData.Index);
		}
	}

	public void OnClick()
	{
		if (popup != null)
		{
			popup.PaletteItmeSelected(itemData.Index);
		}
	}

	public void OnBuyButtonClicked()
	{
		if (!SceneSingleton<UserDataManager>.Instance.IsBuyedPalette(itemData.Index))
		{
			int propertyAmmount = 0;

			if (itemData.PriceType == EMoneyType.Mine)
			{
				propertyAmmount = SceneSingleton<UserDataManager>.Instance.Mine;
			}
			else if (itemData.PriceType == EMoneyType.Star)
			{
				propertyAmmount = SceneSingleton<UserDataManager>.Instance.Star;
			}

			if (propertyAmmount < itemData.Price)
			{
				Debug.Log("Not Enough Money!!");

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

				SceneSingleton<UserDataManager>.Instance.BuyPaletteItem(itemData.Index);
				SceneSingleton<WorldMapManager>.Instance.UpdatePropertyUI();

				if (popup != null)
				{
					popup.UpdateMoneyUI();
				}

				UpdatePaletteUI();
				SceneSingleton<EventTrackingManager>.Instance.EventBuyPalette(itemData.Index);
			}
		}

		if (popup != null)
		{
			popup.PaletteItmeSelected(itemData.Index);
		}
	}
}
