/*
 * Makes this object's sprite follow baseSprite, showing the sprite named like the base sprite's
 * current one plus " (glow)", shifted 0.05 toward negative z and tinted to 0.9 grey.
 */
using UnityEngine;

/// <summary>
/// Sprite that synchronizes itself with another sprite.
/// </summary>
[RequireComponent(typeof(tk2dSprite))]
public sealed class skGlowSprite : MonoBehaviour
{
    public tk2dSprite baseSprite;
    
    public void Start()
    {
        targetSprite = GetComponent<tk2dSprite>();
        
        transform.Translate(0, 0, -0.05F);
        
        float brightOut = 0.9f;
        targetSprite.color = new Color(brightOut, brightOut, brightOut);
    }

    public void LateUpdate()
    {
        string potentialNewSprite = baseSprite.CurrentSprite.name;
        // SetSprite runs only when the base sprite's name changes. lastBaseSpriteName starts as
        // null, so the first frame with a named base sprite always switches.
        if (lastBaseSpriteName != potentialNewSprite)
        {
            targetSprite.SetSprite(potentialNewSprite + " (glow)");
            lastBaseSpriteName = potentialNewSprite;
        }
    }
    
    private string lastBaseSpriteName;
    
    private tk2dSprite targetSprite;
}
