// The game modes as numbered in GlobalVariables.levelTypes and GlobalVariables.gameMode, in the
// order of GameplayManager's listOfGameplays.
public enum GameMode
{
	REGULAR,
	TIMEATTACK,
	PICTURES,
	SILHOUETTES,
	ANAGRAM,
	FLASHLIGHT,
	SCENEPARTS,
	FINDDIFFS,
	MOSAIC,
	MEMORY,
	STORY
}
