/// <summary>
/// Contract for an ad network: a name, readiness checks, showing and loading by zone, and an
/// AdsManager reference.
/// </summary>
public interface IAdsPlatform
{
    string Name { get; }

    bool IsReady();

    bool IsReady(string zoneId, EAdsType adType);

    void Show();

    void Show(string zoneId);

    void Load(string zoneId);

    AdsManager AdsManager { set; }
}
