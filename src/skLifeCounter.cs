/*
 * Holds the player's life count, shows it on this object's text mesh, and plays a short "+1UP" or
 * "-1UP" animation on oneUpLabel whenever LifeCount is set. The setter records whether the change
 * was a gain, plays the loss clip for a drop, and arms the animation. FixedUpdate then runs the
 * animation, lifts and fades the label, and for losses restarts the music after 0.75 seconds. With
 * doNotDisplay set, a loss skips the label but still restarts the music. Start must run before
 * LifeCount is set, because the setter uses the label and start position that Start caches.
 */
using UnityEngine;

public class skLifeCounter : MonoBehaviour {
	
	private static skLifeCounter _instance;
	
	public static skLifeCounter instance {
		get {
			if(_instance == null) {
				_instance = (skLifeCounter) FindObjectOfType(typeof(skLifeCounter));
			}
			
			return _instance;
		}
	}
	
	public int startLifeCount = 1;
	private int _lifeCount;
	public bool doNotDisplay = false;
	
	public int LifeCount {
		get { return _lifeCount; }
		set {
			// An unchanged value does not count as a gain, so it runs the loss animation without
			// playing the loss clip.
			_isGainLife = value - _lifeCount > 0;
			_currentColor = _isGainLife ? positiveOneUpColor : negativeOneUpColor;
			
			if( value - _lifeCount < 0 ) {
				tk2dUIAudioManager.Instance.Play(lossClip);
			}
			
			_isDisplaying = true;
			_oneUpDisplaytime = 0;
			oneUpLabel.transform.localPosition = _oneUpLabelStartLocalPosition;
			_firstFrame = true;
			_lifeCount = value;
			_lifeCountLabel.text = "" + _lifeCount;
		}
	}
	
	public tk2dTextMesh oneUpLabel;

	public Color positiveOneUpColor;
	public Color negativeOneUpColor;
	
	public AudioClip bonusClip;
	public AudioClip lossClip;
	
	private Color _currentColor;
	
	private float _oneUpDisplaytime = 0;
	
	private bool _isDisplaying = false;
	private bool _isGainLife = false;
	private bool _firstFrame = false;

	private Vector3 _oneUpLabelStartLocalPosition;
	private Vector3 _previousPosition;
	private tk2dTextMesh _lifeCountLabel;
	
	public void Start() {
		_lifeCountLabel = transform.GetComponent<tk2dTextMesh>();
		oneUpLabel.gameObject.SetActive(false);
		
		_lifeCount = startLifeCount;
		// Writes through the backing field, so the starting count plays no animation.
		_lifeCountLabel.text = "" + LifeCount;
		
		_previousPosition = oneUpLabel.transform.localPosition;
		_oneUpLabelStartLocalPosition = oneUpLabel.transform.localPosition;
	}
	
	public void FixedUpdate() {
		if(_isDisplaying && !doNotDisplay) {
			oneUpLabel.color = _currentColor;
			_oneUpDisplaytime += Time.deltaTime;
			
			// Gains show for 2 seconds and losses for 2.5. In FixedUpdate, Time.deltaTime is the
			// fixed step.
			if(_oneUpDisplaytime < (_isGainLife ? 2f : 2.5f)) {
				if(_firstFrame) {
					oneUpLabel.text = _isGainLife ? "+1UP" : "-1UP";
					oneUpLabel.Commit();
					
					// A loss label stays hidden for its first 0.25 seconds. Because _firstFrame
					// stays true until 0.75 seconds, a later step turns the label on.
					oneUpLabel.gameObject.SetActive(_isGainLife || _oneUpDisplaytime > 0.25f);
				}
				
				if(!_isGainLife) {
					if(_firstFrame && _oneUpDisplaytime > 0.75f) {
						skMusicManager.instance.Restart();
						_firstFrame = false;
					}
					
					if(_oneUpDisplaytime > 0.75f) {
						oneUpLabel.transform.localPosition = (Vector3.right * _previousPosition.x) + (Vector3.up * (_previousPosition.y + (0.25f * Time.deltaTime)));
						oneUpLabel.color = _currentColor;
						// Alpha drops by 0.02 per fixed step, so an opaque label fades out in 50
						// steps.
						_currentColor.a -= 0.02f;
					}
				} else if(_isGainLife) {
					if(_firstFrame) {
						tk2dUIAudioManager.Instance.Play(bonusClip);
						_firstFrame = false;
					}
					
					if(_oneUpDisplaytime > 0.5f) {
						oneUpLabel.transform.localPosition = (Vector3.right * _previousPosition.x) + (Vector3.up * (_previousPosition.y + (0.25f * Time.deltaTime)));
						oneUpLabel.color = _currentColor;
						_currentColor.a -= 0.02f;
					}
				}
				
				_previousPosition = oneUpLabel.transform.localPosition;
			} else {
				_isDisplaying = false;
				_oneUpDisplaytime = 0;
				oneUpLabel.transform.localPosition = _oneUpLabelStartLocalPosition;
				_previousPosition = oneUpLabel.transform.localPosition;
				positiveOneUpColor.a = 1;
				negativeOneUpColor.a = 1;
				
				oneUpLabel.gameObject.SetActive(false);
			}
		} else if(_isDisplaying && doNotDisplay && !_isGainLife) {
			// Hidden losses still restart the music after 0.75 seconds. Hidden gains are not
			// cleared here.
			_oneUpDisplaytime += Time.deltaTime;
			if(_oneUpDisplaytime > 0.75f) {
				skMusicManager.instance.Restart();
				_isDisplaying = false;
				_oneUpDisplaytime = 0;
			}
		}
	}
}
