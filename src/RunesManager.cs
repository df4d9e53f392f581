/*
 * Spawns runes at target, reusing the disabled ones that Rune objects pooled before instantiating
 * new copies aimed at Origin. target is cleared after each spawn, so a caller must assign it
 * before the next call.
 */
using System.Collections.Generic;
using UnityEngine;

public class RunesManager : MonoBehaviour {

  public static RunesManager Instance { get; private set; }
  void Awake () {
    Instance = this;
  }

  public Vector2 Origin;
  public Transform target;
  public Transform rune;

  public List<Transform> runes = new List<Transform> ();
  public List<Transform> disabledRunes = new List<Transform> ();

  public void SpawnRune () {

    Transform rn;
    if (disabledRunes.Count == 0) {
      rn = Instantiate (rune, target.position, Quaternion.identity);
      Rune run = rn.GetComponent<Rune> ();
      run.Origin = Origin;
    } else {
      rn = disabledRunes[0];
      rn.position = target.position;
      rn.gameObject.SetActive (true);
      disabledRunes.Remove (rn);
    }

    target = null;
  }
}
