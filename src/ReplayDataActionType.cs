/// <summary>
/// Replay action kinds: left click (0), right click (1), undo (2).
/// </summary>
public enum ReplayDataActionType
{
	LClick = 0,
	RClick,
	Undo
}
