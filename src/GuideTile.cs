using UnityEngine;

// 도안에 존재하는 타일(타일아님 주의) 1개
public class GuideTile
{
	Vector2 coords = new Vector2();	// 해당 normal <-> ex 매칭이 안되므로 좌표값을 계속 가지도록 (이건 태블릿 도안의 타일 좌표값이다)
	EGuideTileState state = EGuideTileState.NotExist;
	
	public Vector2 Coords
	{
		get{ return coords; }
		set{ coords = value; }
	}
	public EGuideTileState State
	{
		get{ return state; }
		set{ state = value; }
	}
	
	const string cCommonSpriteName				= "block_grid";			// 공용 배경 blank 
	const string cTemporaryLockedTileSpriteName	= "block_lock";			// 일시잠금 타일 sprite
	
	public string GetTileSpriteName()
	{
		string spriteName = string.Empty;
		switch( state )
		{
			case EGuideTileState.Tile:			spriteName = cTemporaryLockedTileSpriteName;	break;
			
			case EGuideTileState.NotExist:			spriteName = cCommonSpriteName;					break;
		}		
		return spriteName;
	}
}
