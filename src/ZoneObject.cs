/*
 * Labels a map zone with its serialized name at Start and fetches that zone's data from
 * GameManager; Zone exposes the name.
 */
using UnityEngine;

public class ZoneObject : MonoBehaviour {
    [SerializeField]
    private string zoneName;
    [SerializeField]
    private UILabel nameLabel;

    ZoneData zoneData;

    public string Zone {
        get { return zoneName; }
    }

    void Start () {
        zoneData = SceneSingleton<GameManager>.Instance.GetZoneData(zoneName);
        
        nameLabel.text = zoneName;
    }

    void Update () {

    }
}
