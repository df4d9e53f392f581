/*
 * Builds the objects of the game's two scenes for the host engine. Register gives Engine one
 * builder per scene name, and Engine runs that builder whenever the scene loads. The credits
 * builder makes only a camera and a credits manager. BuildGame creates the playing field, the
 * enemy, rune and ball-lightning templates, Thor's hammer and bolts, and the interface panels,
 * then fills the managers' public fields with them. Engine.Load calls Awake and Start only after
 * the builder returns, so every field is wired before any behaviour runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of the two scenes: creates their objects as the game's scripts expect them
/// (names, tags, layers and wired public fields). Art is a blank placeholder sprite with a name.
/// </summary>
public static class Scenes {
  public const string Game = "Tap Thor";
  public const string Credits = "Credits";
  /// <summary>
  /// Masks below are built as 1 &lt;&lt; layer, so the ground mask is 256; these numbers match what
  /// LayerMask.NameToLayer gives for "Ground" and "Enemy".
  /// </summary>
  const int GroundLayer = 8, EnemyLayer = 9;

  public static void Register () {
    Engine.Register (Game, BuildGame);
    Engine.Register (Credits, () => {
      Make ("Main Camera", 0, 0, tag: "MainCamera").AddComponent<Camera> ();
      Make ("CreditsManager", 0, 0).AddComponent<CreditsManager> ();
    });
  }

  /// <summary>
  /// A null parent leaves the object at the root. Positions are world positions even for children,
  /// because a child does not follow its parent here. An inactive object takes its children out of
  /// activeInHierarchy, so their behaviours get no Awake, Start or Update and Find skips them until
  /// it is activated.
  /// </summary>
  static GameObject Make (string name, float x, float y, GameObject parent = null, string tag = "Untagged", bool active = true) {
    var go = new GameObject (name) { tag = tag };
    go.transform.position = new Vector3 (x, y, 0);
    go.transform.SetParent (parent?.transform);
    go.SetActive (active);
    return go;
  }

  /// <summary>
  /// A trigger box only raises enter and exit messages; a solid box on an object without a
  /// Rigidbody2D is ground that bodies land on.
  /// </summary>
  static BoxCollider2D Box (GameObject go, float w, float h, bool trigger) {
    var box = go.AddComponent<BoxCollider2D> ();
    box.size = new Vector2 (w, h);
    box.isTrigger = trigger;
    return box;
  }

  /// <summary>
  /// Each name becomes its own placeholder sprite, in the order given, so index 0 is the intact
  /// picture and 2 the broken one in the calls below.
  /// </summary>
  static List<Sprite> Sprites (params string[] names) => names.Select (n => new Sprite (n)).ToList ();
  static Text Label (string name, GameObject parent, string text = "", float x = 0, float y = 0) {
    var t = Make (name, x, y, parent).AddComponent<Text> ();
    t.text = text;
    return t;
  }
  /// <summary>
  /// Each sound is its own child of the Audio object, named after the field it fills.
  /// </summary>
  static AudioSource Sound (string name, GameObject audio) => Make (name, 0, 0, audio).AddComponent<AudioSource> ();

  /// <summary>
  /// The enemy template gets a solid 0.6 by 1 box and a body with frozen rotation, so it falls onto
  /// the ground. Its ground-only mask is 256. Engine.Prefab then takes it out of the scene, so it
  /// never updates or collides and only serves as the spawner's source for copies.
  /// </summary>
  static Transform Enemy (Type type, float speed) {
    var go = Make (type.ToString (), 0, 0, tag: "Enemy");
    go.layer = EnemyLayer;
    go.AddComponent<SpriteRenderer> ().sprite = new Sprite (type.ToString ());
    Box (go, 0.6f, 1, false);
    go.AddComponent<Rigidbody2D> ().constraints = RigidbodyConstraints2D.FreezeRotation;
    var stats = go.AddComponent<EnemyStats> ();
    stats.currentType = type;
    stats.speed = speed;
    stats.LayerMask = 1 << GroundLayer;
    return Engine.Prefab (go).transform;
  }

  /// <summary>
  /// The label is given the same x and y as the button, since a child keeps its own world position
  /// rather than following its parent.
  /// </summary>
  static Transform Button (string name, GameObject parent, string label, float x, float y) {
    var button = Make (name, x, y, parent);
    Label (name + "Text", button, label, x, y);
    return button.transform;
  }

  static void BuildGame () {
    var camera = Make ("Main Camera", 0, 0, tag: "MainCamera");
    camera.AddComponent<Camera> ();
    var cam = camera.AddComponent<CameraControl> ();

    // The ground is 40 wide and 2 high at y -4, so its top is at y -3, and enemies resting on it
    // sit with their centre at -2.5.
    var ground = Make ("Ground", 0, -4, tag: "Ground");
    ground.layer = GroundLayer;
    Box (ground, 40, 2, false);
    Box (Make ("Bounds", 0, 0, tag: "Bounds"), 20, 12, true);
    var spawnLeft = Make ("SpawnLeft", -9, -2.5f).transform;
    var spawnRight = Make ("SpawnRight", 9, -2.5f).transform;

    var sanctuary = Make ("Sanctuary", 0, -2);
    sanctuary.AddComponent<SpriteRenderer> ();
    Box (sanctuary, 1.5f, 2, true);
    sanctuary.AddComponent<Sanctuary> ().sprites = Sprites ("sanctuary intact", "sanctuary damaged", "sanctuary broken");

    var gates = new List<GameObject> ();
    // The left gate is added first and the right gate second; the improvements manager picks them
    // by index 0 and 1 below. Both gates start inactive.
    foreach (var (name, x) in new[] { ("LeftGate", -4f), ("RightGate", 4f) }) {
      var gate = Make (name, x, -2.5f, tag: "Gate", active: false);
      gate.AddComponent<SpriteRenderer> ();
      Box (gate, 0.5f, 1, true);
      gate.AddComponent<Gates> ().sprites = Sprites ("gate intact", "gate damaged", "gate broken");
      gates.Add (gate);
    }

    var spawner = Make ("SpawnManager", 0, 0).AddComponent<SpawnManager> ();
    spawner.Scout = Enemy (Type.Scout, 1.5f);
    spawner.Fat = Enemy (Type.Fat, 1f);
    spawner.Glider = Enemy (Type.Glider, 1.2f);
    spawner.Shieldling = Enemy (Type.Shieldling, 1f);
    spawner.Monk = Enemy (Type.Monk, 1.2f);
    spawner.Bard = Enemy (Type.Bard, 1.2f);
    spawner.SpawnLeft = spawnLeft;
    spawner.SpawnRight = spawnRight;

    // Thor carries only an Animator. The hammer and the game manager both drive that same
    // Animator, and Thunder is a separate root object.
    var thor = Make ("Thor", 0, -0.5f);
    var thorAnim = thor.AddComponent<Animator> ();
    var thunderGo = Make ("Thunder", 0, -1);
    thunderGo.AddComponent<SpriteRenderer> ().sprite = new Sprite ("bolt");
    var thunder = thunderGo.AddComponent<Thunder> ();
    thunder.LayerMask = 1 << GroundLayer;
    thunder._sparks = Make ("Sparks", 0, -1, thunderGo).AddComponent<ParticleSystem> ();

    // Because positions are world positions, the origin sits at (0.6, -0.3), and the hammer is
    // created at that point.
    var origin = Make ("MjolnirOrigin", 0.6f, -0.3f, thor).transform;
    var rupture = Make ("Rupture", 0, -3.5f);
    rupture.AddComponent<SpriteRenderer> ().sprite = new Sprite ("rupture");
    var hammerGo = Make ("Mjolnir", origin.position.x, origin.position.y);
    Box (hammerGo, 0.3f, 0.3f, true);
    var hammer = hammerGo.AddComponent<Mjolnir> ();
    hammer.Origin = origin;
    hammer.speed = 12;
    hammer.rupture = rupture;
    hammer._anim = thorAnim;
    hammer._impact = Make ("Impact", 0, 0, hammerGo).AddComponent<ParticleSystem> ();

    var stormCont = Make ("StormCont", 0, 1);
    // Eight inactive bolts sit under StormCont at x = -7 + 2i, which gives -7, -5, and so on up to
    // 7 at y 1. Each bolt holds the camera control.
    for (int i = 0; i < 8; i++) {
      var bolt = Make ("Storm" + i, -7 + 2 * i, 1, stormCont, active: false);
      bolt.AddComponent<SpriteRenderer> ().sprite = new Sprite ("storm bolt");
      var storm = bolt.AddComponent<StormThunder> ();
      storm.LayerMask = 1 << GroundLayer;
      storm._cam = cam;
    }

    var runeGo = Make ("Rune", 0, 0);
    runeGo.AddComponent<SpriteRenderer> ().sprite = new Sprite ("rune");
    runeGo.AddComponent<Rune> ();
    var runes = Make ("RunesManager", 0, 0).AddComponent<RunesManager> ();
    // The rune template is removed from the scene before any Start runs, so only its copies ever
    // act.
    runes.rune = Engine.Prefab (runeGo).transform;
    runes.Origin = new Vector2 (-8, 5);

    var ballGo = Make ("BallLightning", 0, 0, tag: "BL");
    ballGo.AddComponent<SpriteRenderer> ().sprite = new Sprite ("ball lightning");
    Box (ballGo, 1, 1, true);
    ballGo.AddComponent<BallLightning> ().BLSound = ballGo.AddComponent<AudioSource> ();

    // Interface.
    var audio = Make ("Audio", 0, 0);
    // Only the main menu starts active. Labels and buttons under the gameplay, defeat and
    // improvements panels stay dormant until the game manager shows those panels.
    var menu = Make ("MainMenu", 0, 0);
    var gameplay = Make ("Gameplay", 0, 0, active: false);
    var defeat = Make ("DefeatCanvas", 0, 0, active: false);
    var improvements = Make ("Improvements", 0, 0, active: false);

    var im = Make ("ImprovementsManager", 0, 0).AddComponent<ImprovementsManager> ();
    im.StormCont = stormCont.transform;
    im.BallLightning = Engine.Prefab (ballGo);
    im.description = Label ("Description", improvements, "Description");
    var buy = Make ("BuyButton", 0, -3, improvements);
    im.BuyButton = buy.AddComponent<Button> ();
    // The Button's image field is set by hand to the Image on the same object.
    im.BuyButton.image = buy.AddComponent<Image> ();
    im.BuyButtonDefault = new Sprite ("buy");
    im.BuyButtonBought = new Sprite ("bought");
    im.ButtonEquipped = new Sprite ("equipped");
    im.leftGate = gates[0];
    im.rightGate = gates[1];
    im.BackSound = Sound ("BackSound", audio);
    im.ImprovementSound = Sound ("ImprovementSound", audio);
    im.BuyEquipSound = Sound ("BuyEquipSound", audio);
    im.Selection = Make ("Selection", 0, 0, improvements, active: false);
    im.defaultBerzerk = Button ("DefaultBerzerk", improvements, "Berzerk", -4, 2);
    im.stormBerzerk = Button ("StormBerzerk", improvements, "Storm Berzerk", -2, 2);
    im.gatesButton = Button ("GatesButton", improvements, "Gates", 0, 2);
    im.earthQuake = Button ("EarthQuake", improvements, "Earthquake", 2, 2);
    im.ballLightning = Button ("BallLightningButton", improvements, "Ball Lightning", 4, 2);

    var ads = Make ("AdsManager", 0, 0).AddComponent<AdsManager> ();
    ads.TryAgain = Make ("TryAgainButton", 0, 0, defeat);
    ads.FreeRunes = Make ("FreeRunesButton", 0, 0, defeat);

    var gm = Make ("GameManager", 0, 0).AddComponent<GameManager> ();
    gm.tutorial0 = Make ("Tutorial0", 0, 0, active: false);
    gm.tutorial1 = Make ("Tutorial1", 0, 0, active: false);
    gm.Tutorial = Make ("Tutorial2", 0, 0, active: false);
    gm.TutorialButton = Make ("TutorialButton", 0, 0, menu, active: false);
    gm.TutorialPlayText = Make ("TutorialPlayText", 0, 0, menu, active: false);
    gm.soundOffButton = Make ("SoundOffButton", 0, 0, menu);
    gm.soundOnButton = Make ("SoundOnButton", 0, 0, menu, active: false);
    gm.MainMenu = menu;
    gm.Gameplay = gameplay;
    gm.DefeatCanvas = defeat;
    gm.Improvements = improvements;
    gm.PauseButton = Make ("PauseButton", 0, 0, gameplay);
    gm.PausePanel = Make ("PausePanel", 0, 0, active: false);
    gm.score = Label ("Score", gameplay);
    gm.highScore = Label ("HighScore", menu);
    gm.deathScore = Label ("DeathScore", defeat);
    gm.runesText = Label ("Runes", gameplay);
    gm.runesMenu = Label ("RunesMenu", menu);
    gm.runesImproves = Label ("RunesImproves", improvements);
    gm.runesDefeat = Label ("RunesDefeat", defeat);
    gm.berzerkBar = Make ("BerzerkBar", 0, 0, gameplay).AddComponent<Image> ();
    // Each public AudioSource field of GameManager gets a new child of Audio named after the
    // field. A sound field added to GameManager therefore needs no line here.
    foreach (var f in typeof (GameManager).GetFields ())
      if (f.FieldType == typeof (AudioSource)) f.SetValue (gm, Sound (f.Name, audio));
    gm.berzerkPart = Make ("BerzerkParticles", 0, 0).AddComponent<ParticleSystem> ();
    gm.thorPart = Make ("ThorParticles", 0, 0, thor).AddComponent<ParticleSystem> ();
    gm._anim = thorAnim;
    gm._ad = ads;
    // Menu_Song has no line of its own above; it is one of the fields filled by the reflection
    // loop, so that loop must come first.
    gm.Menu_Song.Play ();
  }
}
