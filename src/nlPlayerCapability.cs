using UnityEngine;

/// <summary>
/// Amount of force a player can apply on certain directions, by having a
/// fixed max speed, or jump height.  Effects how many "players" will react
/// with their environment.  Can be more energetic, or less so
/// </summary>
public sealed class nlPlayerCapability
{
    /// <summary>
    /// Speeds are in units per second and heights in world units.
    /// </summary>
    public float runSpeed = 5, runForce = 50, jumpHeight = 2.5f,
        bounceHeight = 1, jumpSpeed = 8, jumpClimaxTime = 0.25f;
}
