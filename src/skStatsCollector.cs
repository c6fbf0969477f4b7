/*
 * Holds run counters that other code sets. At game over, it adds the coin count from skCoinCounter
 * to the saved total.
 */
using UnityEngine;

public class skStatsCollector : MonoBehaviour {
	private static skStatsCollector _instance;
	
	public static skStatsCollector instance {
		get {
			if(_instance == null) {
				_instance = (skStatsCollector) FindObjectOfType(typeof(skStatsCollector));
			}
			
			return _instance;
		}
	}
	
	public int numSparksHit { get; set; }
	public int numEnemiesBounced { get; set; }
	public int numEnemiesHit { get; set; }
	public int numFuelGot { get; set; }
	
	public void Start() {
	}
	
	public void Update() {
	}
	
	public void onGameOver() {
		// The total grows only if the key already exists; nothing here creates it.
		if(PlayerPrefs.HasKey("totalCoins")) {
			PlayerPrefs.SetInt("totalCoins", skCoinCounter.instance.CoinCount + PlayerPrefs.GetInt("totalCoins"));
		}
	}
}
