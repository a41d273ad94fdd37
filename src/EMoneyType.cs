/// <summary>
/// Money kinds: Mine (0) and Star (1).
/// </summary>
public enum EMoneyType
{
    Mine,
    Star
}
