using DaikonForge.Tween;
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// Random generator helper class.
/// </summary>
public sealed class skRandom
{
    /// <summary>
    /// The difficulty scale from 0, easiest, to 1, hardest.
    /// </summary>
    public float difficulty;

    /// <summary>
    /// Width of the band that random picks fall into, as a fraction of the range.
    /// </summary>
    private const float _bandSize = 0.2f;
    private const float _bandRemainder = 1 - _bandSize;
    private const float _bandRemainderHalf = _bandRemainder / 2;

    /// <summary>
    /// Like Float, but points picked earlier will be more likely to be selected.
    /// </summary>
    public float EarlierBandedFloat(float start, float end)
    {
        /* the selected value always lies within a band 20% wide
         * at difficulty 0 the band is the first 20% of the range
         * as difficulty increases, the band moves towards the end of the range
         */
        float rand = (float) _Random.NextDouble();
        // Band start is difficulty * 0.8, so the result always stays in 0..1. For example,
        // difficulty 0.5 gives 0.4..0.6.
        rand = rand * _bandSize + (difficulty * _bandRemainder);
        return Mathf.Lerp(start, end, rand);
    }

    /// <summary>
    /// Like Float, but points picked near one end or the other will be more likely to be selected.
    /// Will be less likely to pick anything in the middle.
    /// </summary>
    public float OuterBandedFloat(float start, float end)
    {
        float rand = (float)_Random.NextDouble();

        // The lower half maps to a band that starts at difficulty * 0.4. The upper half maps to
        // one that starts at 0.5 + (1 - difficulty) * 0.4. At difficulty 0 these are 0..0.1 and
        // 0.9..1.0.
        if (rand <= 0.5f)
        {
            rand = rand * _bandSize + (difficulty * _bandRemainderHalf);
        }
        else
        {
            rand = (rand - 0.5f) * _bandSize + ((1f - difficulty) * _bandRemainderHalf) + 0.5f;
        }

        return Mathf.Lerp(start, end, rand);
    }

    /// <summary>
    /// Selects a random float between min and max, inclusive.
    /// </summary>
    public float Float(float min, float max)
    {
        return Mathf.Lerp(min, max, (float)_Random.NextDouble());
    }

    /// <summary>
    /// Selects a random integer between min and maxIncl, inclusive.
    /// </summary>
    public int Int(int min, int maxIncl)
    {
        // Flooring over [min, maxIncl+1] gives each integer an equal share. A draw of exactly
        // maxIncl+1 is clamped back below.
        int rand = Mathf.FloorToInt(Float(min, maxIncl + 1f));
        if (rand > maxIncl)
        {
            return maxIncl;
        }
        return rand;
    }

    private readonly System.Random _Random = new System.Random();
}
