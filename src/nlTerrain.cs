/*
 * Keeps a terrain chunk's background and foreground proxy objects in step with its edges, style,
 * layers and transform, in the editor as well as in play. OnEnable supplies a default outline when
 * there are no edges and then rebuilds, and OnDisable destroys both proxies. Each Update compares
 * the object layer, buildKey, style and the style and sprite collection build keys with cached
 * copies to decide on a full rebuild. It then compares the position and the two layer offsets to
 * decide on a cheaper reposition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// Generates foreground and background mesh parts for a terrain chunk
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(MeshCollider))]
[nlTransformCustomLayering]
public sealed partial class nlTerrain
    : MonoBehaviour
{

  /// <summary>
  /// Keeps track of terrain generation updates, so that futher changes in some
  /// nlStyle will be detected too.
  /// </summary>
  [HideInInspector]
  public int buildKey;
  
  public List<nlTerrainEdge> edges = new List<nlTerrainEdge>();
  public nlStyle style = null;
  public int randomOffset = 0;
  
  [nlTransformLayer]
  public int foregroundLayer;

  [nlTransformLayer]
  public int backgroundLayer;


  /// <summary>
  /// Cache for lastPosition
  /// </summary>
  Vector3 lastPosition;

  /// <summary>
  /// Cached copies that Update compares with the current values; any difference triggers a rebuild
  /// or a reposition.
  /// </summary>
  int lastLayer;

  int lastBuildKey;

  nlStyle lastStyle;

  int lastStyleBuildKey;

  int lastSpriteCollectionBuildKey;

  int lastForegroundLayer;

  int lastBackgroundLayer;

  /// <summary>
  /// Generated proxy objects, null before a build and after _Unbuild, which the null checks below
  /// rely on.
  /// </summary>
  nlTerrainProxy background = null;

  nlTerrainProxy foreground = null;


  /// <summary>
  /// Simple multiply-with-carry random number generator.
  /// </summary>
  public sealed class MyRandom {

  	uint m_z;

  	uint m_w;

    public MyRandom(uint m_z, uint m_w) {
      this.m_z = m_z;
      this.m_w = m_w;
    }

  	/// <summary>
  	/// Steps both multiply-with-carry states, then masks the return to 0..65535.
  	/// </summary>
  	uint Next() {
  		m_z = 36969 * (m_z & 65535) + (m_z >> 16);
  		m_w = 18000 * (m_w & 65535) + (m_w >> 16);
  		return (m_z << 16) + m_w & 65535;
  	}

  	/// <summary>
  	/// Gives aMin up to aMax - 1, e.g. Range(2, 5) is 2 + Next() % 3; equal bounds make the modulus
  	/// zero and throw.
  	/// </summary>
  	public int Range(int aMin, int aMax) {
  		return aMin + (int)(Next () % (uint)(aMax - aMin));
  	}

  }


  /// <summary>
  /// Creates a default terrain.
  /// </summary>
  public void OnEnable()
  {
    // Only an empty or null list gets the default outline; existing edges are kept.
    if (edges == null ||
        edges.Count == 0)
    {
      edges = new List<nlTerrainEdge>
      {
        new nlTerrainEdge{ startPosition = new Vector2( .5f, -5f), optionFlags = nlTerrainEdge.EdgeOptionFlags.IsLinear},
        new nlTerrainEdge{ startPosition = new Vector2( .5f,  0f), optionFlags = 1 << 1 | 1 << 2, hasControl = true, control = new Vector2( 3.5f, 2f)},
        new nlTerrainEdge{ startPosition = new Vector2(6.5f,  1f), optionFlags = 1 << 1 | 1 << 3, hasControl = true, control = new Vector2(   8f, 0f)},
        new nlTerrainEdge{ startPosition = new Vector2(10.5f,  0f), optionFlags = nlTerrainEdge.EdgeOptionFlags.IsLinear},
        new nlTerrainEdge{ startPosition = new Vector2(10.5f, -5f), optionFlags = 1 << 4},
      };
    }
    // Rebuilt on every enable because OnDisable destroyed the proxies.
    _Rebuild();
  }


  /// <summary>
  /// Checks for movement or layer changes and rebuilds the porxy terrain.
  /// </summary>
  public void Update()
  {
    if (gameObject.layer != lastLayer ||
        buildKey != lastBuildKey ||
        style != lastStyle ||
        _GetStyleBuildKey() != lastStyleBuildKey ||
        _GetSpriteCollectionBuildKey() != lastSpriteCollectionBuildKey)
    {
      _Rebuild();
    }

    // Checked separately, so a move or a layer offset change only repositions, without a full
    // rebuild.
    if (transform.position != lastPosition ||
        foregroundLayer != lastForegroundLayer ||
        backgroundLayer != lastBackgroundLayer)
    {
      _UpdatePosition();
    }
  }


  void _UpdatePosition()
  {
    var pos = transform.position;
    // Terrain z is pinned to 0 so the layer values alone set proxy depth: at (3, 2, 5) with
    // foregroundLayer -1, the terrain goes to (3, 2, 0) and the foreground to (3, 2, -1).
    pos.z = 0;
    transform.position = pos;

    if (background != null)
    {
      background.transform.position = transform.position + new Vector3(0, 0, backgroundLayer);
      background.gameObject.layer = gameObject.layer;
    }
    if (foreground != null)
    {
      foreground.transform.position = transform.position + new Vector3(0, 0, foregroundLayer);
      foreground.gameObject.layer = gameObject.layer;
    }

    lastPosition = transform.position;
    lastBackgroundLayer = backgroundLayer;
    lastForegroundLayer = foregroundLayer;
  }


  /// <summary>
  /// Destroys background and foreground mesh objects.
  /// </summary>
  public void OnDisable()
  {
    _Unbuild();
  }


  void _Unbuild()
  {
    if (background != null)
    {
      // DestroyImmediate is used because the component also runs in edit mode, where Destroy
      // cannot be called.
      DestroyImmediate(background.gameObject);
      background = null;
    }
    if (foreground != null)
    {
      DestroyImmediate(foreground.gameObject);
      foreground = null;
    }
  }


  /// <summary>
  /// Rebuilds background and foreground mesh objects.
  /// </summary>
  /// <remarks>
  /// This runs _RebuildAsync to completion synchronously.
  /// </remarks>
  public void _Rebuild()
  {
    // The count is discarded; Count only drives the enumeration.
    int _ = _RebuildAsync().Count();
  }


  KeyValuePair<Bounds, Vector2[]>[]
      _GetSprites(
          string prefix,
          bool glow
      )
  {
    // Needs style and its sprite collection set. Keeps names that start with prefix and whose
    // containing "glow" matches glow, e.g. "top" with false takes "top1" but not "topglow";
    // sorting by name fixes the order.
    return style
            .spriteCollection
            .spriteCollection
            .spriteDefinitions
            .Where(s =>
                s.name.StartsWith(prefix) &&
                s.name.Contains("glow") == glow )
            .OrderBy(s => s.name)
            .Select(s =>
                new KeyValuePair<Bounds, Vector2[]>
                  ( s.GetBounds(),
                    s.uvs )
              ).ToArray();
  }


  /// <summary>
  /// Rotates 90 degrees counterclockwise: (1, 0) becomes (0, 1).
  /// </summary>
  static Vector2 _Cross(Vector2 v)
  {
    return new Vector2(-v.y, v.x);
  }

  int _GetStyleBuildKey()
  {
    return style != null ? style.buildKey : 0;
  }

  int _GetSpriteCollectionBuildKey()
  {
    return style != null && style.spriteCollection != null
           ? style.spriteCollection.spriteCollection.buildKey
           : 0;
  }

}
