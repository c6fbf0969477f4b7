using UnityEngine;

/// <summary>
/// Given to the player when collectd
/// </summary>
[RequireComponent(typeof(tk2dSpriteAnimator))]
public sealed class nlCoin : MonoBehaviour
{
    public abSoundEffect collectSound;

    /// <summary>
    /// When colliding with the player, despawn, and award point
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        // Only the player collects coins.
        if (other.gameObject.GetComponent<nlPlayerController>() == null)
        {
            return;
        }

        // Turned off first so the same coin cannot be collected twice while it fades.
        collider.enabled = false;
        transform.GetComponent<skSyncedAnimator>().SwitchToSpriteAnimator();

        tk2dSpriteAnimator spriteAnim = transform.GetComponent<tk2dSpriteAnimator>();
        spriteAnim.Play("Fade");

        abSoundEffectManager.instance.Play(transform.position, collectSound);

        // Each coin adds exactly one.
        nlCoinCounter.instance.AddCoins(1);
    }
}
