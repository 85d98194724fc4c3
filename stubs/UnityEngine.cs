// Plain stand-in of Unity and its packages (UnityEngine, .UI, .SceneManagement, .InputSystem, TMPro,
// Cinemachine), written from the game's calls. Nothing renders; on-screen texts are printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  public record struct Vector2(float x, float y) {
    public static Vector2 zero => default;
    public float magnitude => MathF.Sqrt(x * x + y * y);
    public Vector2 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;
    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => a + b * -1;
    public static Vector2 operator *(Vector2 a, float k) => new(a.x * k, a.y * k);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
  }

  public record struct Vector3(float x, float y, float z) {
    public static Vector3 zero => default;
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float k) => new(a.x * k, a.y * k, a.z * k);
  }

  public struct Quaternion { public static Quaternion identity => default; }

  public record struct Color(float r, float g, float b, float a = 1) {
    public static Color clear => default;
    public static Color white => new(1, 1, 1);
    public static Color Lerp(Color x, Color y, float t) => new(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
  }

  public static class Mathf {
    public const float PI = MathF.PI, Rad2Deg = 180 / PI;
    public static float Sin(float x) => MathF.Sin(x);
    public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    public static int RoundToInt(float x) => (int)MathF.Round(x);
    public static float Clamp(float v, float min, float max) => Math.Clamp(v, min, max);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
  }

  public static class Random { public static float Range(float min, float max) => min + System.Random.Shared.NextSingle() * (max - min); }
  public static class Time { public static float deltaTime; }
  public class PropertyAttribute : Attribute { }
  public class HeaderAttribute(string header) : PropertyAttribute { }
  public class SpaceAttribute : PropertyAttribute { }
  public class SerializeField : Attribute { }

  public class Object {
    public string name;
    internal bool destroyed;
    public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    /// <summary>
    /// Acts at once and only on GameObjects. Unity destroys at frame end and also removes
    /// components.
    /// </summary>
    public static void Destroy(Object obj) => (obj as GameObject)?.Kill();
    // A prefab is built anew by the function the host gave it.
    public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation) {
      // The rotation argument is ignored, unlike Unity.
      var copy = prefab.build();
      copy.transform.position = position;
      return copy;
    }
    /// <summary>
    /// Checks activeSelf only, so children of an inactive object still count, unlike Unity.
    /// </summary>
    public static T[] FindObjectsOfType<T>() => GameObject.all.Where(g => g.activeSelf).SelectMany(g => g.comps.OfType<T>()).ToArray();
  }

  public class GameObject : Component {
    internal static List<GameObject> all = new();
    internal List<Component> comps = new();
    public Func<GameObject> build;
    public bool activeSelf = true;
    public GameObject(string name) { this.name = name; gameObject = this; comps.Add(new Transform { gameObject = this }); all.Add(this); }
    public new Transform transform => (Transform)comps[0];
    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component, new() {
      var c = new T { gameObject = this, name = name };
      comps.Add(c);
      Engine.Call(c, "Awake");
      return c;
    }

    internal void Kill() {
      foreach (var child in transform.children.ToArray()) child.gameObject.Kill();
      transform.parent = null;
      destroyed = true;
      comps.ForEach(c => c.destroyed = true);
      all.Remove(this);
    }
  }

  public class Component : Object {
    internal bool started;
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.comps.OfType<T>().FirstOrDefault();
    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
    public T[] GetComponentsInChildren<T>() => gameObject.comps.OfType<T>().Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>())).ToArray();
    public T GetComponentInParent<T>() => GetComponent<T>() is T c ? c : transform.parent is null ? default : transform.parent.GetComponentInParent<T>();
    public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
  }

  public class Transform : Component {
    internal List<Transform> children = new();
    Transform p;
    public Vector3 localPosition, eulerAngles, localScale = new(1, 1, 1);
    public Transform parent { get => p; set { p?.children.Remove(this); p = value; value?.children.Add(this); } }
    /// <summary>
    /// Adds parent offsets only; Unity also applies parent rotation and scale.
    /// </summary>
    public Vector3 position { get => p is null ? localPosition : p.position + localPosition; set => localPosition = p is null ? value : value - p.position; }
    public Transform GetChild(int index) => children[index];
  }

  public class MonoBehaviour : Component { }
  public class ScriptableObject : Object { }
  public class Sprite : Object { }
  public class Animator : Component { }
  public class CanvasGroup : Component { public float alpha = 1; }
  public class SpriteRenderer : Component { public Sprite sprite; public Color color = Color.white; }
  public class ParticleSystem : Component { public bool isPlaying; public void Play() => isPlaying = true; }
  public class Rigidbody2D : Component { public Vector2 position { get => transform.position; set => transform.position = value; } }
  public class Collider2D : Component { public bool enabled = true; public float radius = 0.5f; }
  public class Material : Object {
    public Dictionary<string, Vector3> vectors = new();
    public void SetVector(string name, Vector3 value) => vectors[name] = value;
  }

  public class LineRenderer : Component {
    public Vector3[] positions = { };
    public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
    public void SetPositions(Vector3[] values) => values.CopyTo(positions, 0);
  }

  public class Camera : Component {
    public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault();
    /// <summary>
    /// Assumes an 800 by 600 screen at 50 pixels per unit, whatever the camera's settings.
    /// </summary>
    public Vector3 ScreenToWorldPoint(Vector3 s) => transform.position + new Vector3(s.x - 400, s.y - 300, 0) * 0.02f;
    public Vector3 WorldToScreenPoint(Vector3 w) => (w - transform.position) * 50 + new Vector3(400, 300, 0);
  }

  public static class Resources {
    public static T Load<T>(string path) where T : Object, new() => File.Exists($"{AppContext.BaseDirectory}Resources/{path}.png") ? new T { name = path } : null;
  }

  public static class Engine {
    static HashSet<(Collider2D, Collider2D)> touching = new();

    public static void Run(float seconds) {
      for (float t = 0; t < seconds; t += 0.02f) Frame(0.02f);
    }

    public static void Frame(float step) {
      Time.deltaTime = step;
      var live = Object.FindObjectsOfType<Component>();
      foreach (var c in live) if (!c.started && c != null) { c.started = true; Call(c, "Start"); }
      Each(live, "FixedUpdate");
      var cols = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();
      // Every collider acts as a circle trigger here, with or without a Rigidbody2D, unlike Unity.
      var now = cols.SelectMany(a => cols.Where(b => a != b && Vector2.Distance(a.transform.position, b.transform.position) < a.radius + b.radius).Select(b => (a, b))).ToHashSet();
      foreach (var (a, b) in now.Except(touching).ToList()) Each(a.gameObject.comps.ToArray(), "OnTriggerEnter2D", b);
      foreach (var (a, b) in touching.Except(now).ToList()) Each(a.gameObject.comps.ToArray(), "OnTriggerExit2D", b);
      touching = now;
      Each(live, "Update");
      Each(live, "LateUpdate");
      DG.Tweening.Tween.Tick(step);
    }

    static void Each(Component[] live, string method, params object[] args) {
      foreach (var c in live) if (c != null) Call(c, method, args);
    }

    // Calls a script's method by name, private ones too; an exception is printed and the frame goes on.
    internal static void Call(object target, string method, params object[] args) {
      try { target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args); }
      catch (TargetInvocationException e) { Console.WriteLine(e.InnerException); }
    }
  }
}

