/*
 * Buttons of an event notice popup. Both play a sound, destroy the popup and clear
 * WorldMapManager's currentAppearedPopup reference; only OK then calls OnSelectEvent.
 */
using UnityEngine;

public class EventNotiPopup : MonoBehaviour
{
	public void OnCloseButtonClicked()
	{
		GameSceneSound.Instance.PlaySound (EGameSceneSound.Dogbark);

		UnityEngine.Object.DestroyObject (gameObject);

		SceneSingleton<WorldMapManager>.Instance.currentAppearedPopup = null;
	}

	public void OnOkButtonClicked()
	{
		GameSceneSound.Instance.PlaySound (EGameSceneSound.ButtonClick);

		UnityEngine.Object.DestroyObject (gameObject);

		SceneSingleton<WorldMapManager>.Instance.currentAppearedPopup = null;

		SceneSingleton<WorldMapManager>.Instance.OnSelectEvent ();
	}

}
