/*
 * Checks how the game classifies the device and what the test scene shows for it: the coin
 * animation and mesh switcher buttons, the frame rate label, the exit button, the glow sprite and
 * the coin total kept at game over. Each test loads a scene through Game and steps it with
 * Engine.Frame, Game.Run or Game.RunUntil before asserting on drawn GUI lines, object text, meshes
 * or PlayerPrefs. The two Android device tests keep their bodies in public static level methods
 * and pass only the method's name to Game.Fresh.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 24 to 29: the device and the test and debug parts.</summary>
public class DeviceTests
{
    public static void PhoneTestLevel()
    {
        // 440 dpi over Android's baseline of 160 gives the density of 2.75 checked below, and the
        // diagonal of about 2203 px over 440 dpi is about 5 inches, under the 6.5-inch line, so
        // the device counts as Mobile.
        Game.Android(1080, 1920, 440);
        Assert.Equal(MobileDetector.DeviceSizeType.Mobile, MobileDetector.DeviceType);
        Assert.True(MobileDetector.hasBackButton);
        Game.Load(Scenes.Test);
        Assert.Equal("PHONE", Game.Text("Override Label"));
        // Single asserts that the metrics overlay is drawn exactly once as a TextArea.
        string overlay = Engine.Drawn.Single(d => d.StartsWith("TextArea:"));
        Assert.Contains("widthPixels: 1080", overlay);
        Assert.Contains("heightPixels: 1920", overlay);
        Assert.Contains("density: 2.75", overlay);
        Assert.Contains("inches: 5.00", overlay);
    }

    /// <summary>
    /// The Android device setup lives in the level method and is run through Game.Fresh by name
    /// instead of in the fact's own body.
    /// </summary>
    [Fact]
    public void PhoneIsBelowSixAndAHalfInchesAndGetsItsOverridesAndTheMetricsOverlay() { Game.Fresh(nameof(PhoneTestLevel)); }

    public static void TabletTestLevel()
    {
        // 460 px at 100.07 dpi is 4.597 inches a side: a 6.501-inch diagonal, just past the line, the smallest tablet.
        Game.Android(460, 460, 100.07f);
        Assert.Equal(MobileDetector.DeviceSizeType.Tablet, MobileDetector.DeviceType);
        // A device whose language writes decimals with a comma reads the overrides' points all the same.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Game.Load(Scenes.Test);
        Assert.Equal("TABLET", Game.Text("Override Label"));
        Assert.Equal(new Vector3(0.5f, 0.5f, 1), Game.Obj("Override Label").transform.localScale);
    }

    [Fact]
    public void TabletFromSixAndAHalfInchesGetsItsOverrides() { Game.Fresh(nameof(TabletTestLevel)); }

    [Fact]
    public void DesktopKeepsItsValuesAndHasNoBackKey()
    {
        // With no Game.Android call, Application.platform stays at the stub's desktop default, so
        // there are no overrides, no back button and no metrics TextArea.
        Game.Load(Scenes.Test);
        Assert.Equal(MobileDetector.DeviceSizeType.Normal, MobileDetector.DeviceType);
        Assert.False(MobileDetector.hasBackButton);
        Assert.Equal("DESKTOP", Game.Text("Override Label"));
        Assert.DoesNotContain(Engine.Drawn, d => d.StartsWith("TextArea:"));
    }

    [Fact]
    public void CoinAnimationSwitcherButtonsAndMeshFrameCycling()
    {
        Game.Load(Scenes.Test);
        GameObject[] coins = GameObject.FindGameObjectsWithTag("Coin");
        // The GUI button returns true only while its label is waiting in Engine.guiClicksNow, and
        // it removes the label when it does, so a click acts just once, in the next frame's GUI
        // pass; that is why each click is followed by Engine.Frame.
        Engine.ClickGuiButton("Disable animations");
        Engine.Frame();
        Assert.All(coins, c => Assert.False(c.GetComponent<tk2dSpriteAnimator>().enabled));
        Engine.ClickGuiButton("Regular animations");
        Engine.Frame();
        Assert.All(coins, c => Assert.True(c.GetComponent<tk2dSpriteAnimator>().enabled));
        Engine.ClickGuiButton("Single edited mesh");
        Engine.Frame();
        Mesh template = Game.Get<MeshFilter>("Frame 1").sharedMesh;
        // Assert.Same requires that every coin share the one mesh instance from Frame 1's
        // MeshFilter, not a copy of it.
        Assert.All(coins, c => Assert.Same(template, c.GetComponent<MeshFilter>().sharedMesh));
        Engine.ClickGuiButton("Multiple prebuilt meshes");
        Engine.Frame();
        Assert.All(coins, c => Assert.True(c.GetComponent<testSwitchMesh>().enabled));
        // After 0.2 s the prebuilt mesh switcher shows Frame 2's mesh, and 0.4 s later the first
        // coin is back on Frame 1's mesh, so the meshes cycle.
        Game.Run(0.2f);
        Assert.Same(Game.Get<MeshFilter>("Frame 2").sharedMesh, coins[0].GetComponent<MeshFilter>().sharedMesh);
        Game.Run(0.4f);
        Assert.Same(Game.Get<MeshFilter>("Frame 1").sharedMesh, coins[0].GetComponent<MeshFilter>().sharedMesh);
    }

    [Fact]
    public void FramerateShowsFramesPerSecondAndExitGoesToTheMainMenu()
    {
        Game.Load(Scenes.Test);
        Game.Run(2.1f);
        // Either 60 or 61 frames per second is accepted, a leeway of one frame in the count.
        Assert.Contains(Engine.Drawn, d => d == "Label: 60 FPS" || d == "Label: 61 FPS");
        Engine.ClickGuiButton("Exit");
        Engine.Frame();
        // The exit click also needs a frame before the main menu scene is loaded.
        Assert.Equal("Main Menu", Engine.LoadedScene);
    }

    [Fact]
    public void GlowSpriteFollowsItsBaseSpritesFrame()
    {
        Game.Load(Scenes.Test);
        tk2dSprite glow = Game.Get<tk2dSprite>("Glow Sprite");
        Assert.Equal("coin (glow)", glow.CurrentSprite.name);
        // By 0.3 s the animated sprite has moved on to "fuel", and the glow sprite follows under
        // the base sprite's name plus " (glow)".
        Game.Run(0.3f);
        Assert.Equal("fuel", Game.Get<tk2dSprite>("Animated Sprite").CurrentSprite.name);
        Assert.Equal("fuel (glow)", glow.CurrentSprite.name);
    }

    [Fact]
    public void StatsCollectorAddsTheRunsCoinsToAKeptTotalAtGameOver()
    {
        // PlayerPrefs starts with a kept total of 10 coins.
        Game.Load(Scenes.Endless, "totalCoins", 10);
        skCoinCounter.instance.CoinCount = 7;
        skLifeCounter.instance.LifeCount = 1;
        // With one life left, the player is moved far below the play area, which is expected to
        // end the game; RunUntil waits up to 2 s for the game over to set timeScale to 0.
        Game.Player.transform.position = new Vector3(0, -40);
        Game.RunUntil(() => Time.timeScale == 0, 2);
        // The expected total reads CoinCount after the run rather than assuming 7, so coins
        // counted during the run are included.
        Assert.Equal(10 + skCoinCounter.instance.CoinCount, PlayerPrefs.GetInt("totalCoins"));
    }
}
