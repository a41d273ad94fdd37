// One row of a nation's or a tournament's ranking, as the game server sends it.
public class RankUser
{
	public string userId;
	public string userName;
	public string nationality;
	public string nation;
	public string tournamentKey;	// empty for a nation's ranking
	public double time;				// clear time in seconds
	public int ranking;
	public int recordIndex;			// the record's index on the server, to fetch its replay
	public int mapVersion;
	public bool existReplay;
}
