/// <summary>
/// Purchase platforms with Fake at -1 and the stores from 0, followed by easing curves, world map
/// modes from nation selection through painting, screenshots and sharing, and map kinds.
/// </summary>
public enum PurchaseType
{
    PurchaseType_Fake = -1,
    PurchaseType_facebook,
    PurchaseType_iOS,
    PurchaseType_Android,
    PurchaseType_Amazon
}

public enum TransformMethod
{
    Linear,
    EaseIn,
    EaseOut,
    EaseInOut,
    Bounce,
    EaseOutElastic,
    EaseOutBack
}

public enum EWorldMapMode
{
    NationSelectMode,
    NationPaintMode,
    ScreenShotMode,
    ShareMode
}

public enum EMapType
{
    nation,
    eventmap
}
