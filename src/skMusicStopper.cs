/*
 * Any trigger contact starts the music manager's slow veryQuiet fade-out.
 */
using UnityEngine;

public sealed class skMusicStopper : MonoBehaviour
{
    public skMusicManager manager;

    public void OnTriggerEnter(Collider other)
    {
        manager.veryQuiet = true;
    }
}
