using UnityEngine;

/// <summary>
/// Mediates between the input scheme and the player
/// </summary>
public sealed class nlInputManager : MonoBehaviour
{
    private bool lastJump;

    /// <summary>
    /// Gets rid of any hangover information
    /// </summary>
    public void OnEnable()
    {
        // Stops a held button from the last enable counting as a fresh jump press.
        lastJump = false;
    }

    /// <summary>
    /// Sends movement information (horizontal only)
    /// </summary>
    public void OnInputState(nlInputState input)
    {
        bool jump = Input.GetButton("Jump");
        input.horizontal = Input.GetAxisRaw("Horizontal");
        // True only on the first frame the button is down.
        input.startJump = jump && !lastJump;
        input.continueJump = jump;
        lastJump = jump;
    }
}
