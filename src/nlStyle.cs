using UnityEngine;

/// <summary>
/// Look of a terrain chunk: the sprites its surface is tiled with
/// </summary>
public sealed class nlStyle : MonoBehaviour
{
    /// <summary>
    /// Raised on every edit, so terrains using this style rebuild.
    /// </summary>
    public int buildKey;

    public tk2dSpriteCollection spriteCollection;
}
