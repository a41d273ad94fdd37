/*
 * Controls replay speed through Unity's global time scale, and sends exit to the tile manager's
 * world map handler.
 */
using UnityEngine;

public class ReplayControllerUI : MonoBehaviour {

    [SerializeField]
    private UILabel lableSpeed;

    [SerializeField]
    private UISprite spriteSpeed;

	// Use this for initialization
	void Start () {
        UpdateUI();
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    public void UpdateUI()
    {
        float timeScale = Time.timeScale;
        lableSpeed.text = string.Format("{0:D}X", (int)timeScale);
        // The label shows the scale cut to an integer, e.g. 4.0 gives "4X". The sprite only tells
        // 1x apart from other speeds, so 4x uses the 2x sprite.
        if (timeScale == 1.0f)
        {
            spriteSpeed.spriteName = "bt_play_1x";
        }
        else
        {
            spriteSpeed.spriteName = "bt_play_2x";
        }
    }

    public void OnPlaySpeedButtonClicked()
    {
        float timeScale = Time.timeScale;
        // Cycles 1x to 2x to 4x and back to 1x. Any other current scale is left as it is, but the
        // display is still refreshed.
        if (timeScale == 1.0f)
        {
            Time.timeScale = 2.0f;
        }
        else if (timeScale == 2.0f)
        {
            Time.timeScale = 4.0f;
        }
        else if (timeScale == 4.0f)
        {
            Time.timeScale = 1.0f;
        }
        UpdateUI();

    }

    public void OnExitButtonClicked()
    {
        SceneSingleton<TileManager>.Instance.OnWorldMapButtonClicked();
    }
}
