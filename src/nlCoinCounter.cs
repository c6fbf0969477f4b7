using UnityEngine;

/// <summary>
/// Displays the number of coins, max two digits
/// </summary>
[RequireComponent(typeof(tk2dTextMesh))]
public sealed class nlCoinCounter : MonoBehaviour
{
    /// <summary>
    /// Found lazily; stays null if no counter exists in the scene.
    /// </summary>
    private static nlCoinCounter _instance;
    private tk2dTextMesh textMesh;
    private int value;

    public static nlCoinCounter instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<nlCoinCounter>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Grabs components
    /// </summary>
    public void Start()
    {
        textMesh = GetComponent<tk2dTextMesh>();
    }

    /// <summary>
    /// Counts up to 99, then wraps around to 0.  Arbitrary limit.
    /// </summary>
    public void AddCoins(int amount)
    {
        // Wraps to fit two digits, e.g. 99 + 1 shows 0.
        value = (value + amount) % 100;
        textMesh.text = "" + value;
        // The text mesh only updates after Commit.
        textMesh.Commit();
    }
}
