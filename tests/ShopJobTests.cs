// The shop's palettes, and in-app purchases in the shop, package and undo popups.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopJobTests : GameTest
{
	static UserDataManager User => SceneSingleton<UserDataManager>.Instance;
	static bool Loading => SceneSingleton<LoadingUIPannel>.Instance.loadingObject.activeSelf;

	static ShopPopup OpenShop()
	{
		Host.Load("WorldMap");
		Program.Command(new[] { "tap", "WorldMapManager", "OnShopButtonClicked" });
		return Object.FindObjectOfType<ShopPopup>();
	}

	[Fact]
	public void PalettesListBuyAndPickAColour()
	{
		ShopPopup shop = OpenShop();
		Program.Command(new[] { "tap", "ShopPopup", "OnTabPalette" });
		Assert.True(Builder.Get<GameObject>(shop, "paletteShopObj").activeSelf);
		PaletteItemObject[] items = Object.FindObjectsOfType<PaletteItemObject>().OrderBy(p => p.itemData.Index).ToArray();
		Assert.Equal(new[] { "Basic", "Pastel", "Neon" }, items.Select(p => p.nameLabel.text));
		Assert.Equal("300", items[1].priceLabel.text);
		Assert.Equal("icon_star", items[2].buttonIconSprite.spriteName);
		Assert.Equal(9, items[2].colorButtonList.Count);
		Color neon;
		ColorUtility.TryParseHtmlString("#FF073A", out neon);
		Assert.Equal(neon, items[2].colorButtonList[0].GetColor());

		// Too few stars for Neon: the money popup with the star; nothing bought, its colours stay locked.
		items[2].OnBuyButtonClicked();
		NotEnoughMoneyPopup popup = Object.FindObjectOfType<NotEnoughMoneyPopup>();
		Assert.Equal("icon_star02", Builder.Get<UISprite>(popup, "moneyIcon").spriteName);
		Assert.False(User.IsBuyedPalette(2));
		items[2].OnColorButtonClicked(0);
		Assert.Equal(Color.green, User.LastUsedPaletteColor);

		// Enough mines for Pastel: bought, tracked, its colours can be picked.
		User.Mine = 350;
		items[1].OnBuyButtonClicked();
		Assert.True(User.IsBuyedPalette(1));
		Assert.Equal(50, User.Mine);
		Assert.Equal("50", Builder.Get<UILabel>(shop, "userMineCountLabel").text);
		Assert.Equal("Purchased", items[1].statusLabel.text);
		Assert.False(items[1].priceLabel.gameObject.activeSelf);
		Assert.Contains(FB.LoggedEvents, e => e.logEvent == "buy_palette" && (int)e.parameters["palette"] == 1);

		Assert.True(Builder.Get<GameObject>(items[0].colorButtonList[3], "checkObject").activeSelf);
		items[1].OnColorButtonClicked(4);
		Assert.Equal(items[1].colorButtonList[4].GetColor(), User.LastUsedPaletteColor);
		Assert.True(Builder.Get<GameObject>(items[1].colorButtonList[4], "checkObject").activeSelf);
		Assert.False(Builder.Get<GameObject>(items[0].colorButtonList[3], "checkObject").activeSelf);
	}

	// A store that pays, in test code alone: IAPHelper is handed it in place of the stand-in's.
	class PaidStore : IStoreController
	{
		public ProductCollection products { get; } = new ProductCollection(new[] { new Product(new ProductDefinition("star_100"), "$0.99") });

		public void InitiatePurchase(Product product)
		{
			IAPHelper.Instance.ProcessPurchase(new PurchaseEventArgs(product));
		}
	}

	// The shop: the store's prices on its buttons; unpaid, nothing is credited; paid, the stars come and count up on the label.
	[Fact]
	public void ShopPurchaseUnpaidThenPaid()
	{
		ShopPopup shop = OpenShop();
		Assert.Equal(new[] { "$0.99", "$4.99", "$9.99" }, shop.iapPurchaseButtonList.Select(b => b.priceLabel.text));
		Assert.All(shop.iapPurchaseButtonList, b => Assert.True(b.enabled));
		UILabel shopStars = Builder.Get<UILabel>(shop, "userStarCountLabel");

		shop.iapPurchaseButtonList[0].OnClick();
		Assert.False(Loading);
		Assert.Equal(0, User.Star);

		IAPHelper.Instance.OnInitialized(new PaidStore(), null);
		shop.iapPurchaseButtonList[0].OnClick();
		Assert.False(Loading);
		Assert.Equal(100, User.Star);
		Assert.Equal("100", Builder.Get<UILabel>(Object.FindObjectOfType<WorldMapManager>(), "labelStar").text);
		EngineHost.Run(0.5f);
		Assert.Equal("0", shopStars.text);
		EngineHost.Run(3f);
		Assert.Equal("100", shopStars.text);

		// Where the group separator is a dot, a thousand stars and more count up too.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			User.Star = 1000;
			shop.UpdateMoneyUI();
			shop.iapPurchaseButtonList[0].OnClick();
			EngineHost.Run(3f);
			Assert.Equal("1.100", shopStars.text);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}

		// Closed, then opened again after the stars changed: the shop shows them.
		Program.Command(new[] { "tap", "ShopPopup", "OnCancelButtonClicked" });
		User.Star = 150;
		Program.Command(new[] { "tap", "WorldMapManager", "OnShopButtonClicked" });
		Assert.Equal("150", Builder.Get<UILabel>(Object.FindObjectOfType<ShopPopup>(), "userStarCountLabel").text);
	}

	// The package and undo popups: a sku the store doesn't list leaves its button off; unpaid credits nothing.
	[Theory]
	[InlineData("WorldMap", typeof(NationPackagePopup))]
	[InlineData("Game", typeof(UndoIapPopup))]
	public void PopupPurchases(string scene, System.Type type)
	{
		Host.Load(scene);
		GameObject prefab = Builder.Prefab(type);
		var buttons = Builder.Get<List<IapPurchaseButton>>(prefab.GetComponent(type), "iapPurchaseButtonList");
		buttons[2].sku = "star_unlisted";
		if (type == typeof(NationPackagePopup))
			Program.Command(new[] { "tap", "WorldMapManager", "OnNationPackageButtonClicked" });
		else
			NGUITools.AddChild(Object.FindObjectOfType<UIRoot>().gameObject, prefab);
		EngineHost.Frame();
		Component popup = Object.FindObjectOfType(type) as Component;
		buttons = Builder.Get<List<IapPurchaseButton>>(popup, "iapPurchaseButtonList");
		Assert.True(buttons[1].enabled);
		Assert.Equal("$4.99", buttons[1].priceLabel.text);
		Assert.False(buttons[2].enabled);

		buttons[2].OnClick();
		buttons[1].OnClick();
		Assert.False(Loading);
		Assert.Equal(0, User.Star);
	}
}
