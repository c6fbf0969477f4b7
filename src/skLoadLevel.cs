/*
 * Loads a scene after delayTime seconds, on a trigger, or on request. It can route through the
 * "Tutorial" scene by parking the real target in the "loadLevel" PlayerPref.
 */
using UnityEngine;

public class skLoadLevel : MonoBehaviour {
	public string LevelToLoad;
	public bool loadAutomatically = false;
	public float delayTime = 3;
	
	public bool viaTutorial;
	
	private float count;
	
	public void Start() {
		// A loader in the Tutorial scene picks up the parked target here and clears it, so the
		// target is used only once.
		if( PlayerPrefs.GetString("loadLevel", string.Empty ) != string.Empty ) {
			LevelToLoad = PlayerPrefs.GetString("loadLevel");
			PlayerPrefs.SetString("loadLevel", string.Empty );
		}
	}

	public void Update() {
		if(loadAutomatically) {
			count += Time.deltaTime;
			if(count > delayTime) {
				LoadLevel();
			}
		}
	}
	
	public void LoadLevel() {
		// Restores normal speed in case a pause left timeScale at 0.
		Time.timeScale = 1;
		if(viaTutorial) {
			PlayerPrefs.SetString("loadLevel", LevelToLoad);
			Application.LoadLevel("Tutorial");
		} else {
			Application.LoadLevel(LevelToLoad);
		}
	}
	
	public void LoadLevel(string levelToLoad) {
		Time.timeScale = 1;
		if(viaTutorial) {
			PlayerPrefs.SetString("loadLevel", levelToLoad);
			Application.LoadLevel("Tutorial");
		} else {
			Application.LoadLevel(levelToLoad);
		}
	}
	
	public void OnTriggerEnter() {
		LoadLevel();
	}
}
