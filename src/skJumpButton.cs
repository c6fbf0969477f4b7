using UnityEngine;

public class skJumpButton : MonoBehaviour
{
	public tk2dUIItem					playerInputHandler;		// button that is pressed to jump
	public float						displayTime;			// how long the button is displayed on screen
	public float						fadeTime;				// how long the fade lasts
	public Color						buttonColor;			// color of a button
	
	private tk2dUIToggleButton			_button;				// reference to a button
	private float						_currentDisplayTime;	// how much time passed since button is on the screen
	private float						_currentFadeTime;		// how much time passed since button began to fade
	private bool						_isFading;				// is the button fading?
	
	public void OnEnable()
	{
		// look for a button component
		_button		=	GetComponent<tk2dUIToggleButton>();
		
		// subscribe to events
		playerInputHandler.OnDown				+=	OnDown;
		playerInputHandler.OnUp					+=	OnUp;
	}
	
	public void OnDisable()
	{
		// unsubscribe from events
		playerInputHandler.OnDown				-=	OnDown;
		playerInputHandler.OnUp					-=	OnUp;
	}
	
	private void OnDown()
	{
		// A zero time scale means the game is paused, so presses are ignored and the shown state
		// does not change.
		if (Mathf.Approximately(Time.timeScale, 0)) return;
		
		// Holding the button sets IsOn to false, so the off state is the pressed look.
		_button.IsOn 							= 	false;
	}
	
	private void OnUp()
	{
		if (Mathf.Approximately(Time.timeScale, 0)) return;
		
		_button.IsOn 							=	true;
	}
	
	public void FixedUpdate()
	{
		// do nothing if displayTime is less than 0
		if (displayTime < 0)
			return;
		
		// if button has been displayed long enough
		if (_isFading)
		{
			// if button is not yet completely transparent
			if (_currentFadeTime < fadeTime)
			{
				// ease alpha from 1 to 0
				var alpha					=	(Mathf.Cos(_currentFadeTime / fadeTime * Mathf.PI) + 1) / 2;
				var color					=	new Color(buttonColor.r, buttonColor.g, buttonColor.b, alpha);
				_setColor(color);
				
				// increase the fade time
				_currentFadeTime			+=	Time.deltaTime;
			}
			else
			{
				var color					=	new Color(buttonColor.r, buttonColor.g, buttonColor.b, 0);
				_setColor(color);
				// Only this component is destroyed; the button object stays on screen, fully
				// transparent, and keeps handling input.
				Destroy(this);
			}
		}
		
		// check if it's time to fade out
		if (_currentDisplayTime < displayTime)
		{
			_currentDisplayTime				+=	Time.deltaTime;			
		}
		else
		{
			// Once displayTime has elapsed the fade starts on the next step, since the fade branch
			// above was already checked this step.
			_isFading						=	true;
		}
	}
	
	private void _setColor(Color color)
	{
		// update both states, activating the hidden one for the moment
		if (_button.IsOn)
		{
			// GetComponentInChildren skips inactive objects by default, so the hidden state is
			// switched on before its sprite is found and switched off again afterwards.
			_button.offStateGO.SetActive	(true);
			_button.onStateGO.GetComponentInChildren<tk2dSprite>().color	=	color;
			
			_button.offStateGO.GetComponentInChildren<tk2dSprite>().color	=	color;
			
            _button.offStateGO.SetActive    (false);
		}
		else
		{
			_button.onStateGO.SetActive		(true);
			_button.onStateGO.GetComponentInChildren<tk2dSprite>().color		=	color;
			
			_button.offStateGO.GetComponentInChildren<tk2dSprite>().color	=	color;
			
			_button.onStateGO.SetActive		(false);
		}
	}
	
	/// <summary>
	/// Flash the specified size.
	/// </summary>
	/// <description>
	/// Public facing function, provided for easy notification of the button
	/// </description>
	public void Flash(float size)
	{
		// scale the on state sprite, activating it for the moment if hidden
		if (_button.IsOn)
		{
			_button.onStateGO.GetComponentInChildren<tk2dSprite>().scale	=	new Vector3(size,
																																															size, 1);
		}
		else
		{
			// Activated first so GetComponentInChildren can find the sprite while the on state is
			// hidden.
			_button.onStateGO.SetActive		(true);
			_button.onStateGO.GetComponentInChildren<tk2dSprite>().scale		=	new Vector3(size,
																																															size, 1);
			_button.onStateGO.SetActive		(false);
		}
	}
}
