/*
 * Opens a flyout on click, using the mobile variant on phone-sized devices and the regular one
 * elsewhere. On phones it also hides a visible AdMob banner while the flyout is open.
 */
using UnityEngine;

public sealed class nlFlyoutButton : MonoBehaviour
{
    public Transform flyout;
    public Transform mobileFlyout;

    private Transform _flyoutBeingUsed;

    public void Start()
    {
        // Both flyouts start hidden. Start must run before any click, since OnClick uses the
        // flyout chosen here.
        mobileFlyout.gameObject.SetActive(false);
        flyout.gameObject.SetActive(false);

        _flyoutBeingUsed = MobileDetector.DeviceType == MobileDetector.DeviceSizeType.Mobile
            ? mobileFlyout
            : flyout;
    }

    public void OnEnable()
    {
        GetComponent<tk2dUIItem>().OnClick += OnClick;
    }
    public void OnDisable()
    {
        GetComponent<tk2dUIItem>().OnClick -= OnClick;
    }

    private void OnClick()
    {
        _flyoutBeingUsed.gameObject.SetActive(true);

        //Pause banner (AdMob) if on mobile
        if (MobileDetector.DeviceType == MobileDetector.DeviceSizeType.Mobile &&
            AdMob.instance != null && AdMob.instance.banner.IsOnScreen)
        {
            AdMob.instance.banner.Hide();
            AdMob.instance.bannerIsPaused = true;
        }
    }
}
