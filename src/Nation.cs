// A nation on the world map: its GameObject is named after the nation and carries the nation's texture; the rankings are filled from the server.
using UnityEngine;
using System.Collections.Generic;

public class Nation : MonoBehaviour
{
	public string NationName
	{
		get { return name; }
	}

	public UITexture NationTexture
	{
		get { return GetComponent<UITexture>(); }
	}

	// World record, the ranking list and the player's own row.
	public RankUser WR { get; set; }
	public List<RankUser> WorldRankingList { get; set; }
	public RankUser WorldRankingMe { get; set; }
}
