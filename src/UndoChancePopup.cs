using UnityEngine;

public class UndoChancePopup : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
    void Update()
    {

    }

	public void OnCancelButtonClicked()
	{
		TileManager.Instance.OnCancelUndoChance();
		DestroyObject(gameObject);
	}

	public void OnShowAdButtonClicked()
	{
		TileManager.Instance.OnShowAdButtonClicked();
		DestroyObject(gameObject);
	}
}
