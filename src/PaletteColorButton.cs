/*
 * One swatch in a color palette. It holds its color on the sprite and shows a check mark when
 * selected. It also keeps a lock flag that it only stores and reports; callers decide what the
 * flag means.
 */
using UnityEngine;

public class PaletteColorButton : MonoBehaviour {

    [SerializeField]
    private UISprite colorSprite;

    [SerializeField]
    private GameObject checkObject;

    private bool isLock;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetColor(Color paletteColor)
    {
        colorSprite.color = paletteColor;
    }

    public Color GetColor()
    {
        return colorSprite.color;
    }

    public void SetSelect(bool selected)
    {
        if (selected)
        {
            checkObject.SetActive(true);
        }
        else
        {
            checkObject.SetActive(false);
        }
    }

    public void SetLock(bool isLock)
    {
        this.isLock = isLock;
    }

    public bool IsLock()
    {
        return isLock;
    }

}
