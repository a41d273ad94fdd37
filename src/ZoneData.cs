// A row of the zone table (Data/Zone): a named region of the world map.
public class ZoneData
{
	public string Name { get; set; }
}
