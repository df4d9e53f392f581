// Stand-in for the game engine's audio, particles, animation, sprites and UI (not the real
// engine): plain holders of what the game sets, which the host can read back.
using System.Collections.Generic;

namespace UnityEngine {
  public class AudioSource : Behaviour {
    public bool isPlaying;
    public void Play () { isPlaying = true; }
    public void Stop () { isPlaying = false; }
  }

  public static class AudioListener {
    public static float volume = 1f;
  }

  public class ParticleSystem : Component {
    public bool isPlaying;
    public int emitted;
    public void Play () { isPlaying = true; }
    public void Stop () { isPlaying = false; }
    public void Emit (int count) { emitted += count; }
  }

  public class Animator : Behaviour {
    public float speed = 1f;
    public readonly Dictionary<string, object> parameters = new Dictionary<string, object> ();
    public void SetBool (string name, bool value) { parameters[name] = value; }
    public void SetInteger (string name, int value) { parameters[name] = value; }
  }

  /// <summary>A blank placeholder for a picture: only its name.</summary>
  public class Sprite : Object {
    public Sprite (string name) { this.name = name; }
  }

  public class SpriteRenderer : Behaviour {
    public Sprite sprite;
    public Color color = Color.white;
  }
}

namespace UnityEngine.UI {
  public class Text : Behaviour {
    public string text = "";
    public Color color = Color.white;
  }

  public class Image : Behaviour {
    public Sprite sprite;
    public float fillAmount = 1f;
  }

  public class Button : Behaviour {
    public Image image;
  }
}
