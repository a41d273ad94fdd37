using UnityEngine;

public class NoAdPopup : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnOkButtonClicked()
    {
        GameObject.DestroyObject(this.gameObject);
    }
}
