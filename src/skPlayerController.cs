/*
 * Drives the player's CharacterController as a state machine. Each Update clears a shared
 * skPlayerControllerInput and sends it out through the OnCharacterInput message for other
 * components to fill. It then applies jump buffering, takes velocity from the current state and
 * moves. Afterwards it changes state from ground contact and from stateAmount, the progress within
 * the current state. _SetState broadcasts OnControllerStateChanged to sibling components. Falling
 * far below the camera either respawns the player at the last waypoint after a short delay or, on
 * the last life, starts game over.
 */
using UnityEngine;

public sealed class skPlayerControllerInput
{
	public float horizontal = 0;
	public bool startJump = false;
	public bool continueJump = false;
}

[RequireComponent(typeof(CharacterController))]
public sealed class skPlayerController : MonoBehaviour
{
	public AudioClip bounceClip;
    public float speedScale { get; set; }
    public Transform gameOverMenu;
    private float realSpeedScale;

    private CharacterController controller;
	private skPlayerControllerInput input;
	
	/// <summary>
	/// stateAmount holds progress within this state, and every _SetState call resets it to zero.
	/// </summary>
	internal skPlayerControllerState state;

	private skCameraController cameraController;

	/// <summary>
	/// Means height climbed in the ascent states, time elapsed in Climax and Fly, and depth fallen
	/// in Descent.
	/// </summary>
	private float stateAmount;
	private bool bounced;

	private float speed;
	private float runSpeed = 5;
	private float runForce = 50;
	
	private float jumpHeight = 2.5f;
	private float bounceHeight = 1.0f;
	private float jumpSpeed = 8.0f;
	private float jumpClimaxTime = 0.25f;

	private skBarrel barrel;
	private Vector3 flyDirection;

	/// <summary>
	/// Both are 0.05-second windows. jumpEarly keeps a press active for a moment; jumpLate still
	/// allows a jump just after walking off an edge.
	/// </summary>
	private float jumpEarly;
	private float jumpLate;

	private Vector3 waypointLocation;
	private bool resetting;
	private float resetTime;

    private bool gameOver;
    private float gameOverCount;
	
	private bool isFalling;

	public void Start()
	{
		controller = GetComponent<CharacterController>();
		input = new skPlayerControllerInput();
        speedScale = 1;
        realSpeedScale = 1;
		cameraController = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<skCameraController>();
		waypointLocation = transform.position;
	}
	
