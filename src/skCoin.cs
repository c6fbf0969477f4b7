/*
 * On any trigger contact, adds one coin and scoreBonus, plays the fade animation and collect clip,
 * and disables its collider so it pays out once.
 */
using UnityEngine;

public sealed class skCoin : MonoBehaviour
{
    public int scoreBonus = 10;
    public AudioClip collectClip;
    public void OnTriggerEnter(Collider other)
    {
        skCoinCounter.instance.CoinCount++;
        skScoreCounter.instance.AddScore(scoreBonus);
        GetComponent<skSyncedAnimator>().SwitchToSpriteAnimator();
        GetComponent<tk2dSpriteAnimator>().Play("Fade");
		collider.enabled = false;

		tk2dUIAudioManager.Instance.Play(collectClip);
    }
}
