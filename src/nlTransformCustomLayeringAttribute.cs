using System;

/// <summary>
/// Marks a component that places its own generated children on layers, instead of the transform's
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class nlTransformCustomLayeringAttribute : Attribute
{
}
