// A weekly tournament from the game server; the key reads "<'yy> W<week>/<nation>".
using System;

public class Tournament
{
	public string tournamentKey;
	public string nation;
	public int reward;				// the pool that the rank bands share
	public DateTime startedAt;		// UTC
	public DateTime finishedAt;		// UTC
	public string status;			// "finished" once closed
}