	public void Update()
	{
		// Skips frames with zero deltaTime, such as after game over sets Time.timeScale to 0, so
		// nothing moves or counts down.
		if (Mathf.Approximately(Time.deltaTime, 0))
			return;

		input.horizontal = 0;
		input.startJump = false;
		input.continueJump = false;
		SendMessage("OnCharacterInput", input, SendMessageOptions.DontRequireReceiver);

		// if we hit the jump key shortly after leaving the ground, jump anyway
		if (input.startJump)
		{
			// A late jump works only from Descent entered by leaving the ground without jumping,
			// and only while jumpLate is still positive.
			if (jumpLate > 0 && state == skPlayerControllerState.Descent)
			{
				_SetState(skPlayerControllerState.JumpAscent);
			}
			jumpEarly = 0.05f;
		}

		// count down the window for a late jump
		if (jumpLate > 0)
		{
			jumpLate -= Time.deltaTime;
		}

		// if we hit the jump key too early, keep treating it as pressed for a moment
		if (jumpEarly > 0)
		{
			jumpEarly -= Time.deltaTime;
			// Keeps startJump set through the buffer window. A press made shortly before landing
			// therefore jumps as soon as the state returns to None.
			input.startJump = true; 
		}
		
		// if we're on the ground and we get jump input, jump
		if (input.startJump && state == skPlayerControllerState.None)
		{
			_SetState(skPlayerControllerState.JumpAscent);
		}

		// we're in a barrel
		if (input.startJump && state == skPlayerControllerState.Barrel)
		{
			barrel.refuseEntrance();
			flyDirection = barrel.transform.up;
			tk2dUIAudioManager.Instance.Play(bounceClip);
			_SetState(skPlayerControllerState.Fly);
		}

		float startSpeed;
		float startY;
		if (state == skPlayerControllerState.Fly)
		{
			// Starts along the barrel's up axis scaled by shootDistance. After stateAmount 0.25 it
			// blends linearly toward (runSpeed, -jumpSpeed). At 0.375 the blend is halfway, and at
			// 0.5 Fly ends.
			Vector3 targetVelocity = flyDirection * barrel.shootDistance.ToFloat();
			if (stateAmount > 0.25f)
			{
				targetVelocity = Vector3.Lerp(targetVelocity, new Vector3(runSpeed, -jumpSpeed), (stateAmount - 0.25f) / 0.25f);
			}
			startSpeed = targetVelocity.x;
			startY = targetVelocity.y;
		}
		else
		{
			startSpeed = _GetHorizontalVelocity();
			startY = _GetVerticalVelocity();
		}

        // realSpeedScale moves toward speedScale by at most 1 per second, so speed changes ease in
        // rather than jump.
        realSpeedScale = Mathf.MoveTowards(realSpeedScale, speedScale, Time.deltaTime);
        controller.Move(new Vector3(startSpeed, startY) * Time.deltaTime * realSpeedScale);
		
		// Divides the scale back out so speed keeps the unscaled value that _GetHorizontalVelocity
		// builds on next frame.
		speed = controller.velocity.x / realSpeedScale;
		
		// A stomp flagged by OnControllerColliderHit during Move wins over the ground checks this
		// frame.
		if (bounced)
		{
			tk2dUIAudioManager.Instance.Play(bounceClip);
			_SetState(skPlayerControllerState.BounceAscent);
			bounced = false;
		}
		else
		{
			// Landing returns to None. Walking off an edge enters Descent and opens the late-jump
			// window, set to 0.05 minus this frame's deltaTime.
			if (state != skPlayerControllerState.None && controller.isGrounded)
			{
				_SetState(skPlayerControllerState.None);
			}
			else if (state == skPlayerControllerState.None && !controller.isGrounded)
			{
				_SetState(skPlayerControllerState.Descent);
				jumpLate = 0.05f - Time.deltaTime;
			}
			
			switch (state)
			{
				case skPlayerControllerState.JumpAscent:
					stateAmount += startY * Time.deltaTime;
					// Releasing jump, or climbing jumpHeight (2.5 units), ends the ascent, which
					// gives a variable jump height.
					if (!input.continueJump || stateAmount >= jumpHeight)
					{
						_SetState(skPlayerControllerState.Climax);
					}
					break;

				case skPlayerControllerState.BounceAscent:
					stateAmount += startY * Time.deltaTime;
					if (stateAmount >= bounceHeight)
					{
						// _SetState zeroes stateAmount, so it is restored here. The height climbed
						// while bouncing then counts toward the 2.5-unit jump cap.
						float lastAmount = stateAmount;
						_SetState(skPlayerControllerState.JumpAscent);
						stateAmount = lastAmount;
					}
					break;
				
				case skPlayerControllerState.Climax:
					stateAmount += Time.deltaTime * realSpeedScale * realSpeedScale;
					if (stateAmount >= jumpClimaxTime)
					{
						_SetState(skPlayerControllerState.Descent);
					}
					break;
				
				case skPlayerControllerState.Descent:
					stateAmount -= startY * Time.deltaTime;
					break;

				case skPlayerControllerState.Fly:
					stateAmount += Time.deltaTime * realSpeedScale;
					if (stateAmount >= 0.5f)
					{
						_SetState(skPlayerControllerState.Descent);
					}
					break;
			}
		}

		// The threshold is the camera rect height times 10 units below the camera's y. For a
		// full-screen rect of 1 that is 10 units. The gameOver and resetting flags stop it from
		// retriggering.
		if (transform.position.y < Camera.main.transform.position.y - (Camera.main.rect.height * 10) && !gameOver && !resetting)
		{
		    isFalling = true;
			// A life is taken off only when the reset delay finishes, not here.
			if (skLifeCounter.instance.LifeCount > 1)
			{
				skMusicManager.instance.quiet = true;
				_reset();
			}
			else
			{
				_gameOver();
			}
		}

		if (gameOver)
		{
			gameOverCount += Time.deltaTime;
			// After 1.5 seconds time freezes. The zero-deltaTime early return then stops Update,
			// so the notifications below run once.
			if (gameOverCount > 1.5f)
			{
				Time.timeScale = 0;
				skPedometer.instance.gameOver();
                skHudController.instance.gameOver();
                skStatsCollector.instance.onGameOver();
			}
		}

		if (resetting)
		{
			resetTime += Time.deltaTime;
			// After 0.23 seconds of camera transition the player is moved to the waypoint, and
			// fuel, falling and pedometer are reset.
			if (resetTime > 0.23f)
			{
				skLifeCounter.instance.LifeCount--;
				transform.position = waypointLocation;
				cameraController.retargetTransition = true;
				stateAmount = 0;
				transform.SendMessage("OnResetFuel");
				resetTime = 0f;
				resetting = false;
			    isFalling = false;
			    skPedometer.instance.resetToCheckpoint();
			}
		}

	    if (!isFalling)
        {
            skPedometer.instance.currentDistance += controller.velocity.x * Time.deltaTime;
        }
	}

