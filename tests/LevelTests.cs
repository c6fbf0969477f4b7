/*
 * Drives the Beginner's Bay and prototype scenes through the Game harness and checks what they do
 * by reading scene state, not by calling components directly. Each test loads a scene, places the
 * player or sets input, and advances simulated time with Run or RunUntil. It then reads text,
 * sprites, animators, colliders, saved preferences or the loaded scene name. Action is the only
 * shared helper and reads the player's current action from its controller.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 19 to 23: Beginner's Bay and the prototype parts.</summary>
public class LevelTests
{
    [Fact]
    public void HintTypesOutInItsTriggerAndFadesOnLeaving()
    {
        Game.Load("Beginner's Bay");
        tk2dTextMesh hint = Game.Obj("Hint 1").GetComponentInChildren<tk2dTextMesh>();
        // Before the hint types out, the ^cfff0 marker sits in front of the whole line. As letters
        // appear it moves right, so its index shows how far the reveal has got.
        Assert.Equal("^cfff0PRESS JUMP TO JUMP", hint.text);
        Game.RunUntil(() => hint.enabled, 1);
        Game.Run(0.1f);
        // A tenth of a second in, only part of the line is out, so the marker must be somewhere
        // between the third and eleventh characters.
        Assert.InRange(hint.text.IndexOf("^cfff0"), 2, 10);
        Game.Run(0.9f);
        // One second after enabling, the marker has reached the end, so all 18 characters are
        // shown.
        Assert.Equal("PRESS JUMP TO JUMP^cfff0", hint.text);
        Game.RunUntil(() => hint.color.a < 1, 2);
        // 1.1 seconds into the fade, the hint must be back to its starting state, with the marker
        // first again and alpha reset to 1.
        Game.Run(1.1f);
        Assert.Equal("^cfff0PRESS JUMP TO JUMP", hint.text);
        Assert.Equal(1, hint.color.a);
    }

    [Fact]
    public void EveryHintTypesOutInFullBeforeThePlayerLeavesIt()
    {
        Game.Load("Beginner's Bay");
        for (int i = 1; i <= 4; i++)
        {
            GameObject hint = Game.Obj("Hint " + i);
            tk2dTextMesh text = hint.GetComponentInChildren<tk2dTextMesh>();
            // Puts the player one unit left of each trigger's left edge at ground height, so the
            // whole trigger lies ahead.
            Game.Player.transform.position = new Vector3(hint.GetComponent<Collider>().bounds.min.x - 1, 0.5f);
            // Stops at whichever comes first, full type-out or the start of the fade. An alpha
            // still at 1 means the typing finished first.
            Game.RunUntil(() => text.text.EndsWith("^cfff0") || text.color.a < 1, 3);
            Assert.Equal(1, text.color.a);
        }
    }

    [Fact]
    public void JumpButtonPulsesAtItsTriggerAndFadesAfterAWhile()
    {
        Game.Load("Beginner's Bay");
        tk2dSprite shown = Game.Obj("Jump Up").GetComponent<tk2dSprite>();
        Game.Player.transform.position = new Vector3(20.5f, 0.5f);
        // The pulse is detected by its exact peak scale of 1.2 within half a second. 0.2 seconds
        // later the scale must be back at 1.
        Game.RunUntil(() => shown.scale.x == 1.2f, 0.5f);
        Game.Run(0.2f);
        Assert.Equal(1, shown.scale.x);
        // At about 5.2 seconds the button is part way through fading. One more second takes its
        // alpha to 0.
        Game.Run(5);
        Assert.InRange(shown.color.a, 0.01f, 0.99f);
        Game.Run(1);
        Assert.Equal(0, shown.color.a);
        Assert.Null(Game.Obj("Jump Button").GetComponent<skJumpButton>());
    }

    [Fact]
    public void FallRespawnsAtTheLastWaypointAndTheResetObjectsComeBack()
    {
        Game.Load("Beginner's Bay");
        Game.Player.transform.position = new Vector3(8, 0.5f);
        Game.Run(1.3f);
        Assert.Equal("5", Game.Text("Coins"));
        // The player visits x 34.5 first and is then dropped to y -40, which counts as a fall.
        Game.Player.transform.position = new Vector3(34.5f, 0.5f);
        Game.Run(0.3f);
        Game.Player.transform.position = new Vector3(36, -40);
        Game.Run(0.5f);
        Assert.Equal("98", Game.Text("Lives"));
        // The respawn must land between x 35.5 and 38, near the visited spot rather than at the
        // level start.
        Assert.InRange(Game.Player.transform.position.x, 35.5f, 38);
        // All five coins taken earlier must be collectable again, with Coin 1 back on its Idle
        // clip.
        Assert.All(Enumerable.Range(1, 5), i => Assert.True(Game.Get<Collider>("Coin " + i).enabled));
        Assert.Equal("Idle", Game.Get<tk2dSpriteAnimator>("Coin 1").CurrentClip.name);
    }

    [Fact]
    public void LevelEndMarksBeginnersBayCompleteAndLoadsTheMainMenu()
    {
        Game.Load("Beginner's Bay");
        Game.Player.transform.position = new Vector3(128, 1.5f);
        Game.Run(0.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("beginnersBay.Complete"));
        Assert.Equal("Main Menu", Engine.LoadedScene);
    }

    [Fact]
    public void PauseMenuPausesAndResumesWhereThereIsNoHud()
    {
        Game.Load(Scenes.Prototype);
        Game.Tap("Pause Button");
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(Game.Obj("Pause Menu"));
        Game.Tap("Resume Button");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Game.Obj("Pause Menu"));
    }

    /// <summary>
    /// Takes the action from the controller's GetState and drops the direction it also returns.
    /// </summary>
    static nlPlayerAction Action()
    {
        nlPlayerAction action;
        float direction;
        Game.Player.GetComponent<nlPlayerController>().GetState(out action, out direction);
        return action;
    }

    [Fact]
    public void PrototypePlayerWalksByTheAxisJumpsFacesItsWayAndAnimates()
    {
        Game.Load(Scenes.Prototype);
        tk2dSpriteAnimator animator = Game.Player.GetComponent<tk2dSpriteAnimator>();
        Game.Run(0.5f);
        Assert.Equal("Idle", animator.CurrentClip.name);
        // Holding left for one second must put the player between x -5.5 and -4, flip the sprite
        // to scale -1 and play Walk.
        Input.SetAxis("Horizontal", -1);
        Game.Run(1);
        Assert.InRange(Game.Player.transform.position.x, -5.5f, -4);
        Assert.Equal(-1, Game.Player.GetComponent<tk2dSprite>().scale.x);
        Assert.Equal("Walk", animator.CurrentClip.name);
        Input.SetAxis("Horizontal", 1);
        // Turns right and jumps at once. After 0.1 seconds the player must be rising with the Jump
        // clip, and half a second later Fall plays with the sprite flipped back to 1.
        Input.SetButton("Jump", true);
        Game.Run(0.1f);
        Assert.Equal(nlPlayerAction.JumpAscent, Action());
        Assert.Equal("Jump", animator.CurrentClip.name);
        Game.Run(0.5f);
        Assert.Equal("Fall", animator.CurrentClip.name);
        Assert.Equal(1, Game.Player.GetComponent<tk2dSprite>().scale.x);
    }

    [Fact]
    public void MookIsStompedFromAboveAndAttacksFromTheSide()
    {
        Game.Load(Scenes.Prototype);
        Transform mook = Game.Obj("Mook").transform;
        Game.Player.transform.position = mook.position + new Vector3(0, 2);
        // Dropped from two units above the mook, the player must bounce, which marks a stomp. The
        // mook's body then plays Stomped with its collider off.
        Game.RunUntil(() => Action() == nlPlayerAction.BounceAscent, 1);
        Assert.Equal("Stomped", Game.Get<tk2dSpriteAnimator>("Mook Body").CurrentClip.name);
        Assert.False(Game.Get<Collider>("Mook Body").enabled);

        // Reloads for a clean scene, then walks into the mook from the side. Its collider turns
        // off as it plays Attack, and the player is left with no action.
        Game.Load(Scenes.Prototype);
        Input.SetAxis("Horizontal", 1);
        Game.RunUntil(() => !Game.Get<Collider>("Mook Body").enabled, 3);
        Assert.Equal("Attack", Game.Get<tk2dSpriteAnimator>("Mook Body").CurrentClip.name);
        Assert.Equal(nlPlayerAction.None, Action());
    }

    [Fact]
    public void GroundMookTurnsAtWallsAndEdges()
    {
        Game.Load(Scenes.Prototype);
        Transform mook = Game.Obj("Mook").transform, other = Game.Obj("Mook 2").transform;
        Game.RunUntil(() => !Game.Get<nlGroundMook>("Mook 2").isRight, 15);
        Assert.InRange(other.position.x, 79, 80.5f);
        Assert.Equal(0.5f, other.position.y, 2);
        Game.RunUntil(() => Game.Get<nlGroundMook>("Mook").isRight, 15);
        Assert.InRange(mook.position.x, -5.5f, -4.5f);
    }

    [Fact]
    public void CoinsCountToNinetyNineAndWrapWithASound()
    {
        Game.Load(Scenes.Prototype);
        Game.Player.transform.position = new Vector3(3, 0.5f);
        Input.SetAxis("Horizontal", 1);
        Game.Run(1);
        Assert.Equal("3", Game.Text("Coin Counter"));
        Assert.Contains(Game.Obj("Sound Effects").GetComponentsInChildren<AudioSource>(), s => s.isPlaying && s.clip.name == "coin");
        // Adding 97 to the three coins reaches 100, which wraps the counter to 0.
        nlCoinCounter.instance.AddCoins(97);
        Assert.Equal("0", Game.Text("Coin Counter"));
    }

    [Fact]
    public void BarrelSlingsThePlayerAlongItsUp()
    {
        Game.Load(Scenes.Prototype);
        Game.Player.transform.position = new Vector3(18, 0.5f);
        Input.SetAxis("Horizontal", 1);
        Game.RunUntil(() => Action() == nlPlayerAction.Fly, 2);
        Game.Run(0.1f);
        Vector3 velocity = Game.Player.GetComponent<CharacterController>().velocity;
        // A speed of 16 along a 45 degree up splits into about 11.3 on each axis, checked to one
        // decimal place.
        Assert.Equal(16 / Mathf.Sqrt(2), velocity.x, 1);
        Assert.Equal(16 / Mathf.Sqrt(2), velocity.y, 1);
    }

    [Fact]
    public void MovingPlatformCarriesItsRider()
    {
        Game.Load(Scenes.Prototype);
        Transform platform = Game.Obj("Platform").transform;
        // Starting 0.8 units above the platform lets the player settle on it. After two seconds
        // the player's x must match the platform's, which has passed 28.
        Game.Player.transform.position = platform.position + new Vector3(0, 0.8f);
        Game.Run(2);
        Assert.True(platform.position.x > 28);
        Assert.Equal(platform.position.x, Game.Player.transform.position.x, 1);
        Assert.Equal(0.5f, Game.Player.transform.position.y, 2);
    }

    [Fact]
    public void ExitPitLoadsItsLevel()
    {
        Game.Load(Scenes.Prototype);
        Game.Player.transform.position = new Vector3(62, -2);
        Game.Run(1);
        Assert.Equal("Main Menu", Engine.LoadedScene);
    }
}
