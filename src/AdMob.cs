#region Using Statements
using System.Collections.Generic;
using UnityEngine;
#endregion

/// <summary>
/// Handles loading, displaying, and hiding ads
/// </summary>
public class AdMob : MonoBehaviour
{
    private const string _androidInterstitialAdID = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
    private const string _androidBannerAdID = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
    private const string _iOSInterstitialAdID = "N/A";
    private const string _iOSBannerAdID = "N/A";

    /// <summary>
    /// Cached after the first lookup; stays null on every platform except Android, so callers must
    /// null-check.
    /// </summary>
    private static AdMob _instance;
    public List<string> adKeyWords;
    public GoogleMobileAdBanner banner, bannerInterstitial;

    /// <summary>
    /// Accessor for singleton instance
    /// </summary>
    public static AdMob instance
    {
        get
        {
            // Non-Android platforms never get an instance, so no ad object is created there.
            if (Application.platform != RuntimePlatform.Android)
            {
                return null;
            }
            else if (_instance == null)
            {
                // Reuses an AdMob already in the scene before creating one, keeping a single
                // instance.
                _instance = (AdMob)FindObjectOfType(typeof(AdMob));
                if (_instance == null)
                {
                    _instance = new GameObject().AddComponent<AdMob>();
                    _instance.gameObject.name = _instance.GetType().Name;
                    // Survives scene loads so banners and flags carry across levels.
                    DontDestroyOnLoad(_instance.gameObject);
                }
            }

            return _instance;
        }
    }

    /// <summary>
    /// Determines if the interstitial ad is ready to display
    /// </summary>
    public bool isInterstitialReady { get; set; }

    /// <summary>
    /// Determines if the interstitial ad has been closed
    /// </summary>
    public bool isInterstitialClosed { get; set; }

    /// <summary>
    /// Determines if AdMob has been initialized
    /// </summary>
    public bool isInitialised { get; set; }

    /// <summary>
    /// Determines if the banner is paused (due to a flyout being open)
    /// </summary>
    public bool bannerIsPaused { get; set; }

    /// <summary>
    /// Initializes AdMob
    /// </summary>
    public void beginAdLoad()
    {
        //Init ad features
        GoogleMobileAd.Init(_androidBannerAdID, _iOSBannerAdID);
        // Requests from this device are served as test ads.
        GoogleMobileAd.controller.AddTestDevice("YOUR_TEST_DEVICE_ID");
        // Keywords are optional; a null list just skips targeting.
        if (adKeyWords != null)
        {
            foreach (string keyWord in adKeyWords)
            {
                GoogleMobileAd.AddKeyword(keyWord);
            }
        }

        // Lets the game react when a banner click sends the user out of the app.
        GoogleMobileAd.controller.addEventListener(
            "on_banner_ad_left_application",
            OnLeaveApplication);

        //Banner
        banner = GoogleMobileAd.controller.CreateAdBanner(
            TextAnchor.LowerCenter,
            MobileDetector.DeviceType == MobileDetector.DeviceSizeType.Tablet ? GADBannerSize.SMART_BANNER : GADBannerSize.BANNER
            );
        // Banners load without showing; display only happens through showBanner or
        // showInterstitial.
        banner.ShowOnLoad = false;

        //Interstitial
        bannerInterstitial = GoogleMobileAd.controller.CreateAdBanner(
            TextAnchor.MiddleCenter,
            GADBannerSize.MEDIUM_RECTANGLE
            );
        bannerInterstitial.ShowOnLoad = false;

        // Set last, after both banners exist, so callers see true only once banner and
        // bannerInterstitial are assigned.
        isInitialised = true;
    }

    private void OnLeaveApplication()
    {
        AndroidNative.ShowToastNotification("I'm leaving you for another app!", 5);

        // Hands OnAdClick to the HUD, which pauses the game, where there is one.
        if (skHudController.instance != null) skHudController.instance.OnAdClick();
    }

    /// <summary>
    /// Only used for test purposes, watch out for issues when showing interstitials in other controllers.
    /// </summary>
    public void showInterstitial()
    {
        //Load from server and display at that time
        bannerInterstitial.Show();

        //Enable camera
        // The camera is inactive until now, so the lookup takes inactive objects too; throws if no object carries the
        // InterstitialCamera tag.
        GameObject camera = System.Array.Find(Resources.FindObjectsOfTypeAll<GameObject>(), g => g.tag == "InterstitialCamera");
        camera.SetActive(true);
    }

    /// <summary>
    /// Historically, banners were created on all scenes, but display only occurred where called
    /// </summary>
    public void showBanner(float displayTime)
    {
        // A banner that has not loaded yet is skipped silently, and the display time is left
        // unchanged.
        if (banner.IsLoaded)
        {
            banner.Show();
            _bannerDisplayTime = displayTime;
        }
    }

    /// <summary>
    /// Seconds the banner may stay up, and seconds it has been shown so far; the counter resets
    /// only in hideBanners.
    /// </summary>
    private float _bannerDisplayTime, _currentBannerDisplayTime;

    private bool _isDisplaying;

    /// <summary>
    /// Every frame, check if ad is loaded. If ad is showing, count up to _bannerDisplayTime before hiding banner.
    /// </summary>
    public void FixedUpdate()
    {
        // The ready flag is only ever set here, never cleared.
        if (bannerInterstitial.IsLoaded)
        {
            isInterstitialReady = true;
        }
        
        if (banner.IsOnScreen)
        {
            // Time.deltaTime inside FixedUpdate returns the fixed step, so this counts in
            // physics-step time.
            _currentBannerDisplayTime += Time.deltaTime;

            if (_currentBannerDisplayTime > _bannerDisplayTime)
            {
                hideBanners();
            }
        }
    }

    /// <summary>
    /// Hides the banner and resets its display time
    /// </summary>
    public void hideBanners()
    {
        banner.Hide();

        _currentBannerDisplayTime = 0;
    }
}
