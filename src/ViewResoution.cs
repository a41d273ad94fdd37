using UnityEngine;

public class ViewResoution : SceneSingleton<ViewResoution>
{
	[SerializeField] private UIRoot uiroot;
	[SerializeField] private UILabel re_Label;

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void ChangeResoultion()
	{
		uiroot.manualWidth = 1152;
		uiroot.manualHeight = 720;
		uiroot.fitHeight = true;
	}

	///<summary>
	///해상도를 1152 x 720 Window, FullScreen으로 변경시켜준다.
	///</summary>
	public void OnFullScreenButtonClicked()
	{
		if (Screen.fullScreen)
		{
			Screen.SetResolution(1152, 720, false);
		}
		else
		{
			Screen.SetResolution(1152, 720, true);
		}
	}
}
