/// <summary>
/// Replay action kinds: none (-1), left click (0), right click (1), undo (2).
/// </summary>
public enum ReplayDataActionType
{
	None = -1,
	LClick = 0,
	RClick,
	Undo
}
