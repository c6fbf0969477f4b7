/*
 * Holds the music and sound volumes in PlayerPrefs, loading both when the class is first used,
 * with 1 as the default.
 */
using UnityEngine;

public static class nlSettingsManager
{
    private const string _musicVolumeKey = "nlSettingsManager.musicVolume";
    private const string _soundVolumeKey = "nlSettingsManager.soundVolume";

    public static readonly float audioVolumeEpsilon = 0.01f;
    private static float _musicVolume = PlayerPrefs.GetFloat(_musicVolumeKey, 1f);
    private static float _soundVolume = PlayerPrefs.GetFloat(_soundVolumeKey, 1f);

    public static float musicVolume
    {
        get
        {
            return _musicVolume;
        }
        set
        {
            // Values are clamped to 0..1, so 1.4 stores 1. An unchanged value returns early
            // without writing to PlayerPrefs.
            value = Mathf.Clamp01(value);
            if (_musicVolume == value)
            {
                return;
            }
            _musicVolume = value;
            PlayerPrefs.SetFloat(_musicVolumeKey, value);
        }
    }
    public static float soundVolume
    {
        get
        {
            return _soundVolume;
        }
        set
        {
            // Uses the same clamp and early return as the music volume.
            value = Mathf.Clamp01(value);
            if (_soundVolume == value)
            {
                return;
            }
            _soundVolume = value;
            PlayerPrefs.SetFloat(_soundVolumeKey, value);
        }
    }
}
