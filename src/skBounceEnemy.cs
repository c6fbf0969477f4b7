/*
 * Handles the player meeting this enemy. A stomp adds scoreBonus and defeatFuelBonus fuel with
 * Modify's flag false, while a collision subtracts hitFuelPenalty with the flag true; each then
 * switches to a one-shot sprite animation.
 */
using UnityEngine;

public sealed class skBounceEnemy : MonoBehaviour
{
    public int scoreBonus = 10;
    public float hitFuelPenalty = 2;
    public float defeatFuelBonus = 0;
    public void OnStomped(GameObject player)
    {
        skScoreCounter.instance.AddScore(scoreBonus);
        player.GetComponent<skPlayerFuelManager>().Modify(defeatFuelBonus, false);

        // Stop waddling and play stomped animation
        transform.GetComponent<skSyncedAnimator>().SwitchToSpriteAnimator();
        GetComponent<tk2dSpriteAnimator>().Play("Stomped");
    }

    public void OnCollided(GameObject player)
    {
        player.GetComponent<skPlayerFuelManager>().Modify(-hitFuelPenalty, true);

        // Stop waddling and play attack animation
        transform.GetComponent<skSyncedAnimator>().SwitchToSpriteAnimator();
        GetComponent<tk2dSpriteAnimator>().Play("Attack");
		// Turning the collider off stops this enemy from registering further contacts.
		collider.enabled = false;
    }
}
