using System;

/// <summary>
/// Marks an int field holding a layer, used as a z offset in world units
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public sealed class nlTransformLayerAttribute : Attribute
{
}
