// A row of the plate table (Data/PlateItem): a plate's look, its price in mines or stars and the bonuses it gives on each clear.
using UnityEngine;

public class PlateItemData
{
	public int Index { get; set; }
	public string Name { get; set; }
	public string Thumbnail { get; set; }
	public string Pattern { get; set; }
	// "#RRGGBB"
	public string ColorCode { get; set; }
	public EMoneyType PriceType { get; set; }
	public int Price { get; set; }
	public int BonusMine { get; set; }
	public int BonusStar { get; set; }
	public int BonusAd { get; set; }

	public Color PlateColor
	{
		get
		{
			Color plateColor;
			ColorUtility.TryParseHtmlString(ColorCode, out plateColor);
			return plateColor;
		}
	}
}
