using UnityEngine;

/// <summary>
/// Prototype player: walks by the input's horizontal axis, jumps, bounces off enemies and is slung by barrels
/// </summary>
[RequireComponent(typeof(CharacterController))]
public sealed class nlPlayerController : MonoBehaviour
{
    public nlPlayerCapability capability = new nlPlayerCapability();

    private CharacterController controller;
    private nlInputState input;
    private nlPlayerAction action;
    private float actionAmount;
    private float speed;
    private Vector3 flyVelocity;
    private float flyTime;

    /// <summary>
    /// Grabs components
    /// </summary>
    public void Start()
    {
        controller = GetComponent<CharacterController>();
        input = new nlInputState();
    }

    /// <summary>
    /// Asks for input, moves, then advances the action, as skPlayerController does
    /// </summary>
    public void Update()
    {
        if (Mathf.Approximately(Time.deltaTime, 0))
        {
            return;
        }

        input.horizontal = 0;
        input.startJump = false;
        input.continueJump = false;
        SendMessage("OnInputState", input, SendMessageOptions.DontRequireReceiver);

        if (input.startJump && action == nlPlayerAction.None)
        {
            _SetAction(nlPlayerAction.JumpAscent);
        }

        Vector3 velocity;
        if (action == nlPlayerAction.Fly)
        {
            velocity = flyVelocity;
        }
        else
        {
            velocity = new Vector3(
                Mathf.MoveTowards(speed, input.horizontal * capability.runSpeed, capability.runForce * Time.deltaTime),
                _GetVerticalVelocity());
        }

        CollisionFlags flags = controller.Move(velocity * Time.deltaTime);
        speed = controller.velocity.x;

        bool ascending = action == nlPlayerAction.JumpAscent || action == nlPlayerAction.BounceAscent;
        if (ascending && (flags & CollisionFlags.Above) != 0)
        {
            // A ceiling ends the rise at once.
            _SetAction(nlPlayerAction.Climax);
        }
        else if (action != nlPlayerAction.None && !ascending && controller.isGrounded)
        {
            _SetAction(nlPlayerAction.None);
        }
        else if (action == nlPlayerAction.None && !controller.isGrounded)
        {
            _SetAction(nlPlayerAction.Descent);
        }

        switch (action)
        {
            case nlPlayerAction.JumpAscent:
                actionAmount += velocity.y * Time.deltaTime;
                if (!input.continueJump || actionAmount >= capability.jumpHeight)
                {
                    _SetAction(nlPlayerAction.Climax);
                }
                break;

            case nlPlayerAction.BounceAscent:
                actionAmount += velocity.y * Time.deltaTime;
                if (actionAmount >= capability.bounceHeight)
                {
                    // The bounce's rise counts toward the jump's height limit.
                    float lastAmount = actionAmount;
                    _SetAction(nlPlayerAction.JumpAscent);
                    actionAmount = lastAmount;
                }
                break;

            case nlPlayerAction.Climax:
                actionAmount += Time.deltaTime;
                if (actionAmount >= capability.jumpClimaxTime)
                {
                    _SetAction(nlPlayerAction.Descent);
                }
                break;

            case nlPlayerAction.Descent:
                actionAmount -= velocity.y * Time.deltaTime;
                break;

            case nlPlayerAction.Fly:
                actionAmount += Time.deltaTime;
                if (actionAmount >= flyTime)
                {
                    _SetAction(nlPlayerAction.Descent);
                }
                break;
        }
    }

    private float _GetVerticalVelocity()
    {
        switch (action)
        {
            case nlPlayerAction.JumpAscent:
            case nlPlayerAction.BounceAscent:
                return capability.jumpSpeed;

            case nlPlayerAction.Climax:
                // Linear from +jumpSpeed to -jumpSpeed across the climax time.
                return capability.jumpSpeed * (1 - 2 * actionAmount / capability.jumpClimaxTime);

            case nlPlayerAction.Descent:
                // Fall speed grows from jumpSpeed to twice it over 3 units of fall.
                return Mathf.Lerp(-capability.jumpSpeed, -capability.jumpSpeed * 2, Mathf.Clamp01(actionAmount / 3f));
        }
        // Pressed down on the ground so it stays grounded on slopes.
        return -capability.runSpeed * 4;
    }

    private void _SetAction(nlPlayerAction newAction)
    {
        action = newAction;
        actionAmount = 0;
    }

    /// <summary>
    /// Bounces up by bounceHeight, as after a stomp
    /// </summary>
    public void BeginBounce()
    {
        _SetAction(nlPlayerAction.BounceAscent);
    }

    /// <summary>
    /// Slings the player along the barrel's up at its flySpeed for its flyTime
    /// </summary>
    public void EnterBarrel(nlBarrel barrel)
    {
        flyVelocity = barrel.transform.up * barrel.flySpeed;
        flyTime = barrel.flyTime;
        _SetAction(nlPlayerAction.Fly);
    }

    /// <summary>
    /// Current action, and the horizontal direction moved in
    /// </summary>
    public void GetState(out nlPlayerAction action, out float direction)
    {
        action = this.action;
        direction = speed;
    }

    /// <summary>
    /// Rides a moving platform stood on, as nlGroundMook does
    /// </summary>
    public void OnControllerColliderHit(ControllerColliderHit hit)
    {
        nlMovingPlatform platform = hit.gameObject.GetComponent<nlMovingPlatform>();
        if (platform != null)
        {
            platform.Users.Add(controller);
        }
    }
}
