/*
 * Component of a terrain proxy object, holding a reference to an nlTerrain.
 */
using UnityEngine;

[ExecuteInEditMode]
public sealed class nlTerrainProxy
    : MonoBehaviour
{

  public nlTerrain terrain = null;

}
