// Plain stand-in of the Unity engine and its Unity-made packages (UnityEngine, UnityEngine.UI,
// UnityEngine.SceneManagement, UnityEngine.InputSystem, TMPro, Cinemachine), written from the game's calls.
// Nothing renders: Engine.Frame runs the scripts' lifecycle, the trigger physics and the tweens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

#pragma warning disable CS0660, CS0661 // Object: == compares destroyed objects equal to null, as in Unity
namespace UnityEngine {
  public struct Vector2 {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero => default;
    public float magnitude => MathF.Sqrt(x * x + y * y);
    public Vector2 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;
    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, float k) => new(a.x * k, a.y * k);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
  }

  public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => default;
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float k) => new(a.x * k, a.y * k, a.z * k);
  }

  public struct Quaternion { public static Quaternion identity => default; }

  public struct Color {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color clear => default;
    public static Color white => new(1, 1, 1);
    public static Color red => new(1, 0, 0);
    public static Color Lerp(Color x, Color y, float t) => new(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
  }

  public static class Mathf {
    public const float PI = MathF.PI, Rad2Deg = 180 / MathF.PI;
    public static float Sin(float x) => MathF.Sin(x);
    public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    public static int RoundToInt(float x) => (int)MathF.Round(x);
    public static float Clamp(float v, float min, float max) => Math.Clamp(v, min, max);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
  }

  public static class Random {
    static readonly System.Random random = new();
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
  }

  public static class Time { public static float deltaTime = 0.02f; }

  public class PropertyAttribute : Attribute { }
  public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
  public class SpaceAttribute : PropertyAttribute { }
  public class SerializeField : Attribute { }

  public class Object {
    public string name;
    internal bool destroyed;
    public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static void Destroy(Object obj) => (obj as GameObject)?.Kill();
    // A prefab here is a GameObject whose build function the host gave: each copy is built anew.
    public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation) {
      var copy = prefab.build();
      copy.transform.position = position;
      return copy;
    }
    public static T[] FindObjectsOfType<T>() => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).ToArray();
  }

  public class GameObject : Object {
    internal static List<GameObject> all = new();
    internal List<Component> comps = new();
    bool active = true;
    public Func<GameObject> build;

    public GameObject(string name = "GameObject") {
      this.name = name;
      comps.Add(new Transform { gameObject = this });
      all.Add(this);
    }

    public GameObject gameObject => this;
    public Transform transform => (Transform)comps[0];
    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value) => active = value;

    // As Unity's loader does, a null serialized List or [Serializable] class of the game is filled before Awake.
    public T AddComponent<T>() where T : Component, new() {
      var c = new T { gameObject = this, name = name };
      foreach (var f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
        var t = f.FieldType;
        if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(c) == null && (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)
          || t.IsDefined(typeof(SerializableAttribute)) && t.IsClass && t.Assembly == typeof(Object).Assembly && !t.IsSubclassOf(typeof(Object)))) f.SetValue(c, Activator.CreateInstance(t));
      }
      comps.Add(c);
      Engine.Call(c, "Awake");
      return c;
    }

    public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
    public T[] GetComponentsInChildren<T>() => Tree().SelectMany(g => g.comps.OfType<T>()).ToArray();
    IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);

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
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    public T GetComponentInParent<T>() => GetComponent<T>() is T c ? c : transform.parent is null ? default : transform.parent.GetComponentInParent<T>();
    public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
  }

  public class Transform : Component {
    internal List<Transform> children = new();
    Transform p;
    public Vector3 localPosition, eulerAngles, localScale = new(1, 1, 1);
    public Transform parent { get => p; set { p?.children.Remove(this); p = value; value?.children.Add(this); } }
    public Vector3 position { get => p is null ? localPosition : p.position + localPosition; set => localPosition = p is null ? value : value - p.position; }
    public Transform GetChild(int index) => children[index];
  }

  public class Behaviour : Component { public bool enabled = true; }
  public class MonoBehaviour : Behaviour { }
  public class ScriptableObject : Object { }
  public class Sprite : Object { }
  public class Animator : Component { }
  public class CanvasGroup : Component { public float alpha = 1; }
  public class SpriteRenderer : Component { public Sprite sprite; public Color color = Color.white; }
  public class ParticleSystem : Component { public bool isPlaying; public void Play() => isPlaying = true; }
  public class Rigidbody2D : Component { public Vector2 position { get => transform.position; set => transform.position = value; } }
  public class Collider2D : Behaviour { public float radius = 0.5f; }

  public class Material : Object {
    readonly Dictionary<string, Vector3> vectors = new();
    public void SetVector(string name, Vector3 value) => vectors[name] = value;
    public Vector3 GetVector(string name) => vectors[name];
  }

  public class LineRenderer : Component {
    Vector3[] points = { };
    public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
    public void SetPositions(Vector3[] positions) => positions.CopyTo(points, 0);
    public Vector3 GetPosition(int index) => points[index];
  }

  // A plain screen of 800x600 pixels, 50 pixels a world unit, centred on the camera.
  public class Camera : Component {
    public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault();
    public Vector3 ScreenToWorldPoint(Vector3 s) => transform.position + new Vector3((s.x - 400) / 50, (s.y - 300) / 50, 0);
    public Vector3 WorldToScreenPoint(Vector3 w) => new((w.x - transform.position.x) * 50 + 400, (w.y - transform.position.y) * 50 + 300, 0);
  }

  public static class Resources {
    public static T Load<T>(string path) where T : Object, new() =>
      File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png")) ? new T { name = path } : null;
  }

  // The host's part: runs frames of the game.
  public static class Engine {
    static HashSet<(Collider2D, Collider2D)> touching = new();

    public static void Run(float seconds, float step = 0.02f) {
      for (float t = 0; t < seconds; t += step) Frame(step);
    }

    public static void Frame(float step) {
      Time.deltaTime = step;
      var live = Object.FindObjectsOfType<Component>();
      foreach (var c in live) if (!c.started && c != null) { c.started = true; Call(c, "Start"); }
      Each(live, "FixedUpdate");
      Physics();
      Each(live, "Update");
      Each(live, "LateUpdate");
      DG.Tweening.Tween.Tick(step);
    }

    static void Each(Component[] live, string method) {
      foreach (var c in live) if (c != null) Call(c, method);
    }

    static void Physics() {
      var cols = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();
      var now = new HashSet<(Collider2D, Collider2D)>();
      for (int i = 0; i < cols.Length; i++)
        for (int j = i + 1; j < cols.Length; j++)
          if (Vector2.Distance(cols[i].transform.position, cols[j].transform.position) < cols[i].radius + cols[j].radius) now.Add((cols[i], cols[j]));
      Send(now.Except(touching), "OnTriggerEnter2D");
      Send(touching.Except(now), "OnTriggerExit2D");
      touching = now;
    }

    static void Send(IEnumerable<(Collider2D, Collider2D)> pairs, string message) {
      foreach (var (a, b) in pairs.ToList()) {
        foreach (var c in a.gameObject.comps.ToList()) if (c != null) Call(c, message, b);
        foreach (var c in b.gameObject.comps.ToList()) if (c != null) Call(c, message, a);
      }
    }

    // Lifecycle and messages are called by name, private ones included; an exception is printed and the frame goes on.
    internal static void Call(object target, string method, params object[] args) =>
      Guard(() => target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args));

    internal static void Guard(Action action) {
      try { action(); } catch (Exception e) { Console.WriteLine(e.InnerException ?? e); }
    }
  }
}

