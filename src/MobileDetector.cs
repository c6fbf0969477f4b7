using UnityEngine;
using System.Linq;

/// <summary>
/// Determines the form of mobile
/// </summary>
public static class MobileDetector
{
    /// <summary>
    /// Determines how much screen estate is available on this platform
    /// </summary>
    public enum DeviceSizeType
    {
        /// <summary>
        /// Phone-sized mobile platform
        /// </summary>
        Mobile,

        /// <summary>
        /// Mobile platform with a large screen
        /// </summary>
        Tablet,

        /// <summary>
        /// Normal computer
        /// </summary>
        Normal
    }

    /// <summary>
    /// Stays Normal on any platform the switch does not handle.
    /// </summary>
    private static DeviceSizeType _deviceSizeType = DeviceSizeType.Normal;

    /// <summary>
    /// Figures out from the native platform class what the device type is. Then, determines particular
    /// attributes about the platform, such as having a back button.
    /// </summary>
    static MobileDetector()
    {
        // Runs once, on first use of the class; the result is fixed for the rest of the session.
        switch (Application.platform)
        {
            case RuntimePlatform.WP8Player:
                _deviceSizeType = DeviceSizeType.Mobile;
                break;

            case RuntimePlatform.Android:
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject displayMetrics = new AndroidJavaObject("android.util.DisplayMetrics");

                AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaObject windowManager
                    = activity.Call<AndroidJavaObject>("getWindowManager");
                AndroidJavaObject defaultDisplay
                    = windowManager.Call<AndroidJavaObject>("getDefaultDisplay");
                defaultDisplay.Call("getMetrics", displayMetrics);

                int widthPixels = displayMetrics.Get<int>("widthPixels");
                float xdpi = displayMetrics.Get<float>("xdpi");

                int heightPixels = displayMetrics.Get<int>("heightPixels");
                float ydpi = displayMetrics.Get<float>("ydpi");

                // Physical size in inches from pixel counts and the reported dots per inch on each
                // axis.
                float xInches = widthPixels / xdpi;
                float yInches = heightPixels / ydpi;

                // Diagonal in inches, e.g. 3 by 5 inches gives about 5.83, so the device counts as
                // Mobile.
                double size = System.Math.Sqrt((xInches * xInches) + (yInches * yInches));

                // The 6.5-inch diagonal is the only dividing line between phone and tablet.
                _deviceSizeType = size < 6.5
                    ? DeviceSizeType.Mobile
                    : DeviceSizeType.Tablet;
                break;

            case RuntimePlatform.WindowsPlayer:
            default:
                break;
        }

        // Back-button support depends on the platform alone, not on screen size.
        _hasBackButton = new[]
        {
            RuntimePlatform.WP8Player,
            RuntimePlatform.Android
        }.Contains(Application.platform);
    }

    /// <summary>
    /// Gets the size classification (or form) of this platform.
    /// </summary>
    public static DeviceSizeType DeviceType { get { return _deviceSizeType; } }

    private static bool _hasBackButton;

    /// <summary>
    /// Determines if the platform has an OS back button
    /// </summary>
    public static bool hasBackButton { get { return _hasBackButton; } }
}
