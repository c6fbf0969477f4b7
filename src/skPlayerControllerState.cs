/// <summary>
/// What skPlayerController is doing; sent to the player's other components on each change.
/// </summary>
public enum skPlayerControllerState
{
	None,
	JumpAscent,
	BounceAscent,
	Climax,
	Descent,
	Barrel,
	Fly
}
