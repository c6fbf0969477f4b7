/*
 * Counts frames over each second of real time and shows the count above an Exit button that loads
 * the Main Menu scene.
 */
using UnityEngine;

public sealed class testFramerate
    : MonoBehaviour
{

  int frames;
  float lastTime;
  float timeElapsed;

  string displayFrames;

  public void Start()
  {
    frames = 0;
    lastTime = Time.realtimeSinceStartup;
    timeElapsed = 0;
  }

  public void Update()
  {
    ++frames;

    timeElapsed += Time.realtimeSinceStartup - lastTime;
    if (timeElapsed >= 1)
    {
      displayFrames = frames + " FPS";
      frames = 0;
      // Subtracting one second keeps the overshoot: 1.02 s leaves 0.02 s toward the next count.
      --timeElapsed;
    }

    lastTime = Time.realtimeSinceStartup;
  }

  public void OnGUI()
  {
    GUILayout.BeginArea(new Rect(Screen.width - 200, 0, 200, 200));
    GUILayout.Label(displayFrames);
    if (GUILayout.Button("Exit"))
    {
      Application.LoadLevel("Main Menu");
    }
    GUILayout.EndArea();
  }

}
