using UnityEngine;

public class FullWidthSprite : MonoBehaviour
{
	private UISprite sprite;

	public int offsetWidth;

	// Use this for initialization
	void Start ()
	{
		sprite = gameObject.GetComponent<UISprite> ();
		if (sprite)
		{
			//세로 800 기준으로 화면 비율에 맞추어 가로 길이를 늘인다.
			int baseSize = 800;
			sprite.width = (int)((baseSize * Screen.width / Screen.height - offsetWidth) / sprite.transform.localScale.x);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
