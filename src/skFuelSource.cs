/*
 * On trigger contact, adds scoreBonus and gives the entering collider collectFuelBonus fuel, with
 * the flag cleared when muteSound is set. It then fades and disables its collider.
 */
using UnityEngine;

public sealed class skFuelSource : MonoBehaviour
{
    public int scoreBonus = 10;
    public float collectFuelBonus = 2;
    public bool muteSound;

    public void OnTriggerEnter(Collider other)
    {
        skScoreCounter.instance.AddScore(scoreBonus);
        other.GetComponent<skPlayerFuelManager>().Modify(collectFuelBonus, !muteSound);
        transform.GetComponent<skSyncedAnimator>().SwitchToSpriteAnimator();
        GetComponent<tk2dSpriteAnimator>().Play("Fade");
		collider.enabled = false;
    }
}
