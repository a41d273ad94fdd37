/*
 * Scene-wide loading overlay that switches the assigned loadingObject on or off. It starts hidden,
 * and Show and Hide do nothing when no object is assigned.
 */
using UnityEngine;

public class LoadingUIPannel : SceneSingleton<LoadingUIPannel>
{
    public GameObject loadingObject;

    // Use this for initialization
    void Start () {
        Hide();
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Show()
    {
        if(loadingObject)
        {
            loadingObject.SetActive(true);
            return;
        }
    }

    public void Hide()
    {
        if (loadingObject)
        {
            loadingObject.SetActive(false);
            return;
        }
    }
}
