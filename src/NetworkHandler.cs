/*
 * Builds requests to the game server's JSP endpoints and hands each reply back through a callback.
 * Every public request method fills a parameter dictionary with addDefaultParams plus its own
 * fields, logs it with the session token masked, and serializes it to JSON in a form field named
 * token. It then registers the callback under a fresh transaction id in dicTransaction and starts
 * coroutineNetworkHandler. The coroutine posts to SERVER_IP plus the endpoint name, wraps the
 * reply in a NetworkResult, and invokes and then removes the registered callback. Requests run
 * independently, so replies may arrive in any order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.MiniJSON;

public class NetworkHandler : SceneSingleton<NetworkHandler>
{
    /// <summary>
    /// Base URL; coroutineNetworkHandler appends each endpoint file name to it directly, so it must
    /// end with a slash.
    /// </summary>
    public static string SERVER_IP = "https://game-server.example/minesweeper/api/";

    /// <summary>
    /// Each request post-increments this counter, so ids run 0, 1, 2 and so on in call order; being
    /// static, it is shared by every instance.
    /// </summary>
    protected static int _transation_id = 0;
    /// <summary>
    /// Pending callbacks keyed by transaction id; an entry lives from the request call until its
    /// coroutine has invoked it.
    /// </summary>
    protected Dictionary<int, OnNetworkResult> dicTransaction;

    /// <summary>
    /// Every request method writes to this table, so no request can be issued before Awake has run.
    /// </summary>
    private void Awake()
    {
        dicTransaction = new Dictionary<int, OnNetworkResult>();
    }

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Adds the fields every request carries: platform and client version always, userid and
    /// session_token only when the user data holds non-empty values. It uses Add, so it expects a
    /// dictionary without these keys and would throw if called twice on the same one.
    /// </summary>
    private void addDefaultParams( Dictionary<string, object> dicParam)
    {
        dicParam.Add("platform", "GL");

        string uid = UserDataManager.Instance.UID;
        if (!string.IsNullOrEmpty(uid))
        {
            dicParam.Add("userid", uid);
        }

        dicParam.Add("version", Config.CLIENT_VERSION);

        // 세션 토큰이 있으면 바로 넣어준다.
        if (!string.IsNullOrEmpty(UserDataManager.Instance.sessionToken))
        {
            dicParam.Add("session_token", UserDataManager.Instance.sessionToken);
        }
    }

    // 로그용 토큰 문자열 (세션 토큰은 가린다)
    private string getLoggableToken( Dictionary<string, object> dicParam)
    {
        // Copies the dictionary so masking never touches the parameters actually sent; for
        // example, platform GL with session_token abc is logged with session_token shown as three
        // asterisks.
        Dictionary<string, object> logParam = new Dictionary<string, object>(dicParam);
        if (logParam.ContainsKey("session_token"))
        {
            logParam["session_token"] = "***";
        }
        return Json.Serialize(logParam);
    }

    /// <summary>
    /// Requests the version endpoint with only the default fields; the reply reaches
    /// responseCallback later, through coroutineNetworkHandler.
    /// </summary>
    public void version(OnNetworkResult responseCallback)
    {
        Debug.Log("NetworkHandler::version()");

        Dictionary<string, object> param = new Dictionary<string, object>();
        addDefaultParams(param);

        // Logging uses the masked copy, while the form below serializes param itself with the real
        // token.
        string str = getLoggableToken(param);
        Debug.Log("Token = " + str);

        WWWForm wwwForm = new WWWForm();
        // The whole parameter set travels as one JSON string in the token field, beside a constant
        // d field.
        wwwForm.AddField("token", Json.Serialize(param));
        wwwForm.AddField("d", "y");

        // The callback is registered before the coroutine starts, so it is already in the table
        // when the reply is looked up.
        int tid = _transation_id++;
        dicTransaction.Add(tid, responseCallback);

        StartCoroutine(coroutineNetworkHandler(tid, "version.jsp", wwwForm));
    }

    /// <summary>
    /// Identifies the user with fields supplied by the caller. When the device reports no
    /// reachability, it calls responseCallback at once, synchronously, with code 999 and success
    /// false, and sends nothing.
    /// </summary>
    public void access( string access_token, string user_id, string user_name, string nationality, OnNetworkResult responseCallback)
    {
        Debug.Log("NetworkHandler::access()");

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("Please check network connection!!");
            NetworkResult result = new NetworkResult();
            result._code = "999";
            result._success = false;
            responseCallback(result);
            return;
        }

        Dictionary<string, object> param = new Dictionary<string, object>();
        addDefaultParams(param);

        // 기본 파라메터에서 userid를 삭제하고 여기에서 다시 추가해준다.
        if (param.ContainsKey("userid"))
        {
            param.Remove("userid");
        }
        // Add throws ArgumentException on an existing key, which is why any default userid was
        // removed first; the caller's user_id, even if null or empty, is what gets sent.
        param.Add("userid", user_id);
        param.Add("username", user_name);
        param.Add("nationality", nationality);

        string str = getLoggableToken(param);
        Debug.Log("Token = " + str);

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("token", Json.Serialize(param));
        wwwForm.AddField("d", "y");

        int tid = _transation_id++;
        dicTransaction.Add(tid, responseCallback);

        StartCoroutine(coroutineNetworkHandler(tid, "access.jsp", wwwForm));
    }

    /// <summary>
    /// Fetches records for one nation; nation is sent as given, alongside the default fields,
    /// including the local userid when set.
    /// </summary>
    public void selectNationRecords( string nation, OnNetworkResult responseCallback)
    {
        Debug.Log("NetworkHandler::selectNationRecords(" + nation + ")");

        Dictionary<string, object> param = new Dictionary<string, object>();
        addDefaultParams(param);

        param.Add("nation", nation);

        string str = getLoggableToken(param);
        Debug.Log("Token = " + str);

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("token", Json.Serialize(param));
        wwwForm.AddField("d", "y");

        int tid = _transation_id++;
        dicTransaction.Add(tid, responseCallback);

        StartCoroutine(coroutineNetworkHandler(tid, "selectNationRecords.jsp", wwwForm));
    }

    /// <summary>
    /// Like access, it returns code 999 synchronously when offline. The default userid is dropped,
    /// so this request carries no userid at all.
    /// </summary>
    public void selectUserDataForMobile( OnNetworkResult responseCallback)
    {
        Debug.Log("NetworkHandler::selectUserDataForMobile()");

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("Please check network connection!!");
            NetworkResult result = new NetworkResult();
            result._code = "999";
            result._success = false;
            responseCallback(result);
            return;
        }

        Dictionary<string, object> param = new Dictionary<string, object>();
        addDefaultParams(param);


        // 기본 파라메터에서 userid를 삭제한다.
        if (param.ContainsKey("userid"))
        {
            param.Remove("userid");
        }

        string str = getLoggableToken(param);
        Debug.Log("Token = " + str);

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("token", Json.Serialize(param));
        wwwForm.AddField("d", "y");

        int tid = _transation_id++;
        dicTransaction.Add(tid, responseCallback);

        StartCoroutine(coroutineNetworkHandler(tid, "selectUserDataForMobile.jsp", wwwForm));
    }

    /// <summary>
    /// Uploads clear times for several nations as two parallel arrays, where entry i of nations
    /// pairs with entry i of records. For example, clears of A in 12.5 and B in 30 send nations [A,
    /// B] and records [12.5, 30]; an empty list sends two empty arrays.
    /// </summary>
    public void updateNationRecordForMobile( List<ClearNationData> listClearNation, OnNetworkResult responseCallback)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();

        addDefaultParams(param);

        List<string> nations = new List<string>();
        List<double> records = new List<double>();

        foreach (ClearNationData data in listClearNation)
        {
            nations.Add(data.nation);
            records.Add(data.time);
        }

        param.Add("username", UserDataManager.Instance.UNick);
        param.Add("nations", nations);
        param.Add("records", records);

        string str = getLoggableToken(param);
        Debug.Log("Token = " + str);

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("token", Json.Serialize(param));
        wwwForm.AddField("d", "y");

        int tid = _transation_id++;
        dicTransaction.Add(tid, responseCallback);

        StartCoroutine(coroutineNetworkHandler(tid, "updateNationRecordForMobile.jsp", wwwForm));
    }

    /// <summary>
    /// Uploads one clear time with its replay data. iscompressed is sent as the string 1 or 0, and
    /// mapversion is added only when GameManager returns nation info, so a request may carry no map
    /// version.
    /// </summary>
    public void updateNationRecordWithReplay( ClearNationData clearNationData, string replayData, bool isCompressed, OnNetworkResult responseCallback)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();

        addDefaultParams(param);

        param.Add("username", UserDataManager.Instance.UNick);
        param.Add("nation", clearNationData.nation);
        param.Add("record", clearNationData.time);
        param.Add("replay", replayData);
        param.Add("iscompressed", isCompressed ? "1" : "0");
		param.Add ("nationality", UserDataManager.Instance.UNationality);

        NationInfoData nationInfo = GameManager.Instance.GetNationInfoData(clearNationData.nation);
        if (nationInfo != null)
        {
            param.Add("mapversion", nationInfo.MapVersion);
        }

        string str = getLoggableToken(param);
        Debug.Log("Token = " + str);

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("token", Json.Serialize(param));
        wwwForm.AddField("d", "y");

        int tid = _transation_id++;
        dicTransaction.Add(tid, responseCallback);

        StartCoroutine(coroutineNetworkHandler(tid, "updateNationRecordWithReplay.jsp", wwwForm));
    }

    public void updatePropertyForMobile( int mine, int star, OnNetworkResult responseCallback)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();

        addDefaultParams(param);

        param.Add("mine", mine);
        param.Add("star", star);

        string str = getLoggableToken(param);
        Debug.Log("Token = " + str);

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("token", Json.Serialize(param));
        wwwForm.AddField("d", "y");

        int tid = _transation_id++;
        dicTransaction.Add(tid, responseCallback);

        StartCoroutine(coroutineNetworkHandler(tid, "updatePropertyForMobile.jsp", wwwForm));
    }

    /// <summary>
    /// Posts the form to SERVER_IP plus method, waits for completion, then dispatches the reply. A
    /// non-empty body is trimmed and parsed by NetworkResult, which succeeds only on a JSON code of
    /// 200; a body of only whitespace passes the check and parses to a failed result. An empty or
    /// null body yields code 500 with success false, without parsing.
    /// </summary>
    IEnumerator coroutineNetworkHandler(int tid, string method, WWWForm wwwForm)
    {
        string target_url = SERVER_IP + method;
        WWW www = new WWW(target_url, wwwForm);
        yield return www;

        string response = www.text;
        // The text is copied into response first because the WWW object is disposed right after.
        www.Dispose();

        // If no entry exists for tid, the reply is dropped without any callback.
        if (dicTransaction.ContainsKey(tid))
        {
            OnNetworkResult orn = dicTransaction[tid];

            if (!string.IsNullOrEmpty(response))
            {
                NetworkResult result = new NetworkResult(response.Trim());
                orn(result);
            }
            else
            {
                NetworkResult result = new NetworkResult();
                result._code = "500";
                result._success = false;
                orn(result);
            }

            // The entry is removed only after the callback returns; a callback that starts a new
            // request gets a new id, so the two never collide.
            dicTransaction.Remove(tid);
        }
    }

    /// <summary>
    /// Fetches a stored replay. userid and nation come from rankuser, so the request names the
    /// ranked player whose record is wanted rather than the local user, and index picks that
    /// player's record.
    /// </summary>
    public void selectNationReplayData( RankUser rankuser, OnNetworkResult responseCallback)
    {
        Debug.Log("NetworkHandler::selectNationReplayData(" + rankuser.recordIndex + ")");

        Dictionary<string, object> param = new Dictionary<string, object>();
        addDefaultParams(param);

        param.Add("nation", rankuser.nation);
        if (param.ContainsKey("userid"))
        {
            param.Remove("userid");
        }
        param.Add("userid", rankuser.userId);
        param.Add("index", rankuser.recordIndex);

        string str = getLoggableToken(param);
        Debug.Log("Token = " + str);

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("token", Json.Serialize(param));
        wwwForm.AddField("d", "y");

        int tid = _transation_id++;
        dicTransaction.Add(tid, responseCallback);

        StartCoroutine(coroutineNetworkHandler(tid, "selectNationReplayData.jsp", wwwForm));
    }

    /// <summary>
    /// Same fields as selectNationRecords, with the caller's tournamentkey added.
    /// </summary>
    public void selectTournamentRecords( string nation, string tournamentkey, OnNetworkResult responseCallback)
    {
        Debug.Log("NetworkHandler::selectTournamentRecords(" + nation + "/" + tournamentkey + ")");

        Dictionary<string, object> param = new Dictionary<string, object>();
        addDefaultParams(param);

        param.Add("nation", nation);
        param.Add("tournamentkey", tournamentkey);

        string str = getLoggableToken(param);
        Debug.Log("Token = " + str);

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("token", Json.Serialize(param));
        wwwForm.AddField("d", "y");

        int tid = _transation_id++;
        dicTransaction.Add(tid, responseCallback);

        StartCoroutine(coroutineNetworkHandler(tid, "selectTournamentRecords.jsp", wwwForm));
    }

    /// <summary>
    /// Tournament counterpart of updateNationRecordWithReplay: the same fields, including the
    /// conditional mapversion, plus tournamentkey, posted to its own endpoint.
    /// </summary>
    public void updateTournamentRecordWithReplay(ClearNationData clearNationData, string tournamentkey, string replayData, bool isCompressed, OnNetworkResult responseCallback)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();

        addDefaultParams(param);

        param.Add("username", UserDataManager.Instance.UNick);
        param.Add("nation", clearNationData.nation);
        param.Add("record", clearNationData.time);
        param.Add("replay", replayData);
        param.Add("iscompressed", isCompressed ? "1" : "0");
        param.Add("nationality", UserDataManager.Instance.UNationality);
        param.Add("tournamentkey", tournamentkey);
        NationInfoData nationInfo = GameManager.Instance.GetNationInfoData(clearNationData.nation);
        if (nationInfo != null)
        {
            param.Add("mapversion", nationInfo.MapVersion);
        }

        string str = getLoggableToken(param);
        Debug.Log("Token = " + str);

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("token", Json.Serialize(param));
        wwwForm.AddField("d", "y");

        int tid = _transation_id++;
        dicTransaction.Add(tid, responseCallback);

        StartCoroutine(coroutineNetworkHandler(tid, "updateTournamentRecordWithReplay.jsp", wwwForm));
    }

    /// <summary>
    /// Tournament counterpart of selectNationReplayData; the tournament key also comes from
    /// rankuser, so every identifying field describes the ranked entry.
    /// </summary>
    public void selectTournamentReplayData( RankUser rankuser, OnNetworkResult responseCallback)
    {
        Debug.Log("NetworkHandler::selectTournamentReplayData(" + rankuser.recordIndex + ")");

        Dictionary<string, object> param = new Dictionary<string, object>();
        addDefaultParams(param);

        param.Add("nation", rankuser.nation);
        if (param.ContainsKey("userid"))
        {
            param.Remove("userid");
        }
        param.Add("userid", rankuser.userId);
        param.Add("index", rankuser.recordIndex);
        param.Add("tournamentkey", rankuser.tournamentKey);

        string str = getLoggableToken(param);
        Debug.Log("Token = " + str);

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("token", Json.Serialize(param));
        wwwForm.AddField("d", "y");

        int tid = _transation_id++;
        dicTransaction.Add(tid, responseCallback);

        StartCoroutine(coroutineNetworkHandler(tid, "selectTournamentReplayData.jsp", wwwForm));
    }

    /// <summary>
    /// Sends the default fields minus userid, as selectUserDataForMobile does, but without its
    /// offline check.
    /// </summary>
    public void selectTournament( OnNetworkResult responseCallback)
    {
        Debug.Log("NetworkHandler::selectTournament");

        Dictionary<string, object> param = new Dictionary<string, object>();
        addDefaultParams(param);

        // 기본 파라메터에서 userid를 삭제한다.
        if (param.ContainsKey("userid"))
        {
            param.Remove("userid");
        }

        string str = getLoggableToken(param);
        Debug.Log("Token = " + str);

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("token", Json.Serialize(param));
        wwwForm.AddField("d", "y");

        int tid = _transation_id++;
        dicTransaction.Add(tid, responseCallback);

        StartCoroutine(coroutineNetworkHandler(tid, "selectTournament.jsp", wwwForm));
    }

    /// <summary>
    /// Sends the same fields as selectTournamentRecords, keeping the default userid, to the
    /// endpoint for the user's own records.
    /// </summary>
    public void selectTournamentMyRecords( string nation, string tournamentkey, OnNetworkResult responseCallback)
    {
        Debug.Log("NetworkHandler::selectTournamentRecords(" + nation + "/" + tournamentkey + ")");

        Dictionary<string, object> param = new Dictionary<string, object>();
        addDefaultParams(param);

        param.Add("nation", nation);
        param.Add("tournamentkey", tournamentkey);

        string str = getLoggableToken(param);
        Debug.Log("Token = " + str);

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("token", Json.Serialize(param));
        wwwForm.AddField("d", "y");

        int tid = _transation_id++;
        dicTransaction.Add(tid, responseCallback);

        StartCoroutine(coroutineNetworkHandler(tid, "selectTournamentMyRecords.jsp", wwwForm));
    }

    /// <summary>
    /// Sends only the default fields, posted to the selectTournamentResult endpoint.
    /// </summary>
    public void selectTournamentMyResult( OnNetworkResult responseCallback)
    {
        Debug.Log("NetworkHandler::selectTournamentMyResult()");

        Dictionary<string, object> param = new Dictionary<string, object>();
        addDefaultParams(param);

        string str = getLoggableToken(param);
        Debug.Log("Token = " + str);

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("token", Json.Serialize(param));
        wwwForm.AddField("d", "y");

        int tid = _transation_id++;
        dicTransaction.Add(tid, responseCallback);

        StartCoroutine(coroutineNetworkHandler(tid, "selectTournamentResult.jsp", wwwForm));
    }

    /// <summary>
    /// Sends the integer index as result_idx, unchanged, together with tournamentkey and the
    /// default fields.
    /// </summary>
    public void updateTournamentResultReceivedAt( int index, string tournamentkey, OnNetworkResult responseCallback)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        addDefaultParams(param);

        param.Add("result_idx", index);
        param.Add("tournamentkey", tournamentkey);

        string str = getLoggableToken(param);
        Debug.Log("Token = " + str);

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("token", Json.Serialize(param));
        wwwForm.AddField("d", "y");

        int tid = _transation_id++;
        dicTransaction.Add(tid, responseCallback);

        StartCoroutine(coroutineNetworkHandler(tid, "updateTournamentResultReceivedAt.jsp", wwwForm));
    }
}
