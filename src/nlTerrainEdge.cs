using System;
using UnityEngine;


/// <summary>
/// Edge defined by a start point, and optional two-step Bezier curve before
/// the vertex
/// </summary>
[Serializable]
public sealed class nlTerrainEdge
{
  /// <summary>
  /// Bits of optionFlags.
  /// </summary>
  public static class EdgeOptionFlags
  {
    public const byte None = 0;

    /// <summary>
    /// Drawn straight, even where a control point is set.
    /// </summary>
    public const byte IsLinear = 1 << 0;
  }

  /// <summary>
  /// Where the edge segment stars.
  /// </summary>
  public Vector2 startPosition;

  /// <summary>
  /// Defines the curving of the edge at the end
  /// </summary>
  public bool hasControl;

  /// <summary>
  /// Used only when hasControl is set.
  /// </summary>
  public Vector2 control;

  /// <summary>
  /// Changes options
  /// </summary>
  public byte optionFlags;

  /// <summary>
  /// Edge through empty space, like holes ground
  /// </summary>
  public bool bottomless;
}
