using UnityEngine;

/// <summary>
/// If hit from above, player will bounce off (like Mario)
/// If hit from the side, mook will attack
/// </summary>
public sealed class nlEnemy : MonoBehaviour
{
    /// <summary>
    /// How far above the enemy's pivot the player's feet must be to count as a stomp.
    /// </summary>
    public float stompBounds;

    /// <summary>
    /// Enacts OnAttacked or OnStomped depending on the direction of collision
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        nlPlayerController player = other.GetComponent<nlPlayerController>();
        if (player == null)
        {
            return;
        }

        CharacterController playerController = player.GetComponent<CharacterController>();
        // Steps back one physics step along the velocity, so a fast fall that has already sunk
        // into the enemy still counts as from above.
        float nextY = playerController.bounds.min.y - playerController.velocity.y * Time.fixedDeltaTime;
        if (nextY > transform.position.y + stompBounds)
        {
            player.BeginBounce();
            // Sent as messages, so other components on this object can react too.
            SendMessage("OnStomped", other, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            SendMessage("OnCollided", other, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Player has stomped the mook. Stop it from hurting player, and play animation
    /// </summary>
    public void OnStomped(Collider other)
    {
        // Disabled in both outcomes, so an enemy reacts to the player only once.
        collider.enabled = false;
        GetComponent<tk2dSpriteAnimator>().Play("Stomped");
    }

    /// <summary>
    /// Player has collided with mook.  Stop it from hurting player, and play attack
    /// </summary>
    public void OnCollided(Collider other)
    {
        collider.enabled = false;
        GetComponent<tk2dSpriteAnimator>().Play("Attack");
    }
}
