/*
 * Popup shown after a failed tournament run: it shows the player's ticket count and passes each
 * button press to the tile manager. Restarting takes the entry fee first and refreshes the label.
 * It then runs a coroutine that animates a ticket effect from the start anchor to the target
 * anchor, destroys the popup and asks the tile manager to restart. The isRestarting flag blocks
 * repeat restarts while that animation runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TournamentFailPopup : MonoBehaviour
{
    // === Variables and properties ===
    [SerializeField] private GameObject shareButton;
    [SerializeField] private UILabel ticketCount;
    [SerializeField] private GameObject ticketUseEffectPrefabSample;
    [SerializeField] private GameObject ticketEffectStartObject;
    [SerializeField] private GameObject ticketEffectTargetObject;
    /// <summary>
    /// Set once a restart is paid for and never cleared, because the popup destroys itself when the
    /// animation ends.
    /// </summary>
    private bool isRestarting;

    // === UI Rendering Functions === 
    private void Start()
    {
        // Loads the stored ticket count before the label is first drawn.
        SceneSingleton<UserDataManager>.Instance.LoadTournamentTicket();
        UpdatePMATicket();
    }
    
    private void Update()
    {

    }

    // === Event handler deligates ===

    public void OnWorldMapButtonClicked()
    {
        DestroyObject(gameObject);
        SceneSingleton<TileManager>.Instance.OnWorldMapButtonClicked();
    }

    public void OnRestartButtonClicked()
    {
        if (isRestarting)
        {
            return;
        }
        // When the player is short of the fee, nothing is charged and this popup is replaced by
        // the not-enough-ticket popup.
        if ((int)SceneSingleton<UserDataManager>.Instance.PMATicket < GameManager.ENTER_TICKET_FEE)
        {
            SceneSingleton<TileManager>.Instance.ShowNotEnoughTicketPopup();
            DestroyObject(gameObject);
            return;
        }

        isRestarting = true;
        // Charged before the animation so the label already shows the lower count while the effect
        // plays; with 5 tickets and a fee of 2 it reads "3/10".
        SceneSingleton<UserDataManager>.Instance.PMATicket -= GameManager.ENTER_TICKET_FEE;
        UpdatePMATicket();
        StartCoroutine(CreateTicketUseEffectCoroutine());
    }

    public void OnCancelButtonClicked()
    {
        GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);
        DestroyObject(gameObject);
    }

    public void OnShareButtonClicked()
    {
        SceneSingleton<TileManager>.Instance.OnShareButtonClicked(gameObject);
    }

    public void UpdatePMATicket()
    {
        // Used only as the label's denominator; the ticket count is not clamped to it.
        int maxPMATicket = 10;
        ticketCount.text = string.Format("{0}/{1}", SceneSingleton<UserDataManager>.Instance.PMATicket, maxPMATicket);
    }

    IEnumerator CreateTicketUseEffectCoroutine()
    {
        GameSceneSound.Instance.PlaySound(EGameSceneSound.Flag);
        GameObject ticketUseEffectObject = GameObjectPool.Instantiate(ticketUseEffectPrefabSample.gameObject);
        ticketUseEffectObject.transform.parent = this.gameObject.transform;
        ticketUseEffectObject.transform.localScale = Vector3.one;
        ticketUseEffectObject.transform.position = ticketEffectStartObject.gameObject.transform.position;
        TicketUseEffect effect = ticketUseEffectObject.GetComponent<TicketUseEffect>();

        ticketUseEffectObject.SetActive(true);

        float animationTime = 0.4f;
        TransformBehaviour tbEffect = TransformBehaviour.GetTransformBehaviour(effect.gameObject);
        Vector3 driftOffset = new Vector3(-50, 0, 0);
        Vector3 effectPos = ticketUseEffectObject.transform.localPosition + driftOffset;
        tbEffect.PlayAnimation<Vector3>(tbEffect.moveLocalFunc, new TransformData<Vector3>(ticketUseEffectObject.transform.localPosition, effectPos, animationTime, TransformMethod.EaseIn));
        // Runs alongside the 0.4 s drift, growing from the start anchor's scale to the target
        // anchor's scale in 0.2 s.
        tbEffect.PlayAnimation<float>(tbEffect.scaleFunc, new TransformData<float>(ticketEffectStartObject.transform.localScale.x, ticketEffectTargetObject.transform.localScale.x, 0.2f, TransformMethod.EaseIn));
        // The two waits add up to 0.6 s, so both the drift and the scale have finished before the
        // flight to the target begins.
        yield return new WaitForSeconds(0.2f);
        yield return new WaitForSeconds(animationTime);

        Vector3 targetPos = ticketEffectTargetObject.gameObject.transform.position;
        tbEffect.PlayAnimation<Vector3>(tbEffect.moveWorldFunc, new TransformData<Vector3>(ticketUseEffectObject.transform.position, targetPos, animationTime, TransformMethod.EaseIn));
        yield return new WaitForSeconds(animationTime);

        // A bounce up to 0.3 above the target scale marks the ticket's arrival.
        tbEffect.PlayAnimation<float>(tbEffect.scaleFunc, new TransformData<float>(ticketEffectTargetObject.transform.localScale.x, ticketEffectTargetObject.transform.localScale.x + 0.3f, 0.2f, TransformMethod.Bounce));
        yield return new WaitForSeconds(0.2f);

        GameSceneSound.Instance.PlaySound(EGameSceneSound.CollectMine);
        // The effect is a child of this popup, so it is destroyed along with it.
        DestroyObject(this.gameObject);
        SceneSingleton<TileManager>.Instance.OnRestartButtonClicked();

        yield return null;
    }
}
