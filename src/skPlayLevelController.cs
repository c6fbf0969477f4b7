/*
 * Handles the play button. Players with a saved high score or the beginnersBay.Complete flag get a
 * level flyout chosen for the device; everyone else is sent straight to "Beginner's Bay".
 */
using UnityEngine;

public class skPlayLevelController : MonoBehaviour {
	public Transform flyout;
	public Transform mobileFlyout;
	private Transform _flyoutBeingUsed;
	
	public void OnEnable() {
		flyout.gameObject.SetActive(false);
		mobileFlyout.gameObject.SetActive(false);
		
		_flyoutBeingUsed = MobileDetector.DeviceType == MobileDetector.DeviceSizeType.Mobile ? mobileFlyout : flyout;
		GetComponent<tk2dUIItem>().OnClick += OnClick;
	}
	
	public void OnDisable() {
		// Unsubscribing stops a later re-enable from adding a second click handler.
		GetComponent<tk2dUIItem>().OnClick -= OnClick;
	}
	
	private void OnClick() {
		if(PlayerPrefs.HasKey("highScore") || PlayerPrefs.GetInt("beginnersBay.Complete", 0) == 1) {
			_flyoutBeingUsed.gameObject.SetActive(true);
		} else {
			GetComponent<tk2dUIItem>().sendMessageTarget.SendMessage("LoadLevel", "Beginner's Bay");
		}
	}
}
