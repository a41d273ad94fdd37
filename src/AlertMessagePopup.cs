/*
 * Popup that shows a message in its label; clicking OK destroys the popup's own GameObject.
 */
using UnityEngine;

public class AlertMessagePopup : MonoBehaviour
{
    [SerializeField]
    private UILabel labelDesc;

	void Start ()
    {
		
	}
	
	void Update ()
    {
		
	}

    public void SetDescription( string desc)
    {
        labelDesc.text = desc;
    }

    public void OnOkButtonClicked()
    {
        GameObject.DestroyObject(gameObject);
    }
}