namespace UnityEngine.SceneManagement {
  public struct Scene { public int buildIndex; }

  public static class SceneManager {
    public static Dictionary<string, Action> scenes = new();
    static string active;
    public static Scene GetActiveScene() => new() { buildIndex = scenes.Keys.ToList().IndexOf(active) };
    /// <summary>
    /// Loads at once, within this call, unlike Unity, which finishes on later frames.
    /// </summary>
    public static void LoadSceneAsync(string name) => LoadScene(name);
    public static void LoadScene(string name) {
      foreach (var g in GameObject.all.ToArray()) Object.Destroy(g);
      scenes[active = name]();
    }
  }
}

namespace UnityEngine.UI {
  public class Image : Component { public Sprite sprite; public float fillAmount = 1; }
  public class Button : Component { public Action onClick; }
}

namespace UnityEngine.InputSystem {
  public class InputAction(string binding) {
    internal static List<InputAction> enabled = new();
    internal string control = binding;
    internal float[] value = { };
    public Action<CallbackContext> started, performed, canceled;
    public void Enable() => enabled.Add(this);

    public record struct CallbackContext(float[] value) {
      public T ReadValue<T>() => (T)(typeof(T) == typeof(Vector2) ? new Vector2(value[0], value[1]) : (object)value[0]);
    }
  }

  // The device: the host sets a control to a value.
  public static class InputSystem {
    public static void Set(string control, params float[] value) {
      foreach (var a in InputAction.enabled.Where(a => a.control == control).ToList()) {
        bool was = a.value.Any(v => v != 0), now = value.Any(v => v != 0);
        var context = new InputAction.CallbackContext(a.value = value);
        if (now && !was) a.started?.Invoke(context);
        if (now) a.performed?.Invoke(context);
        else if (was) a.canceled?.Invoke(context);
      }
    }
  }
}

namespace TMPro {
  public class TextMeshProUGUI : UnityEngine.Component {
    string shown;
    public string text { get => shown; set { if (shown != value) Console.WriteLine(name + ": " + value); shown = value; } }
  }
}

namespace Cinemachine {
  public class LensSettings { public float OrthographicSize = 5; }
  public class CinemachineVirtualCamera : UnityEngine.Component { public LensSettings m_Lens = new(); }
}
