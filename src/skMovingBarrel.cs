/*
 * While the player is inside a barrel that is not refusing entry, slides it back and forth from
 * startPoint toward endPoint in the XY plane. It accelerates at force up to speed, cruises, then
 * brakes. Time only advances while the player is inside.
 */
using UnityEngine;

public class skMovingBarrel : MonoBehaviour
{
	private bool _moveForwards = true;
	private bool _playerInBarrel = false;
	public Vector3 startPoint, endPoint;
	public Vector2 pos2;
	private float time;
	public float speed, force;
	private Vector3 pos1;
	private Vector2 delta;
	private float accelTime, totalTime, accelDist, normalDist;

	public void Start(){
		pos1 = startPoint;
		pos2 = endPoint;

		delta = pos2 - (Vector2)pos1;
		// For example, speed 4 and force 8 give an accelTime of 0.5 s and an accelDist of 1. A
		// 10-unit span then leaves 8 units of cruising, so one leg takes 8/4 + 1 = 3 s.
		accelTime = speed / (force);
		accelDist = accelTime * accelTime * (force) * .5f;
		normalDist = delta.magnitude - accelDist * 2;
		totalTime = normalDist / speed + (accelTime) * 2;
	}
	
	public void OnTriggerEnter(Collider other)
	{
		if(other.GetComponent<skPlayerController>() != null && !this.GetComponent<skBarrel>().isNoEntry)
		{
			_playerInBarrel = true;
		}
	}

	
	public void OnTriggerExit(Collider other)
	{
		if(other.GetComponent<skPlayerController>() != null)
		{
			_playerInBarrel = false;
		}
	 }

	public void FixedUpdate(){
		if (_playerInBarrel) {
			time += Time.fixedDeltaTime;
			if(time >= (totalTime*2)){ time-= totalTime * 2; }
			float t = time;
			// The second half of each 2·totalTime cycle mirrors t, which produces the return leg.
			if(t >= totalTime){ t = totalTime * 2 - t; }
					
			float currDist;
		
			if (t < accelTime) {
				currDist = t * t * force * .5f;
			} else if (t > totalTime - accelTime) {
				float d = totalTime - t;
				float dist = d * d * force * .5f;
				currDist = delta.magnitude - dist;
			} else {
				currDist = (t - accelTime) / (totalTime - (accelTime * 2)) * normalDist + accelDist;
			}
			transform.position = pos1 + (Vector3)(delta.normalized) * currDist;
		}
	}

	public void OnReset(){
		Debug.Log("Resetting moving barrel");
	}
}
