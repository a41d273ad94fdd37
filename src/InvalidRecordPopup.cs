using UnityEngine;

public class InvalidRecordPopup : MonoBehaviour
{
	[SerializeField]
	UILabel desc = null;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void SetDescription(string description)
	{
		desc.text = description;
	}

	public void OnOkButtonClicked()
	{
		UnityEngine.Object.DestroyObject (gameObject);
	}
}
