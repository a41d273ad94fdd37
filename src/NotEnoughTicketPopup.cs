/*
 * Offers an ad when tickets run out. The show-ad button runs the caller's callback and closes the
 * popup. Cancel closes it and, in game mode, resumes the tile game.
 */
using UnityEngine;

public class NotEnoughTicketPopup : MonoBehaviour {

    public delegate void ShowTicketADCallback();
    public ShowTicketADCallback callback;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnCancelButtonClicked()
    {
        GameObject.DestroyObject(this.gameObject);
        if (SceneSingleton<GameManager>.Instance.isGameMode == true)
        {
            SceneSingleton<TileManager>.Instance.OnResumeGame();
        }
    }

    public void OnShowAdButtonClicked()
    {
        if (callback != null)
        {
            callback();
        }
        GameObject.DestroyObject(this.gameObject);
    }

}
