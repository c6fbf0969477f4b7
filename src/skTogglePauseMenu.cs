/*
 * Toggles pause by showing or hiding the pause menu and setting timeScale to 0 or 1. Either this
 * object's click or the menu's Resume button can trigger it.
 */
using UnityEngine;
using System.Linq;

public class skTogglePauseMenu : MonoBehaviour {
	public Transform pauseMenu;
	
	private bool isPaused = false;
	
	public void Start() {
		pauseMenu.gameObject.SetActive(isPaused);
		
		tk2dUIItem unPauseButton = pauseMenu
			.Cast<Transform>()
			.Where( child => child.name == "Resume Button" )
			.FirstOrDefault()
			.gameObject
			.GetComponent<tk2dUIItem>();

		unPauseButton.OnClick += () => {
			isPaused = !isPaused;
			pauseMenu.gameObject.SetActive(isPaused);
			Time.timeScale = isPaused ? 0 : 1;
			// Resume does not pass through this toggle button, so its on state is flipped here to
			// match.
			transform.GetComponent<tk2dUIToggleButton>().IsOn ^= true;
		};
		
		gameObject.GetComponent<tk2dUIItem>().OnClick += () => {
			isPaused = !isPaused;
			pauseMenu.gameObject.SetActive(isPaused);
			Time.timeScale = isPaused ? 0 : 1;
		};
	}
}
