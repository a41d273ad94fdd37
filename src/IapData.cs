using UnityEngine;
using System;

[Serializable]
public class IapData
{
	// 클라이언트 json
	[SerializeField] int	index				= 0;		// 아이템 id 만 쓰일듯
	[SerializeField] string sku;							// 아이템 id 만 쓰일듯
	[SerializeField] int	reward				= 0;		// 인앱취소, 구매 확인 시 창에 나오는 별 갯수
	[SerializeField] int	value				= 0;		
	[SerializeField] int	productType			= 0;		// 인앱 취소, 구매 시 보여지는 이미지 처리
	
	// 서버 json
	[SerializeField] public string		price;				// 버튼에 보여지는 실제 구매가격. 서버에서 받음	
	
	
	public int Index
	{
		get { return index; }
	}
	public string Sku
	{
		get { return sku; }
	}
	public int Reward
	{
		get { return reward; }
	}
	public int Value
	{
		get { return value; }
	}
	public int ProductType
	{
		get { return productType; }
	}
	public string  Price
	{
		get { return price; }
	}	
}
