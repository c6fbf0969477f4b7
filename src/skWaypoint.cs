/*
 * Tells a player controller that enters the trigger to call SetTutorialWaypoint; other colliders
 * are ignored.
 */
using UnityEngine;

public class skWaypoint : MonoBehaviour{
	public void OnTriggerEnter(Collider other) {
		skPlayerController player = other.GetComponent<skPlayerController>();
		if(player != null) {
			player.SetTutorialWaypoint();
		}
	}
}
