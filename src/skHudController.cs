/*
 * Drives the in-game HUD. Start sizes the camera per device class, finds menus and buttons by name
 * under this transform, and wires their clicks, and holding the input area sets the player's jump
 * flags. The pause button, resume, Escape and ad clicks go through togglePause, which flips the
 * pause flag, stops or restarts time, swaps the jump button for the pause menu and quiets the
 * music. gameOver hides the controls and shows the game-over menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//Manages what the HUD looks like and perform transitions on the HUD

public sealed class skHudController : MonoBehaviour
{
    private static skHudController _instance;

    public static skHudController instance
    {
        get
        {
            if (_instance == null)
                _instance = (skHudController)FindObjectOfType(typeof(skHudController));

            return _instance;
        }
    }

    //transforms
    
    private Transform _pauseMenu;
    private Transform _gameOverMenu;
    private tk2dUIItem _pauseButton;
    private tk2dUIItem _jumpButton;
    private IEnumerable<Transform> _pauseMenuItems;
    public GameObject flyoutBackground, mobileFlyoutBackground;
    private GameObject _flyoutInUse;

    private Transform _fuelLifeCoinItems;
    private Transform _scoreCounter;
    private Transform _distanceManager;

    private bool _isPaused;

    skPlayerInputManager _inputManager;

    public void Start()
    {
        // Mobile uses its own flyout and a 350 pixels-per-meter zoom, tablets only change the zoom
        // to 275, and other devices keep the defaults.
        _flyoutInUse = flyoutBackground;
        if (MobileDetector.DeviceType == MobileDetector.DeviceSizeType.Mobile)
        {
            this.GetComponent<tk2dCamera>().CameraSettings.orthographicPixelsPerMeter = 350f;
            _flyoutInUse = mobileFlyoutBackground;
        }
        else if (MobileDetector.DeviceType == MobileDetector.DeviceSizeType.Tablet)
        {
            this.GetComponent<tk2dCamera>().CameraSettings.orthographicPixelsPerMeter = 275f;
        }

        // Each lookup here needs its object to exist. A missing name makes FindRecursive return
        // null, and the call that follows then throws.
        _inputManager = GameObject.FindGameObjectWithTag("Player").GetComponent<skPlayerInputManager>();
        _jumpButton = FindRecursive(transform, "Jump Button").GetComponent<tk2dUIItem>();
        _pauseMenu = FindRecursive(this.transform, "Pause Menu");
        _gameOverMenu = FindRecursive(this.transform, "Game Over Menu");
        _pauseButton = FindRecursive(this.transform, "Mobile Pause Button").GetComponent<tk2dUIItem>();

        //turn off the pause button in the non-portrait forwards scene
        FindRecursive(this.transform, "Pause Button").gameObject.SetActive(false);

        _fuelLifeCoinItems = FindRecursive(this.transform, "Anchor (UpperLeft)");
		_scoreCounter = FindRecursive(this.transform, "Anchor (UpperRight)");
        _distanceManager = FindRecursive(this.transform, "Distance Manager");
        var resumeItem = FindRecursive(this.transform, "Resume Button").GetComponent<tk2dUIItem>();
        var playerInputItem = FindRecursive(this.transform, "Player Input Handler").GetComponent<tk2dUIItem>();
        var exitItem = FindRecursive(this.transform, "Exit Button").GetComponent<tk2dUIItem>();
        exitItem.OnClick += () =>
        {
			if (AdMob.instance != null)
				AdMob.instance.hideBanners();
		};

        _pauseMenu.gameObject.SetActive(_isPaused);
        _gameOverMenu.gameObject.SetActive(false);
        
        resumeItem.OnClick += () =>
        {
            togglePause();
            
            // Flips the pause button's toggles the same way its own click does, keeping them in
            // step with the pause state.
            foreach (var i in _pauseButton.GetComponentsInChildren<tk2dUIToggleButton>())
            {
                i.IsOn = !i.IsOn;              
            }

        };

        _pauseButton.OnClick += () =>
        {
            togglePause();

            // The down state is shown during the toggle flip, then the up state is restored, so
            // the button ends in its up look.
            _pauseButton.GetComponent<tk2dUIUpDownButton>().downStateGO.SetActive(true);
            _pauseButton.GetComponent<tk2dUIUpDownButton>().upStateGO.SetActive(false);

            foreach (var i in _pauseButton.GetComponentsInChildren<tk2dUIToggleButton>())
            {
                i.IsOn = !i.IsOn;
            }
            
            _pauseButton.GetComponent<tk2dUIUpDownButton>().upStateGO.SetActive(true);
            _pauseButton.GetComponent<tk2dUIUpDownButton>().downStateGO.SetActive(false);


        };

        // Pressing starts a jump and keeps it going while held. Release clears hasInput and
        // continueJump but leaves startJump as it was set.
        playerInputItem.OnDown += () =>
        {
            _inputManager.hasInput = true;
            _inputManager.startJump = true;
            _inputManager.continueJump = true;
        };
        playerInputItem.OnRelease += () =>
        {
            _inputManager.hasInput = false;
            _inputManager.continueJump = false;
        };
    }

    private void togglePause()
    {
        _isPaused = !_isPaused;

		if (MobileDetector.DeviceType == MobileDetector.DeviceSizeType.Mobile)
		{
            // When paused on mobile, the zoom goes to 500 and the distance, score and
            // fuel/life/coin groups are hidden. The pause button moves 10 back on pause and 10
            // forward on resume, so the two moves cancel.
            this.GetComponent<tk2dCamera>().CameraSettings.orthographicPixelsPerMeter = _isPaused ? 500 : 350;
            _distanceManager.gameObject.SetActive(!_isPaused);
            _scoreCounter.gameObject.SetActive(!_isPaused);
            _fuelLifeCoinItems.gameObject.SetActive(!_isPaused);

            if (_isPaused) _pauseButton.transform.position += Vector3.back * 10;
            else _pauseButton.transform.position += Vector3.forward * 10;
		}

        _jumpButton.gameObject.SetActive(!_isPaused);
        _pauseMenu.gameObject.SetActive(_isPaused);
        // A timeScale of 0 halts deltaTime-driven motion, but the music manager fades on real time
        // and so still fades out.
        Time.timeScale = _isPaused ? 0 : 1;
        skMusicManager.instance.quiet = _isPaused;
    }

    /// <summary>
    /// Searches descendants depth-first in child order, testing each child's name before its
    /// children. The root itself is never compared, and null means no match.
    /// </summary>
    public Transform FindRecursive(Transform transform, string name)
    {
        foreach (Transform child in transform)
        {
            if (child.name == name)
            {
                return child;
            }

            Transform found = FindRecursive(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

	/// <summary>
	/// Only pauses, so an ad click never resumes a paused game.
	/// </summary>
	public void OnAdClick()
	{
		if (!_isPaused)
		{
			togglePause();
        }
	}
	
	public void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// An open flyout is closed first by clicking it. Otherwise Escape toggles pause,
			// unless the game-over menu is showing.
			if(_flyoutInUse.activeInHierarchy)
			{
				_flyoutInUse.GetComponent<tk2dUIItem>().SimulateClick();
			}
			else if(!_gameOverMenu.gameObject.activeInHierarchy)
			{
				_pauseButton.SimulateClick();
			}
		}
	}

    internal void gameOver()
    {
        //turn off ads
        if (AdMob.instance != null)
            AdMob.instance.hideBanners();

		if (MobileDetector.DeviceType == MobileDetector.DeviceSizeType.Mobile)
		{
            this.GetComponent<tk2dCamera>().CameraSettings.orthographicPixelsPerMeter = 500;

            _scoreCounter.gameObject.SetActive(false);
            _fuelLifeCoinItems.gameObject.SetActive(false);
		}

        // With the game-over menu active, Escape no longer reaches the pause button either.
        _pauseButton.gameObject.SetActive(false);
        _jumpButton.gameObject.SetActive(false);
        _gameOverMenu.gameObject.SetActive(true);
        skMusicManager.instance.quiet = true;
    }
}
