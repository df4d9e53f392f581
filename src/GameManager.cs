/*
 * Runs one game session as a scene-wide singleton. It loads the saved score, runes and tutorial
 * state, then runs a timed three-step tutorial. Each frame it watches the sanctuary's life for
 * defeat and fills, drains and fires the berzerk meter. UI buttons call its public methods to
 * start, pause, continue or reload the scene, and other scripts reach it through Instance to spend
 * runes, read isBerzerk or play shared sounds. A replay survives the scene reload through a stored
 * flag that Start reads once and clears.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {
  public static GameManager Instance { get; private set; }

  /// <summary>
  /// vSync is turned off because it would otherwise override targetFrameRate; Instance is set in
  /// Awake so other scripts' Start methods can already use it.
  /// </summary>
  void Awake () {
    QualitySettings.vSyncCount = 0;
    Application.targetFrameRate = 30;
    Instance = this;
  }
  public bool gameStarted;

  public int showTutorial;
  public int tutorialCount;
  public GameObject tutorial0;
  public GameObject tutorial1;
  public GameObject Tutorial;
  public GameObject TutorialButton;
  public GameObject TutorialPlayText;
  /// <summary>
  /// Seconds of scaled game time each tutorial step stays up; at the tutorial's half speed, 2.5
  /// lasts about 5 real seconds.
  /// </summary>
  private float tutorialTimer = 2.5f;
    
  public GameObject soundOnButton;
  public GameObject soundOffButton;

  public int currentScore;
  int highestScore;
  public int runes;
  Sanctuary _sanct;

  public GameObject MainMenu;
  public GameObject Gameplay;
  public GameObject DefeatCanvas;
  public GameObject Improvements;
  public GameObject PauseButton;
  public GameObject PausePanel;

  public Text score;
  public Text highScore;
  public Text deathScore;
  public Text runesText;
  public Text runesMenu;
  public Text runesImproves;
  public Text runesDefeat;
  public Image berzerkBar;
  /// <summary>
  /// Berzerk meter on a 0 to 100 scale, starting half full; berzerkTimer is how long a triggered
  /// berzerk lasts.
  /// </summary>
  public float berzerk = 50f;
  float berzerkTimer = 5f;
  public AudioSource AngryMob;
  public AudioSource HammerHit;
  public AudioSource LightningHit;
  public AudioSource StormHit;
  public AudioSource PeopleHit1;
  public AudioSource PeopleHit2;
  public AudioSource WoodHit1;
  public AudioSource WoodHit2;
  public AudioSource SanctFall;
  public AudioSource PlaySound;
  public AudioSource ShowTutorialSound;
  public AudioSource SoundOnSound;
  public AudioSource UpgradesSound;
  public AudioSource Menu_Song;
  public AudioSource Gameplay_Song;
  public AudioSource Defeat_Song;
  public ParticleSystem berzerkPart;
  public ParticleSystem thorPart;

  public bool isBerzerk;
  int rePlay;
    
  public Animator _anim;
  public AdsManager _ad;

  private void Start () {
    // GetInt yields 0 for keys never saved, so a first launch has no high score, no runes and
    // showTutorial 0, which makes the tutorial run in the first game.
    highestScore = PlayerPrefs.GetInt ("highestScore");
    runes = PlayerPrefs.GetInt ("runes");
    showTutorial = PlayerPrefs.GetInt ("showTutorial");

    // The button that replays the tutorial appears only after it has been completed.
    if (showTutorial == 1) {
      TutorialButton.SetActive (true);
    }

    _sanct = GameObject.Find ("Sanctuary").GetComponent<Sanctuary> ();
    highScore.text = "" + highestScore;
    runesMenu.text = "" + runes;
    runesImproves.text = "" + runes;

    // The flag is cleared right after use so a later normal launch opens the menu again.
    rePlay = PlayerPrefs.GetInt ("rePlay");
    if (rePlay == 1) {
      IsRePlaying ();
      rePlay = 0;
      PlayerPrefs.SetInt ("rePlay", rePlay);
    }
  }

  void Update () {
    _anim.SetBool ("gameStarted", gameStarted);
    _anim.SetBool ("Improvements", Improvements.activeSelf);
    _anim.SetInteger ("RePlay", rePlay);
    _anim.SetInteger ("sanctLife", _sanct.life);

    if (gameStarted) {
      // Steps are chosen by tutorialCount: steps 0 and 1 advance through Tutorial0 and Tutorial1,
      // which reset the timer to 2.5 and 5. Step 2 ends the tutorial, saves showTutorial as 1 and
      // restores full speed, so the half speed set in step 0 lasts through all three steps.
      if (showTutorial == 0) {
        if (tutorialCount == 0) {
          if (tutorialTimer > 0) {
            Time.timeScale = 0.5f;
            if (!tutorial0.activeSelf) {
              tutorial0.SetActive (true);
            }
            tutorialTimer -= Time.deltaTime;
          } else {
            Tutorial0 ();
          }
        } else if (tutorialCount == 1) {
          if (tutorialTimer > 0) {
            if (!tutorial1.activeSelf) {
              tutorial1.SetActive (true);
            }
            tutorialTimer -= Time.deltaTime;
          } else {
            Tutorial1 ();
          }
        } else if (tutorialCount == 2) {
          if (tutorialTimer > 0) {
            if (!Tutorial.activeSelf) {
              Tutorial.SetActive (true);
            }
            tutorialTimer -= Time.deltaTime;
          } else {
            tutorialTimer = 2.5f;
            Tutorial.SetActive (false);
            tutorialCount = 0;
            showTutorial = 1;
            PlayerPrefs.SetInt ("showTutorial", showTutorial);
            Time.timeScale = 1f;
          }
        }
      } else {
        // The pause button stays hidden during the slowed tutorial and reappears one frame after
        // ResumeGame restores full speed.
        if (!PauseButton.activeSelf && Time.timeScale == 1f) {
          PauseButton.SetActive (true);
        }
      }

      // Clearing gameStarted stops this block, so Defeat runs only once per loss.
      if (_sanct.life <= 0) {
        SanctFall.Play ();
        Defeat ();
        gameStarted = false;
      }
      berzerkBar.fillAmount = berzerk / 100f;
      // The meter drains one point per second of game time; from the starting 50 with no gains it
      // empties after 50 seconds. At 100 it stops draining and berzerk begins.
      if (berzerk > 0 && berzerk < 100) {
        berzerk -= Time.deltaTime;
      } else if (berzerk <= 0) {
        berzerk = 0;
      }
      if (berzerk >= 100) {
        berzerk = 100f;
        isBerzerk = true;
      }
      // For five seconds the particles play, with thorPart only when the default berzerk
      // (currentBerzerk 0) is equipped; afterwards the meter restarts from 0.
      if (isBerzerk) {
        if (berzerkTimer > 0) {
          berzerkTimer -= Time.deltaTime;
          berzerkPart.Play ();
          if (ImprovementsManager.Instance.currentBerzerk == 0) {
            thorPart.Play ();
          }
        } else {
          berzerkTimer = 5f;
          isBerzerk = false;
          berzerk = 0f;
          berzerkPart.Stop ();
          thorPart.Stop ();
        }
      }
    }

    score.text = "" + currentScore;
    runesText.text = "" + runes;
  }

  public void PauseGame () {
    Time.timeScale = 0f;
    PauseButton.SetActive (false);
    PausePanel.SetActive (true);
  }
  public void ResumeGame () {
    Time.timeScale = 1f;
    PausePanel.SetActive (false);
  }

  void Defeat () {
    deathScore.text = "" + currentScore;
    SaveScore ();
    SaveRunes ();
    _ad.ShowAd ();
    Gameplay_Song.Stop ();
    Defeat_Song.Play ();
    thorPart.Stop ();
    berzerkPart.Stop ();
  }
  void SaveScore () {
    // Only a new record is written, so the stored best never decreases.
    if (currentScore > highestScore) {
      highestScore = currentScore;
      PlayerPrefs.SetInt ("highestScore", highestScore);
    }
  }
  public void SaveRunes () {
    runesMenu.text = "" + runes;
    runesImproves.text = "" + runes;
    runesDefeat.text = "" + runes;
    PlayerPrefs.SetInt ("runes", runes);
  }

  public void Play () {
    Time.timeScale = 1f;
    gameStarted = true;
    TutorialPlayText.SetActive (false);
    PlaySound.Play ();
    Defeat_Song.Stop ();
    Menu_Song.Stop ();
    Gameplay_Song.Play ();
  }
  void IsRePlaying () {
    Time.timeScale = 1f;
    gameStarted = true;
    MainMenu.SetActive (false);
    Gameplay.SetActive (true);
    Defeat_Song.Stop ();
    Menu_Song.Stop ();
    Gameplay_Song.Play ();
  }
  public void Menu () {
    // Time.timeScale carries across scene loads, so it is reset before reloading.
    Time.timeScale = 1f;
    SceneManager.LoadScene ("Tap Thor");
  }
  public void RePlay () {
    Time.timeScale = 1f;
    rePlay = 1;
    PlayerPrefs.SetInt ("rePlay", rePlay);
    SceneManager.LoadScene ("Tap Thor");
  }
  /// <summary>
  /// Continues the same run after a defeat: currentScore is kept, living enemies are killed, and
  /// the sanctuary and berzerk state return to their starting values of 6 life, a meter of 50 and a
  /// 5-second timer.
  /// </summary>
  public void TryAgain () {
    DefeatCanvas.SetActive (false);
    Gameplay.SetActive (true);

    foreach (GameObject _ene in GameObject.FindGameObjectsWithTag ("Enemy")) {
      EnemyStats _enemy = _ene.GetComponent<EnemyStats> ();
      if (!_enemy.isDead) {
        _enemy.Kill ();
      }
    }
    _sanct.life = 6;
    isBerzerk = false;
    berzerkTimer = 5f;
    berzerk = 50f;
    gameStarted = true;
    Defeat_Song.Stop ();
    Gameplay_Song.Play ();
    Time.timeScale = 1f;
  }
  public void TryAgainWithRunes () {
    // Costs 100 runes and does nothing when fewer are held; with 130 runes the player continues
    // and keeps 30.
    if (runes >= 100) {
      runes -= 100;
      SaveRunes ();
      TryAgain ();
    }
  }
  public void ShowTutorial () {
    // Set only in memory; the stored value becomes 1 again when the replayed tutorial finishes in
    // Update.
    showTutorial = 0;
    TutorialButton.SetActive (false);
    ShowTutorialSound.Play ();
    TutorialPlayText.SetActive (true);
  }
  public void Tutorial0 () {
    tutorialCount = 1;
    tutorial0.SetActive (false);
    tutorialTimer = 2.5f;
  }
  public void Tutorial1 () {
    tutorialCount = 2;
    tutorial1.SetActive (false);
    tutorialTimer = 5f;
  }

  public void SoundOff () {
    AudioListener.volume = 0f;
    soundOffButton.SetActive (false);
    soundOnButton.SetActive (true);
  }
  public void SoundOn () {
    // Volume is restored before SoundOnSound plays so the confirmation can be heard.
    AudioListener.volume = 1f;
    soundOffButton.SetActive (true);
    soundOnButton.SetActive (false);
    SoundOnSound.Play ();
  }
}
