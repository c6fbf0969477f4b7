/*
 * Sizes a sliced sprite from the Android display density and places the button at an offset that
 * grows with that size.
 */
using UnityEngine;

public class skDpiHandler : MonoBehaviour
{
    public tk2dUIItem button;

    public void Start()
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

        tk2dSlicedSprite sprite = GetComponent<tk2dSlicedSprite>();
        // Width is 300 density-scaled units plus 70, and height is 250 plus 70. At density 2 this
        // gives 670 by 570.
        sprite.dimensions = new Vector2(300 * density + 70, 250 * density + 70);

        // Dividing by 200 turns sprite dimensions into position offsets. A width of 670 gives
        // 3.35, minus 0.15, so 3.2 along x.
        button.transform.position = new Vector3(
            transform.position.x + (sprite.dimensions.x) / 200 - 0.15f,
            transform.position.y + (sprite.dimensions.y) / 200 - 0.15f,
            button.transform.position.z);
    }
}
