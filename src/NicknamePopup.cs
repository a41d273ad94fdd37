/*
 * Lets the player edit a nickname and choose a nationality, then saves both to user data and sends
 * them to the server. Start fills the labels from user data. The nationality button opens a
 * separate picker, which reports back through OnNationalitySelected to update the label and flag.
 * OK saves the label values, refreshes the world map nickname and closes the popup. Cancel closes
 * it without saving.
 */
using UnityEngine;

public class NicknamePopup : MonoBehaviour {

    [SerializeField]
    private UILabel labelNickName;

    [SerializeField]
    private GameObject nationalitySettingPopup;

    [SerializeField]
    private UILabel labelNationality;

    [SerializeField]
    private UISprite spriteFlag;

	// Use this for initialization
	void Start () {
        labelNickName.text = SceneSingleton<UserDataManager>.Instance.UNick;
        // Opening this popup marks the nickname as set, whether or not the player later confirms.
        if (false == SceneSingleton<UserDataManager>.Instance.IsUNickSetting) {
            SceneSingleton<UserDataManager>.Instance.IsUNickSetting = true;
        }

        // The nationality string is used both as label text and as the flag sprite name.
        labelNationality.text = SceneSingleton<UserDataManager>.Instance.UNationality;
        spriteFlag.spriteName = SceneSingleton<UserDataManager>.Instance.UNationality;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnOkButtonClicked()
    {
        string nick = labelNickName.text;
        // An empty nickname saves nothing and leaves the popup open.
        if (string.IsNullOrEmpty(nick))
        {
            return;
        }
        SceneSingleton<UserDataManager>.Instance.UNick = nick;
        SceneSingleton<UserDataManager>.Instance.UNationality = labelNationality.text;
        SceneSingleton<WorldMapManager>.Instance.UpdateNickname();
        GameObject.DestroyObject(gameObject);
        SceneSingleton<WorldMapManager>.Instance.currentAppearedPopup = null;
        SceneSingleton<NetworkHandler>.Instance.access("access_token",
            SceneSingleton<UserDataManager>.Instance.UID,
            SceneSingleton<UserDataManager>.Instance.UNick,
            SceneSingleton<UserDataManager>.Instance.UNationality, 
            (t) => { NetworkHandlerCallback.onAccess(t); });
    }

    public void OnCancelButtonClicked()
    {
        GameObjectPool.Destroy(gameObject);
        SceneSingleton<WorldMapManager>.Instance.currentAppearedPopup = null;
    }

    public void OnNationalityButtonClicked()
    {
        nationalitySettingPopup.SetActive(true);
    }

    public void OnNationalitySelected(string nationality)
    {
        labelNationality.text = nationality;
        spriteFlag.spriteName = nationality;
    }
}
