/*
 * Flies a rune toward Origin at 8 units per second; within about 1.41 units (squared distance 2)
 * it adds one rune and returns to RunesManager's pool.
 */
using UnityEngine;

public class Rune : MonoBehaviour {

  public Vector2 Origin;

  private void Update () {
    Vector2 diff = (Vector2) transform.position - Origin;
    float sqrDist = diff.sqrMagnitude;
    if (sqrDist > 2f) {
      transform.position = Vector2.MoveTowards (transform.position, Origin, 8 * Time.deltaTime);
    } else {
      RunesManager.Instance.disabledRunes.Add (transform);
      GameManager.Instance.runes++;
      gameObject.SetActive (false);
    }
  }
}
