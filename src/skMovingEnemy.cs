/*
 * Moves the object from position1 to position2 and back over each cycle of proportion. For
 * example, proportion 0.75 places it at the midpoint of the return leg.
 */
using UnityEngine;

public sealed class skMovingEnemy : MonoBehaviour
{
	public Vector3 position1;
	public Vector3 position2;
	public float proportion = 0;
	public float speed = 0;
	
	public void Update()
	{
		proportion += this.speed * Time.deltaTime;
		if(proportion >= 1.0f) {
			proportion -= 1.0f;
		}
		this.transform.position = proportion < 0.5f ? Vector3.Lerp(position1, this.position2, proportion * 2.0f) : Vector3.Lerp(this.position2, position1, (proportion * 2.0f) - 1.0f);
	}
}
