/*
 * Shows one "Tutorial N" object. It picks 1 on first run, and 6 with an interstitial ad when one
 * is ready. Otherwise it picks a random number other than 6 and the last one shown.
 */
using UnityEngine;

public class skSelectTutorial : MonoBehaviour {
	
	public void Start() {
		GameObject[] tutorial = GameObject.FindGameObjectsWithTag("Tutorial");
		// Range's int maximum is exclusive, so rolls run from 1 to Length - 1.
		int roll = UnityEngine.Random.Range(1, tutorial.Length);
		
		if(!PlayerPrefs.HasKey("seenTutorial")) {
			roll = 1;
			PlayerPrefs.SetString("seenTutorial", "batman");
		} else if(AdMob.instance != null && AdMob.instance.isInterstitialReady && PlayerPrefs.GetInt("lastTutorialSeen") != 6) {
			AdMob.instance.showInterstitial();
			roll = 6;
		} else {  
			while( roll == PlayerPrefs.GetInt("lastTutorialSeen") || roll == 6 ) {
				roll = UnityEngine.Random.Range(1, tutorial.Length);
			}
		}

		foreach(GameObject go in tutorial) {
			go.SetActive(go.name == ("Tutorial " + roll));
		}
		
		PlayerPrefs.SetInt("lastTutorialSeen", roll);
	}
}