	private void _reset()
	{
		// Restarts through the object named "Level Generator Prefab" if it exists; otherwise flags
		// every skReset in the scene.
		GameObject levelGen = GameObject.Find("Level Generator Prefab");
		if (levelGen != null)
		{
			levelGen.SendMessage("OnRestart");	
		}
		else
		{
			skReset[] resetObjects = FindObjectsOfType<skReset>();
			foreach (skReset resetObject in resetObjects)
			{
				resetObject.resetting = true;
			}
		}
		cameraController.newTransitionTarget = true;
		cameraController.newTransitionTargetPosition = waypointLocation;
		cameraController.transitioning = true;
		cameraController.retargetTransition = false;
		resetting = true;
		resetTime = 0f;
	}

    private void _gameOver()
    {
        gameOver = true;
        cameraController.gameOver = true;
        gameOverCount = 0;
    }

    private float _GetHorizontalVelocity()
	{
		if (state == skPlayerControllerState.Barrel)
		{
			return 0;
		}
		// Accelerates at runForce (50 units/s²), so from rest it reaches runSpeed 5 in 0.1
		// seconds.
		return Mathf.MoveTowards(speed, runSpeed, runForce * Time.deltaTime);
	}

	private float _GetVerticalVelocity()
	{
		switch (state)
		{
			case skPlayerControllerState.JumpAscent:
			case skPlayerControllerState.BounceAscent:
				return jumpSpeed;

			case skPlayerControllerState.Climax:
				// Falls linearly from +8 to -8 over jumpClimaxTime. At stateAmount 0.125 it is 0,
				// the top of the arc.
				return jumpSpeed * (1 - 2 * stateAmount / jumpClimaxTime);

			case skPlayerControllerState.Descent:
				// Grows from -8 to -16 as the depth fallen goes from 0 to 3 units, then stays at
				// -16.
				return Mathf.Lerp(-jumpSpeed, -jumpSpeed * 2, Mathf.Clamp01(stateAmount / 3f));
			
			case skPlayerControllerState.Barrel:
				return 0;
		}
		// On the ground (None) it pushes down at 20 units per second, holding the controller
		// against the terrain.
		return -runSpeed * 4;
	}

	public void OnControllerColliderHit(ControllerColliderHit hit)
	{
		if (hit.transform.tag == "Enemy")
		{
			// A contact normal with y above 0.5, less than 60 degrees from straight up, counts as
			// landing on top of the enemy.
			if (hit.normal.y > 0.5f)
			{
				bounced = true;
				hit.transform.SendMessage("OnStomped", gameObject);
			}
			else
			{
				hit.transform.SendMessage("OnCollided", gameObject);
			}
		}
	}

	private void _SetState(skPlayerControllerState newState)
	{
		state = newState;
		stateAmount = 0;
		SendMessage("OnControllerStateChanged", state, SendMessageOptions.DontRequireReceiver);
	}

	public void SetTutorialWaypoint()
	{
		waypointLocation = transform.position;
	}

	public void SetWaypoint()
	{
		skPedometer.instance.SetCheckpoint();
		// The checkpoint respawn point lies 20 units ahead in x. SetTutorialWaypoint uses the
		// exact position instead.
		waypointLocation = transform.position + new Vector3(20, 0);
	}

	public void OnEnterBarrel(skBarrel barrel)
	{
		this.barrel = barrel;
		_SetState(skPlayerControllerState.Barrel);
	}

	public void LateUpdate()
	{
		// Runs after movement, pinning the player to the barrel for as long as it sits inside.
		if (barrel != null && state == skPlayerControllerState.Barrel)
		{
			transform.position = barrel.transform.position;
		}
	}
}
