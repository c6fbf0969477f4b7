using DaikonForge.Tween;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A helper class for writing levels.
/// </summary>
public static class skSplineWriterHelpers
{
    /// <summary>
    /// Adds a standard terrain point.
    /// </summary>
    /// <remarks>
    /// Control points are relative to their endpoints.
    /// If a control point is non-zero and its target endpoint is zero, it will be a linear corner instead of a spline.
    /// Hidden under this behavior is an implementation detail for drawing pits: put a control point exactly below its
    ///  endpoint and the renderer will understand it as the edge of a pit.
    /// </remarks>
    public static void AddPoint(this nlTerrain terrain, Vector2 position, Vector2 control)
    {
        List<nlTerrainEdge> edges = terrain.edges;
        
        // The previous point's flag depends on the new point. A purely vertical step makes the
        // previous edge linear, which is how pit walls stay sharp.
        if (edges.Count >= 1)
        {
            // modify the last point to either be linear or not be linear
            nlTerrainEdge lastEdge = edges[edges.Count - 1];
            Vector2 delta = position - lastEdge.startPosition;
            if (Mathf.Approximately(delta.x, 0) && !Mathf.Approximately(delta.y, 0))
            {
                lastEdge.optionFlags = nlTerrainEdge.EdgeOptionFlags.IsLinear;
            }
            else
            {
                lastEdge.optionFlags = nlTerrainEdge.EdgeOptionFlags.None;
            }
        }

        edges.Add(
            new nlTerrainEdge
                {
                    startPosition = position,
                    hasControl = control.sqrMagnitude > Single.Epsilon,
                    control = control
                });
    }
}

/// <summary>
/// Helper for building the actual terrain we play on.
/// </summary>
public sealed class skSplineWriter
{
    /// <summary>
    /// Instantiates a new terrain to start writing with.
    /// </summary>
    public skSplineWriter(nlTerrain prefab, Action<nlTerrain> onCompletedSpline)
    {
        this.prefab = prefab;
        this.onCompletedSpline = onCompletedSpline;
        // The spline starts with a flat 20-unit stretch centred on the origin. The cursor then
        // moves to its right end.
        spline = (nlTerrain) UnityEngine.Object.Instantiate(this.prefab);
        spline.edges.Clear();
        spline.AddPoint(cursor + Vector3.left * 10, Vector3.zero);
        spline.AddPoint(cursor + Vector3.right * 10, Vector3.zero);
        cursor = new Vector3(10, 0);
        nextMin = 0;
        _lastEnd = cursor;
    }
    
    /// <summary>
    /// The start point of the last segment that was added.
    /// </summary>
    public Vector3 lastStart
    {
        get { return _lastStart; }
    }
    
    /// <summary>
    /// The approximate middle point of the last segment that was added.
    /// </summary>
    public Vector3 lastMidpoint
    {
        get { return (_lastStart + _lastEnd) / 2; }
    }
    
    /// <summary>
    /// The end point of the last segment that was added.
    /// </summary>
    public Vector3 lastEnd
    {
        get { return _lastEnd; }
    }
    
    /// <summary>
    /// Ignores the next call to FlatGround, so that the previous FlatGround can be treated as a single segment.
    /// </summary>
    public void IgnoreNextFlatGround()
    {
        ignoreNextFlatGround = true;
    }

    /// <summary>
    /// Writes a ground segment of the given delta.
    /// </summary>
    public void FlatGround(float x, float y = 0)
    {
        FlatGround(new Vector3(x, y));
    }

    /// <summary>
    /// Writes a ground segment of the given delta.
    /// </summary>
    public void FlatGround(Vector3 delta)
    {
        if (ignoreNextFlatGround)
        {
            ignoreNextFlatGround = false;
            return;
        }
        
        // clamp the delta if there is a nextMin
        delta.x = Mathf.Max(delta.x, nextMin);
        nextMin = 0;
        
        // if the delta is 0, drop out (this isn't a good idea to do: can look weird)
        if (Mathf.Approximately(delta.sqrMagnitude, 0))
            return;
        
        _Advance(delta);
        spline.AddPoint(cursor, Vector3.zero);
    }

    /// <summary>
    /// Writes a pit segment of the given delta.
    /// </summary>
    public IEnumerable<WaitForEndOfFrame> Pit(float x, float y = 0)
    {
        return Pit(new Vector3(x, y));
    }

    /// <summary>
    /// Writes a pit segment of the given delta.
    /// </summary>
    public IEnumerable<WaitForEndOfFrame> Pit(Vector3 delta)
    {
        // complete terrain at this point
        FlatGround(Vector3.zero);
        // Drops a 10-unit wall so the closing edge reads as a pit edge; see AddPoint.
        spline.AddPoint(cursor + new Vector3(0, -10), Vector3.zero);
        // Hands the finished spline to the callback, which consumes it; the field is nulled until
        // a new spline is created below.
        foreach (WaitForEndOfFrame wait in _CompleteSpline())
        {
            yield return wait;
        }
        
        // a pit is the same as a terrain here except the spline dips below but not by too much
        _Advance(delta);
        // A new terrain starts on the far side of the pit with a matching 10-unit wall.
        spline = (nlTerrain) UnityEngine.Object.Instantiate(prefab);
        spline.edges.Clear();
        
        spline.AddPoint(cursor + new Vector3(0, -10), Vector3.zero);
        spline.AddPoint(cursor, Vector3.zero);
    }

    /// <summary>
    /// Sets the next minimum value for the next FlatGround part of the spline to be drawn. Used for terrain that may have
    /// been cut off by enemies or other objects that don't use the spline system.
    /// </summary>
    public void SetNextMin(float x)
    {
        nextMin = x;
    }
    
    /// <summary>
    /// Truncates the spline behind the current view.
    /// </summary>
    public void Truncate()
    {
        int startCount = spline.edges.Count;
        // Keeps the last four edges. randomOffset counts the removed ones, presumably so any
        // random variation stays aligned after the shift.
        while (startCount-- > 4)
        {
            spline.edges.RemoveAt(0);
            ++spline.randomOffset;
        }
    }
    
    /// <summary>
    /// Rebuilds the terrain.
    /// </summary>
    public IEnumerable<WaitForEndOfFrame> Render()
    {
        return spline._RebuildAsync();
    }
    
    private void _Advance(Vector3 delta)
    {
        _lastStart = cursor;
        cursor += delta;
        _lastEnd = cursor;
    }

    /// <summary>
    /// Used to finalize a spline segment.
    /// </summary>
    private IEnumerable<WaitForEndOfFrame> _CompleteSpline()
    {
        foreach (WaitForEndOfFrame wait in Render())
        {
            yield return wait;
        }
        onCompletedSpline(spline);
        spline = null;
    }
    
    private readonly nlTerrain prefab;
    private readonly Action<nlTerrain> onCompletedSpline;

    private nlTerrain spline;
    private Vector3 cursor;
    private float nextMin;
    
    private bool ignoreNextFlatGround;

    private Vector3 _lastStart;
    private Vector3 _lastEnd;
}
