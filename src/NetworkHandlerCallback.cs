// Turns the game server's answers (NetworkResult data) into the game's types, and keeps what access gives back.
using UnityEngine;
using System;
using System.Collections.Generic;

public static class NetworkHandlerCallback
{
	// Keeps the session token, the name and nationality the server registered, and the server's clock.
	public static void onAccess(NetworkResult result)
	{
		if (!result.success || result.data == null)
		{
			Debug.Log("NetworkHandlerCallback::onAccess failed: " + result.code + " " + result.value);
			return;
		}

		UserDataManager user = SceneSingleton<UserDataManager>.Instance;
		user.sessionToken = Get(result.data, "session_token") as string;
		if (Get(result.data, "username") is string name)
		{
			user.UNick = name;
		}
		if (Get(result.data, "nationality") is string nationality)
		{
			user.UNationality = nationality;
		}
		Singleton<ServerTimeManager>.Instance.setServerTime(result.data);
	}

	// The rows of a ranking ("records"), in the server's order (by ranking); null when the request failed.
	public static List<RankUser> OnSelectNationRecords(NetworkResult result)
	{
		if (!result.success || result.data == null)
		{
			return null;
		}

		List<RankUser> list = new List<RankUser>();
		foreach (Dictionary<string, object> row in Rows(result, "records"))
		{
			RankUser rankUser = new RankUser();
			rankUser.userId = Get(row, "userid") as string;
			rankUser.userName = Get(row, "username") as string;
			rankUser.nationality = Get(row, "nationality") as string;
			rankUser.nation = Get(row, "nation") as string;
			rankUser.tournamentKey = Get(row, "tournamentkey") as string;
			rankUser.time = Convert.ToDouble(Get(row, "record"));
			rankUser.ranking = Convert.ToInt32(Get(row, "ranking"));
			rankUser.recordIndex = Convert.ToInt32(Get(row, "idx"));
			rankUser.mapVersion = Convert.ToInt32(Get(row, "mapversion"));
			rankUser.existReplay = Convert.ToBoolean(Get(row, "existreplay"));
			list.Add(rankUser);
		}
		return list;
	}

	// True when the server took the reward as received.
	public static bool OnUpdateTournamentResultReceivedAt(NetworkResult result)
	{
		return result.success;
	}

	// The tournaments ("tournaments"); empty when the request failed.
	public static List<Tournament> OnSelectTournament(NetworkResult result)
	{
		List<Tournament> list = new List<Tournament>();
		foreach (Dictionary<string, object> row in Rows(result, "tournaments"))
		{
			Tournament tournament = new Tournament();
			tournament.tournamentKey = Get(row, "tournamentkey") as string;
			tournament.nation = Get(row, "nation") as string;
			tournament.reward = Convert.ToInt32(Get(row, "reward"));
			tournament.startedAt = ServerTimeManager.FromUnixTime(Convert.ToInt64(Get(row, "startedat")) / 1000);
			tournament.finishedAt = ServerTimeManager.FromUnixTime(Convert.ToInt64(Get(row, "finishedat")) / 1000);
			tournament.status = Get(row, "status") as string;
			list.Add(tournament);
		}
		return list;
	}

	// The player's results not yet received ("results"); empty when the request failed.
	public static List<TournamentResult> OnSelectTournamentMyResult(NetworkResult result)
	{
		List<TournamentResult> list = new List<TournamentResult>();
		foreach (Dictionary<string, object> row in Rows(result, "results"))
		{
			TournamentResult tournamentResult = new TournamentResult();
			tournamentResult.resultIndex = Convert.ToInt32(Get(row, "idx"));
			tournamentResult.tournamentKey = Get(row, "tournamentkey") as string;
			tournamentResult.nation = Get(row, "nation") as string;
			tournamentResult.ranking = Convert.ToInt32(Get(row, "ranking"));
			tournamentResult.time = Convert.ToDouble(Get(row, "record"));
			list.Add(tournamentResult);
		}
		return list;
	}

	static object Get(Dictionary<string, object> data, string key)
	{
		object value;
		data.TryGetValue(key, out value);
		return value;
	}

	static List<object> Rows(NetworkResult result, string key)
	{
		List<object> rows = result.success && result.data != null ? Get(result.data, key) as List<object> : null;
		return rows ?? new List<object>();
	}
}
