/// <summary>
/// Simple class to handle input state
/// </summary>
public sealed class nlInputState
{
    public float horizontal;
    /// <summary>
    /// continueJump stays true while held, for variable jump height.
    /// </summary>
    public bool startJump, continueJump;
}
