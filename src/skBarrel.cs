/*
 * Maps each shoot-distance setting to a length (16, 24 or 32, with 16 as fallback). The barrel
 * hands an entering collider to its player controller unless refuseEntrance has started a short
 * lockout.
 */
using UnityEngine;

public enum BarrelShootDistance
{
	normal, far, farthest
}
public static class BarrelShootDistanceExtensions{
	public static float ToFloat(this BarrelShootDistance distance){
		switch(distance){
		case BarrelShootDistance.normal:
			return 16;
		case BarrelShootDistance.far:
			return 24;
		case BarrelShootDistance.farthest:
			return 32;
		}
		return 16;
	}
}

public sealed class skBarrel : MonoBehaviour
{
	public BarrelShootDistance shootDistance;
	public bool isNoEntry { get; private set; }
	private float noEntryCount;

	public void OnTriggerEnter(Collider other)
	{
		if(!isNoEntry)
		{
			skPlayerController player = other.GetComponent<skPlayerController>();
			player.OnEnterBarrel(this);
		}
	}

	public void refuseEntrance(){
		noEntryCount = 0;
		isNoEntry = true;
	}

	public void Update(){
		if (isNoEntry) {
			noEntryCount += Time.deltaTime;
		}
		// The lockout ends once more than 0.35 s have built up, and only refuseEntrance sets the
		// count back to zero.
		if (noEntryCount > .35f) {
			isNoEntry = false;
		}
	}
}
