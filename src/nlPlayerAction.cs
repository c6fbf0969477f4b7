/// <summary>
/// What the prototype player is doing, read by nlPlayerAnimator through nlPlayerController.GetState
/// </summary>
public enum nlPlayerAction
{
    None,
    JumpAscent,
    BounceAscent,
    Climax,
    Descent,
    Fly
}
