/*
 * Lets a sprite show another sprite's current frame. Synced mode turns off its own animator and
 * renders the template's shared mesh and material. Sprite mode turns the animator back on and
 * rebuilds its own mesh. Each switch passes on only to the first child, if that child has this
 * component.
 */
using UnityEngine;

public sealed class skSyncedAnimator : MonoBehaviour {
	public tk2dSprite template;
	
	public void Start() {
		SwitchToSyncedAnimator();
	}
	
	public void SwitchToSyncedAnimator() {
		tk2dSpriteAnimator spriteAnimator = GetComponent<tk2dSpriteAnimator>();
		
		if(spriteAnimator != null) {
			spriteAnimator.enabled = false;
		}
		
		// These are shared references, so later frames of the template appear here too.
		GetComponent<MeshFilter>().sharedMesh = template.GetComponent<MeshFilter>().sharedMesh;
		GetComponent<MeshRenderer>().sharedMaterial = template.GetComponent<MeshRenderer>().sharedMaterial;
		
		if(transform.childCount > 0) {
			skSyncedAnimator firstChildAnimator = transform.GetChild(0).GetComponent<skSyncedAnimator>();
			if(firstChildAnimator != null) {
				firstChildAnimator.SwitchToSyncedAnimator();
			}
		}
	}
	
	public void SwitchToSpriteAnimator() {
		tk2dSpriteAnimator spriteAnimator = GetComponent<tk2dSpriteAnimator>();
		
		if(spriteAnimator != null) {
			spriteAnimator.enabled = true;
		}
		
		GetComponent<tk2dSprite>().ForceBuild();
		
		if(transform.childCount > 0) {
			skSyncedAnimator firstChildAnimator = transform.GetChild(0).GetComponent<skSyncedAnimator>();
			if(firstChildAnimator != null) {
				firstChildAnimator.SwitchToSpriteAnimator();
			}
		}
	}
}
