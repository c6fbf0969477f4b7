/*
 * Binds a tk2dUIScrollbar to either the music or the sound volume in nlSettingsManager, as chosen
 * by volumeType.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dUIScrollbar))]
public sealed class nlVolumeSlider : MonoBehaviour
{
    public enum VolumeType
    {
        Music,
        Sound
    }

    public VolumeType volumeType;

    public void OnEnable()
    {
        tk2dUIScrollbar scrollbar = GetComponent<tk2dUIScrollbar>();
        // The stored volume is set on the scrollbar before subscribing to OnScroll. Each scroll
        // then writes back through the setter, which clamps and persists the value.
        scrollbar.Value = volumeType == VolumeType.Music
            ? nlSettingsManager.musicVolume
            : nlSettingsManager.soundVolume;
        scrollbar.OnScroll += OnScroll;
    }
    public void OnDisable()
    {
        GetComponent<tk2dUIScrollbar>().OnScroll -= OnScroll;
    }

    private void OnScroll(tk2dUIScrollbar scrollbar)
    {
        if (volumeType == VolumeType.Music)
        {
            nlSettingsManager.musicVolume = scrollbar.Value;
        }
        else
        {
            nlSettingsManager.soundVolume = scrollbar.Value;
        }
    }
}
