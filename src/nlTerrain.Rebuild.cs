using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// Builds the collider and the foreground and background meshes from the edges
/// </summary>
public sealed partial class nlTerrain
{

  /// <summary>
  /// Points per curved edge.
  /// </summary>
  const int curveSteps = 8;

  /// <summary>
  /// Half the depth the collider's outline is drawn out to along z.
  /// </summary>
  const float colliderHalfDepth = 1;


  /// <summary>
  /// Rebuilds in steps, waiting for the end of the frame between them, so a caller can spread the
  /// work over frames; _Rebuild drains it at once.
  /// </summary>
  public IEnumerable<WaitForEndOfFrame> _RebuildAsync()
  {
    _Unbuild();
    List<Vector2> outline = _GetOutline();

    var collisionMesh = new Mesh();
    var vertices = new List<Vector3>();
    var triangles = new List<int>();
    for (int i = 0; i < outline.Count; ++i)
    {
      // Each side of the closed outline becomes a quad across the collider's depth.
      Vector2 a = outline[i], b = outline[(i + 1) % outline.Count];
      int first = vertices.Count;
      vertices.Add(new Vector3(a.x, a.y, -colliderHalfDepth));
      vertices.Add(new Vector3(b.x, b.y, -colliderHalfDepth));
      vertices.Add(new Vector3(b.x, b.y, colliderHalfDepth));
      vertices.Add(new Vector3(a.x, a.y, colliderHalfDepth));
      triangles.AddRange(new[] { first, first + 1, first + 2, first, first + 2, first + 3 });
    }
    collisionMesh.vertices = vertices.ToArray();
    collisionMesh.triangles = triangles.ToArray();
    collisionMesh.RecalculateBounds();
    GetComponent<MeshCollider>().sharedMesh = collisionMesh;
    yield return new WaitForEndOfFrame();

    background = _BuildProxy("Background", outline, false);
    yield return new WaitForEndOfFrame();

    foreground = _BuildProxy("Foreground", outline, true);

    lastLayer = gameObject.layer;
    lastBuildKey = buildKey;
    lastStyle = style;
    lastStyleBuildKey = _GetStyleBuildKey();
    lastSpriteCollectionBuildKey = _GetSpriteCollectionBuildKey();
    _UpdatePosition();
  }


  /// <summary>
  /// The closed outline, with curved edges sampled.
  /// </summary>
  List<Vector2> _GetOutline()
  {
    var points = new List<Vector2>();
    for (int i = 0; i < edges.Count; ++i)
    {
      nlTerrainEdge edge = edges[i];
      Vector2 end = edges[(i + 1) % edges.Count].startPosition;
      points.Add(edge.startPosition);
      if (!edge.hasControl || (edge.optionFlags & nlTerrainEdge.EdgeOptionFlags.IsLinear) != 0)
      {
        continue;
      }
      for (int step = 1; step < curveSteps; ++step)
      {
        // Quadratic Bezier from this edge's start to the next one's, drawn toward control.
        float t = (float)step / curveSteps;
        points.Add((1 - t) * (1 - t) * edge.startPosition + 2 * (1 - t) * t * edge.control + t * t * end);
      }
    }
    return points;
  }


  /// <summary>
  /// A child holding the ground's surface tiled with the style's sprites, or nothing without a
  /// style.
  /// </summary>
  nlTerrainProxy _BuildProxy(string name, List<Vector2> outline, bool glow)
  {
    var proxyObject = new GameObject(name);
    proxyObject.transform.parent = transform;
    var proxy = proxyObject.AddComponent<nlTerrainProxy>();
    proxy.terrain = this;
    proxyObject.AddComponent<MeshRenderer>();

    var mesh = new Mesh();
    var sprites = style != null && style.spriteCollection != null
                  ? _GetSprites("ground", glow)
                  : new KeyValuePair<Bounds, Vector2[]>[0];
    if (sprites.Length > 0)
    {
      var random = new MyRandom((uint)randomOffset + 1, 521288629);
      var vertices = new List<Vector3>();
      var uvs = new List<Vector2>();
      var triangles = new List<int>();
      for (int i = 0; i + 1 < outline.Count; ++i)
      {
        Vector2 a = outline[i], b = outline[i + 1];
        Vector2 normal = _Cross((b - a).normalized);
        // Only sides facing up are ground; walls and the underside are left bare.
        if (normal.y <= 0.5f)
        {
          continue;
        }
        float length = (b - a).magnitude;
        for (float done = 0; done < length;)
        {
          var sprite = sprites[random.Range(0, sprites.Length)];
          float width = Mathf.Min(Mathf.Max(sprite.Key.size.x, 0.01f), length - done);
          Vector2 from = a + (b - a) * (done / length), to = a + (b - a) * ((done + width) / length);
          Vector2 depth = normal * sprite.Key.size.y;
          int first = vertices.Count;
          vertices.AddRange(new Vector3[] { from - depth, to - depth, from, to });
          uvs.AddRange(sprite.Value.Take(4));
          triangles.AddRange(new[] { first, first + 2, first + 1, first + 2, first + 3, first + 1 });
          done += width;
        }
      }
      mesh.vertices = vertices.ToArray();
      mesh.uv = uvs.ToArray();
      mesh.triangles = triangles.ToArray();
    }
    mesh.RecalculateBounds();
    proxyObject.AddComponent<MeshFilter>().sharedMesh = mesh;
    return proxy;
  }

}
