/// <summary>
/// Callback types: one receives a NetworkResult, two receive an error string.
/// </summary>
public delegate void OnNetworkResult(NetworkResult result);

public delegate void OnRankUIErrorCallback(string error);

public delegate void OnTournamentRankUIErrorCallback(string error);
