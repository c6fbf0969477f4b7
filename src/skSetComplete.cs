/*
 * Sets the PlayerPrefs flag named by completeString to 1 when anything enters the trigger.
 */
using UnityEngine;

public class skSetComplete : MonoBehaviour {
	public string completeString;
	
	public void OnTriggerEnter() {
		PlayerPrefs.SetInt(completeString, 1);
	}
}
