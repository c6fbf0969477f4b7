using UnityEngine;

/// <summary>
/// When player enters this, level end
/// </summary>
public sealed class nlExitPit : MonoBehaviour
{
    public string levelName;

    /// <summary>
    /// If collided with player, change level
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<nlPlayerController>() == null)
        {
            return;
        }
        // levelName must be a scene included in the build.
        Application.LoadLevel(levelName);
    }
}
