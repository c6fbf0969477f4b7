/*
 * Each frame, reads the player controller's action and direction, mirrors the sprite to face the
 * movement, and plays the matching animation clip.
 */
using UnityEngine;

[RequireComponent(typeof(nlPlayerController), typeof(tk2dSprite), typeof(tk2dSpriteAnimator))]
public sealed class nlPlayerAnimator : MonoBehaviour
{
    private nlPlayerController player;
    private tk2dSprite sprite;
    private tk2dSpriteAnimator animator;

    public void Start()
    {
        player = GetComponent<nlPlayerController>();
        sprite = GetComponent<tk2dSprite>();
        animator = GetComponent<tk2dSpriteAnimator>();
    }

    public void Update()
    {
        nlPlayerAction action;
        float direction;
        player.GetState(out action, out direction);
        // Directions within float.Epsilon of zero leave the scale unchanged, so a standing sprite
        // keeps facing its last direction.
        if (direction > float.Epsilon)
        {
            sprite.scale = new Vector3(1, 1);
        }
        else if (direction < -float.Epsilon)
        {
            sprite.scale = new Vector3(-1, 1);
        }

        // Actions not listed keep whatever clip is playing. With no action, the clip is Walk when
        // moving and Idle otherwise.
        switch (action)
        {
            case nlPlayerAction.JumpAscent:
                animator.Play("Jump");
                break;

            case nlPlayerAction.Climax:
            case nlPlayerAction.Descent:
                animator.Play("Fall");
                break;

            case nlPlayerAction.None:
                animator.Play(Mathf.Abs(direction) > float.Epsilon ? "Walk" : "Idle");
                break;
        }
    }
}
