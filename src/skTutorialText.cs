/*
 * Shows a child tk2dTextMesh while a collider is inside the trigger, placed 2.3 units above the
 * camera. It reveals the text by inserting _token at a position that moves forward one character
 * every timeBetweenLetters seconds. On exit the text resets at once, or first fades out with a
 * cosine curve when fadeOut is set.
 */
using UnityEngine;

public class skTutorialText : MonoBehaviour
{
    private string _text;

    public float timeBetweenLetters = 0.03f;

    /// <summary>
    /// Marker inserted into the text at the reveal position; the characters in front of it are the
    /// part revealed so far.
    /// </summary>
    private string _token = "^cfff0";

    public bool fadeOut;

    public float fadeTime;

    public void Start()
    {
        _textLabel = GetComponentInChildren<tk2dTextMesh>();
        _startPosition = _textLabel.transform.position;
        _text = _textLabel.text;
        _textLabel.enabled = false;
        // With the token at index 0 nothing is revealed yet, and the label stays disabled until
        // the first trigger entry.
        _textLabel.text = _text.Insert(0, _token);
    }

    public void LateUpdate()
    {
        _textLabel.transform.position =
            new Vector3(Camera.main.transform.position.x,
                        Camera.main.transform.position.y + 2.3F, 
                        _textLabel.transform.position.z);
    }
    
    public void Update()
    {
        if (_isFading)
        {
            if (_currentFadeTime < fadeTime)
            {
                // Cosine ease: the alpha is 1 at the start, 0.5 at half of fadeTime and 0 at the
                // end.
                float fadeOut = 0.5f*(Mathf.Cos(_currentFadeTime/fadeTime*Mathf.PI) + 1);
                _textLabel.color = new Color(1,1,1,fadeOut);

                _currentFadeTime += Time.deltaTime;
            }
            else
            {
                // Puts the token back at index 0 and restores the start position and full opacity,
                // ready for the next entry.
                _textLabel.text = _text.Insert(0, _token);
                _textLabel.transform.position = _startPosition;
                _textLabel.color = new Color(1,1,1,1);

                _isFading = false;
            }
        }
        
        if (_isDisplaying)
        {
            // Goes up to _text.Length inclusive, so the last step puts the token after every
            // character.
            if (_currentPosition <= _text.Length)
            {
                if (_currentTime >= timeBetweenLetters)
                {
                    _textLabel.text = _text.Insert(_currentPosition, _token);
                    ++_currentPosition;
                    _currentTime = 0;
                }
                else
                {
                    _currentTime += Time.deltaTime;
                }
            }
            else
            {
                _isDisplaying = false;
            }
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        _textLabel.enabled = true;
        _isDisplaying = true;
        // Starts at 1 because index 0 is set just below. The first step, after timeBetweenLetters,
        // reveals the first character.
        _currentPosition = 1;
        _textLabel.text = _text.Insert(0, _token);
        _currentTime = 0;
    }
    
    public void OnTriggerExit(Collider other)
    {
        if (fadeOut)
        {
            _isFading = true;
            _currentFadeTime = 0;
        }
        else
        {
            // Without fading, the text and position reset at once. Clearing _isDisplaying below
            // stops any reveal still running.
            _textLabel.text = _text.Insert(0, _token);
            _textLabel.transform.position = _startPosition;
        }

        _isDisplaying = false;
    }
    
    private tk2dTextMesh _textLabel;

    private int _currentPosition;

    private bool _isDisplaying;

    private float _currentTime;

    private Vector3 _startPosition;

    private bool _isFading;

    private float _currentFadeTime;
}
