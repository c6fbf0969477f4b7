/*
 * Rotates the object about z over each cycle of proportion. A startAngle below -900 turns it one
 * way from 0 to endAngle, jumping back at wrap; otherwise it swings from startAngle to endAngle
 * and back.
 */
using UnityEngine;

public sealed class skRotatingEnemy : MonoBehaviour
{
	public float speed = 0;
	public float proportion = 0;
	
	public float startAngle = 0;
	public float endAngle = 0;
	
	public void Update()
	{
		proportion += this.speed * Time.deltaTime;
		if(proportion >= 1.0f) {
			proportion -= 1.0f;
		}
		
		if(startAngle < -900) {
			this.transform.eulerAngles = new Vector3(0, 0, Mathf.Lerp(0.0f, this.endAngle, proportion));
		} else {
			// Proportion 0.75 gives 2 - 1.5 = 0.5, halfway back.
			float swingProportion = proportion > 0.5f ? 2.0f - proportion * 2.0f : proportion * 2.0f;
			this.transform.eulerAngles = new Vector3(0, 0, Mathf.Lerp(this.startAngle, this.endAngle, swingProportion));
		}
	}
}
