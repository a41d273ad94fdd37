/// <summary>
/// Six alignment directions: up, down, left, right, forward and back.
/// </summary>
public enum EAlignDirection
{
    Up,
    Down,
    Left,
    Right,
    Forward,
    Back
}
