/*
 * Fills the controller's input through OnCharacterInput. Horizontal input is always 1. Jump comes
 * from the "Jump" button, or from the startJump and continueJump fields when hasInput is set.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public sealed class skPlayerInputManager : MonoBehaviour
{
    private bool _startJump;

    public bool startJump {
        get
        {
            // Reading clears the flag, so each set gives exactly one jump press.
            if (_startJump)
            {
                _startJump = false;
                return true;
            }
            return false;
        }
        set
        {
            _startJump = value;
        }
    }
    
	public bool continueJump = false;

    public bool hasInput;

	public void OnCharacterInput(skPlayerControllerInput input)
	{
		input.horizontal = 1;
		input.startJump = hasInput ? startJump : Input.GetButtonDown("Jump");
		input.continueJump = hasInput ? continueJump : Input.GetButton("Jump");
	}
}
