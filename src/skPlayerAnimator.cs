/*
 * Reacts to the player controller's collision and state messages. While touching the floor it
 * tilts rotationTarget toward the contact normal, and on each state change it picks the Jump, Fall
 * or Walk animation.
 */
using DaikonForge.Tween;
using UnityEngine;

[RequireComponent(typeof(skPlayerController))]
public sealed class skPlayerAnimator : MonoBehaviour
{
    public Transform rotationTarget;

    public tk2dSpriteAnimator spriteAnimator;

    public float rotationSpeed = 45;

    public void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (hit.transform.tag == "Floor")
        {
            // Turns by at most rotationSpeed degrees per second per hit callback. With 45 degrees
            // per second at 60 fps that is 0.75 degrees.
            rotationTarget.up = Vector3.RotateTowards(rotationTarget.up, hit.normal,
                                                      (rotationSpeed * Mathf.Deg2Rad) * Time.deltaTime, 1);
        }
    }

    public void OnControllerStateChanged(skPlayerControllerState newState)
    {
        // Every state except None resets the tilt to upright. Barrel and Fly match no case below,
        // so they keep whatever animation is playing.
        if (newState != skPlayerControllerState.None)
        {
            rotationTarget.up = Vector3.up;
        }
        switch (newState)
        {
            case skPlayerControllerState.JumpAscent:
            case skPlayerControllerState.BounceAscent:
                spriteAnimator.Play("Jump");
                break;
            
            case skPlayerControllerState.Climax:
            case skPlayerControllerState.Descent:
                spriteAnimator.Play("Fall");
                break;
            
            case skPlayerControllerState.None:
                spriteAnimator.Play("Walk");
                break;
        }
    }
}
