/// <summary>
/// States of a touch or drag gesture, from stopped to scroll.
/// </summary>
public enum EDragStatus
{
    Stopped,
    Pinched,
    Touched,
    DragEnded,
    TouchEnded,
    Scroll
}
