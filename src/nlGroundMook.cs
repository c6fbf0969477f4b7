using UnityEngine;

/// <summary>
/// Walks on the ground, turning around if hitting an obstruction or reaching an edge
/// </summary>
[RequireComponent(typeof(CharacterController))]
public sealed class nlGroundMook : MonoBehaviour
{
    public bool isRight;
    private CharacterController controller;
    private float speed;
    public float runSpeed = 5;
    public float runForce = 50;

    /// <summary>
    /// Gets controller
    /// </summary>
    public void Start()
    {
        controller = GetComponent<CharacterController>();
    }

    /// <summary>
    /// Simple walking movement, ignoring player.  Turns around if hitting an obstruction, or if reaching
    /// an edge.
    /// </summary>
    public void FixedUpdate()
    {
        // Probes from the front edge in the walking direction.
        float pos = isRight ? controller.bounds.max.x : controller.bounds.min.x;

        // Ray runs from the top of the body down its height plus its width, so small drops still
        // count as ground.
        bool hasGround = Physics.Raycast(new Vector3(pos, controller.bounds.max.y), -Vector3.up,
            controller.bounds.size.x + controller.bounds.size.y);
        
        float targetSpeed = hasGround ? runSpeed : 0;
        float nextSpeed = Mathf.MoveTowards(speed, isRight ? targetSpeed : -targetSpeed,
            runForce * Time.fixedDeltaTime);
        // Constant downward move at four times run speed keeps the mook pressed to the ground.
        controller.Move(new Vector3(nextSpeed, runSpeed * -4f) * Time.fixedDeltaTime);

        if ((controller.collisionFlags & CollisionFlags.Sides) != CollisionFlags.None)
        {
            //What to do if I've hits something (wall/obstruction)
            isRight = !isRight;
        }
        else if (!hasGround)
        {
            //What to do if I've no ground
            if (Mathf.Approximately(controller.velocity.x, 0))
            {
                isRight = !isRight;
            }
        }

        // Keeps the speed actually reached, so the next step accelerates from real motion after
        // any blocking.
        speed = controller.velocity.x;
    }

    /// <summary>
    /// If mook walks on a (horizontal) moving platform, add it too it.  Won't work with slopes/angles.
    /// </summary>
    public void OnControllerColliderHit(ControllerColliderHit hit)
    {
        nlMovingPlatform platform = hit.gameObject.GetComponent<nlMovingPlatform>();
        if (platform != null)
        {
            // Platforms clear this set each move, so the mook must touch the platform again every
            // step to ride it.
            platform.Users.Add(controller);
        }
    }
}
