/*
 * Plays sound effects through pooled copies of template AudioSources kept as children of this
 * object. A play group name resolves once to the child of that name, ignoring case, and its
 * AudioSource is cached with a list of clones. Play reuses an idle clone or makes a new one, so
 * overlapping sounds of one group do not cut each other off.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public sealed class abSoundEffectManager : MonoBehaviour
{
    private static abSoundEffectManager _instance;
    /// <summary>
    /// Maps a group name, ignoring case, to its template source and the clones spawned from it.
    /// Entries are added only when the lookup finds a child with an AudioSource.
    /// </summary>
    private readonly Dictionary<string, KeyValuePair<AudioSource, List<AudioSource>>> _playGroups
        = new Dictionary<string, KeyValuePair<AudioSource, List<AudioSource>>>(System.StringComparer.OrdinalIgnoreCase);

    public static abSoundEffectManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<abSoundEffectManager>();
            }
            return _instance;
        }
    }

    public void Play(Vector3 position, abSoundEffect soundEffect)
    {
        if (soundEffect == null || soundEffect.clip == null || string.IsNullOrEmpty(soundEffect.playGroup))
        {
            Debug.LogError("Cannot play undefined sound effect", gameObject);
            return;
        }

        KeyValuePair<AudioSource, List<AudioSource>> group;
        if (!_playGroups.TryGetValue(soundEffect.playGroup, out group))
        {
            Transform playGroupTransform = transform.Cast<Transform>()
                .FirstOrDefault(t => string.Equals(t.name, soundEffect.playGroup, System.StringComparison.OrdinalIgnoreCase));
            AudioSource groupSource = playGroupTransform != null
                ? playGroupTransform.GetComponent<AudioSource>()
                : null;
            if (groupSource == null)
            {
                Debug.LogError(string.Format("Play group '{0}' not found", soundEffect.playGroup), gameObject);
                return;
            }
            group = new KeyValuePair<AudioSource, List<AudioSource>>(groupSource, new List<AudioSource>());
            _playGroups.Add(soundEffect.playGroup, group);
        }

        // If two clones are both still playing, a third call clones the template again. The pool
        // never shrinks.
        AudioSource source = group.Value.FirstOrDefault(s => !s.isPlaying);
        if (source == null)
        {
            source = (AudioSource)Instantiate(group.Key);
            source.transform.parent = transform;
            group.Value.Add(source);
        }

        source.transform.position = position;
        source.clip = soundEffect.clip;
        source.Play();
    }
}
