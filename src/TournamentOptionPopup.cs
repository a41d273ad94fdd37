/*
 * Pause-style option popup for tournament play. Its sprites mirror the sound-effect and vibration
 * settings held by OptionManager, and its label shows the ticket balance against a fixed cap of
 * 10. Each toggle handler flips one setting and calls ResetOption to redraw the sprites. Restart
 * takes the entry fee from the balance right away. A coroutine then plays a ticket animation, and
 * only at the end of it does it ask TileManager to restart and resume before the popup destroys
 * itself. If the balance is too low, the popup hands off to TileManager's not-enough-ticket popup
 * and closes.
 */
using UnityEngine;
using System.Collections;

public class TournamentOptionPopup : MonoBehaviour
{
	[SerializeField]
	UISprite sfxSprite;
	[SerializeField]
	UISprite vibrateSprite;
	[SerializeField]
	UISprite fullscreenSprite;
	[SerializeField]
	UILabel ticketCount;

	[SerializeField]
	GameObject ticketUseEffectPrefabSample;
	[SerializeField]
	GameObject ticketEffectStartObject;
	[SerializeField]
	GameObject ticketEffectTargetObject;
	/// <summary>
	/// Set once a restart has been paid for and never cleared here. The popup is destroyed when the
	/// effect ends, so the flag only blocks repeat taps from charging twice during the animation.
	/// </summary>
	bool isRestarting;

	void Start()
	{
		// The parent objects are toggled so the whole button, not just its sprite, is shown or
		// hidden. The fullscreen row is hidden even though it has a handler.
		vibrateSprite.transform.parent.gameObject.SetActive(true);
		fullscreenSprite.transform.parent.gameObject.SetActive(false);

		ResetOption();

		// Called ahead of UpdatePMATicket, which reads PMATicket from the same UserDataManager.
		SceneSingleton<UserDataManager>.Instance.LoadTournamentTicket();

		UpdatePMATicket();
	}

	void Update()
	{
	}

	public void OnCancelButtonClicked()
	{
		GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);
		SceneSingleton<TileManager>.Instance.OnResumeGame();
		DestroyObject(this.gameObject);
	}
	public void OnWorldMapButtonClicked()
	{
		SceneSingleton<TileManager>.Instance.OnWorldMapButtonClicked();
		DestroyObject(this.gameObject);
	}
	public void OnRestartButtonClicked()
	{

		if (isRestarting)
		{
			return;
		}
		// When the balance is below ENTER_TICKET_FEE, nothing is deducted. The popup closes and
		// the shortfall popup takes its place.
		if (SceneSingleton<UserDataManager>.Instance.PMATicket < GameManager.ENTER_TICKET_FEE)
		{
			SceneSingleton<TileManager>.Instance.ShowNotEnoughTicketPopup();
			DestroyObject(this.gameObject);
			return;
		}
		isRestarting = true;
		// The fee is taken and the label refreshed before the animation starts. The actual restart
		// is only requested at the end of CreateTicketUseEffectCoroutine.
		SceneSingleton<UserDataManager>.Instance.PMATicket -= GameManager.ENTER_TICKET_FEE;

		UpdatePMATicket();

		StartCoroutine(CreateTicketUseEffectCoroutine());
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

	/// <summary>
	/// Only the vibrate and sfx sprites are redrawn from the current settings. The fullscreen
	/// sprite is left untouched.
	/// </summary>
	void ResetOption()
	{
		bool vibrate = OptionManager.Instance.Vibrate;
		bool sfx = OptionManager.Instance.SFX;

		string vibrateSpriteString = vibrate ? "bt_vibe_on" : "bt_vibe_off";
		vibrateSprite.spriteName = vibrateSpriteString;

		string sfxSpriteString = sfx ? "bt_sound_on" : "bt_sound_off";
		sfxSprite.spriteName = sfxSpriteString;
	}

	public void UpdatePMATicket()
	{
		// The cap only affects the label text. A balance of 12 would show as "12/10".
		int maxFreeTicket = 10;
		ticketCount.text = string.Format("{0}/{1}", SceneSingleton<UserDataManager>.Instance.PMATicket, maxFreeTicket);

	}

	/// <summary>
	/// Timeline from the start: drift and shrink for 0.6s of waits, fly to the ticket label for
	/// 0.4s, then bounce for 0.2s. That is 1.2s before the restart is requested.
	/// </summary>
	IEnumerator CreateTicketUseEffectCoroutine()
	{
		GameSceneSound.Instance.PlaySound(EGameSceneSound.Flag);

		GameObject ticketUseEffectObject = GameObjectPool.Instantiate(ticketUseEffectPrefabSample.gameObject); 
		ticketUseEffectObject.transform.parent = this.gameObject.transform;
		ticketUseEffectObject.transform.localScale = Vector3.one;
		ticketUseEffectObject.transform.position = ticketEffectStartObject.gameObject.transform.position;
		TicketUseEffect effect =  ticketUseEffectObject.GetComponent<TicketUseEffect>();

		ticketUseEffectObject.SetActive(true);

		float animationTime = 0.4f;
		TransformBehaviour tbEffect = TransformBehaviour.GetTransformBehaviour(effect.gameObject);
		// The ticket drifts 15 local units down-left while its scale eases toward the target's
		// scale.
		Vector3 driftOffset = new Vector3(-15, -15, 0);
		Vector3 effectPos = ticketUseEffectObject.transform.localPosition + driftOffset;

		tbEffect.PlayAnimation<Vector3>(
			tbEffect.moveLocalFunc,
			new TransformData<Vector3>(ticketUseEffectObject.transform.localPosition, effectPos, animationTime, TransformMethod.EaseIn));

		// The scale runs from the start object's x scale to the target object's x scale over 0.2s,
		// alongside the 0.4s drift.
		tbEffect.PlayAnimation<float>(
			tbEffect.scaleFunc,
			new TransformData<float>(ticketEffectStartObject.transform.localScale.x, ticketEffectTargetObject.transform.localScale.x, 0.2f, TransformMethod.EaseIn));

		yield return new WaitForSeconds(0.2f);

		// This wait and the one before it add up to 0.6s. That outlasts both the 0.2s scale and
		// the 0.4s drift before the flight starts.
		yield return new WaitForSeconds(animationTime);

		// World positions are used here because the effect is parented to the popup while the
		// target can sit elsewhere in the hierarchy.
		Vector3 targetPos = ticketEffectTargetObject.gameObject.transform.position;

		tbEffect.PlayAnimation<Vector3>(
			tbEffect.moveWorldFunc,
		new TransformData<Vector3>(ticketUseEffectObject.transform.position, targetPos, animationTime, TransformMethod.EaseIn));


		yield return new WaitForSeconds(animationTime);

		// Bounces from the target's scale to that scale plus 0.3 over 0.2s, as the ticket lands.
		tbEffect.PlayAnimation<float>(
			tbEffect.scaleFunc,
			new TransformData<float>(ticketEffectTargetObject.transform.localScale.x, ticketEffectTargetObject.transform.localScale.x + 0.3f, 0.2f, TransformMethod.Bounce));
		
		yield return new WaitForSeconds(0.2f);

		GameSceneSound.Instance.PlaySound(EGameSceneSound.CollectMine);

		SceneSingleton<TileManager>.Instance.OnRestartButtonClicked();
		// DestroyObject only takes effect after the current frame's updates, so OnResumeGame on
		// the next line still runs.
		DestroyObject(gameObject);
		SceneSingleton<TileManager>.Instance.OnResumeGame();
		yield return null;
	}

}
