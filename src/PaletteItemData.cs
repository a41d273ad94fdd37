/*
 * Holds one palette item's index, name, price, currency code, thumbnail and nine color strings.
 * PaletteColor turns one of the nine strings into a Unity Color, chosen by slot number.
 */
using UnityEngine;
using System;

public class PaletteItemData
{
	[SerializeField] int	 index		= 0;
	[SerializeField] string  name;
	[SerializeField] int	 price_type	= 0;
	[SerializeField] int	 price		= 0;
	[SerializeField] string  thumbnail;
	
	[SerializeField] string color_0;
	[SerializeField] string color_1;
	[SerializeField] string color_2;
	[SerializeField] string color_3;
	[SerializeField] string color_4;
	[SerializeField] string color_5;
	[SerializeField] string color_6;
	[SerializeField] string color_7;
	[SerializeField] string color_8;
	
	
	public int Index
	{
		get { return index; }
	}
	public string Name
	{
		get { return name; }
	}
	/// <summary>
	/// A price_type of 0 maps to Mine, and any other value, such as 1 or -3, maps to Star.
	/// </summary>
	public EMoneyType PriceType
	{
		get
		{
			if ( price_type == 0 )
				return EMoneyType.Mine;
			else
				return EMoneyType.Star;
		}
	}
	public int	Price
	{
		get { return price; }
	}
	
	/// <summary>
	/// Slots 0 to 8 pick color_0 to color_8; any other n, such as 9 or -1, returns white without
	/// parsing.
	/// </summary>
	public Color PaletteColor( int n )
	{
		Color returnColor = Color.green;
		string colorValueStr = string.Empty;
		if ( n == 0 )
			colorValueStr = color_0;
		else if ( n == 1 )
			colorValueStr = color_1;
		else if ( n == 2 )
			colorValueStr = color_2;
		else if ( n == 3 )
			colorValueStr = color_3;
		else if ( n == 4 )
			colorValueStr = color_4;
		else if ( n == 5 )
			colorValueStr = color_5;
		else if ( n == 6 )
			colorValueStr = color_6;
		else if ( n == 7 )
			colorValueStr = color_7;
		else if ( n == 8 )
			colorValueStr = color_8;
		else
			return Color.white; 	// 소스레벨의 수정을 통해 팔레트 확장을 할수 있음을 항시 명심하도록
		
		// Parses an HTML-style string such as "#FF8800" into returnColor; the success flag is not
		// checked.
		ColorUtility.TryParseHtmlString(colorValueStr,  out returnColor);
		
		return returnColor;
	}
	
	public string Thumbnail
	{
		get { return thumbnail; }
	}
}
