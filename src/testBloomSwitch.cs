/*
 * Draws a four-button menu that switches every object tagged Coin between display modes: static
 * sprite, tk2d sprite animation, one shared template mesh, or meshes cycled by testSwitchMesh.
 * Each mode sets which of testSwitchMesh and tk2dSpriteAnimator is enabled. The two sprite modes
 * call ForceBuild so the sprite regenerates its mesh.
 */
using UnityEngine;


public sealed class testBloomSwitch
    : MonoBehaviour
{

  public MeshFilter template;

  public void OnGUI()
  {
    GUILayout.BeginArea(new Rect(0,0,200,200));
    if( GUILayout.Button("Disable animations") )
    {
      // Each Coin needs testSwitchMesh, tk2dSpriteAnimator and tk2dSprite, or the null from
      // GetComponent throws.
      foreach( var c in GameObject.FindGameObjectsWithTag("Coin") )
      {
        c.GetComponent<testSwitchMesh>().enabled = false;
        c.GetComponent<tk2dSpriteAnimator>().enabled = false;
        c.GetComponent<tk2dSprite>().ForceBuild();
      }
    }
    else if( GUILayout.Button("Regular animations") )
    {
      foreach( var c in GameObject.FindGameObjectsWithTag("Coin") )
      {
        c.GetComponent<testSwitchMesh>().enabled = false;
        c.GetComponent<tk2dSpriteAnimator>().enabled = true;
        c.GetComponent<tk2dSprite>().ForceBuild();
      }
    }
    else if( GUILayout.Button("Single edited mesh") )
    {
      foreach( var c in GameObject.FindGameObjectsWithTag("Coin") )
      {
        c.GetComponent<testSwitchMesh>().enabled = false;
        c.GetComponent<tk2dSpriteAnimator>().enabled = false;
        // All coins then share the template's mesh asset.
        c.GetComponent<MeshFilter>().sharedMesh = template.sharedMesh;
      }
    }
    else if( GUILayout.Button("Multiple prebuilt meshes") )
    {
      foreach( var c in GameObject.FindGameObjectsWithTag("Coin") )
      {
        c.GetComponent<testSwitchMesh>().enabled = true;
        c.GetComponent<tk2dSpriteAnimator>().enabled = false;
      }
    }
    GUILayout.EndArea();
  }

}
