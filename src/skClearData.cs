/*
 * Erases every saved PlayerPrefs entry when the attached UI item is clicked.
 */
using UnityEngine;

public class skClearData : MonoBehaviour
{
	public void OnEnable(){
		GetComponent<tk2dUIItem>().OnClick += OnClick;
	}

	void OnClick(){
		PlayerPrefs.DeleteAll();
	}

	public void OnDisable(){
		GetComponent<tk2dUIItem>().OnClick -= OnClick;
	}
}
