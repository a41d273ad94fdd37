using System.Collections.Generic;
using Facebook.MiniJSON;

/// <summary>
/// 네트워크 요청 결과
/// </summary>
public class NetworkResult
{
    public bool _success; // 성공여부

    public string response = string.Empty;
    public string _code = string.Empty;   // 응답 코드 
    public string _value = string.Empty;  // 응답 메시지(에러인 경우 에러메시지)

    private Dictionary<string, object> _data;    // 데이터 (id, gold 등)

    // 디폴트 생성자
    public NetworkResult()
    {
    }

    // 생성: Json포멧팅 된 응답으로 부터 오브젝트 만들기
    public NetworkResult(string response)
    {
        this.response = response;

        Dictionary<string, object> json = Json.Deserialize(response) as Dictionary<string, object>;

        if (json != null && json.ContainsKey("code"))
        {
            _code = json["code"] as string;
            if (_code.Equals("200"))
            {
                _success = true;
            }
            else
            {
                _success = false;
            }
        }
        else
        {
            _success = false;
            return;
        }

        if (json.ContainsKey("value"))
        {
            _value = json["value"] as string;
        }

        if (json.ContainsKey("data"))
        {
            _data = json["data"] as Dictionary<string, object>;
        }
    }

    // 생성2: 응답코드와 성공여부 지정하여 오브젝트 만들기
    public NetworkResult(string code, bool success, Dictionary<string, object> data = null)
    {
        if (data != null)
        {
            _data = data;
        }

        this._code = code;
        this._success = success;
    }

    public bool success
    {
        get { return _success; }
    }

    // 코드 (Response Code)
    public string code
    {
        get { return _code; }
    }

    // 응답 메시지(에러인 경우 에러메시지)
    public string value
    {
        get { return _value; }
    }

    // 결과 데이터
    public Dictionary<string, object> data
    {
        get { return _data; }
    }
}
