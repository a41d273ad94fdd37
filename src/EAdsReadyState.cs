/// <summary>
/// Readiness states of an ad, with NotInitialized as -1.
/// </summary>
public enum EAdsReadyState
{
    NotInitialized = -1,
    Ready,
    NotReady,
    Loading,
    Limited
}
