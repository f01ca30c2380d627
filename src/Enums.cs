public enum AnchorAxis
{
	X,
	Y
}
public enum AnchorSide
{
	ScreenTop,
	ScreenRight,
	ScreenBottom,
	ScreenLeft
}
public enum Axis
{
	XAxis,
	YAxis,
	ZAxis
}
public enum ButtonType
{
	NewGame,
	Store,
	LocalScores,
	Singleplayer,
	PoliceOutrun,
	Multiplayer,
	MoreGames,
	FindMatch,
	PlayFriend,
	Quit
}

public enum CameraState
{
	Moving,
	FollowingPlayer,
	Crashing
}
public enum CameraType
{
	First,
	Third,
	Birdseye
}
public enum DisconnectReason
{
	OpponentLeft, // Other person spontaneously left or was disconnected
	Timeout, // Disconnection or other network error
}
/// <summary>
/// Values run 0 to 6 in declaration order; append new end types rather than insert them.
/// </summary>
public enum EndGameType
{
	Crashed,
	FinishedOnline,
	FinishedLevels,
	OpponentQuit,
	ConnectionTooSlow,
	Quit,
	Reset
}
public enum GameState
{
	Playing,
	Crashing,
	EndGame
}
public enum GameType
{
	Arcade,
	ArcadeMultiplayer,
	Fugitive,
	Levels
}
/// <summary>
/// Same members in the same order as Vector3InterpolationFunction, so both enums map to equal
/// numbers.
/// </summary>
public enum InterpolationFunction
{
	Lerp,  // Simple linear interpolation
	Hermite,    // Hermite
	Berp,    // Hermite with overshoot.  Useful for a squash and stretch type effect...
}
public enum MatchEnd
{
	GameOver,
	PlayerLeft,
}
public enum MotorcycleControlScheme
{
	BoostOnly,
	AccelerateAndBrake
}

/// <summary>
/// Win is 0, so an unset result reads as a win; keep it first only if that default is intended.
/// </summary>
public enum MultiplayerGameResult
{
	Win,
	Tie,
	Loss
}
public enum OffsetSide
{
	LeftBottom,
	LeftCenter,
	RightBottom,
	RightCenter,
}
/// <summary>
/// Members count from 0 in declaration order, so inserting or reordering here changes the number
/// behind every later packet kind wherever it is handled as an int.
/// </summary>
public enum PacketType
{
	DISCONNECT,
	OPPONENT_READY,
	OPPONENT_READY_ACK,
	MATCH_START_TIME,
	TIME_REQUEST,
	CLOCK_SYNC,
	OPPONENT_IN_GAME,
	PRE_SPAWN_OBJECTS,
	SPAWN_OBJECT,
	INCREASE_SPEED,
	MOTORCYCLE_UPDATE,
	TAUNT,
	SCORE,
	CRASH,
	OPPONENT_WANTS_REMATCH
}
public enum ScoreboardType
{
	MainLeaderboard,
	LocalLeaderboard,
	Stats
}
public enum StretchAxis
{
	X,
	Y
}
public enum Vector3InterpolationFunction
{
	Lerp,  // Simple linear interpolation
	Hermite,    // Hermite
	Berp,    // Hermite with overshoot.  Useful for a squash and stretch type effect...
}
public enum WeatherState
{
	Day,
	Rainy,
	Night
}
