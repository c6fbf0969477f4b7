/*
 * Pulses flashItem after a trigger contact: Flash(1.2f) for flashTime, then Flash(1) for
 * timeBetweenFlashes. This repeats until numFlashes pulses have finished, then it sets Flash(1)
 * and idles in End. Start and End do nothing per frame.
 */
using UnityEngine;

public class skFlash : MonoBehaviour
{
	public float flashTime;
	public float timeBetweenFlashes;
	public int numFlashes;
	public Color flashColor;
	public skJumpButton flashItem;

	private enum _flashState
	{
		Start, FlashOn, FlashOff, End
	}

	private float _currentFlashTime;
	private float _currentGapTime;
	private int _currentFlash;
	private _flashState _currentState;

	public void Start ()
	{
	}
	
	// Update is called once per frame
	public void Update ()
	{

		if (_currentState != _flashState.Start && _currentState != _flashState.End)
		{
			// Checked before the on/off branch, so a numFlashes of zero or less ends the sequence
			// on the first frame.
			if (_currentFlash >= numFlashes)
			{
				_currentState = _flashState.End;
				flashItem.Flash(1);
			}
			else
			{
				if (_currentState == _flashState.FlashOn)
				{
					if (_currentFlashTime < flashTime)
					{
						flashItem.Flash(1.2f);
						_currentFlashTime += Time.deltaTime;
					}
					else
					{
						_currentState = _flashState.FlashOff;
						// A pulse counts as done only when its on-phase ends.
						_currentFlash++;
						flashItem.Flash(1);
						_currentGapTime = 0;
					}
				}
				else if (_currentState == _flashState.FlashOff)
				{
					if(_currentGapTime < timeBetweenFlashes)
					{
						_currentGapTime += Time.deltaTime;
					}
					else
					{
						_currentState = _flashState.FlashOn;
						flashItem.Flash(1.2f);
						_currentFlashTime = 0;	
					}
				}
			}
		}
	}


	public void OnTriggerEnter()
	{
		_currentState = _flashState.FlashOn;
		_currentFlashTime = 0;
	}
}
