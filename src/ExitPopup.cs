using UnityEngine;

public class ExitPopup : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void OnExitButtonClicked()
	{
		GameSceneSound.Instance.PlaySound (EGameSceneSound.ButtonClick);

		UnityEngine.Object.DestroyObject (gameObject);
		Application.Quit();
	}

	public void OnCancelButtonClicked()
	{
		GameSceneSound.Instance.PlaySound (EGameSceneSound.ButtonClick);

		UnityEngine.Object.DestroyObject (gameObject);
	}
}
