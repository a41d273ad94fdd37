// The player's place in a finished tournament, whose reward is not taken yet.
public class TournamentResult
{
	public int resultIndex;
	public string tournamentKey;
	public string nation;
	public int ranking;
	public double time;
}
