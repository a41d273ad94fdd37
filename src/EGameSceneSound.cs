// The sound effects of a scene; GameSceneSound's clips are named after these members.
public enum EGameSceneSound
{
	ButtonClick,
	CameraShutter,
	CollectMine,
	Dogbark,
	Flag,
	TaDa
}
