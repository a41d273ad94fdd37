using UnityEngine;

public class ReplayData 
{
	// 프레임 번호
	public ulong	_frameNo;
	
	// 타임스탬프(초.밀리초), 00.0000
	public double	_timestamp;
	
	// 액션을 한 좌표
	public Vector2	_clickedCoords;
		
	public int	_action;
	
	public ReplayData()
	{
		_frameNo		= 0;
		_timestamp		= 0;
		_clickedCoords	= Vector2.zero;
		_action			= (int)ReplayDataActionType.None;
	}
	public ReplayData(string rawData)
	{
		string[] dataStr = rawData.Split(':');
		
		_frameNo		= System.Convert.ToUInt64( dataStr[0] );
		_timestamp		= System.Convert.ToDouble( dataStr[1] );
		_clickedCoords	= new Vector2( System.Convert.ToInt32(dataStr[2]), System.Convert.ToInt32(dataStr[3]) );
		_action			= System.Convert.ToInt32( dataStr[4] );
	}
	
	public ReplayData(ulong frameNo, double timestamp, Vector2 coords, ReplayDataActionType action)
	{
		_frameNo		= frameNo;
		_timestamp		= timestamp;
		_clickedCoords	= coords;
		_action			= (int)action;
	}
	
	// 형식 : <프레임 no>:<타임스탬프>:<clicked x>:<clicked y>:<action>
	//		<타임스탬프> : 초.밀리초. float은 0.0으로 리턴하므로 초미만 3글자까지만 표현가능. 굳이 필요 없을듯 최하 100만큼 프레임간격으로 초기화하므로
	//		<clicked x>,<clicked y> 좌표 : 0,0 <-> 6,11 : 7x12 의 타일 그리드
	//		<action> : 0:Touch(행와 동일) 1:Release 2:Touch 3:Release...
	public override string ToString()
	{
		return string.Format("{0}:{1:F3}:{2}:{3}:{4}", _frameNo, _timestamp, _clickedCoords.x, _clickedCoords.y, _action);
	}
}
