/*
 * Turns distance travelled into score and shows checkpoint and game-over text. Other code raises
 * currentDistance. Update then adds one point through skScoreCounter for each whole
 * distanceForScore covered, tracks the run's longest distance, and hides the checkpoint message
 * after three seconds. SetCheckpoint stores the resume distance and writes a bonus message from
 * flags set elsewhere. gameOver saves the best score and best distance to PlayerPrefs.
 */
using UnityEngine;
using System.Linq;
using System.IO;

public class skPedometer : MonoBehaviour {
	private static skPedometer _instance;
	
	public static skPedometer instance {
		get {
			if(_instance == null) {
				_instance = (skPedometer) FindObjectOfType(typeof(skPedometer));
			}
			
			return _instance;
		}
	}
	
	public float distanceForScore = 1.0f;
	
	public float currentDistance { get; set; }
	
	public bool hasReset { get; set; }
	public bool hasSparkBonus { get; set; }
	public bool hasCoinBonus { get; set; }

	private float lastScoreDistance;
	private float latestCheckpointDistance;
	
	private float longestDistance;
	private float bestEverDistance;
	private int highScore;
	
	private tk2dTextMesh distanceCounter;
	private tk2dTextMesh longestDistanceCounter;
	private tk2dTextMesh bestDistanceCounter;

	private float flashTime;
	private bool flashDistance;
	
	public void Start() {
		bestEverDistance = PlayerPrefs.GetFloat("highScoreDistance", 0);
		highScore = PlayerPrefs.GetInt("highScore", 0);
		
		// Each label is a direct child found by name. A missing one leaves null, and GetComponent
		// then throws.
		distanceCounter = transform.Cast<Transform>().Where( l => l.name == "Distance Counter" ).FirstOrDefault().GetComponent<tk2dTextMesh>();
		longestDistanceCounter = transform.Cast<Transform>().Where( l => l.name == "Score Counter" ).FirstOrDefault().GetComponent<tk2dTextMesh>();
		bestDistanceCounter = transform.Cast<Transform>().Where( l => l.name == "High Score Counter" ).FirstOrDefault().GetComponent<tk2dTextMesh>();
		
		distanceCounter.gameObject.SetActive(false);
		longestDistanceCounter.gameObject.SetActive(false);
		bestDistanceCounter.gameObject.SetActive(false);
		
		currentDistance = 0;
	}
	
	public void Update() {
		// Kept as a maximum, so a reset to an earlier checkpoint does not lower the distance saved
		// at game over.
		if(currentDistance > longestDistance) {
			longestDistance = currentDistance;
		}
		
		if(flashDistance && flashTime < 3f) {
			flashTime += Time.deltaTime;
		} else if(flashDistance && flashTime >= 3f) {
			flashDistance = false;
			distanceCounter.gameObject.SetActive(false);
		}
		
		// Catches up on several steps in one frame. With distanceForScore 1, lastScoreDistance 3
		// and currentDistance 5.4, two points are added and lastScoreDistance becomes 5.
		// distanceForScore must be above zero or the loop never ends.
		while(currentDistance - lastScoreDistance >= distanceForScore) {
			lastScoreDistance += distanceForScore;
			skScoreCounter.instance.AddScore(1);
		}
	}
	
	/// <summary>
	/// lastScoreDistance is not lowered to the checkpoint, so distance travelled again after a
	/// reset does not score twice.
	/// </summary>
	internal void resetToCheckpoint() {
		currentDistance = latestCheckpointDistance;
		lastScoreDistance = Mathf.Max(lastScoreDistance, currentDistance);
	}

	internal void SetCheckpoint()
	{
		distanceCounter.gameObject.SetActive(true);
		flashDistance = true;
		flashTime = 0f;
		// This is the distance resetToCheckpoint returns to.
		latestCheckpointDistance = currentDistance;
		
		StringWriter writer = new StringWriter();
		writer.Write("^C1D97FFFF");
		writer.WriteLine("CHECKPOINT!");
		writer.WriteLine();
		
		// After a reset, the message only prompts about pits. Otherwise it reports each bonus flag
		// on its own line.
		if(hasReset) {
			writer.Write("^cFFFF");
			writer.WriteLine("AVOID FALLING INTO PITS FOR SCORE BONUSES");
		} else {
			writer.Write("^cFFFF");
			writer.Write("COIN BONUS: ");
			if(hasCoinBonus) {
				writer.Write("^C1D97FFFF");
				writer.WriteLine("+1X");
			} else {
				writer.Write("^cF00F");
				writer.WriteLine("GET MORE COINS");
			}
			
			writer.Write("^cFFFF");
			writer.Write("SPARK BONUS: ");
			if(hasSparkBonus) {
				writer.Write("^C1D97FFFF");
				writer.WriteLine("+1X");
			} else {
				writer.Write("^cF00F");
				writer.WriteLine("HIT FEWER SPARKS");
			}
		}
		
		distanceCounter.text = writer.ToString();
	}

	public void gameOver() {
		// The score is stored only when it beats the saved best, and PlayerPrefs.Save writes it at
		// once.
		if(skScoreCounter.instance.score > highScore) {
			highScore = skScoreCounter.instance.score;
			PlayerPrefs.SetInt("highScore", highScore);
			PlayerPrefs.Save();
		}
		
		distanceCounter.gameObject.SetActive(false);
		longestDistanceCounter.gameObject.SetActive(true);
		bestDistanceCounter.gameObject.SetActive(true);
		
		longestDistanceCounter.text = "SCORE: " + skScoreCounter.instance.score;
		bestDistanceCounter.text = "HIGH SCORE: " + highScore;
		
		if(longestDistance > bestEverDistance) {
			PlayerPrefs.SetFloat("highScoreDistance", longestDistance);
			PlayerPrefs.Save();
			bestEverDistance = longestDistance;
		}
	}
}
