using UnityEngine;

public class GameUIMamager : MonoBehaviour
{
	[SerializeField]
	private UISprite bgSprite;

	// Use this for initialization
	void Start ()
	{
		if(bgSprite != null)
		{
			if(Screen.height > Screen.width) {
				int w = 800;
				bgSprite.width = w;
				bgSprite.height = w * Screen.height / Screen.width;
			}
			else {
				int h = 800;
				bgSprite.height = h + 2;
				bgSprite.width = h * Screen.width / Screen.height;
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
