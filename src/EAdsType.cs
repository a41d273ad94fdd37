/// <summary>
/// Ad formats: interstitial or rewarded video, numbered 0 and 1.
/// </summary>
public enum EAdsType
{
    Interstitial,
    RewardedVideo
}
