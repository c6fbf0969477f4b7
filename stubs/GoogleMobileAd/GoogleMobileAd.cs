// Stand-in for the mobile ad plug-in and its ad service: banners load at once with blank content.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum GADBannerSize { BANNER, SMART_BANNER, MEDIUM_RECTANGLE }

public sealed class GoogleMobileAdBanner
{
    public readonly GADBannerSize size;
    public bool ShowOnLoad { get; set; }
    public bool IsLoaded { get; private set; }
    public bool IsOnScreen { get; private set; }
    /// <summary>
    /// A banner counts as loaded the moment it is made here, and ShowOnLoad is never read, unlike
    /// the plug-in, where a banner loads over the network and finishes later.
    /// </summary>
    internal GoogleMobileAdBanner(GADBannerSize size) { this.size = size; IsLoaded = true; }
    public void Show() { IsOnScreen = IsLoaded; }
    public void Hide() { IsOnScreen = false; }
}

public sealed class GoogleMobileAdController
{
    internal readonly List<GoogleMobileAdBanner> banners = new List<GoogleMobileAdBanner>();
    readonly Dictionary<string, Action> _listeners = new Dictionary<string, Action>();
    public void AddTestDevice(string deviceId) { }
    public void addEventListener(string eventName, Action handler)
    {
        Action existing;
        _listeners.TryGetValue(eventName, out existing);
        _listeners[eventName] = existing + handler;
    }
    public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
    {
        GoogleMobileAdBanner banner = new GoogleMobileAdBanner(size);
        banners.Add(banner);
        return banner;
    }
    internal void Dispatch(string eventName)
    {
        Action handler;
        if (_listeners.TryGetValue(eventName, out handler) && handler != null) handler();
    }
}

public static class GoogleMobileAd
{
    static GoogleMobileAdController _controller;
    public static GoogleMobileAdController controller { get { return _controller ?? (_controller = new GoogleMobileAdController()); } }
    public static void Init(string androidId, string iosId) { }
    public static void AddKeyword(string keyword) { }

    /// <summary>Host: the banners on screen.</summary>
    public static IEnumerable<GoogleMobileAdBanner> BannersOnScreen { get { return controller.banners.Where(b => b.IsOnScreen).ToList(); } }

    /// <summary>Host: a user clicks a banner on screen and leaves the app; false when none is on screen.</summary>
    public static bool ClickBanner()
    {
        if (!BannersOnScreen.Any()) return false;
        controller.Dispatch("on_banner_ad_left_application");
        return true;
    }
}

public static class AndroidNative
{
    /// <summary>
    /// The toast only goes to the log here, and duration is ignored, unlike Android, which shows
    /// the text on screen.
    /// </summary>
    public static void ShowToastNotification(string text, int duration) { Engine.Write("toast: " + text); }
}
