// Stand-in for 2D Toolkit's text mesh, camera and UI parts (items, toggle and up-down buttons, progress bar,
// scrollbar, UI audio), written from the game's calls.
using System;
using UnityEngine;

public sealed class tk2dTextMesh : MonoBehaviour
{
    /// <summary>Inline colour codes (^C, ^c) stay in the text.</summary>
    public string text = "";
    public Color color = Color.white;
    /// <summary>
    /// Empty here; 2D Toolkit's Commit rebuilds the text mesh.
    /// </summary>
    public void Commit() { }
}

[Serializable]
public sealed class tk2dCameraSettings
{
    public float orthographicPixelsPerMeter = 100;
}

public sealed class tk2dCamera : MonoBehaviour
{
    public tk2dCameraSettings CameraSettings = new tk2dCameraSettings();
}

public sealed class tk2dUIItem : MonoBehaviour
{
    public GameObject sendMessageTarget;
    /// <summary>Sent to sendMessageTarget on each click, where both are set.</summary>
    public string SendMessageOnClickMethodName = "";
    private bool _pressed;
    public event Action OnDown, OnUp, OnClick, OnRelease;

    /// <summary>Host: a finger goes down on the item.</summary>
    public void Press()
    {
        _pressed = true;
        if (OnDown != null) OnDown();
    }

    /// <summary>Host: the finger lifts; a press then a release on the item is a click.</summary>
    public void Release()
    {
        if (_pressed)
        {
            if (OnUp != null) OnUp();
            if (OnClick != null) OnClick();
            if (sendMessageTarget != null && SendMessageOnClickMethodName != "")
                sendMessageTarget.SendMessage(SendMessageOnClickMethodName, SendMessageOptions.DontRequireReceiver);
        }
        _pressed = false;
        if (OnRelease != null) OnRelease();
    }

    public void SimulateClick()
    {
        Press();
        Release();
    }
}

public sealed class tk2dUIToggleButton : MonoBehaviour
{
    public GameObject onStateGO, offStateGO;
    [SerializeField] private bool isOn = true;
    private tk2dUIItem _item;

    public bool IsOn
    {
        get { return isOn; }
        set { isOn = value; _Show(); }
    }

    void _Show()
    {
        if (onStateGO != null) onStateGO.SetActive(isOn);
        if (offStateGO != null) offStateGO.SetActive(!isOn);
    }

    public void OnEnable()
    {
        _Show();
        _item = GetComponent<tk2dUIItem>();
        if (_item != null) _item.OnClick += _Flip;
    }

    public void OnDisable()
    {
        if (_item != null) _item.OnClick -= _Flip;
    }

    void _Flip() { IsOn = !IsOn; }
}

public sealed class tk2dUIUpDownButton : MonoBehaviour
{
    public GameObject upStateGO, downStateGO;
}

public sealed class tk2dUIProgressBar : MonoBehaviour
{
    public tk2dClippedSprite clippedSpriteBar;
    [SerializeField] private float _value;
    /// <summary>
    /// Setting the value only clamps it to 0 to 1; clippedSpriteBar is never resized to match,
    /// unlike 2D Toolkit's progress bar.
    /// </summary>
    public float Value { get { return _value; } set { _value = Mathf.Clamp01(value); } }
}

public sealed class tk2dUIScrollbar : MonoBehaviour
{
    [SerializeField] private float _value;
    public event Action<tk2dUIScrollbar> OnScroll;
    public float Value
    {
        get { return _value; }
        set
        {
            value = Mathf.Clamp01(value);
            if (value == _value) return;
            _value = value;
            if (OnScroll != null) OnScroll(this);
        }
    }
}

public sealed class tk2dUIAudioManager : MonoBehaviour
{
    private static tk2dUIAudioManager _instance;
    public static tk2dUIAudioManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("tk2dUIAudioManager").AddComponent<tk2dUIAudioManager>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    public void Play(AudioClip clip)
    {
        if (clip == null) return;
        AudioSource source = GetComponent<AudioSource>() ?? gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.Play();
    }
}
