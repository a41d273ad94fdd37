/// <summary>
/// Guide tile state: no tile (0) or a tile (1).
/// </summary>
public enum EGuideTileState
{
    NotExist,
    Tile
}
