/// <summary>
/// Tile states numbered 0 to 6, from Lock through flag and question marks to mine reveals.
/// </summary>
public enum ETileState
{
    Lock = 0,
    Open,
    Flag,
    Question,
    Mine,
    NotMine,
    GameOverMine
}
