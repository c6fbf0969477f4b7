/*
 * Checks the main menu, its settings flyout, the Tutorial loading scene and their phone variants.
 * Each test loads a scene with seeded saved preferences, taps named objects, presses keys and
 * advances time. Tests that need an Android screen keep their checks in public static methods,
 * which run through Game.Fresh by name. Scene changes are read from Engine.LoadedScene, saved
 * values from PlayerPrefs, and ad state from the AdMob instance.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 1 to 6: menus, settings, scene loading and tutorial cards.</summary>
public class MenuTests
{
    [Fact]
    public void MainMenuShowsTheHighScoreOrAsksHowFar()
    {
        Game.Load("Main Menu");
        Game.Run(0.1f);
        Assert.Equal("HOW FAR CAN YOU GO?", Game.Text("High Score"));
        // The extra arguments are key and value pairs seeded into saved preferences before the
        // load, here a high score of 42.
        Game.Load("Main Menu", "highScore", 42);
        Game.Run(0.1f);
        Assert.Equal("HIGH SCORE: 42", Game.Text("High Score"));
    }

    public static void PhoneMenu()
    {
        // A 1080 by 1920 screen at density 440 gives a phone, where the camera must use 500 pixels
        // per meter and ads must be initialised.
        Game.Android(1080, 1920, 440);
        Game.Load("Main Menu", "highScore", 3);
        Game.Run(0.1f);
        Assert.Equal(500, Game.Get<tk2dCamera>("Main Camera").CameraSettings.orthographicPixelsPerMeter);
        Assert.True(AdMob.instance.isInitialised);
        Game.Tap("Play Button");
        Assert.NotNull(Game.Obj("Level Select Mobile"));
        Assert.Null(Game.Obj("Level Select"));
        // The first back press must only close the open flyout. A second press, with nothing open,
        // requests quit.
        Input.PressKey(KeyCode.Escape);
        Game.Run(0.05f);
        Assert.Null(Game.Obj("Level Select Mobile"));
        Assert.False(Engine.QuitRequested);
        Input.PressKey(KeyCode.Escape);
        Game.Run(0.05f);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void PhoneMenuZoomsInUsesPhoneFlyoutAndBackKeyClosesThenQuits() { Game.Fresh(nameof(PhoneMenu)); }

    public static void TabletMenu()
    {
        // A 2048 by 1536 screen at density 264 must zoom to 275 pixels per meter, against 500 on
        // the phone.
        Game.Android(2048, 1536, 264);
        Game.Load("Main Menu");
        Game.Run(0.1f);
        Assert.Equal(275, Game.Get<tk2dCamera>("Main Camera").CameraSettings.orthographicPixelsPerMeter);
    }

    [Fact]
    public void TabletMenuZoomsTo275() { Game.Fresh(nameof(TabletMenu)); }

    [Fact]
    public void DesktopBackKeyDoesNotQuit()
    {
        Game.Load("Main Menu");
        Input.PressKey(KeyCode.Escape);
        Game.Run(0.05f);
        Assert.False(Engine.QuitRequested);
    }

    [Fact]
    public void FirstPlayGoesToBeginnersBayByWayOfTutorial()
    {
        Game.Load("Main Menu");
        Game.Run(0.1f);
        // With nothing saved, Play skips level select and loads Tutorial, which must move on to
        // Beginner's Bay within five seconds.
        Game.Tap("Play Button");
        Game.Run(0.05f);
        Assert.Equal("Tutorial", Engine.LoadedScene);
        Game.RunUntil(() => Engine.LoadedScene == "Beginner's Bay", 5);
    }

    [Fact]
    public void PlayWithHighScoreOrBeginnersBayCompleteOpensLevelSelect()
    {
        // Either a saved high score or a completed Beginner's Bay unlocks level select. With each
        // of the two, Play keeps the main menu loaded instead of changing scene.
        foreach (object[] prefs in new[] { new object[] { "highScore", 5 }, new object[] { "beginnersBay.Complete", 1 } })
        {
            Game.Load("Main Menu", prefs);
            Game.Run(0.1f);
            Assert.Null(Game.Obj("Level Select"));
            Game.Tap("Play Button");
            Game.Run(0.05f);
            Assert.Equal("Main Menu", Engine.LoadedScene);
            Game.Tap("Endless Button");
            // The Endless button must load the Endless scene directly, with no tutorial in
            // between.
            Game.RunUntil(() => Engine.LoadedScene == Scenes.Endless, 5);
        }
    }

    [Fact]
    public void SettingsFlyoutOpensAndClosesOnItsBackground()
    {
        Game.Load("Main Menu");
        Game.Run(0.1f);
        Game.Tap("Settings Button");
        Assert.NotNull(Game.Obj("Settings"));
        Assert.Null(Game.Obj("Settings Mobile"));
        // Tapping the flyout's own object, its background, closes it.
        Game.Tap("Settings");
        Assert.Null(Game.Obj("Settings"));
    }

    public static void PhoneBannerPause()
    {
        Game.Android(1080, 1920, 440);
        Game.Load("Main Menu");
        Game.Run(0.1f);
        // With a banner showing, opening the phone flyout must take the banner off screen and mark
        // it paused. Closing the flyout must put it back.
        AdMob.instance.showBanner(10);
        Game.Tap("Settings Button");
        Assert.False(AdMob.instance.banner.IsOnScreen);
        Assert.True(AdMob.instance.bannerIsPaused);
        Game.Tap("Settings Mobile");
        Assert.True(AdMob.instance.banner.IsOnScreen);
        Assert.False(AdMob.instance.bannerIsPaused);
    }

    [Fact]
    public void PhoneFlyoutPausesTheBannerOnScreenUntilClosed() { Game.Fresh(nameof(PhoneBannerPause)); }

    [Fact]
    public void VolumeSlidersShowAndSaveVolumesAndMusicFollows()
    {
        Game.Load("Main Menu");
        Game.Run(0.1f);
        Game.Tap("Settings Button");
        tk2dUIScrollbar music = Game.Get<tk2dUIScrollbar>("Music Slider"), sound = Game.Get<tk2dUIScrollbar>("Sound Slider");
        Assert.Equal(nlSettingsManager.musicVolume, music.Value);
        music.Value = 0.3f;
        sound.Value = 0.6f;
        // After a tenth of a second both volumes must be saved, and the first music source must
        // already play at 0.3.
        Game.Run(0.1f);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("nlSettingsManager.musicVolume"));
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("nlSettingsManager.soundVolume"));
        Assert.Equal(0.3f, Game.Get<AudioSource>("Music Source 1").volume, 3);
        // Both sliders go back to 1 once the checks are done.
        music.Value = 1;
        sound.Value = 1;
    }

    [Fact]
    public void ClearDataErasesWhatIsSaved()
    {
        Game.Load("Main Menu", "highScore", 9);
        Game.Tap("Settings Button");
        Game.Tap("Clear Data");
        Assert.False(PlayerPrefs.HasKey("highScore"));
    }

    [Fact]
    public void LinkButtonOpensItsAddress()
    {
        Game.Load("Main Menu");
        Game.Tap("Settings Button");
        Game.Tap("Link");
        Assert.True(Game.Logged("url: https://example.org/"));
    }

    [Fact]
    public void SecretButtonLoadsItsLevelOnTheFifthTap()
    {
        Game.Load("Main Menu");
        Game.Tap("Settings Button");
        // Four taps must leave the main menu loaded. The fifth tap loads the Test scene.
        for (int i = 0; i < 4; i++) Game.Tap("Secret Button");
        Game.Run(0.05f);
        Assert.Equal("Main Menu", Engine.LoadedScene);
        Game.Tap("Secret Button");
        Game.Run(0.05f);
        Assert.Equal(Scenes.Test, Engine.LoadedScene);
    }

    [Fact]
    public void TutorialLoaderWaitsItsDelayThenLoadsTheStoredTarget()
    {
        // Seeds a Prototype target and a seen tutorial. The target is read and cleared early, but
        // the load comes only between 2.9 and 3.1 seconds.
        Game.Load("Tutorial", "loadLevel", Scenes.Prototype, "seenTutorial", "yes");
        Game.Run(2.9f);
        Assert.Equal("Tutorial", Engine.LoadedScene);
        Assert.Equal("", PlayerPrefs.GetString("loadLevel"));
        Game.Run(0.2f);
        Assert.Equal(Scenes.Prototype, Engine.LoadedScene);
    }

    [Fact]
    public void LoadingTextRevealsOneMoreLetterEachHalfSecond()
    {
        Game.Load("Tutorial");
        Game.Run(0.1f);
        // The marker starts before the three dots and must have moved one place right by 1.2
        // seconds, revealing one dot.
        Assert.Equal("LOADING^cfff0...", Game.Text("Loading Text"));
        Game.Run(1.1f);
        Assert.Equal("LOADING.^cfff0..", Game.Text("Loading Text"));
    }

    [Fact]
    public void TutorialShowsCardOneFirstThenNeverTheLastOneAgainNorTheAdCard()
    {
        Game.Load("Tutorial");
        Game.Run(0.05f);
        // On a first visit with nothing saved, only card 1 is shown.
        Assert.Equal(new[] { "Tutorial 1" }, GameObject.FindGameObjectsWithTag("Tutorial").Select(g => g.name));
        int last = 1;
        // Twelve reloads, each seeded with the previous card, must each pick a card from 1 to 5
        // other than the last one. So card 6 never appears in these runs.
        for (int i = 0; i < 12; i++)
        {
            Game.Load("Tutorial", "seenTutorial", "yes", "lastTutorialSeen", last);
            Game.Run(0.05f);
            int shown = PlayerPrefs.GetInt("lastTutorialSeen");
            Assert.NotEqual(last, shown);
            Assert.InRange(shown, 1, 5);
            Assert.Equal(new[] { "Tutorial " + shown }, GameObject.FindGameObjectsWithTag("Tutorial").Select(g => g.name));
            last = shown;
        }
    }

    public static void TutorialAdCard()
    {
        Game.Android(1080, 1920, 440);
        // On a phone with the tutorial already seen, Play must show card 6 with the interstitial
        // ad on screen.
        Game.Load("Main Menu", "seenTutorial", "yes");
        Game.Run(0.1f);
        Game.Tap("Play Button");
        Game.Run(0.05f);
        Assert.NotNull(Game.Obj("Tutorial 6"));
        Assert.True(AdMob.instance.bannerInterstitial.IsOnScreen);
        // The scene's interstitial camera starts off; showing the ad turns it on.
        Assert.NotNull(Game.Obj("Interstitial Camera"));
        // The frame is the 300 by 250 ad scaled by 2.75, which is the 440 density over 160, plus
        // 70. That gives 895 by 757.5.
        Assert.Equal(new Vector2(300 * 2.75f + 70, 250 * 2.75f + 70), Game.Get<tk2dSlicedSprite>("Ad Frame").dimensions);
        Game.Run(1);
        // Closing the ad after one second must not cut the delay short. The scene is still
        // Tutorial after 2.8 seconds and reaches Beginner's Bay within half a second more.
        Game.Tap("Close Ad");
        Assert.False(AdMob.instance.bannerInterstitial.IsOnScreen);
        Assert.Null(Game.Obj("Tutorial 6"));
        Game.Run(1.8f);
        Assert.Equal("Tutorial", Engine.LoadedScene);
        Game.RunUntil(() => Engine.LoadedScene == "Beginner's Bay", 0.5f);

        // The first load used up the stored target, so this one goes to its own, the main menu.
        PlayerPrefs.SetInt("lastTutorialSeen", 1);
        Application.LoadLevel("Tutorial");
        // After 3.5 seconds the delay has already passed, so closing the ad loads its target at
        // once.
        Game.Run(3.5f);
        Assert.NotNull(Game.Obj("Tutorial 6"));
        Game.Tap("Close Ad");
        Game.Run(0.05f);
        Assert.Equal("Main Menu", Engine.LoadedScene);
    }

    [Fact]
    public void AdCardFitsTheDensityAndItsCloseButtonLoadsNowOrAfterTheRestOfTheDelay() { Game.Fresh(nameof(TutorialAdCard)); }
}
