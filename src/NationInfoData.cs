// A row of the nation table (Data/NationInfo): map type 0 is a world map nation and 1 an event map; Mine is the clear reward and Grade the first-clear stars.
public class NationInfoData
{
	public string Name { get; set; }
	public int MapType { get; set; }
	public int MapVersion { get; set; }
	public int Mine { get; set; }
	public int Grade { get; set; }
}
