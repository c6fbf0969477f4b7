using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// If a normal platform is moving, by using transform, then characters will have issues moving.
/// This solves this issue.
/// </summary>
public sealed class nlMovingPlatform : MonoBehaviour
{
    /// <summary>
    /// A set, so repeated contact in the same step adds a rider only once.
    /// </summary>
    private HashSet<CharacterController> _users = new HashSet<CharacterController>();
    public HashSet<CharacterController> Users { get { return _users; } }

    /// <summary>
    /// Temporarily disable plater/capability (they don't collide with each other otherwise).
    /// Then move platform AND all users
    /// </summary>
    public void Move(Vector3 delta)
    {
        // The platform's collider is off during the rider moves, so riders are not blocked by the
        // platform they stand on.
        collider.enabled = false;
        foreach (CharacterController controller in _users)
        {
            //not too proud of this way of support vertical movement
            float oldStepOffset = controller.stepOffset, oldSlopeLimit = controller.slopeLimit;
            // Zeroed so the controller cannot step or slide while being carried, including
            // vertically.
            controller.stepOffset = 0;
            controller.slopeLimit = 0;
            controller.Move(delta);
            controller.stepOffset = oldStepOffset;
            controller.slopeLimit = oldSlopeLimit;
        }
        // Riders must register again by touching the platform before the next move.
        _users.Clear();
        transform.position += delta;
        collider.enabled = true;
    }
}
