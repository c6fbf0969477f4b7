/*
 * Shows Android display metrics full-screen in a text area. It queries them again from the current
 * activity's default display on every OnGUI call.
 */
using UnityEngine;
using System;

public class nlDebugPage : MonoBehaviour
{
    public void OnGUI()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject displayMetrics = new AndroidJavaObject("android.util.DisplayMetrics");

        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject windowManager
            = activity.Call<AndroidJavaObject>("getWindowManager");
        AndroidJavaObject defaultDisplay
            = windowManager.Call<AndroidJavaObject>("getDefaultDisplay");
        defaultDisplay.Call("getMetrics", displayMetrics);

        float density = displayMetrics.Get<float>("density");
        int densityDpi = displayMetrics.Get<int>("densityDpi");

        int heightPixels = displayMetrics.Get<int>("heightPixels");
        int widthPixels = displayMetrics.Get<int>("widthPixels");

        float scaledDensity = displayMetrics.Get<float>("scaledDensity");

        float xDpi = displayMetrics.Get<float>("xdpi");
        float yDpi = displayMetrics.Get<float>("ydpi");

        // Physical size is pixels divided by dots per inch on each axis, and the diagonal is their
        // Pythagorean combination. For example, 1080 px at 400 dpi gives 2.7 inches.
        float widthInches = widthPixels / xDpi;
        float heightInches = heightPixels / yDpi;

        double inches = Math.Sqrt((widthInches * widthInches) + (heightInches * heightInches));

        // The format indices put heightPixels at {2} and widthPixels at {3}, matching the argument
        // order, so each label shows its own value.
        string message = string.Format(@"
android.util.DisplayMetrics
	density: {0}
	densityDpi: {1}
	widthPixels: {3}
	heightPixels: {2}
	scaledDensity: {4}
	xDpi: {5}
	yDpi: {6}
	widthInches: {7}
	heightInches: {8}
	inches: {9}
.", density, densityDpi, heightPixels, widthPixels, scaledDensity, xDpi, yDpi, widthInches, heightInches, inches);

        GUI.TextArea(new Rect(0, 0, Screen.width, Screen.height), message);
    }
}
