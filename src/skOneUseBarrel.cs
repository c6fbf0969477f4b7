/*
 * Hides and disables itself once the player leaves it. OnReset re-enables it and restores the
 * sprite recorded at Start.
 */
using UnityEngine;

public class skOneUseBarrel : MonoBehaviour
{
	private string _startSprite;

	public void Start(){
		_startSprite = GetComponent<tk2dSprite>().CurrentSprite.name;
	}

	public void OnTriggerExit(Collider other)
	{
		if(other.GetComponent<skPlayerController>() != null)
		{
			this.renderer.enabled = false;
			Debug.Log("BOOM");
			this.collider.enabled = false;
		}
	}

	public void OnReset(){
		this.collider.enabled = true;
		this.GetComponent<tk2dSprite>().SetSprite(_startSprite);
		this.renderer.enabled = true;	
	}
}
