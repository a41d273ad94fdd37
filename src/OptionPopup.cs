/*
 * In-game options panel. It toggles sound effects and vibration through the option manager and
 * passes world map, restart and full-screen actions to scene managers. Each toggle flips the
 * stored setting and then calls ResetOption, which redraws both button sprites from the stored
 * values. Buttons that leave the panel destroy it, and cancel and restart also resume the tile
 * game.
 */
using UnityEngine;


public class OptionPopup : MonoBehaviour {

    [SerializeField]
    private UISprite sfxSprite;

    [SerializeField]
    private UISprite vibrateSprite;

    [SerializeField]
    private UISprite fullscreenSprite;

	// Use this for initialization
	void Start () {
        // Shows the vibration row and hides the full-screen row whatever the prefab's state, then
        // draws the sprites.
        vibrateSprite.transform.parent.gameObject.SetActive(true);
        fullscreenSprite.transform.parent.gameObject.SetActive(false);
        ResetOption();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnCancelButtonClicked()
    {
        GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);
        SceneSingleton<TileManager>.Instance.OnResumeGame();
        GameObject.DestroyObject(this.gameObject);
    }

    public void OnWorldMapButtonClicked()
    {
        SceneSingleton<TileManager>.Instance.OnWorldMapButtonClicked();
        GameObject.DestroyObject(this.gameObject);
    }

    public void OnRestartButtonClicked()
    {
        SceneSingleton<TileManager>.Instance.OnRestartButtonClicked();
        GameObject.DestroyObject(this.gameObject);
        // Resume is requested after the restart and after the panel is scheduled for destruction.
        SceneSingleton<TileManager>.Instance.OnResumeGame();
    }

    public void OnSfxButtonClicked()
    {
        GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);
        OptionManager.Instance.SFX = !OptionManager.Instance.SFX;
        ResetOption();
    }

    public void OnVibrateButtonClicked()
    {
        GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);
        OptionManager.Instance.Vibrate = !OptionManager.Instance.Vibrate;
        ResetOption();
    }

    public void OnFullScreenButtonClicked()
    {
        GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);
        SceneSingleton<WorldMapManager>.Instance.OnFullScreenButtonClicked();
    }

    private void ResetOption()
    {
        // Reads the settings back instead of trusting the toggled value, so the icons match what
        // the option manager holds.
        bool vibrate = OptionManager.Instance.Vibrate;
        bool sfx = OptionManager.Instance.SFX;

        string vibrateSpriteName = vibrate ? "bt_vibe_on" : "bt_vibe_off";
        vibrateSprite.spriteName = vibrateSpriteName;
       
        string sfxSpriteName = sfx ? "bt_sound_on" : "bt_sound_off";
        sfxSprite.spriteName = sfxSpriteName;
    }

}
