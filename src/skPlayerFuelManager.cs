/*
 * Treats the light's range as the player's fuel. Each frame the range drains by fadeRate per
 * second and is clamped to minValue..maxValue, and the progress bar shows it normalized. Pickups,
 * passed with fuel true, set a temporary extra rate and tint the bar.
 */
using DaikonForge.Tween;
using UnityEngine;

/// <summary>
/// Manages the player's health and fuel (same thing, really).
/// </summary>
public sealed class skPlayerFuelManager : MonoBehaviour
{
	public float fadeRate = 1;

	public float maxValue = 20;
	public float minValue = 1;

	public Light targetLight;

	public tk2dUIProgressBar fuelBar;

	public Color addFuel;
	public Color hitFuel;

	public AudioClip bonusClip;
	public AudioClip penaltyClip;

	private float colorTime;
	private bool isColored;
	
	private Color normalColor;
	private Color currentColor;

    private float hitTime;
    private float hitDecrease;
	
	public void Start()
	{
		targetLight.range = maxValue;
		
		fuelBar.Value = 1;

		normalColor = fuelBar.clippedSpriteBar.color;
	}
	
	public void Update()
	{
		// For one second after a pickup, hitDecrease (the pickup amount) is added per second. For
		// example, -3 drains an extra 3 per second. A positive pickup also carries over any time
		// left from the previous window.
		Modify(-fadeRate * Time.deltaTime + (hitTime < 1 ? hitDecrease * Time.deltaTime : 0));
		hitTime += Time.deltaTime;
	}
	
	public void Modify(float amount, bool fuel = false)
	{
		// A pickup call itself leaves the range alone; only the non-fuel branch changes it,
		// through the rate set here.
		if(fuel)
		{
			tk2dUIAudioManager.Instance.Play(amount > 0 ? bonusClip : penaltyClip);
			
			isColored = true;
			colorTime = 0;
			currentColor = amount > 0 ? addFuel : hitFuel;
			fuelBar.clippedSpriteBar.color = currentColor;

            hitDecrease = amount;
            hitTime = amount > 0 ? Mathf.Min(0, hitTime - 1) : 0;
        }
		else
		{
			targetLight.range = Mathf.Clamp(targetLight.range + amount, minValue, maxValue);
		}
		
		if(isColored)
		{
			colorTime += Time.deltaTime;
			// The tint holds for 0.5 seconds, fades to normal by 1.5, then is cleared. It advances
			// only because Update calls Modify every frame.
			fuelBar.clippedSpriteBar.color = Color.Lerp(currentColor, normalColor, Mathf.Max(0, colorTime - 0.5f));
			if(colorTime > 1.5f)
			{
				isColored = false;
				fuelBar.clippedSpriteBar.color = normalColor;
			}
		}

		// InverseLerp maps the range 1..20 onto 0..1; a range of 10.5 gives 0.5.
		fuelBar.Value = Mathf.InverseLerp(minValue, maxValue, targetLight.range);
	}

	public void OnResetFuel()
	{
		targetLight.range = maxValue;
		fuelBar.Value = 1;
    }
}
