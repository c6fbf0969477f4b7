/*
 * Closes the flyout when its background is clicked. On phones, it shows the AdMob banner again if
 * a flyout had hidden it.
 */
using UnityEngine;

public class nlFlyoutBackground : MonoBehaviour
{
    public Transform flyout;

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
        flyout.gameObject.SetActive(false);

        //Resume banner (AdMob) if on mobile
        if (MobileDetector.DeviceType == MobileDetector.DeviceSizeType.Mobile &&
            AdMob.instance != null && AdMob.instance.bannerIsPaused)
        {
            // Clearing the flag afterwards makes a later close leave the banner alone.
            AdMob.instance.banner.Show();
            AdMob.instance.bannerIsPaused = false;
        }
    }
}
