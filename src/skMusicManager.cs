/*
 * Plays the intro clip, then chains randomly chosen clips end to end by alternating two sources.
 * Volume fades toward 0 while quiet is set and back to 1 otherwise. It is scaled by the music
 * volume setting and by a veryQuiet fade that nothing here raises again.
 */
using UnityEngine;

public sealed class skMusicManager : MonoBehaviour
{
    public AudioClip introClip;
    public AudioClip[] clips;
    public AudioSource source1;
    public AudioSource source2;

    public bool quiet;
    public bool noRestart;
    private float _volume;
    private float lastRealtime;
    private float _veryQuietVolume = 1;
    private int lastIndex = -1;

    public bool veryQuiet { get; set; }

    public static skMusicManager instance { get; private set; }

    public void Start()
    {
        instance = this;
        _volume = 1;
        source1.volume = source2.volume = _volume * nlSettingsManager.musicVolume;
        source1.clip = introClip;
        source1.Play();
        lastRealtime = Time.realtimeSinceStartup;
    }

    public void Restart()
    {
        if (!noRestart)
        {
            source1.Stop();
            source2.Stop();
            source1.clip = introClip;
            source1.Play();
        }
        quiet = false;
    }

    public void Update()
    {
        // Real time keeps the fades running while timeScale is 0. Quiet fades from full volume in
        // 0.3 s, veryQuiet in 3 s.
        float delta = Time.realtimeSinceStartup - lastRealtime;
        if (veryQuiet)
        {
            _veryQuietVolume = Mathf.MoveTowards(_veryQuietVolume, 0, delta / 3);
        }
        if (quiet)
        {
            _volume = Mathf.MoveTowards(_volume, 0, delta / (.3f));
            source1.volume = source2.volume = _volume * nlSettingsManager.musicVolume * _veryQuietVolume;
        }
        else
        {
            _volume = Mathf.MoveTowards(_volume, 1, delta / (.3f));
            source1.volume = source2.volume = _volume * nlSettingsManager.musicVolume * _veryQuietVolume;
        }
        lastRealtime = Time.realtimeSinceStartup;
        if (source1.time >= source1.clip.length - .2f)
        {
            AudioSource temp;
            // Avoids repeating the last clip by drawing from one fewer slot and shifting past
            // lastIndex. With 4 clips and lastIndex 1, a draw of 1 becomes 2.
            int nextSongIndex = UnityEngine.Random.Range(0, lastIndex == -1 ? clips.Length : clips.Length - 1);
            if (lastIndex != -1 && nextSongIndex >= lastIndex)
            {
                nextSongIndex++;
            }
            lastIndex = nextSongIndex;
            source2.clip = clips[nextSongIndex];
            // Queued to start when source1 ends. The swap makes the new clip source1 for the next
            // end check.
            source2.PlayDelayed(source1.clip.length - source1.time);
            temp = source1;
            source1 = source2;
            source2 = temp;
        }
    }    
}
