using UnityEngine;

/// <summary>
/// Fires the player out of the barrel automatically after timeBeforeBlast seconds inside it.
/// </summary>
public class skAutoShootBarrel : MonoBehaviour
{
	public float timeBeforeBlast;
	private skPlayerInputManager _inputManager;
	private float _currentTime;
	private bool _fuseLit;


	public void OnTriggerEnter(Collider other)
	{
		// Only the player lights or keeps the fuse; anything else passing through is ignored.
		if(other.GetComponent<skPlayerInputManager>() == null) return;
		_inputManager = other.GetComponent<skPlayerInputManager>();
		// Ignores entry while the barrel is refusing entrance just after a shot.
		if(_inputManager != null && !this.GetComponent<skBarrel>().isNoEntry)
		{
			_fuseLit = true;
			_currentTime = 0;
		}
	}
	
	public void OnTriggerExit(Collider other)
	{
		if(other.GetComponent<skPlayerInputManager>() == null) return;
		// The forced shot has been taken once the player leaves, so the Jump button works again.
		if(_inputManager != null)
		{
			_inputManager.hasInput = false;
		}
		_inputManager = null;
		_fuseLit = false;
	}

	public void FixedUpdate()
	{
		if(_fuseLit)
		{
			if(_currentTime < timeBeforeBlast)
			{
				_currentTime += Time.fixedDeltaTime;
			}
			else
			{
				// Acts as if the player pressed jump; the fuse is cleared so it fires only once
				// per entry.
				_inputManager.startJump = true;
				_inputManager.hasInput = true;
				_fuseLit = false;
			}
		}
	}

}
