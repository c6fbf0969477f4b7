// Stand-in for 2D Toolkit's sprites, sprite collections and sprite animator, written from the game's calls.
using System;
using System.Linq;
using UnityEngine;

public sealed class tk2dSpriteDefinition
{
    public string name;
    public Vector2[] uvs;
    private readonly Bounds _bounds;
    /// <summary>Host: a blank placeholder sprite of the given size.</summary>
    public tk2dSpriteDefinition(string name, Vector3 size)
    {
        this.name = name;
        _bounds = new Bounds(Vector3.zero, size);
        uvs = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
    }
    public Bounds GetBounds() { return _bounds; }
}

public sealed class tk2dSpriteCollectionData : UnityEngine.Object
{
    public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
    public int buildKey;
}

public sealed class tk2dSpriteCollection : MonoBehaviour
{
    public tk2dSpriteCollectionData spriteCollection;
}

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
    public tk2dSpriteCollectionData Collection;
    [SerializeField] private int _spriteId;
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    private Mesh _mesh;

    public tk2dSpriteDefinition CurrentSprite
    {
        get { return Collection == null || _spriteId >= Collection.spriteDefinitions.Length ? null : Collection.spriteDefinitions[_spriteId]; }
    }

    public void SetSprite(string name)
    {
        int id = Collection == null ? -1 : Array.FindIndex(Collection.spriteDefinitions, d => d.name == name);
        if (id < 0)
        {
            Debug.LogError("SetSprite - Sprite not found in collection: " + name);
            return;
        }
        _spriteId = id;
        ForceBuild();
    }

    public void Awake() { ForceBuild(); }

    /// <summary>Builds this sprite's own quad from its current definition into its MeshFilter.</summary>
    public void ForceBuild()
    {
        if (CurrentSprite == null) return;
        if (_mesh == null) _mesh = new Mesh();
        Bounds b = CurrentSprite.GetBounds();
        _mesh.vertices = new[] { 0, 1, 2, 3 }.Select(i => Vector3.Scale(scale,
            new Vector3((i & 1) == 0 ? b.min.x : b.max.x, (i & 2) == 0 ? b.min.y : b.max.y, 0))).ToArray();
        _mesh.name = CurrentSprite.name;
        _mesh.uv = CurrentSprite.uvs;
        _mesh.triangles = new[] { 0, 2, 1, 2, 3, 1 };
        _mesh.RecalculateBounds();
        GetComponent<MeshFilter>().sharedMesh = _mesh;
    }
}

public class tk2dSprite : tk2dBaseSprite { }

public sealed class tk2dSlicedSprite : tk2dBaseSprite
{
    /// <summary>
    /// Ignored by ForceBuild: a sliced sprite is built as the same single quad, not the nine-slice
    /// mesh that 2D Toolkit builds.
    /// </summary>
    public Vector2 dimensions;
}

public sealed class tk2dClippedSprite : tk2dBaseSprite { }

[Serializable]
public sealed class tk2dSpriteAnimationClip
{
    public string name;
    public float fps = 10;
    public bool loop = true;
    public string[] frames = new string[0];
}

[RequireComponent(typeof(tk2dSprite))]
public sealed class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
    public bool playAutomatically;
    private float _time;
    private int _frame = -1;

    public tk2dSpriteAnimationClip CurrentClip { get; private set; }

    public void Start()
    {
        if (playAutomatically && CurrentClip == null && clips.Length > 0) Play(clips[0].name);
    }

    public void Play(string name)
    {
        tk2dSpriteAnimationClip clip = clips.FirstOrDefault(c => c.name == name);
        if (clip == null)
        {
            Debug.LogError("Unable to find clip named '" + name + "' in library");
            return;
        }
        if (clip == CurrentClip) return;
        CurrentClip = clip;
        _time = 0;
        _frame = -1;
        _ShowFrame();
    }

    public void Update()
    {
        if (CurrentClip == null) return;
        _time += Time.deltaTime;
        _ShowFrame();
    }

    void _ShowFrame()
    {
        int count = CurrentClip.frames.Length;
        if (count == 0) return;
        int frame = Mathf.FloorToInt(_time * CurrentClip.fps);
        frame = CurrentClip.loop ? frame % count : Math.Min(frame, count - 1);
        if (frame == _frame) return;
        _frame = frame;
        GetComponent<tk2dBaseSprite>().SetSprite(CurrentClip.frames[frame]);
    }
}
