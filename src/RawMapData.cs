// A tile map as the map editor saves it (Json/<prefix>/<nation>.txt): size, difficulty, background, tiles ('o' a tile, 'x' none, top row first) and tile colours ("RRGGBB;" a cell).
public class RawMapData
{
	public string nation;
	public int cols;
	public int rows;
	public int difficulty;
	public string bgImageName;
	public float bgPostionX;
	public float bgPostionY;
	public string rawTileData;
	public string rawTileColorData;

	// Grade 3 within the par time, 2 within twice the par time, else 1. The par time comes from the
	// map itself: half a second per tile for each difficulty level.
	public int CalcWinGrade(int clearTime)
	{
		int tiles = 0;
		foreach (char tile in rawTileData)
		{
			if (tile == 'o')
				tiles++;
		}
		int parTime = tiles * System.Math.Max(1, difficulty) / 2;

		if (clearTime <= parTime)
			return 3;
		if (clearTime <= parTime * 2)
			return 2;
		return 1;
	}
}
