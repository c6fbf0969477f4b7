/*
 * Sets up the main menu by starting ad loading, scaling the camera for phone or tablet, and
 * showing the saved high score. Each frame, Escape closes the open flyout or, on devices with a
 * back button, quits.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class skMainMenuController : MonoBehaviour {
	public List<GameObject> flyouts;
	private GameObject _flyoutInUse;
	
	private tk2dTextMesh bestDistanceCounter;
	private float highScore;
	
	public void Start() {
		if(AdMob.instance != null && !AdMob.instance.isInitialised) {
			AdMob.instance.beginAdLoad();
		}

		// Searches only direct children. A missing "High Score" child makes FirstOrDefault return
		// null, and GetComponent then throws.
		bestDistanceCounter = transform.Cast< Transform >()
			.Where( l => l.name == "High Score" )
			.FirstOrDefault()
			.GetComponent<tk2dTextMesh>();
		
		// Other device types keep the camera's inspector setting.
		if(MobileDetector.DeviceType == MobileDetector.DeviceSizeType.Mobile) {
			GetComponent<tk2dCamera>().CameraSettings.orthographicPixelsPerMeter = 500;
		} else if (MobileDetector.DeviceType == MobileDetector.DeviceSizeType.Tablet) {
			GetComponent<tk2dCamera>().CameraSettings.orthographicPixelsPerMeter = 275;
		}

		if(PlayerPrefs.HasKey("highScore")) {
			highScore = PlayerPrefs.GetInt("highScore");
			
			bestDistanceCounter.text = "HIGH SCORE: " + highScore;
		} else {
			bestDistanceCounter.text = "HOW FAR CAN YOU GO?";
		}
	}
	
	public void Update() {
		_flyoutInUse = flyouts.FirstOrDefault(flyout => flyout.activeInHierarchy);
		
		if(Input.GetKeyDown(KeyCode.Escape)) {
			// Closes through the flyout's own click so its handlers run. The first active flyout
			// in list order is chosen.
			if(_flyoutInUse != null) {
				_flyoutInUse.GetComponent<tk2dUIItem>().SimulateClick();
			} else if(MobileDetector.hasBackButton) {
				Application.Quit();
			}
		}
	}
}
