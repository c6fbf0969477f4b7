/*
 * Swaps its MeshFilter's shared mesh through the first four frames.
 */
using UnityEngine;

public sealed class testSwitchMesh
    : MonoBehaviour
{

  public MeshFilter[] frames;

  MeshFilter me;
  public float time;

  public void Start()
  {
    me = GetComponent<MeshFilter>();
  }

  public void Update()
  {
    time = time + Time.deltaTime;
    // E.g. time 0.6 gives floor(4.5) % 4 = 0.
    var i = Mathf.FloorToInt(time / 0.13333334f) % 4;
    me.sharedMesh = frames[i].sharedMesh;
  }

}
