/*
 * Keeps the score and its multiplier and shows both on text meshes. AddScore is the only way the
 * score changes.
 */
using UnityEngine;

public sealed class skScoreCounter : MonoBehaviour {
	private static skScoreCounter _instance;

	public static skScoreCounter instance {
		get {
			if(_instance == null) {
				_instance = (skScoreCounter) FindObjectOfType(typeof(skScoreCounter));
			}
			
			return _instance;
		}
	}
	
	public int score {
		get { return _score; }
	}

	public int modifier {
		get { return _modifier; }
		set {
			// Setting the same value skips rebuilding the label.
			if(_modifier == value) {
				return;
			}
			
			_modifier = value;
			modifierLabel.text = value + "X";
			modifierLabel.Commit();
		}
	}
	
	public tk2dTextMesh modifierLabel;
	public tk2dTextMesh scoreLabel;
	
	private int _score;
	private int _modifier = 1;
	
	public void AddScore(int delta) {
		// Each point is scaled by the modifier: with modifier 2, AddScore(1) adds 2.
		_score += delta * _modifier;
		
		scoreLabel.text = "" + _score;
		scoreLabel.Commit();
	}
}
