/*
 * Tests the endless level and the hand-built Beginner's Bay, covering the player, pickups,
 * enemies, HUD, ads and music. Each test starts with Game.Load, which wipes saved values, resets
 * the engine and runs one frame. It then moves the player or sets input, advances time with
 * Game.Run or Game.RunUntil, and checks texts, public fields and private fields read by
 * reflection. The helper properties look their objects up again on every read, so they follow
 * whichever scene was loaded last. PhoneHud and Banners are plain public static methods that
 * Game.Fresh runs in a new process, so the Android device state set by Game.Android starts clean.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 7 to 18: the endless level, its player, pickups, enemies, HUD, ads and music.</summary>
public class EndlessTests
{
    /// <summary>
    /// Found by object name on every read, so a scene without that object fails here with a null
    /// reference rather than returning a stale generator.
    /// </summary>
    static skLevelGenerator Generator { get { return Game.Get<skLevelGenerator>("Level Generator Prefab"); } }
    /// <summary>
    /// Reads the generator's non-public "objects" field through reflection; the cast fails if that
    /// field holds another type.
    /// </summary>
    static skObjectWriter Objects { get { return (skObjectWriter)Game.Private(Generator, "objects"); } }
    static skPlayerController Controller { get { return Game.Player.GetComponent<skPlayerController>(); } }

    /// <summary>
    /// Read anew on each access, because the generator moves this value once the player passes it;
    /// CrossWaypoint relies on seeing the change.
    /// </summary>
    static float Waypoint { get { return (float)Game.Private(Generator, "segmentWaypoint"); } }

    /// <summary>Puts the player on the flat transition, at x, which lies near the segment's waypoint.</summary>
    static void PlaceNearWaypoint(float x)
    {
        // Picks the lowest transition coin within 30 units of the waypoint; Min throws if no such
        // coin exists. With the added 0.5 on the next line, the player ends up exactly at that
        // coin's height, e.g. a lowest coin at y 3 puts the player at y 3.
        float ground = GameObject.FindObjectsOfType<Transform>().Where(t => t.name == "Transition Coin" && Mathf.Abs(t.position.x - Waypoint) < 30)
            .Min(t => t.position.y) - 0.5f;
        Game.Player.transform.position = new Vector3(x, ground + 0.5f);
    }

    /// <summary>Puts the player just past the segment's waypoint and lets the new segment build.</summary>
    static void CrossWaypoint()
    {
        // Captured before moving the player, since the waypoint changes as soon as the player
        // crosses it.
        float waypoint = Waypoint;
        PlaceNearWaypoint(waypoint + 0.1f);
        // Waits for a changed waypoint that lies less than 500 units beyond the old one, and fails
        // if that does not happen within 3 seconds.
        Game.RunUntil(() => Waypoint != waypoint && Waypoint < waypoint + 500, 3);
    }

    /// <summary>
    /// Keeps x and drops the player far below any ground; the 0.05 s run lets the game notice the
    /// fall before the caller goes on.
    /// </summary>
    static void Fall()
    {
        Game.Player.transform.position = new Vector3(Game.Player.transform.position.x, -40);
        Game.Run(0.05f);
    }

    [Fact]
    public void CourseIsBuiltASegmentAtATimeRemovingTheOneBeforeAndRaisingDifficulty()
    {
        Game.Load(Scenes.Endless);
        // Nothing is collected that the player did not run into.
        Assert.Equal("0", Game.Text("Coins"));
        // ToList snapshots the first segment, so the check after crossing sees those same
        // transforms and not the writer's new ones.
        List<Transform> first = Objects.GetCurrentTransforms().ToList();
        Assert.Contains(first, t => t.GetComponent<nlTerrain>() != null);
        Assert.Contains(GameObject.FindObjectsOfType<Transform>(), t => t.name == "Transition Coin");
        CrossWaypoint();
        // Unity's == reports destroyed objects as null, so this passes only if every transform of
        // the first segment was destroyed.
        Assert.All(first, t => Assert.True(t == null));
        Assert.Contains(Objects.GetCurrentTransforms(), t => t.name == "Transition Coin");
        // No spark was hit, so the spark bonus doubles the rise and adds to the multiplier.
        Assert.Equal(0.1f, (float)Game.Private(Generator, "difficulty"), 4);
        // Speed scale follows difficulty as 1 + difficulty / 3, so a difficulty of 0.1 gives about
        // 1.0333.
        Assert.Equal(1 + 0.1f / 3, Controller.speedScale, 4);
        Assert.Equal("2X", Game.Text("Multiplier"));
    }

    [Fact]
    public void CheckpointShowsItsBonusLinesAndAFallLosesThem()
    {
        Game.Load(Scenes.Endless);
        CrossWaypoint();
        // The counter's text is read once; it holds every checkpoint line at the same time.
        string text = Game.Text("Distance Counter");
        Assert.Contains("CHECKPOINT!", text);
        Assert.Contains("COIN BONUS: ^cF00FGET MORE COINS", text);
        Assert.Contains("SPARK BONUS: ^C1D97FFFF+1X", text);
        Fall();
        CrossWaypoint();
        Assert.Contains("AVOID FALLING INTO PITS FOR SCORE BONUSES", Game.Text("Distance Counter"));
        // Two crossings give 0.15 in total, so the crossing after the fall adds 0.05 on top of the
        // first one's 0.1.
        Assert.Equal(0.15f, (float)Game.Private(Generator, "difficulty"), 4);
    }

    [Fact]
    public void TerrainBuildsItsColliderAndMeshesFromItsEdgesAndRebuildsOnChange()
    {
        Game.Load(Scenes.Prototype);
        nlTerrain ground = Game.Get<nlTerrain>("Ground 1");
        Bounds bounds = ground.GetComponent<MeshCollider>().bounds;
        // Only x and y of the collider bounds are compared, so the mesh's depth does not affect
        // the check.
        Assert.Equal(new Vector3(-10, -10), new Vector3(bounds.min.x, bounds.min.y));
        Assert.Equal(new Vector3(20, 0), new Vector3(bounds.max.x, bounds.max.y));
        nlTerrainProxy foreground = ground.transform.Find("Foreground").GetComponent<nlTerrainProxy>();
        Assert.Same(ground, foreground.terrain);
        Assert.NotEmpty(foreground.GetComponent<MeshFilter>().sharedMesh.vertices);
        ground.style = null;
        Game.Run(0.05f);
        // The old proxy must have been destroyed, which Unity's null comparison reports as null.
        Assert.True(foreground == null);
        // A new "Foreground" child is looked up by name; with no style its mesh has no vertices.
        Assert.Empty(ground.transform.Find("Foreground").GetComponent<MeshFilter>().sharedMesh.vertices);

        // A terrain added from code starts with five default edges; its collider spans x 0.5 to
        // 10.5.
        nlTerrain chunk = new GameObject("Chunk").AddComponent<nlTerrain>();
        Assert.Equal(5, chunk.edges.Count);
        Bounds shape = chunk.GetComponent<MeshCollider>().bounds;
        Assert.Equal(0.5f, shape.min.x, 3);
        Assert.Equal(10.5f, shape.max.x, 3);
        Assert.InRange(shape.max.y, 1f, 1.5f);
    }

    [Fact]
    public void PlayerRunsByItselfOnTheGroundAndAnimates()
    {
        Game.Load("Beginner's Bay");
        Game.Run(1);
        Assert.InRange(Game.Player.transform.position.x, 4.5f, 5.5f);
        // Standing height on the ground at y 0 is 0.5; JumpHeight subtracts the same 0.5.
        Assert.Equal(0.5f, Game.Player.transform.position.y, 2);
        Assert.True(Game.Player.GetComponent<CharacterController>().isGrounded);
        Assert.Equal("Walk", Game.Player.GetComponentInChildren<tk2dSpriteAnimator>().CurrentClip.name);
    }

    /// <summary>
    /// Reloads the level on each call, so one measurement cannot affect the other; the 0.3 s run
    /// lets the player settle on the ground first.
    /// </summary>
    static float JumpHeight(int holdFrames)
    {
        Game.Load("Beginner's Bay");
        Game.Run(0.3f);
        Input.SetButton("Jump", true);
        float top = 0;
        for (int i = 0; i < 120; i++)
        {
            // Jump stays down for the first holdFrames frames only; with holdFrames 1 it is
            // released from the second frame on.
            Input.SetButton("Jump", i < holdFrames);
            Engine.Frame();
            top = Mathf.Max(top, Game.Player.transform.position.y);
        }
        // Returns the peak over 120 frames above standing height, e.g. a peak of y 3.3 gives a
        // jump of 2.8.
        return top - 0.5f;
    }

    [Fact]
    public void JumpIsHigherTheLongerJumpIsHeld()
    {
        float tap = JumpHeight(1), held = JumpHeight(40);
        Assert.InRange(tap, 0.1f, 1f);
        Assert.InRange(held, 2.5f, 3.2f);
    }

    [Fact]
    public void JumpCountsShortlyAfterLeavingALedgeAndJustBeforeLanding()
    {
        Game.Load("Beginner's Bay");
        // Starts the player on the ground before a ledge and waits for Descent, so the jump comes
        // right after leaving the edge.
        Game.Player.transform.position = new Vector3(28, 0.5f);
        Game.RunUntil(() => Controller.state == skPlayerControllerState.Descent, 2);
        Input.SetButton("Jump", true);
        Engine.Frame();
        Assert.Equal(skPlayerControllerState.JumpAscent, Controller.state);

        Game.Load("Beginner's Bay");
        Game.Player.transform.position = new Vector3(2, 3);
        // Jump is pressed while the player is still within 0.25 above standing height, so it must
        // count as a jump just before landing, within 0.1 s.
        Game.RunUntil(() => Game.Player.transform.position.y < 0.75f);
        Input.SetButton("Jump", true);
        Game.RunUntil(() => Controller.state == skPlayerControllerState.JumpAscent, 0.1f);
    }

    [Fact]
    public void PlayerTiltsWithTheFloor()
    {
        Game.Load("Beginner's Bay");
        Game.Player.transform.position = new Vector3(77, 1);
        Game.Run(0.3f);
        // Checks the child "Body", not the root, against the normal of a floor rising 1 in 10
        // toward negative x, allowing 1 degree.
        Vector3 up = Game.Player.transform.Find("Body").up, normal = new Vector3(-1, 10, 0).normalized;
        Assert.True(Vector3.Angle(up, normal) < 1, "up " + up);
    }

    [Fact]
    public void CameraFollowsHoldsItsHeightThroughAJumpAndStopsAtGameOver()
    {
        Game.Load("Beginner's Bay");
        Transform camera = Game.Obj("Main Camera").transform;
        Game.Run(2);
        // After 2 s the camera leads the player by 3 units on x.
        Assert.Equal(Game.Player.transform.position.x + 3, camera.position.x, 3);
        float height = camera.position.y;
        Input.SetButton("Jump", true);
        Game.Run(0.3f);
        Assert.Equal(height, camera.position.y, 2);
        Game.Get<skCameraController>("Main Camera").gameOver = true;
        Vector3 stopped = camera.position;
        Game.Run(0.5f);
        // Exact equality: once gameOver is set, the camera does not move at all.
        Assert.Equal(stopped, camera.position);
    }

    static void EnterBarrel(string name, float x, float y)
    {
        Game.Player.transform.position = new Vector3(x, y);
        // Waits for the Barrel state, then one more 0.05 s so the player can be pulled to the
        // barrel's centre before the exact position check.
        Game.RunUntil(() => Controller.state == skPlayerControllerState.Barrel, 2);
        Game.Run(0.05f);
        Assert.Equal(Game.Obj(name).transform.position, Game.Player.transform.position);
    }

    [Fact]
    public void BarrelHoldsThePlayerAndFiresItAlongItsAimOnJump()
    {
        Game.Load("Beginner's Bay");
        EnterBarrel("One Use Barrel", 53, 0.5f);
        Input.SetButton("Jump", true);
        Game.Run(0.1f);
        Assert.Equal(skPlayerControllerState.Fly, Controller.state);
        Vector3 velocity = Game.Player.GetComponent<CharacterController>().velocity;
        // Equal x and y speeds mean the barrel fires along a 45 degree aim.
        Assert.Equal(velocity.x, velocity.y, 1);
        Assert.True(velocity.x > 10);
    }

    [Fact]
    public void OneUseBarrelIsGoneAfterUseAndBackAfterAReset()
    {
        Game.Load("Beginner's Bay");
        EnterBarrel("One Use Barrel", 53, 0.5f);
        Input.SetButton("Jump", true);
        Game.Run(0.5f);
        GameObject barrel = Game.Obj("One Use Barrel");
        Assert.False(barrel.GetComponent<Collider>().enabled);
        Assert.False(barrel.GetComponent<Renderer>().enabled);
        // The fall triggers the level's reset, which must re-enable the one-use barrel within a
        // second.
        Fall();
        Game.Run(1);
        Assert.True(barrel.GetComponent<Collider>().enabled);
        Assert.True(barrel.GetComponent<Renderer>().enabled);
    }

    [Fact]
    public void AutoShootBarrelFiresByItselfAndJumpWorksAfter()
    {
        Game.Load("Beginner's Bay");
        EnterBarrel("Auto Barrel", 102, 1.5f);
        // The barrel still holds the player at about 0.95 s and fires by about 1.15 s.
        Game.Run(0.9f);
        Assert.Equal(skPlayerControllerState.Barrel, Controller.state);
        Game.Run(0.2f);
        Assert.Equal(skPlayerControllerState.Fly, Controller.state);
        // Waits for the None state before jumping, so the jump is tested from ordinary running
        // after the flight.
        Game.RunUntil(() => Controller.state == skPlayerControllerState.None, 2);
        Input.SetButton("Jump", true);
        Game.Run(0.05f);
        Assert.Equal(skPlayerControllerState.JumpAscent, Controller.state);
    }

    [Fact]
    public void TwistBarrelTurnsItsAimWhileHoldingThePlayer()
    {
        Game.Load("Beginner's Bay");
        EnterBarrel("Twist Barrel", 78, 1);
        Game.Run(1.2f);
        Vector3 up = Game.Obj("Twist Barrel").transform.up;
        // An up vector of (0.7071, 0.7071) means the barrel has turned its aim 45 degrees.
        Assert.Equal(0.7071f, up.x, 3);
        Assert.Equal(0.7071f, up.y, 3);
    }

    [Fact]
    public void MovingBarrelMovesWhileHoldingThePlayer()
    {
        Game.Load("Beginner's Bay");
        EnterBarrel("Moving Barrel", 93, 1.5f);
        Game.Run(1);
        Transform barrel = Game.Obj("Moving Barrel").transform;
        Assert.Equal(95, barrel.position.x, 3);
        Assert.InRange(barrel.position.y, 3f, 5f);
        Assert.Equal(barrel.position, Game.Player.transform.position);
    }

    [Fact]
    public void RotatingBarrelSwingsBetweenItsAngles()
    {
        Game.Load(Scenes.Endless);
        Objects.AddBarrelRotating(new Vector3(0, 20), 0, 10, 50, 1);
        // Takes the last transform, so this relies on the writer appending new objects to the end
        // of its list.
        Transform barrel = Objects.GetCurrentTransforms().Last();
        Game.Run(0.25f);
        // Compared to the nearest whole degree: 30 after a quarter second and 50 after half a
        // second.
        Assert.Equal(30, barrel.eulerAngles.z, 0);
        Game.Run(0.25f);
        Assert.Equal(50, barrel.eulerAngles.z, 0);
    }

    [Fact]
    public void CoinsCountAndScoreAndEveryHundredGivesALife()
    {
        Game.Load("Beginner's Bay");
        // Starting at x 8, the player runs through five coins within 1.5 s.
        Game.Player.transform.position = new Vector3(8, 0.5f);
        Game.Run(1.5f);
        Assert.Equal("5", Game.Text("Coins"));
        Assert.True(skScoreCounter.instance.score >= 50);
        Assert.Equal("coin", tk2dUIAudioManager.Instance.GetComponent<AudioSource>().clip.name);
        // 199 coins means the next coin collected crosses a hundred.
        skCoinCounter.instance.CoinCount = 199;
        BringBackCoin("Coin 1");
        Game.Player.transform.position = new Vector3(8, 0.5f);
        Game.Run(0.5f);
        Assert.Equal("100", Game.Text("Lives"));
    }

    /// <summary>Brings back a collected coin of Beginner's Bay, as its reset does.</summary>
    static void BringBackCoin(string coin)
    {
        // Setting the reset group's flag and running half a second re-enables the collected coins,
        // as a reset does.
        Game.Obj("Reset Group").GetComponent<skReset>().resetting = true;
        Game.Run(0.5f);
        Assert.True(Game.Obj(coin).GetComponent<Collider>().enabled);
    }

    [Fact]
    public void FuelBoostsAndSparksChangeTheFuelWithAFlashAndASoundAndFuelDrains()
    {
        Game.Load(Scenes.Endless);
        Light light = Game.Player.GetComponentInChildren<Light>();
        tk2dUIProgressBar bar = Game.Get<tk2dUIProgressBar>("Fuel Bar");
        // On the opening stretch, which holds no pickups of the course's own.
        Game.Player.transform.position = new Vector3(-9, 0.5f);
        Game.Run(1);
        // One second of drain from the full 20 leaves a range of 19.
        Assert.Equal(19, light.range, 1);
        // The bar maps the range from 1 to 20 onto 0 to 1, so 19 gives 18/19, about 0.947.
        Assert.Equal(Mathf.InverseLerp(1, 20, light.range), bar.Value, 3);
        // A pickup's amount is applied over the second after it, on top of the drain.
        Game.Player.transform.position = new Vector3(-9, 0.5f);
        Objects.AddNegativeFuel(new Vector3(-8.5f, 1));
        Game.Run(0.05f);
        Assert.Equal(new Color(1, 0, 0).r, bar.clippedSpriteBar.color.r);
        Assert.Equal("fuel penalty", tk2dUIAudioManager.Instance.GetComponent<AudioSource>().clip.name);
        Game.Run(1);
        // 19 minus 1.05 s of drain minus the pickup's 2 gives 15.95, plus or minus 0.15.
        Assert.InRange(light.range, 19 - 1.05f - 2 - 0.15f, 19 - 1.05f - 2 + 0.15f);
        Game.Player.transform.position = new Vector3(-9, 0.5f);
        Objects.AddPositiveFuel(new Vector3(-8.5f, 1));
        Game.Run(0.05f);
        Assert.Equal(1, bar.clippedSpriteBar.color.g);
        Assert.Equal("fuel bonus", tk2dUIAudioManager.Instance.GetComponent<AudioSource>().clip.name);
        Game.Run(1);
        // 15.95 plus the bonus of 2, minus another 1.05 of drain, gives 16.9, which is 19 - 2.1.
        Assert.InRange(light.range, 19 - 2.1f - 0.15f, 19 - 2.1f + 0.15f);
        Game.Run(0.6f);
        // About 1.65 s after the bonus pickup, the bar's flash has faded back to white.
        Assert.Equal(Color.white.r, bar.clippedSpriteBar.color.r);
    }

    [Fact]
    public void CopiesShareTheTemplatesAnimationUntilPickedUp()
    {
        Game.Load("Beginner's Bay");
        MeshFilter template = Game.Get<MeshFilter>("Coin Template"), coin = Game.Get<MeshFilter>("Coin 1");
        // Copies start with the template's mesh and their own animator off; a pickup gives the
        // coin its own mesh.
        Assert.Same(template.sharedMesh, coin.sharedMesh);
        Assert.False(coin.GetComponent<tk2dSpriteAnimator>().enabled);
        Game.Player.transform.position = new Vector3(9, 0.5f);
        Game.Run(0.5f);
        Assert.NotSame(template.sharedMesh, coin.sharedMesh);
        Assert.Equal("Fade", coin.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
        Assert.False(coin.GetComponent<Collider>().enabled);
    }

    [Fact]
    public void StompScoresAndBouncesSideHitCostsFuel()
    {
        Game.Load("Beginner's Bay");
        int score = skScoreCounter.instance.score;
        // Dropping onto the enemy from above must start a bounce within a second and add exactly
        // 10 points.
        Game.Player.transform.position = new Vector3(45, 2.5f);
        Game.RunUntil(() => Controller.state == skPlayerControllerState.BounceAscent, 1);
        Assert.Equal(score + 10, skScoreCounter.instance.score);
        Assert.Equal("Stomped", Game.Get<tk2dSpriteAnimator>("Enemy").CurrentClip.name);

        Game.Load("Beginner's Bay");
        Light light = Game.Player.GetComponentInChildren<Light>();
        Game.Player.transform.position = new Vector3(43, 0.5f);
        Game.Run(1.5f);
        Assert.Equal("Attack", Game.Get<tk2dSpriteAnimator>("Enemy").CurrentClip.name);
        Assert.False(Game.Get<Collider>("Enemy").enabled);
        // 20 minus 1.5 s of drain minus the side hit's 2 gives 16.5; the enemy's collider is off,
        // so the player runs on past it.
        Assert.Equal(20 - 1.5f - 2, light.range, 1);
        Assert.True(Game.Player.transform.position.x > 45);
    }

    [Fact]
    public void MovingAndOrbitingHazardsMove()
    {
        Game.Load(Scenes.Endless);
        Objects.AddNegativeFuelOrbit(new Vector3(0, 30), 5, 0, 1);
        // Each hazard is taken from the end of the list right after it is added, before the next
        // one is written.
        Transform orbit = Objects.GetCurrentTransforms().Last();
        Objects.AddNegativeFuelMoving(new Vector3(0, 40), new Vector3(10, 40), 0, 0.5f);
        Transform moving = Objects.GetCurrentTransforms().Last();
        Game.Run(0.25f);
        Assert.True((orbit.position - new Vector3(5, 30)).magnitude < 0.1f, "orbit at " + orbit.position);
        // A quarter second in, the moving hazard is a quarter of the way from (0, 40) to (10, 40).
        Assert.True((moving.position - new Vector3(2.5f, 40)).magnitude < 0.1f, "moving at " + moving.position);
    }

    [Fact]
    public void FallWithLivesLeftCostsALifeRestartsTheMusicAndRespawnsAtTheCheckpoint()
    {
        Game.Load(Scenes.Endless);
        Game.Run(1);
        // Lowering the fuel first shows that the respawn refills it to 20.
        Game.Get<skPlayerFuelManager>("Player").Modify(-5);
        // The score before the fall is the one the replayed stretch must not raise.
        int score = skScoreCounter.instance.score;
        Fall();
        Assert.True(skMusicManager.instance.quiet);
        Game.RunUntil(() => Game.Text("Lives") == "2", 0.5f);
        // The checkpoint of a fresh endless level puts the player at (-8, 1).
        Assert.Equal(new Vector3(-8, 1), Game.Player.transform.position);
        Assert.Equal(20, Game.Player.GetComponentInChildren<Light>().range, 1);
        Assert.InRange(skPedometer.instance.currentDistance, 0, 0.1f);
        Assert.True((bool)Game.Private(Generator, "hasReset"));
        Game.Run(0.5f);
        // The stretch run again, short of where the fall was, does not score twice.
        Assert.Equal(score, skScoreCounter.instance.score);
        Game.Run(0.5f);
        Assert.False(skMusicManager.instance.quiet);
        Assert.Equal("-1UP", Game.Text("One Up"));
        Assert.Equal("intro", Game.Get<AudioSource>("Music Source 1").clip.name);
    }

    [Fact]
    public void LastLifeEndsTheGameFreezingAfterASecondAndAHalfAndSavesTheHighScores()
    {
        // A saved high score of 2 is low enough for this run's score to beat it.
        Game.Load(Scenes.Endless, "highScore", 2);
        Game.Run(1.5f);
        skLifeCounter.instance.LifeCount = 1;
        Fall();
        Game.Run(1.4f);
        // Time still runs about 1.45 s after the fall and is frozen by about 1.65 s.
        Assert.Equal(1, Time.timeScale);
        Game.Run(0.2f);
        Assert.Equal(0, Time.timeScale);
        int score = skScoreCounter.instance.score;
        Assert.True(score > 2);
        Assert.NotNull(Game.Obj("Game Over Menu"));
        Assert.Equal("SCORE: " + score, Game.Text("Score Counter"));
        Assert.Equal("HIGH SCORE: " + score, Game.Text("High Score Counter"));
        Assert.Equal(score, PlayerPrefs.GetInt("highScore"));
        Assert.True(PlayerPrefs.GetFloat("highScoreDistance") > 5);
        // With no kept total, the run's coins are not added to one.
        Assert.False(PlayerPrefs.HasKey("totalCoins"));
        // The tap lands inside a paused frame, as the start feeds it, and the main menu then runs.
        Engine.Frame(() => Game.Tap("Menu Button"));
        // The scene change happens on the following frames, and time runs again in the main menu.
        Game.Run(0.05f);
        Assert.Equal("Main Menu", Engine.LoadedScene);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("HIGH SCORE: " + score, Game.Text("High Score"));
    }

    [Fact]
    public void DistanceScoresAPointAUnit()
    {
        Game.Load("Beginner's Bay");
        Game.Run(1);
        // The score equals the distance rounded down, so nothing other than distance has scored
        // yet.
        Assert.Equal(Mathf.FloorToInt(skPedometer.instance.currentDistance), skScoreCounter.instance.score);
        Assert.Equal(skScoreCounter.instance.score.ToString(), Game.Text("Score Label"));
    }

    [Fact]
    public void PauseAndResumeByThePauseButtonTheMenusResumeAndTheBackKey()
    {
        Game.Load(Scenes.Endless);
        Game.Tap("Mobile Pause Button");
        Game.Run(0.05f);
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(Game.Obj("Pause Menu"));
        // While paused, the jump button is removed from the scene.
        Assert.Null(Game.Obj("Jump Button"));
        Game.Tap("Resume Button");
        // Resume takes effect at once, without running a frame.
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Game.Obj("Pause Menu"));
        // Escape pauses and, pressed again, resumes, each after a short run.
        Input.PressKey(KeyCode.Escape);
        Game.Run(0.05f);
        Assert.Equal(0, Time.timeScale);
        Input.PressKey(KeyCode.Escape);
        Game.Run(0.05f);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TouchJumpsWhileHeld()
    {
        Game.Load("Beginner's Bay");
        Game.Run(0.3f);
        tk2dUIItem touch = Game.Get<tk2dUIItem>("Player Input Handler");
        touch.Press();
        Game.Run(0.05f);
        Assert.Equal(skPlayerControllerState.JumpAscent, Controller.state);
        // The touch area makes the player jump without switching the jump button's toggle on.
        Assert.False(Game.Get<tk2dUIToggleButton>("Jump Button").IsOn);
        touch.Release();
        Game.Run(0.05f);
        // Letting go of the touch ends the rise, so the player is at Climax.
        Assert.Equal(skPlayerControllerState.Climax, Controller.state);
    }

    /// <summary>
    /// Run through Game.Fresh; FreshMain finds it by name among public static methods, so that name
    /// must be unique among them and the method must take no arguments.
    /// </summary>
    public static void PhoneHud()
    {
        Game.Android(1080, 1920, 440);
        // The start opens at the main menu, as the device does, which starts the ads, then loads the level.
        Program.Run(Scenes.Endless, 0.1f, new List<string>(), line => { });
        // Only two scene loads may be logged, the main menu first and then the level.
        Assert.Equal(new[] { "load: Main Menu", "load: Endless" }, Engine.Log.Where(l => l.StartsWith("load:")));
        tk2dCamera camera = Game.Get<tk2dCamera>("HUD");
        // The HUD camera uses 350 pixels per meter while playing and 500 while paused, and the
        // paused HUD removes the counters.
        Assert.Equal(350, camera.CameraSettings.orthographicPixelsPerMeter);
        Game.Tap("Mobile Pause Button");
        Assert.Equal(500, camera.CameraSettings.orthographicPixelsPerMeter);
        Assert.Null(Game.Obj("Anchor (UpperLeft)"));
        Assert.Null(Game.Obj("Distance Manager"));
        // The pause menu's settings open the phone's flyout, which pauses the banner until the back key closes it.
        AdMob.instance.showBanner(10);
        Engine.Frame();
        Game.Tap("Settings Button");
        Assert.NotNull(Game.Obj("Mobile Pause Flyout"));
        // While the flyout is open, no banner is on screen.
        Assert.Empty(GoogleMobileAd.BannersOnScreen);
        Input.PressKey(KeyCode.Escape);
        Engine.Frame();
        Assert.Null(Game.Obj("Mobile Pause Flyout"));
        // Closing the flyout with the back key brings back exactly one banner.
        Assert.Single(GoogleMobileAd.BannersOnScreen);
        Game.Tap("Resume Button");
        Assert.Equal(350, camera.CameraSettings.orthographicPixelsPerMeter);
        Assert.NotNull(Game.Obj("Anchor (UpperLeft)"));

        AdMob.instance.showBanner(10);
        // Clicking the banner pauses the game at once and logs a toast.
        Assert.True(GoogleMobileAd.ClickBanner());
        Assert.Equal(0, Time.timeScale);
        Assert.True(Game.Logged("toast: "));
        Game.Tap("Exit Button");
        // The exit button takes the banner off screen before the main menu loads.
        Assert.False(AdMob.instance.banner.IsOnScreen);
        Game.Run(0.05f);
        Assert.Equal("Main Menu", Engine.LoadedScene);
    }

    [Fact]
    public void PhoneHudZoomsAndHidesCountersWhenPausedAClickedAdPausesAndExitHidesBanners() { Game.Fresh(nameof(PhoneHud)); }

    public static void Banners()
    {
        Game.Android(1080, 1920, 440);
        Game.Load("Main Menu");
        // Loads the level from the main menu without Game.Load, so nothing the menu set up is
        // wiped before the level starts.
        Application.LoadLevel(Scenes.Endless);
        Game.Run(0.05f);
        // 4.5 units before the first waypoint, no banner shows.
        PlaceNearWaypoint(Waypoint - 4.5f);
        Game.Run(0.05f);
        Assert.Empty(GoogleMobileAd.BannersOnScreen);
        CrossWaypoint();
        // After one crossing, 5.5 units before the next waypoint is still too early for a banner.
        PlaceNearWaypoint(Waypoint - 5.5f);
        Engine.Frame();
        Assert.Empty(GoogleMobileAd.BannersOnScreen);
        // Lives enough to outlast the ten seconds running blind.
        skLifeCounter.instance.LifeCount = 50;
        // At 4.5 units before the second waypoint, one banner shows.
        PlaceNearWaypoint(Waypoint - 4.5f);
        Game.Run(0.05f);
        Assert.Single(GoogleMobileAd.BannersOnScreen);
        Game.Run(9.8f);
        Assert.Single(GoogleMobileAd.BannersOnScreen);
        Game.Run(0.3f);
        // The banner is still up 9.85 s after showing and gone by 10.15 s.
        Assert.Empty(GoogleMobileAd.BannersOnScreen);

        AdMob.instance.showBanner(10);
        // Waits until the controller's private resetting flag clears, so the fall below is not
        // swallowed by a reset still in progress.
        Game.RunUntil(() => !(bool)Game.Private(Controller, "resetting"));
        skLifeCounter.instance.LifeCount = 1;
        Fall();
        Game.RunUntil(() => Time.timeScale == 0, 2);
        // Once the game over freeze sets in, no banner is on screen.
        Assert.Empty(GoogleMobileAd.BannersOnScreen);
    }

    [Fact]
    public void BannersShowBeforeEachWaypointButTheFirstForTenSecondsAndHideAtGameOver() { Game.Fresh(nameof(Banners)); }

    [Fact]
    public void MusicPlaysTheIntroThenRandomTracksNeverTwiceInARow()
    {
        Game.Load("Main Menu");
        List<string> played = new List<string>();
        for (int i = 0; i < 140; i++)
        {
            // Takes only sources that are playing and past their start, so a clip queued but not
            // yet heard is not counted.
            foreach (AudioSource source in skMusicManager.instance.GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying && s.time > 0))
                if (played.LastOrDefault() != source.clip.name) played.Add(source.clip.name);
            Game.Run(1);
        }
        Assert.Equal("intro", played[0]);
        // More than six changes within 140 s show that tracks keep changing after the intro.
        Assert.True(played.Count > 6);
        Assert.All(played.Skip(1), n => Assert.StartsWith("track", n));
    }

    [Fact]
    public void MusicGoesQuietAndLoudInRealTimeEvenWhenPaused()
    {
        Game.Load("Main Menu");
        AudioSource source = Game.Get<AudioSource>("Music Source 1");
        skMusicManager.instance.quiet = true;
        Time.timeScale = 0;
        // With the time scale at 0, the volume still reaches 0 within 0.35 s.
        Game.Run(0.35f);
        Assert.Equal(0, source.volume);
        skMusicManager.instance.quiet = false;
        Game.Run(0.35f);
        // Leaving quiet mode restores the volume from the settings manager.
        Assert.Equal(nlSettingsManager.musicVolume, source.volume);
    }

    [Fact]
    public void MusicStopperFadesTheMusicOutSlowly()
    {
        Game.Load("Beginner's Bay");
        AudioSource source = Game.Get<AudioSource>("Music Source 1");
        // At x 109 the player meets the music stopper, which fades the music out over about 3.5 s.
        Game.Player.transform.position = new Vector3(109, 1.5f);
        Game.Run(1.5f);
        Assert.InRange(source.volume, 0.3f, 0.7f);
        Game.Run(2);
        Assert.Equal(0, source.volume);
    }

    [Fact]
    public void SoundEffectsPlayThroughPooledSourcesAndAnUndefinedOneIsAnError()
    {
        Game.Load(Scenes.Prototype);
        abSoundEffect coin = new abSoundEffect { playGroup = "Coins", clip = Build.Clip("coin") };
        abSoundEffectManager.instance.Play(Vector3.zero, coin);
        abSoundEffectManager.instance.Play(Vector3.zero, coin);
        Transform pool = Game.Obj("Sound Effects").transform;
        // Two plays at the same moment need two pooled sources, named after the play group.
        Assert.Equal(2, pool.Cast<Transform>().Count(t => t.name == "Coins(Clone)"));
        Game.Run(1);
        abSoundEffectManager.instance.Play(Vector3.zero, coin);
        // A second later the first sources are free again, so a third play reuses one and the pool
        // stays at two.
        Assert.Equal(2, pool.Cast<Transform>().Count(t => t.name == "Coins(Clone)"));
        abSoundEffectManager.instance.Play(Vector3.zero, new abSoundEffect());
        // An effect with no clip and no group only logs an error.
        Assert.True(Game.Logged("error: Cannot play undefined sound effect"));
    }
}
