/*
 * Tells the player they lack a currency, showing the icon and localized text for that currency. On
 * OK it re-enables an optional object the caller passed in, then closes.
 */
using UnityEngine;

public class NotEnoughMoneyPopup : MonoBehaviour {

    [SerializeField]
    private UISprite moneyIcon;

    [SerializeField]
    private UILabel descLabel;

    private GameObject custom_mesh = null;

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetMoneyType(EMoneyType moneyType)
    {
        // Only Mine and Star are handled; any other type leaves the icon and text unchanged.
        if (moneyType == EMoneyType.Mine)
        {
            moneyIcon.spriteName = "icon_mine";
            descLabel.text = Localization.Get("not_enough_mine", true);
        }
        else if(moneyType == EMoneyType.Star)
        {
            moneyIcon.spriteName = "icon_star02";
            descLabel.text = Localization.Get("not_enough_star", true);
        }
    }

    public void SetMeshObject(GameObject c_mesh)
    {
        custom_mesh = c_mesh;
    }

    public void OnOkButtonClicked()
    {
        if(custom_mesh != null)
        {
            custom_mesh.SetActive(true);
        }
        GameObject.DestroyObject(this.gameObject);
    }

}
