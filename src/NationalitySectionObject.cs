/*
 * Builds one lettered section of the nationality picker. Set stores the popup and shows the title.
 * It then adds a flag button to the section's grid for each sprite in the flag atlas whose name
 * starts with that title. Each button is pooled, given the sprite name and the popup, and reset
 * under the grid.
 */
using System.Collections.Generic;

using UnityEngine;

public class NationalitySectionObject : MonoBehaviour
{
    public UILabel section;

    public UIGrid grid;
    public UIAtlas flagAtlas;
    public NationalityFlagObject nationalityFlagObjectPrefab;

    private List<NationalityFlagObject> objectList = new List<NationalityFlagObject>();

    private NicknamePopup parentPopup;

    public void Set(string sectionTitle, NicknamePopup parentPopup)
    {
        this.parentPopup = parentPopup;
        section.text = sectionTitle.ToString();

        BetterList<string> spriteNameList = flagAtlas.GetListOfSprites();

        foreach (string spriteName in spriteNameList)
        {
            // The first character is compared as a one-letter string by exact, case-sensitive
            // equality, so a title "K" matches names beginning with uppercase K only.
            if (spriteName.Substring(0, 1) == sectionTitle)
            {
                NationalityFlagObject itemObject = GameObjectPool.Instantiate<NationalityFlagObject>(nationalityFlagObjectPrefab.gameObject);
                itemObject.Set(spriteName, parentPopup);

                itemObject.transform.parent = grid.transform;
                itemObject.transform.localScale = Vector3.one;
                itemObject.transform.localPosition = Vector3.zero;
                itemObject.transform.localRotation = Quaternion.identity;

                // Created flag buttons are kept in objectList in atlas order.
                objectList.Add(itemObject);
            }
        }
    }
}
