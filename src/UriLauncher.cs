/*
 * Opens the uri through Application.OpenURL each time the required tk2dUIItem reports a click,
 * subscribing only while enabled.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dUIItem))]
public sealed class UriLauncher : MonoBehaviour
{
    public string uri;

    public void OnEnable()
    {
        GetComponent<tk2dUIItem>().OnClick += OnClick;
    }
    public void OnDisable()
    {
        GetComponent<tk2dUIItem>().OnClick -= OnClick;
    }

    private void OnClick()
    {
        Application.OpenURL(uri);
    }
}
