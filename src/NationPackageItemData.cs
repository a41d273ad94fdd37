// A row of the nation package table (Data/NationPackageItem): a package of maps bought with stars, played in the scene Game_<Name>, shown on its plate.
public class NationPackageItemData
{
	public string Name { get; set; }
	public int Price { get; set; }
	public int PlateIndex { get; set; }
	public bool IsNew { get; set; }
}