namespace UnityEngine.SceneManagement {
  public struct Scene { public string name; public int buildIndex; }

  public static class SceneManager {
    // The host's: each scene by name, in build order, with the function that builds its objects.
    public static Dictionary<string, Action> scenes = new();
    static string active;
    public static Scene GetActiveScene() => new() { name = active, buildIndex = scenes.Keys.ToList().IndexOf(active) };
    public static void LoadSceneAsync(string name) => LoadScene(name);
    public static void LoadScene(string name) {
      foreach (var g in GameObject.all.ToArray()) Object.Destroy(g);
      active = name;
      scenes[name]();
    }
  }
}

namespace UnityEngine.UI {
  public class Image : Component { public Sprite sprite; public float fillAmount = 1; }
  public class Button : Component { public Action onClick; }
}

namespace UnityEngine.InputSystem {
  public class InputAction {
    internal static List<InputAction> enabled = new();
    internal readonly string control;
    internal float[] value = { };
    public Action<CallbackContext> started, performed, canceled;
    public InputAction(string binding) => control = binding;
    public void Enable() => enabled.Add(this);

    public struct CallbackContext {
      internal float[] value;
      public T ReadValue<T>() => (T)(typeof(T) == typeof(Vector2) ? new Vector2(value[0], value[1]) : (object)value[0]);
    }
  }

  // The stand-in device: the host sets a control (like "<Mouse>/position") to a value.
  public static class InputSystem {
    public static void Set(string control, params float[] value) {
      foreach (var a in InputAction.enabled.Where(a => a.control == control).ToList()) {
        bool was = a.value.Any(v => v != 0), now = value.Any(v => v != 0);
        var context = new InputAction.CallbackContext { value = a.value = value };
        if (now && !was) a.started?.Invoke(context);
        if (now) a.performed?.Invoke(context);
        else if (was) a.canceled?.Invoke(context);
      }
    }
  }
}

namespace TMPro {
  public class TextMeshProUGUI : UnityEngine.Component {
    public static Action<TextMeshProUGUI> changed; // the host's: told of each text that changes
    string shown;
    public string text { get => shown; set { if (shown != value) { shown = value; changed?.Invoke(this); } } }
  }
}

namespace Cinemachine {
  public class LensSettings { public float OrthographicSize = 5; }
  public class CinemachineVirtualCamera : UnityEngine.Component { public LensSettings m_Lens = new(); }
}
