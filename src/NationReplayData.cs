// NationalDrowingContest 전용 리플레이 데이터
// 기존에 있던것을 그대로 재활용*************
using UnityEngine;

public class NationReplayData
{
	public string 	_nation;				// 국가 코드
	public string 	_rawReplayData;			// 리플레이 파일 내용
	public string	_userName;				// 정식 유저명
	public string	_tournamentkey;			// 토너먼트키 : 리플레이 파일명
}
