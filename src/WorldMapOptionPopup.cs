using UnityEngine;

/// <summary>
/// 지도 환경설정 팝업 스크립트
/// </summary>
public class WorldMapOptionPopup : MonoBehaviour
{
	public WorldMapManager worldMapManager;

	[SerializeField]
	private UISprite sfxSprite;
	[SerializeField]
	private UISprite vibrateSprite;

	// Use this for initialization
	void Start()
	{
		ResetOption();
	}

	// Update is called once per frame
	void Update()
	{

	}

	#region UI Controll

	/// <summary>
	/// 팝업 취소버튼 이벤트
	/// </summary>
	public void OnCancelButtonClicked()
	{
		GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);
		DestroyObject(gameObject);
	}

	public void OnLanguageButtonClicked()
	{
		if (worldMapManager != null)
		{
			worldMapManager.OnLanguageButtonClicked();
		}

		DestroyObject(gameObject);
	}

	/// <summary>
	///효과음 버튼 이벤트
	/// </summary>
	public void OnSfxButtonClicked()
	{
		GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);
		OptionManager.Instance.SFX = !OptionManager.Instance.SFX;
		ResetOption();
	}

	///<summary>
	/// 진동 버튼 이벤트
	/// </summary>
	public void OnVibrateButtonClicked()
	{
		GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);
		OptionManager.Instance.Vibrate = !OptionManager.Instance.Vibrate;
		ResetOption();
	}
	#endregion

	/// <summary>
	/// Option정보 초기화.
	/// </summary>
	private void ResetOption()
	{
		//진동 
		bool vibrateOn = OptionManager.Instance.Vibrate;
		//효과음 
		bool sfxOn = OptionManager.Instance.SFX;

		string vibrateSpriteStr = vibrateOn ? "btn_notice_on" : "btn_notice_off";
		vibrateSprite.spriteName = vibrateSpriteStr;

		string sfxSpriteStr = sfxOn ? "btn_sound_on" : "btn_sound_off";
		sfxSprite.spriteName = sfxSpriteStr;
	}
}
