/*
 * Follows the target each LateUpdate at its position plus targetOffset and eyeOffset, damping only
 * the height and holding it through jump phases. While transitioning is set, it instead glides
 * over 0.45 s to a fixed point, or to the live follow point if retargetTransition is set, and
 * newTransitionTarget restarts the glide. Setting gameOver freezes the camera.
 */
using UnityEngine;

[ExecuteInEditMode]
public sealed class skCameraController : MonoBehaviour
{
    public Transform target;

    public Vector3 targetOffset;
    public Vector3 eyeOffset;

	public bool transitioning = false;
	private float totalTransitionTime = .45f;
	private float transitionTime = 0;
	public Vector3 newTransitionTargetPosition;
	public bool newTransitionTarget = false;
	public bool retargetTransition = false;

	public bool gameOver = false;

	private float _dampVelocityY = 0;
	public float dampSmoothness = 0.3f;
	public float dampHalfBounds = 2;
	private float _targetY = 0;
	private skPlayerControllerState _lastState;

	private Vector3 deltaVector = Vector3.zero;

    public void LateUpdate()
    {
		if (!gameOver) 
		{
			Vector3 targetPosition = target.position + targetOffset;
			Vector3 newCameraPosition = targetPosition + eyeOffset;

			if (transitioning) 
			{
				Transition(retargetTransition ? newCameraPosition : newTransitionTargetPosition+targetOffset+eyeOffset);
			}
			else if (newCameraPosition != this.transform.position) 
			{
				skPlayerControllerState state = target.GetComponent<skPlayerController>().state;
				if (state == skPlayerControllerState.BounceAscent)
				{
					// On the first frame of a bounce ascent the height target drops 1.3 below the
					// follow height, and it is then held for the rest of the bounce.
					if (state != _lastState) 
					{
						_targetY = newCameraPosition.y - 1.3f;
					}
				}
				else if (state != skPlayerControllerState.JumpAscent && 
					state != skPlayerControllerState.Climax && 
					state != skPlayerControllerState.Descent &&
					state != skPlayerControllerState.Fly)
				{
					// Jump, climax, descent and fly keep the old _targetY, so the camera ignores
					// those height changes.
					_targetY = newCameraPosition.y;
				}
				_lastState = state;

				newCameraPosition.y = _targetY;
				newCameraPosition.y = Mathf.SmoothDamp(transform.position.y, newCameraPosition.y, ref _dampVelocityY, dampSmoothness);
				this.transform.position = newCameraPosition;
			}
		}
    }

	void Transition(Vector3 targetPosition)
	{
		if (newTransitionTarget) 
		{
			newTransitionTarget = false;
			transitionTime = 0;
			deltaVector = Vector3.zero;
		}

		if (deltaVector == Vector3.zero)
		{
			deltaVector = targetPosition - transform.position;
			transitionTime = totalTransitionTime;
		}
		else
		{
			transitionTime -= Time.deltaTime;			
		}

		if (transitionTime >= 0)
		{
			// val runs from 1 down to 0 as the time runs out. Halfway through, 0.225 of 0.45 gives
			// (1 - cos(π/2))/2 = 0.5, so the camera sits half of deltaVector short of the target.
			float val = (-Mathf.Cos(transitionTime/totalTransitionTime * Mathf.PI) + 1)/2f;	
			transform.position = targetPosition-(deltaVector*val);
		}
		else
		{
			transitionTime = 0;
			transitioning = false;
			deltaVector = Vector3.zero;
		}
	}

}
