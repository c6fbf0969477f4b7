/*
 * Once resetting is set, waits delayTime seconds in FixedUpdate. It then returns each child sprite
 * to its synced animation and "Idle" clip and re-enables its collider.
 */
using UnityEngine;

public class skReset : MonoBehaviour {
	private bool _isResetting = false;
	public float delayTime = 0;
	private float _currentDelay = 0;
	
	public bool resetting {
		get { return _isResetting; }
		set { 
			_isResetting = value;
			// Setting the flag again restarts the delay count.
			_currentDelay = 0;
		}
	}
	
	public void FixedUpdate() {
		if(resetting) {
			if(_currentDelay >= delayTime) {
				_reset();
				resetting = false;
			} else {
				_currentDelay += Time.deltaTime;
			}
		}
	}

	private void _reset()
	{
		foreach (tk2dSpriteAnimator component in GetComponentsInChildren<tk2dSpriteAnimator>())
		{
			if (component != null)
			{
				component.GetComponent<skSyncedAnimator>().SwitchToSyncedAnimator();
				component.Play("Idle");
			}
			component.transform.collider.enabled = true;
		}
		// Hands the reset on to parts that restore themselves, such as skOneUseBarrel.
		BroadcastMessage("OnReset", SendMessageOptions.DontRequireReceiver);
	}
}
