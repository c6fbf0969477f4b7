/*
 * Loads the named level once its tk2dUIItem has been clicked the set number of times.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dUIItem))]
public sealed class testSecretButton
    : MonoBehaviour
{

  public int times;

  public string level;

  public void OnEnable()
  {
    GetComponent<tk2dUIItem>().OnClick += OnClick;
  }

  public void OnDisable()
  {
    GetComponent<tk2dUIItem>().OnClick -= OnClick;
  }

  void OnClick()
  {
    --times;
    // Exact match: a times of 3 loads on the third click.
    if (times == 0)
      Application.LoadLevel(level);
  }

}
