/*
 * Shows a tournament notice filled from a Tournament record. When dismissed it closes and clears
 * the world map's current popup.
 */
using UnityEngine;

public class PMATourNotiPopup : MonoBehaviour {

    [SerializeField]
    private UILabel pmaTourTitle;

    [SerializeField]
    private UILabel tournamentDuration;

    [SerializeField]
    private UILabel rewardAmount;

    [SerializeField]
    private UILabel labelName;


	public void OnCloseButtonClicked()
    {
        GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);
        DestroyObject(this.gameObject);
        SceneSingleton<WorldMapManager>.Instance.currentAppearedPopup = null;
    }

    public void SetTournamentData(Tournament tournamentData)
    {
        // A null record leaves every label untouched.
        if (tournamentData == null)
        {
            return;
        }
        // The key must contain a slash, because both the first and second parts are read. The
        // first part forms the title, e.g. key "W/N" gives "'W PMA TOUR".
        string[] tournamentKeyArr = tournamentData.tournamentKey.Split('/');
        string tournamentWeek = tournamentKeyArr[0];
        string tournamentNation = tournamentKeyArr[1];
        pmaTourTitle.text = string.Format("'{0} PMA TOUR", tournamentWeek);

        // The start date shows year, month and day, but the end date shows only month and day.
        string startDate = string.Format("{0}.{1}.{2}", tournamentData.startedAt.Year, tournamentData.startedAt.Month, tournamentData.startedAt.Day);
        string endDate = string.Format("{0}.{1}", tournamentData.finishedAt.Month, tournamentData.finishedAt.Day);
        tournamentDuration.text = string.Format("{0} ~ {1} (UTC)", startDate, endDate); 
        rewardAmount.text = string.Format("{0:N0}", tournamentData.reward);
        // The name label uses the record's nation field, localized, not the part split from the
        // key.
        labelName.text = string.Format("{0}", Localization.Get(tournamentData.nation, true));
    }

}
