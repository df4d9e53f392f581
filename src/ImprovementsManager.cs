/*
 * Runs the upgrade shop and the upgrades' in-game effects. Each Select method moves the highlight
 * to one button, records it in currentImprove and sets the buy button's sprite. BuyImprovement
 * then spends runes through GameManager or equips, depending on that choice, and saves ownership
 * flags (1 meaning owned) in PlayerPrefs. currentBerzerk picks the berzerk style, which
 * GameManager and Update read during play. Storm bolts are drawn from the children of StormCont
 * and ball lightning objects from the bl pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImprovementsManager : MonoBehaviour {
  public static ImprovementsManager Instance { get; private set; }

  void Awake () {
    Instance = this;
  }

  public Transform StormCont;
  public List<GameObject> storm = new List<GameObject>();
  bool startStorm;

  public Vector2 placeBL;
  public GameObject BallLightning;
  public List<GameObject> bl = new List<GameObject>();

  public Improves currentImprove;
  /// <summary>
  /// 0 for the default berzerk, 1 for the storm berzerk.
  /// </summary>
  public int currentBerzerk;

  public Text description;
  int hasBoughtStorm;
  int hasGates;
  public int hasEarthQuake;
  public int hasBallLightning;

  public Button BuyButton;
  public Sprite BuyButtonDefault;
  public Sprite BuyButtonBought;
  public Sprite ButtonEquipped;

  public GameObject leftGate;
  public GameObject rightGate;

  public AudioSource BackSound;
  public AudioSource ImprovementSound;
  public AudioSource BuyEquipSound;

  public GameObject Selection;
  public Transform defaultBerzerk;
  public Transform stormBerzerk;
  public Transform gatesButton;
  public Transform earthQuake;
  public Transform ballLightning;

  Text SBText;
  Text GatesText;
  Text EQText;
  Text BLText;
  /// <summary>
  /// Normal label colour, restored when an unowned upgrade becomes affordable.
  /// </summary>
  Color textColor;

  private void Start () {
    currentBerzerk = PlayerPrefs.GetInt ("currentBerzerk");
    hasBoughtStorm = PlayerPrefs.GetInt ("hasBoughtStorm");
    hasGates = PlayerPrefs.GetInt ("hasGates");
    hasEarthQuake = PlayerPrefs.GetInt ("hasEarthQuake");
    hasBallLightning = PlayerPrefs.GetInt ("hasBallLightning");

    // Each upgrade button's first child holds its label.
    SBText = stormBerzerk.GetChild (0).GetComponent<Text> ();
    GatesText = gatesButton.GetChild (0).GetComponent<Text> ();
    EQText = earthQuake.GetChild (0).GetComponent<Text> ();
    BLText = ballLightning.GetChild (0).GetComponent<Text> ();
    // Captured before the owned labels below are faded, so it holds the full-alpha colour even
    // when Gates is owned.
    textColor = GatesText.color;

    // Half alpha marks an upgrade already bought.
    if (hasBoughtStorm == 1) {
      SBText.color = new Color (SBText.color.r, SBText.color.g, SBText.color.b, 0.5f);
    }
    if (hasGates == 1) {
      GatesText.color = new Color (GatesText.color.r, GatesText.color.g, GatesText.color.b, 0.5f);
    }
    if (hasEarthQuake == 1) {
      EQText.color = new Color (EQText.color.r, EQText.color.g, EQText.color.b, 0.5f);
    }
    if (hasBallLightning == 1) {
      BLText.color = new Color (BLText.color.r, BLText.color.g, BLText.color.b, 0.5f);
    }

    BuyButton.gameObject.SetActive (false);
    if (hasGates == 1) {
      leftGate.SetActive (true);
      rightGate.SetActive (true);
    }

    foreach (Transform _s in StormCont) {
      storm.Add (_s.gameObject);
    }
  }

  private void Update () {
    // The first bolt of a storm berzerk fires once, and startStorm blocks repeats. The flag is
    // cleared only outside berzerk when the storm list has been emptied, and the list is then
    // refilled from StormCont's children.
    if (GameManager.Instance.isBerzerk && currentBerzerk == 1 && !startStorm) {
      int bolt = Random.Range (0, storm.Count);
      storm[bolt].SetActive (true);
      storm[bolt].GetComponent<StormThunder> ().Strike ();
      GameManager.Instance.StormHit.Play ();
      startStorm = true;
    } else if (!GameManager.Instance.isBerzerk && storm.Count == 0) {
      foreach (Transform _s in StormCont) {
        storm.Add (_s.gameObject);
      }
      startStorm = false;
    }
  }

  /// <summary>
  /// The default berzerk costs nothing. The button shows the bought sprite, meaning it can be
  /// re-equipped, while storm is equipped, and shows the equipped sprite otherwise.
  /// </summary>
  public void SelectDefaultBerzerk () {
    if (!Selection.activeSelf) {
      Selection.SetActive (true);
    }
    Selection.transform.position = defaultBerzerk.position;
    if (!BuyButton.gameObject.activeSelf) {
      BuyButton.gameObject.SetActive (true);
    }

    currentImprove = Improves.DefaultBerzerk;
    description.text = "Berzerk: Unleashes rage speeding up all attacks!";
    if (currentBerzerk == 1) {
      BuyButton.image.sprite = BuyButtonBought;
    } else {
      BuyButton.image.sprite = ButtonEquipped;
    }
    ImprovementSound.Play ();
  }
  public void SelectStormBerzerk () {
    if (!Selection.activeSelf) {
      Selection.SetActive (true);
    }
    Selection.transform.position = stormBerzerk.position;
    if (!BuyButton.gameObject.activeSelf) {
      BuyButton.gameObject.SetActive (true);
    }

    currentImprove = Improves.StormBerzerk;
    description.text = "Berzerk: Unleashes rage creating a lightning storm!";
    // With default equipped, the sprite tells whether storm must still be bought; with storm
    // equipped, it shows as equipped.
    if (currentBerzerk == 0) {
      if (hasBoughtStorm == 1) {
        BuyButton.image.sprite = BuyButtonBought;
      } else {
        BuyButton.image.sprite = BuyButtonDefault;
      }
    } else {
      BuyButton.image.sprite = ButtonEquipped;
    }
    ImprovementSound.Play ();
  }
  public void SelectGates () {
    if (!Selection.activeSelf) {
      Selection.SetActive (true);
    }
    Selection.transform.position = gatesButton.position;

    currentImprove = Improves.Gates;
    description.text = "Gates on both sides protects the Idol!";
    if (!BuyButton.gameObject.activeSelf) {
      BuyButton.gameObject.SetActive (true);
    }
    // Gates, earthquake and ball lightning are one-time purchases with no equip state, so owned
    // ones show the bought sprite.
    if (hasGates == 1) {
      BuyButton.image.sprite = BuyButtonBought;
    } else {
      BuyButton.image.sprite = BuyButtonDefault;
    }
    ImprovementSound.Play ();
  }
  public void SelectEarthQuake () {
    if (!Selection.activeSelf) {
      Selection.SetActive (true);
    }
    Selection.transform.position = earthQuake.position;

    currentImprove = Improves.EarthQuake;
    description.text = "Has a chance of creating an small earthquake when Mjolnir hits the ground!";
    if (!BuyButton.gameObject.activeSelf) {
      BuyButton.gameObject.SetActive (true);
    }
    if (hasEarthQuake == 1) {
      BuyButton.image.sprite = BuyButtonBought;
    } else {
      BuyButton.image.sprite = BuyButtonDefault;
    }
    ImprovementSound.Play ();
  }
  public void SelectBallLightning () {
    if (!Selection.activeSelf) {
      Selection.SetActive (true);
    }
    Selection.transform.position = ballLightning.position;

    currentImprove = Improves.BallLightning;
    description.text = "Has a chance of creating a lightning ball on Thunder hits that kill all who pass through it!";
    if (!BuyButton.gameObject.activeSelf) {
      BuyButton.gameObject.SetActive (true);
    }
    if (hasBallLightning == 1) {
      BuyButton.image.sprite = BuyButtonBought;
    } else {
      BuyButton.image.sprite = BuyButtonDefault;
    }
    ImprovementSound.Play ();
  }

  public void BuyImprovement () {
    // Acts on the last selected upgrade; with Improves.None no branch matches and nothing happens.
    if (currentImprove == Improves.DefaultBerzerk) {
      currentBerzerk = 0;
      PlayerPrefs.SetInt ("currentBerzerk", currentBerzerk);
      BuyButton.image.sprite = ButtonEquipped;
      BuyEquipSound.Play ();
    } else if (currentImprove == Improves.StormBerzerk) {
      // Costs 150, and buying also equips it. With 180 runes the purchase leaves 30; with 120
      // runes and no earlier purchase the press does nothing. SaveRunes persists the new total and
      // refreshes the rune labels.
      if (hasBoughtStorm == 0 && GameManager.Instance.runes >= 150) {
        SBText.color = new Color (SBText.color.r, SBText.color.g, SBText.color.b, 0.5f);
        GameManager.Instance.runes -= 150;
        hasBoughtStorm = 1;
        currentBerzerk = 1;
        GameManager.Instance.SaveRunes ();
        PlayerPrefs.SetInt ("hasBoughtStorm", hasBoughtStorm);
        PlayerPrefs.SetInt ("currentBerzerk", currentBerzerk);
        BuyButton.image.sprite = ButtonEquipped;
        BuyEquipSound.Play ();
      } else if (hasBoughtStorm == 1) {
        currentBerzerk = 1;
        PlayerPrefs.SetInt ("currentBerzerk", currentBerzerk);
        BuyButton.image.sprite = ButtonEquipped;
        BuyEquipSound.Play ();
      }
    } else if (currentImprove == Improves.Gates) {
      // Costs 250 and takes effect at once by enabling both gate objects; pressing again once
      // owned does nothing.
      if (hasGates == 0 && GameManager.Instance.runes >= 250) {
        GatesText.color = new Color (GatesText.color.r, GatesText.color.g, GatesText.color.b, 0.5f);
        GameManager.Instance.runes -= 250;
        hasGates = 1;
        GameManager.Instance.SaveRunes ();
        PlayerPrefs.SetInt ("hasGates", hasGates);
        leftGate.SetActive (true);
        rightGate.SetActive (true);
        BuyButton.image.sprite = BuyButtonBought;
        BuyEquipSound.Play ();
      }
    } else if (currentImprove == Improves.EarthQuake) {
      // Earthquake and ball lightning both cost 200; here only the rune total, the flag and the
      // label change.
      if (hasEarthQuake == 0 && GameManager.Instance.runes >= 200) {
        EQText.color = new Color (EQText.color.r, EQText.color.g, EQText.color.b, 0.5f);
        GameManager.Instance.runes -= 200;
        hasEarthQuake = 1;
        GameManager.Instance.SaveRunes ();
        PlayerPrefs.SetInt ("hasEarthQuake", hasEarthQuake);
        BuyButton.image.sprite = BuyButtonBought;
        BuyEquipSound.Play ();
      }
    } else if (currentImprove == Improves.BallLightning) {
      if (hasBallLightning == 0 && GameManager.Instance.runes >= 200) {
        BLText.color = new Color (BLText.color.r, BLText.color.g, BLText.color.b, 0.5f);
        GameManager.Instance.runes -= 200;
        hasBallLightning = 1;
        GameManager.Instance.SaveRunes ();
        PlayerPrefs.SetInt ("hasBallLightning", hasBallLightning);
        BuyButton.image.sprite = BuyButtonBought;
        BuyEquipSound.Play ();
      }
    }
  }

  /// <summary>
  /// Reuses the first pooled ball lightning when one is available: it moves it to placeBL, enables
  /// it, plays its sound and takes it out of bl. With an empty pool a new one is instantiated at
  /// placeBL.
  /// </summary>
  public void SpawnBallLightning () {
    if (bl.Count == 0) {
      Instantiate (BallLightning, placeBL, Quaternion.identity);
    } else {
      bl[0].transform.position = placeBL;
      bl[0].SetActive (true);
      bl[0].GetComponent<BallLightning> ().BLSound.Play ();
      bl.Remove (bl[0]);
    }
  }

  /// <summary>
  /// Strikes one more random bolt from the remaining storm list; with an empty list it does
  /// nothing.
  /// </summary>
  public void KeepStorm () {
    if (storm.Count > 0) {
      int bolt = Random.Range (0, storm.Count);
      storm[bolt].SetActive (true);
      storm[bolt].GetComponent<StormThunder> ().Strike ();
      GameManager.Instance.StormHit.Play ();
    }
  }

  public void OpenCloseImproves () {
    // Closing clears the selection, hides the buy button and resets the description, so the next
    // visit starts with nothing chosen.
    if (GameManager.Instance.Improvements.activeSelf) {
      currentImprove = Improves.None;
      BuyButton.gameObject.SetActive (false);
      description.text = "Description";
      Selection.SetActive (false);
      GameManager.Instance.Improvements.SetActive (false);
      BackSound.Play ();
    } else {
      GameManager.Instance.Improvements.SetActive (true);
      GameManager.Instance.UpgradesSound.Play ();

      // Unaffordable, unowned upgrades are tinted red each time the panel opens, affordable ones
      // get their colour back; owned ones keep their faded alpha.
      if (GameManager.Instance.runes < 250 && hasGates == 0) {
        GatesText.color = Color.red;
      } else if (hasGates == 0) {
        GatesText.color = textColor;
      }
      // The thresholds match the prices: with 220 runes an unowned Gates turns red, while an
      // unowned earthquake, ball lightning and storm keep the normal colour.
      if (GameManager.Instance.runes < 200) {
        if (hasEarthQuake == 0) {
          EQText.color = Color.red;
        }
        if (hasBallLightning == 0) {
          BLText.color = Color.red;
        }
      } else {
        if (hasEarthQuake == 0) {
          EQText.color = textColor;
        }
        if (hasBallLightning == 0) {
          BLText.color = textColor;
        }
      }
      if (GameManager.Instance.runes < 150 && hasBoughtStorm == 0) {
        SBText.color = Color.red;
      } else if (hasBoughtStorm == 0) {
        SBText.color = textColor;
      }
    }
  }
}
