/*
 * Fills a result popup with the run time and player name, and in tournament mode centres the home
 * button, hides the challenge button and shows the nation and tournament title. Both button
 * handlers destroy the popup before handing control to the TileManager singleton.
 */
using UnityEngine;

public class ReplaySuccessPopup : MonoBehaviour
{
	[SerializeField]
	private UILabel labelCurrentTime;

	[SerializeField]
	private UILabel labelUserName;

	[SerializeField]
	private GameObject btnHome;

	[SerializeField]
	private GameObject btnChallenge;

	[SerializeField]
	private UILabel labelNationName;

	[SerializeField]
	private UILabel labelTitle;

	private Nation _nation = null;

	// Use this for initialization
	void Awake()
	{
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{

	}

	void OnDestroy()
	{
	}

	public void OnWorldMapButtonClicked()
	{
		DestroyObject(this.gameObject);
		SceneSingleton<TileManager>.Instance.OnWorldMapButtonClicked();
	}

	public void OnReplayButtonClicked()
	{
		DestroyObject(this.gameObject);
		SceneSingleton<TileManager>.Instance.OnChallengeButtonClicked();
	}

	public void SetData(Nation nation, double currentTime, string userName, string tournamentKey)
	{
		_nation = nation;

		// Example: 125.375 seconds gives milisec 375, sec 5 and min 2, shown as 02:05:375.
		int milisec = (int)((currentTime % 1) * 1000);
		int sec = (int)currentTime % 60;
		int min = (int)currentTime / 60;
		labelCurrentTime.text = string.Format("{0:D2}:{1:D2}:{2:D3}", min, sec, milisec);

		ClearNationData nationData = SceneSingleton<UserDataManager>.Instance.GetClearNationData(nation);
		double fastestTime = 0;
		// Keeps the stored clear time when it beats this run, otherwise this run's time; a null
		// record means this run counts as the fastest.
		if(nationData != null && currentTime > nationData.time)
		{
			fastestTime = nationData.time;
		}
		else
		{
			fastestTime = currentTime;
		}
		milisec = (int)((fastestTime % 1) * 1000);
		sec = (int)fastestTime % 60;
		min = (int)fastestTime / 60;

		labelUserName.text = string.Format("[{0}]", userName);

		if(!string.IsNullOrEmpty(tournamentKey))
		{
			// Centring the home button at x = 0 fills the space left by the hidden challenge
			// button.
			Vector3 pos = btnHome.transform.localPosition;
			pos.x = 0;
			btnHome.transform.localPosition = pos;

			btnChallenge.SetActive(false);

			if(labelNationName != null)
			{
				labelNationName.text = Localization.Get(nation.name);
			}

			if(labelTitle != null)
			{
				// The key must contain a '/', or reading splitKey[1] throws
				// IndexOutOfRangeException.
				string[] splitKey = tournamentKey.Split('/');
				string tournamentName = splitKey[0];
				string tournamentCountry = splitKey[1];

				labelTitle.text = string.Format("'{0} PMA TOUR", tournamentName);
			}
		}
	}
}
