/*
 * Animates a loading label by inserting _token into its text one character further along every
 * half second. It starts at index 7 and stops once the index passes the text's end.
 */
using UnityEngine;

public class skLoading : MonoBehaviour {
	string _text;
	
	private tk2dTextMesh _textLabel;
	private string _token = "^cfff0";
	private int _currentPosition = 7;
	
	private float _currentTime = 0;
	private float _timeBetweenLetters = 0.5f;
	
	public void Start() {
		_textLabel = GetComponentInChildren<tk2dTextMesh>();
		_text = _textLabel.text;
		_textLabel.enabled = false;
		// The text needs at least 7 characters, since Insert throws for an index past the string's
		// length.
		_textLabel.text = _text.Insert( _currentPosition, _token );
	}
	
	public void Update() {
		if(_currentPosition <= _text.Length) {
			if(_currentTime >= _timeBetweenLetters) {
				_textLabel.text = _text.Insert( _currentPosition, _token );
				_currentPosition++;
				_currentTime = 0;
			} else {
				_currentTime += Time.deltaTime;
			}
		}
	}
}
