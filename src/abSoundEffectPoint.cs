/*
 * Plays its sound effect once, at its own position, when it starts.
 */
using UnityEngine;

public sealed class abSoundEffectPoint : MonoBehaviour
{
    public abSoundEffect soundEffect;

    public void Start()
    {
        abSoundEffectManager.instance.Play(transform.position, soundEffect);
    }
}
