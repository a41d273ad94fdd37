/// <summary>
/// Outcome of showing an ad: finished, skipped or failed.
/// </summary>
public enum EAdsResult
{
    Finished,
    Skipped,
    Failed
}
