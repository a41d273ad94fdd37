/*
 * Flag button in the nickname popup: Set stores the nation as the sprite name and the parent
 * popup, and a click reports that sprite name back to the popup.
 */
using UnityEngine;

public class NationalityFlagObject : MonoBehaviour
{
    public UISprite flagSprite;
    private NicknamePopup parentPopup;

    public void Set(string nation, NicknamePopup parentPopup)
    {
        flagSprite.spriteName = nation;
        this.parentPopup = parentPopup;
    }

    public void OnClick()
    {
        if (parentPopup != null)
        {
            parentPopup.OnNationalitySelected(flagSprite.spriteName);
        }
    }
}
