using UnityEngine;

/// <summary>
/// Player will be "slung" when hitting it
/// </summary>
public sealed class nlBarrel : MonoBehaviour
{
    /// <summary>
    /// Read by the player when entering; the barrel itself applies no motion.
    /// </summary>
    public float flySpeed = 16;
    public float flyTime = 0.5f;

    /// <summary>
    /// Do not change direction or stop the player from spinning.  Instead "slung" them
    /// in a particular direction.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        nlPlayerController player = other.GetComponent<nlPlayerController>();
        if (player == null)
        {
            return;
        }

        // Launch behaviour is left to the player controller.
        player.EnterBarrel(this);
    }
}
