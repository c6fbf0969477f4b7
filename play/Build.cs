// The host's helpers for building scenes out of the game's components, with plain values and blank placeholder
// sprites and sounds. No game rule lives here.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Build
{
    static tk2dSpriteCollectionData _art;
    static readonly Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();
    static readonly string[] _clipNames = { "Idle", "Walk", "Jump", "Fall", "Fade", "Stomped", "Attack" };

    /// <summary>The blank placeholder sprites: each name also has a "(glow)" twin.</summary>
    public static tk2dSpriteCollectionData Art
    {
        get
        {
            if (_art != null) return _art;
            string[] names = { "player", "coin", "fuel", "spark", "enemy", "barrel", "button", "bar", "frame", "ground 1", "ground 2", "platform", "mook" };
            _art = new tk2dSpriteCollectionData
            {
                name = "Placeholder Sprites",
                spriteDefinitions = names.SelectMany(n => new[] { n, n + " (glow)" })
                    .Select(n => new tk2dSpriteDefinition(n, new Vector3(1, n.StartsWith("ground") ? 0.5f : 1, 0))).ToArray()
            };
            return _art;
        }
    }

    /// <summary>A blank placeholder sound of the given length.</summary>
    public static AudioClip Clip(string name, float seconds = 0.5f)
    {
        AudioClip clip;
        if (!_clips.TryGetValue(name, out clip)) _clips[name] = clip = new AudioClip(name, seconds);
        return clip;
    }

    /// <summary>A new object under parent at local (x, y), or at the scene's root.</summary>
    public static GameObject Go(string name, Transform parent, float x = 0, float y = 0, string tag = "Untagged")
    {
        GameObject g = new GameObject(name) { tag = tag };
        if (parent != null) g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    public static T Add<T>(GameObject g, Action<T> init = null) where T : Component
    {
        T c = g.GetComponent<T>() ?? g.AddComponent<T>();
        if (init != null) init(c);
        return c;
    }

    public static tk2dSprite Sprite(GameObject g, string sprite)
    {
        tk2dSprite s = Add<tk2dSprite>(g);
        s.Collection = Art;
        s.SetSprite(sprite);
        return s;
    }

    /// <summary>A sprite with an animator holding the clips the game plays, each showing the sprite.</summary>
    public static tk2dSpriteAnimator Animated(GameObject g, string sprite, bool play = false)
    {
        Sprite(g, sprite);
        return Add<tk2dSpriteAnimator>(g, a =>
        {
            a.playAutomatically = play;
            a.clips = _clipNames.Select(n => new tk2dSpriteAnimationClip { name = n, loop = n != "Fade", frames = new[] { sprite } }).ToArray();
        });
    }

    public static BoxCollider Box(GameObject g, float w, float h, bool trigger)
    {
        return Add<BoxCollider>(g, c => { c.size = new Vector3(w, h, 1); c.isTrigger = trigger; });
    }

    public static tk2dTextMesh Text(Transform parent, string name, string text, float x = 0, float y = 0)
    {
        return Add<tk2dTextMesh>(Go(name, parent, x, y), t => t.text = text);
    }

    public static tk2dUIItem Item(Transform parent, string name, float x = 0, float y = 0)
    {
        return Add<tk2dUIItem>(Go(name, parent, x, y));
    }

    /// <summary>A button that sends its click on to a target, as 2D Toolkit's items do.</summary>
    public static tk2dUIItem Button(Transform parent, string name, GameObject target, string method)
    {
        return Add<tk2dUIItem>(Go(name, parent), i => { i.sendMessageTarget = target; i.SendMessageOnClickMethodName = method; });
    }

    public static skLoadLevel Loader(Transform parent, string name, string level, bool viaTutorial = false)
    {
        return Add<skLoadLevel>(Go(name, parent), l => { l.LevelToLoad = level; l.viaTutorial = viaTutorial; });
    }

    /// <summary>A flyout whose background closes it, with its own item.</summary>
    public static GameObject Flyout(Transform parent, string name)
    {
        GameObject f = Go(name, parent);
        Add<tk2dUIItem>(f);
        Add<nlFlyoutBackground>(f, b => b.flyout = f.transform);
        return f;
    }

    public static skMusicManager Music(Transform parent)
    {
        GameObject g = Go("Music", parent);
        return Add<skMusicManager>(g, m =>
        {
            m.introClip = Clip("intro", 8);
            m.clips = new[] { Clip("track 1", 20), Clip("track 2", 20), Clip("track 3", 20) };
            m.source1 = Add<AudioSource>(Go("Music Source 1", g.transform));
            m.source2 = Add<AudioSource>(Go("Music Source 2", g.transform));
        });
    }

    public static Camera Camera(Transform parent, float x, float y)
    {
        return Add<Camera>(Go("Main Camera", parent, x, y, "MainCamera"));
    }

    /// <summary>A terrain chunk through the given surface points, with sides down to y -10.</summary>
    public static nlTerrain Terrain(Transform parent, string name, nlStyle style, params Vector2[] surface)
    {
        GameObject g = Go(name, parent, 0, 0, "Floor");
        return Add<nlTerrain>(g, t =>
        {
            t.style = style;
            t.edges = new List<nlTerrainEdge>();
            t.edges.Add(new nlTerrainEdge { startPosition = new Vector2(surface[0].x, -10), optionFlags = nlTerrainEdge.EdgeOptionFlags.IsLinear });
            foreach (Vector2 p in surface) t.edges.Add(new nlTerrainEdge { startPosition = p });
            t.edges.Add(new nlTerrainEdge { startPosition = new Vector2(surface[surface.Length - 1].x, -10), optionFlags = nlTerrainEdge.EdgeOptionFlags.IsLinear });
        });
    }

    /// <summary>The terrain style: the placeholder sprites in a sprite collection, under an inactive holder.</summary>
    public static nlStyle Style(Transform holder)
    {
        GameObject g = Go("Ground Style", holder);
        Add<tk2dSpriteCollection>(g, c => c.spriteCollection = Art);
        return Add<nlStyle>(g, s => s.spriteCollection = g.GetComponent<tk2dSpriteCollection>());
    }
}
