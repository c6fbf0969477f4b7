using UnityEngine;

/// <summary>
/// Close button for the interstitial panel that also decides whether the pending scene load runs
/// now or later.
/// </summary>
public class skCloseAd : MonoBehaviour
{
    public skLoadLevel sceneLoader;

    private tk2dUIItem _button;
    private float _currentTime = 0;

    /// <summary>
    /// Adds OnClick to tk2dUIButton, and disables auto load.
    /// </summary>
    public void Start()
    {
        _button = GetComponent<tk2dUIItem>();
        _button.OnClick += OnClick;

        if (sceneLoader != null)
        {
            // Automatic loading is held off while the ad panel is open; OnClick decides when the
            // load happens.
            sceneLoader.loadAutomatically = false;
        }
    }

    /// <summary>
    /// Counts delay time.
    /// </summary>
    public void FixedUpdate()
    {
        // Seconds since Start, measured in fixed steps.
        _currentTime += Time.deltaTime;
    }

    /// <summary>
    /// Hides the interstitial ad banner before closing fullscreen panel.
    /// 
    /// If delay is reached, loads the next scene. Otherwise re-enables auto loading.
    /// </summary>
    private void OnClick()
    {
        // Assumes Android: AdMob.instance is null elsewhere, and sceneLoader is used below without
        // a null check.
        AdMob.instance.bannerInterstitial.Hide();
        transform.parent.gameObject.SetActive(false);

        // Delay already passed while the ad was open, so load immediately.
        if (sceneLoader.delayTime < _currentTime)
        {
            sceneLoader.LoadLevel();
        }
        else
        {
            //!!! Will cause strain when time threshold is close to the time value at which the button is clicked.
            sceneLoader.delayTime -= _currentTime;
            // Otherwise shortens the delay by the time already spent, e.g. a delay of 5 with 3
            // elapsed leaves 2, then resumes auto loading.
            sceneLoader.loadAutomatically = true;
        }
    }
}
