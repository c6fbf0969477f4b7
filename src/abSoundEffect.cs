/*
 * Serializable pairing of a clip with its play group's name.
 */
using System;
using UnityEngine;

[Serializable]
public sealed class abSoundEffect
{
    public string playGroup;
    public AudioClip clip;
}
