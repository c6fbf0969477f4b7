/*
 * Moves the object around center on a circle of radius, one lap per cycle of proportion. It starts
 * directly above center and reaches radius to the right at proportion 0.25.
 */
using UnityEngine;

public sealed class skOrbitEnemy : MonoBehaviour
{
	public Vector3 center;
	public float radius;
	public float proportion = 0;
	public float speed = 0;
	
	public void Update()
	{
		proportion += this.speed * Time.deltaTime;
		if(proportion >= 1.0f) {
			proportion -= 1.0f;
		}
		
		float radians = proportion * Mathf.PI * 2.0f;
		this.transform.position = center + new Vector3(Mathf.Sin(radians), Mathf.Cos(radians)) * radius;
	}
}
