/*
 * While the player is in the barrel, waits timeBetweenTwists, then eases its up axis over 0.1 s to
 * the next direction in a fixed cycle, and repeats. When the player leaves, it eases back to the
 * first direction and restarts the cycle there.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class skTwistBarrel : MonoBehaviour
{
	public enum TwistType
	{
		threePoint45Deg, threePoint90Deg
	}
	
	public enum TwistTime
	{
		normal
	}

	public TwistTime timeBetweenTwists;
	public TwistType twistType;

	
	private Vector3[] _directions;
	private float _currentTimeBetweenTwists;
	private int _currentDirectionIndex;
	private float _twistTime;
	private bool _playerInBarrel = false;
	private bool _twisting = false;
	private Vector3 _lastDirection;

	public void Start(){
		// Directions come from the axes at Start, so they stay fixed relative to the starting
		// rotation.
		_directions = _generateDirectionsArray().Select(a => a.normalized).ToArray();
	}
	
	System.Collections.Generic.IEnumerable<Vector3> _generateDirectionsArray()
	{
		Transform t = transform;
		// Yields four entries, with up first. threePoint90Deg gives up, right, up, left, so the
		// cycle passes through up between the two sides.
		yield return t.up;
		switch (twistType) {
			case TwistType.threePoint45Deg:
				yield return t.up+t.right;
				yield return t.up;
				yield return t.up-t.right;
				yield break;
			case TwistType.threePoint90Deg:
				yield return t.right;
				yield return t.up;
				yield return -t.right;
				yield break;
		}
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
			_twistTime = 0;
			_currentDirectionIndex = 0;
			// The return starts from wherever the barrel points now, even in the middle of a
			// twist.
			_lastDirection = transform.up;
			_twisting = true;
		}
	}

	public void FixedUpdate()
	{
		if(_playerInBarrel)
		{
			if(!_twisting)
			{
				// normal maps to 1 s. At a 0.02 s fixed step, for example, a twist starts after
				// about 50 steps.
				if(_currentTimeBetweenTwists < this.timeBetweenTwists.ToFloat())
				{
					_currentTimeBetweenTwists += Time.fixedDeltaTime;
				}
				else
				{
					_twisting = true;
					_currentTimeBetweenTwists = 0;
					_getNextDirection();
				}
			}
			else{
				if(_twistTime < .1f)
				{
					_twistTime += Time.fixedDeltaTime;
					// Cosine ease from 0 to 1 over 0.1 s; at 0.05 s val is 0.5, halfway through
					// the Slerp. Once time is up, the else branch snaps to the exact direction.
					float val = (-Mathf.Cos(_twistTime/.1f * Mathf.PI) + 1)/2f;
					transform.up = Vector3.Slerp(_lastDirection, _directions[_currentDirectionIndex],val);
				}
				else
				{
					transform.up = _directions[_currentDirectionIndex];
					_twisting = false;
					_twistTime = 0;
				}
			}
		}
		else{
			// Outside the barrel only an unfinished ease keeps running, which plays out the return
			// set up in OnTriggerExit.
			if(_twisting)
			{
				if(_twistTime < .1f)
				{
					_twistTime += Time.fixedDeltaTime;
					float val = (-Mathf.Cos(_twistTime/.1f * Mathf.PI) + 1)/2f;
					transform.up = Vector3.Slerp(_lastDirection, _directions[_currentDirectionIndex],val);
				}
				else
				{
					transform.up = _directions[_currentDirectionIndex];
					_twisting = false;
					_twistTime = 0;
				}
			}
		}
	}
	
	void _getNextDirection()
	{
		// The ease starts from the direction being left, and the index wraps to 0 after the last
		// entry.
		_lastDirection = _directions[_currentDirectionIndex];
		_currentDirectionIndex = (_currentDirectionIndex +1)%_directions.Length;
	}

	public void OnDrawGizmos()
	{
		switch (twistType) {
		case TwistType.threePoint45Deg:
			DrawArrowGizmo(transform.position, transform.up, Color.green);
			DrawArrowGizmo(transform.position, transform.up+transform.right, Color.green);
			DrawArrowGizmo(transform.position, transform.up-transform.right, Color.green);
			break;
		case TwistType.threePoint90Deg:
			DrawArrowGizmo(transform.position, transform.up, Color.green);
			DrawArrowGizmo(transform.position, transform.right, Color.green);
			DrawArrowGizmo(transform.position, -transform.right, Color.green);
			break;
		}
	}

	void DrawArrowGizmo(Vector3 origin, Vector3 direction, Color color){
	}

}

public static class TwistTimeExtensions{
	/// <summary>
	/// Only normal exists and maps to 1 second; the fallback also returns 1.
	/// </summary>
	public static float ToFloat(this skTwistBarrel.TwistTime t){
		switch (t) {
			case skTwistBarrel.TwistTime.normal:
				return 1f;
		}
		return 1;
	}
}
