/*
 * Builds the nationality picker. It creates one section object per letter from A to Z under a UI
 * table. Each section gets its letter and the nickname popup, so a choice can be passed back to
 * that popup. Cancel hides the picker and keeps it for reuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class NationalitySettingPopup : MonoBehaviour {

    public NationalitySectionObject nationalitySectionObjectPrefab;
    public UITable table;   
    public NicknamePopup nicknamePopup;

    List<NationalitySectionObject> objectList = new List<NationalitySectionObject>();

	// Use this for initialization
	void Start () {
        for (char section = 'A'; section <= 'Z'; section++)
        {
            NationalitySectionObject sectionObj = GameObjectPool.Instantiate<NationalitySectionObject>(nationalitySectionObjectPrefab.gameObject);
            sectionObj.Set(section.ToString(), nicknamePopup);

            // Each section is parented to the table before Reposition runs once after the loop, so
            // the layout covers all 26 sections.
            sectionObj.transform.parent = table.transform;
            sectionObj.transform.localScale = Vector3.one;
            sectionObj.transform.localPosition = Vector3.zero;
            sectionObj.transform.localRotation = Quaternion.identity;
            
            objectList.Add(sectionObj);
        }

        table.Reposition();
	}
	
    public void ButtonClick()
    {
    }

    public void OnCancelButtonClicked()
    {
        gameObject.SetActive(false);
    }
}
