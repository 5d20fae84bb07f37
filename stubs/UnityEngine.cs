// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Transform,
// MonoBehaviour) and its player loop (Engine, Time, Screen, Input, Application, PlayerPrefs, Debug):
// Unity can't run here. Engine is what the host calls: it builds scenes and runs frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
  public class Object
  {
    public string name;
    internal bool destroyed;

    static bool Dead(Object o) { return (object)o == null || o.destroyed; }
    public static implicit operator bool(Object o) { return !Dead(o); }
    public static bool operator ==(Object a, Object b) { return (object)a == (object)b || Dead(a) && Dead(b); }
    public static bool operator !=(Object a, Object b) { return !(a == b); }
    public override bool Equals(object o) { return o is Object b ? this == b : o == null && Dead(this); }
    public override int GetHashCode() { return base.GetHashCode(); }
    public override string ToString() { return name; }

    public static Object Instantiate(Object original) {
      // Only GameObjects can be copied here. Passing a component throws an invalid cast, whereas
      // Unity accepts any object and copies the object that owns it.
      var go = (GameObject)original;
      return Instantiate(original, go.transform.position, go.transform.rotation);
    }

    // Copies the object with its children and components; references inside the copy point at the copy.
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
      var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
      GameObject copy = Copy((GameObject)original, map);
      foreach (Component c in map.Values.OfType<Component>())
        for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
          foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
            object v = f.GetValue(c), to;
            if (v != null && map.TryGetValue(v, out to)) f.SetValue(c, to);
            else if (v is Object[] a && a.Any(e => e != null && map.ContainsKey(e))) {
              var n = (Object[])a.Clone();
              for (int i = 0; i < n.Length; i++) if (n[i] != null && map.TryGetValue(n[i], out to)) n[i] = (Object)to;
              f.SetValue(c, n);
            }
          }
      copy.name = original.name + "(Clone)";
      copy.transform.position = position;
      copy.transform.rotation = rotation;
      Engine.Join(copy);
      if (copy.activeSelf && !Engine.building) Engine.Wake(copy);
      return copy;
    }

    static GameObject Copy(GameObject o, Dictionary<object, object> map) {
      var c = new GameObject(o.name, false) { tag = o.tag, activeSelf = o.activeSelf };
      map[o] = c;
      map[o.transform] = c.transform;
      Transform t = o.transform, ct = c.transform;
      if (t is RectTransform) ct = c.UseRectTransform();
      ct.localPosition = t.localPosition; ct.localRotation = t.localRotation; ct.localScale = t.localScale;
      foreach (Component k in o.components.Skip(1)) {
        // Fields are copied shallowly. Private fields keep their values in the copy, and a list or
        // array holding nothing from the copied tree stays shared with the original. Unity instead
        // gives the copy its own serialized values and leaves non-serialized fields at their
        // defaults.
        var n = (Component)k.MemberwiseClone();
        n.gameObject = c;
        if (n is MonoBehaviour b) b.awoken = b.started = false;
        c.components.Add(n);
        map[k] = n;
      }
      foreach (Transform child in t.children) Copy(child.gameObject, map).transform.SetParent(ct, false);
      return c;
    }

    public static void Destroy(Object obj, float t = 0) {
      if (obj) Engine.destroys.Add(new KeyValuePair<float, Object>(Engine.time + t, obj));
    }
    public static void DontDestroyOnLoad(Object obj) { ((GameObject)obj).keep = true; }
  }

  public class GameObject : Object
  {
    internal List<Component> components = new List<Component>();
    internal bool keep, inScene;
    public string tag = "Untagged";
    public bool activeSelf = true;

    public GameObject(string name) : this(name, true) { }
    internal GameObject(string name, bool join) {
      this.name = name;
      components.Add(new Transform { gameObject = this });
      if (join) Engine.Join(this);
    }

    public Transform transform { get { return (Transform)components[0]; } }
    public GameObject gameObject { get { return this; } }
    public bool activeInHierarchy { get { return activeSelf && (transform.parent ? transform.parent.gameObject.activeInHierarchy : inScene); } }

    internal RectTransform UseRectTransform() {
      Transform t = transform;
      if (t is RectTransform r) return r;
      r = new RectTransform { gameObject = this, localPosition = t.localPosition, localRotation = t.localRotation, localScale = t.localScale };
      components[0] = r;
      foreach (Transform child in t.children.ToArray()) child.SetParent(r, false);
      if (t.parent) t.parent.children[t.parent.children.IndexOf(t)] = r;
      r.parentTransform = t.parentTransform;
      return r;
    }

    public T AddComponent<T>() where T : Component, new() {
      var c = new T { gameObject = this };
      if (c is UI.Graphic) UseRectTransform();
      components.Add(c);
      if (c is MonoBehaviour b && activeInHierarchy && !Engine.building) b.Wake();
      return c;
    }
    public T GetComponent<T>() where T : Component {
      return components.OfType<T>().FirstOrDefault(c => !c.destroyed);
    }

    public void SetActive(bool value) {
      activeSelf = value;
      // Activating runs only Awake here, and deactivating changes just the flag. The OnEnable and
      // OnDisable calls Unity makes never happen in this stub.
      if (activeInHierarchy && !Engine.building) Engine.Wake(this);
    }

    public void SendMessage(string methodName, object value) {
      // When no script has the method, nothing happens. Unity's default for SendMessage logs an
      // error that the message has no receiver.
      foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) b.Call(methodName, value);
    }

    public static GameObject Find(string name) {
      string[] path = name.Split('/');
      foreach (GameObject o in Engine.All(true)) {
        Transform t = o.transform;
        if (o.name != path[0] || path.Length > 1 && t.parent) continue;
        for (int i = 1; t && i < path.Length; i++) t = t.FindChild(path[i]);
        if (t && t.gameObject.activeInHierarchy) return t.gameObject;
      }
      return null;
    }
    public static GameObject[] FindGameObjectsWithTag(string tag) {
      return Engine.All(true).Where(o => o.tag == tag).ToArray();
    }

    public Light light { get { return GetComponent<Light>(); } }
    public AudioSource audio { get { return GetComponent<AudioSource>(); } }
    public Renderer renderer { get { return GetComponent<Renderer>(); } }
    public Collider collider { get { return GetComponent<Collider>(); } }
    public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
  }

  public class Component : Object
  {
    public GameObject gameObject;
    public Transform transform { get { return gameObject.transform; } }
    public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
    public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    public Light light { get { return GetComponent<Light>(); } }
    public AudioSource audio { get { return GetComponent<AudioSource>(); } }
    public Renderer renderer { get { return GetComponent<Renderer>(); } }
    public Collider collider { get { return GetComponent<Collider>(); } }
    public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
  }

  public enum Space { World, Self }

  public class Transform : Component
  {
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;
    internal Transform parentTransform;
    internal List<Transform> children = new List<Transform>();

    public Transform parent { get { return parentTransform; } set { SetParent(value); } }
    public void SetParent(Transform p) { SetParent(p, true); }
    public void SetParent(Transform p, bool worldPositionStays) {
      Vector3 pos = position;
      Quaternion rot = rotation;
      if (parentTransform) parentTransform.children.Remove(this); else Engine.Leave(gameObject);
      parentTransform = p;
      if (p) p.children.Add(this); else Engine.Join(gameObject);
      if (worldPositionStays) { position = pos; rotation = rot; }
    }

    public Vector3 TransformPoint(Vector3 p) {
      Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
      return parent ? parent.TransformPoint(v) : v;
    }
    public Vector3 InverseTransformPoint(Vector3 p) {
      if (parent) p = parent.InverseTransformPoint(p);
      Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
      return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
    }
    public Vector3 position {
      get { return parent ? parent.TransformPoint(localPosition) : localPosition; }
      set { localPosition = parent ? parent.InverseTransformPoint(value) : value; }
    }
    public Quaternion rotation {
      get { return parent ? parent.rotation * localRotation : localRotation; }
      set { localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value; }
    }
    public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

    public Transform FindChild(string name) { return children.FirstOrDefault(c => c.gameObject.name == name); }
    public void SetAsFirstSibling() { if (parent) { parent.children.Remove(this); parent.children.Insert(0, this); } }
    public void SetAsLastSibling() { if (parent) { parent.children.Remove(this); parent.children.Add(this); } }

    public Vector3 TransformDirection(Vector3 v) { return rotation * v; }
    public void Translate(float x, float y, float z) { position += rotation * new Vector3(x, y, z); }
    public void Rotate(Vector3 euler) { localRotation = localRotation * Quaternion.Euler(euler); }
    public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) {
      if (relativeTo == Space.Self) Rotate(new Vector3(x, y, z)); else rotation = Quaternion.Euler(x, y, z) * rotation;
    }
    public void RotateAround(Vector3 point, Vector3 axis, float angle) {
      Quaternion q = Quaternion.AngleAxis(angle, axis);
      position = point + q * (position - point);
      rotation = q * rotation;
    }
    public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }
  }

  // UI objects: positions are screen pixels.
  public class RectTransform : Transform
  {
    public Vector2 sizeDelta = new Vector2(100, 100);
    public Vector2 pivot = new Vector2(0.5f, 0.5f);
  }

  public class Behaviour : Component
  {
    public bool enabled = true;
  }

  public class MonoBehaviour : Behaviour
  {
    internal bool awoken, started;
    static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

    // Calls a method of the script by name, whatever its access; false when there is none.
    internal bool Call(string method, params object[] args) {
      string key = GetType().FullName + "." + method + args.Length;
      MethodInfo m;
      if (!methods.TryGetValue(key, out m)) {
        for (Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
          m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
            .FirstOrDefault(i => i.Name == method && i.GetParameters().Length == args.Length);
        methods[key] = m;
      }
      if (m == null) return false;
      try { m.Invoke(this, args); }
      catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
      return true;
    }

    internal void Wake() {
      if (awoken) return;
      awoken = true;
      Call("Awake");
    }

    int invokesCancelled;
    public void CancelInvoke() { invokesCancelled++; }

    public void Invoke(string methodName, float time) {
      int cancelled = invokesCancelled;
      Engine.invokes.Add(new KeyValuePair<float, Action>(Engine.time + time, () => {
        if (!destroyed && cancelled == invokesCancelled && !Call(methodName))
          Debug.LogError(string.Format("Trying to Invoke method: {0}.{1} couldn't be called.", GetType().Name, methodName));
      }));
    }
  }

  public class HeaderAttribute : Attribute
  {
    public HeaderAttribute(string header) { }
  }

  // The player loop: the host builds scenes with it and runs one frame at a time.
  public static class Engine
  {
    public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    public static bool building;
    public static float time;
    internal static List<GameObject> roots = new List<GameObject>();
    internal static List<KeyValuePair<float, Object>> destroys = new List<KeyValuePair<float, Object>>();
    internal static List<KeyValuePair<float, Action>> invokes = new List<KeyValuePair<float, Action>>();
    internal static string levelToLoad;

    internal static void Join(GameObject o) { if (!o.inScene && !o.transform.parent) { roots.Add(o); o.inScene = true; } }
    internal static void Leave(GameObject o) { roots.Remove(o); o.inScene = false; }

    // Takes a built object out of the scene: nothing on it wakes or updates until Instantiate copies it in.
    public static GameObject Prefab(GameObject o) { Leave(o); return o; }

    // An object and everything under it, children after their parent; only the active ones if asked.
    static IEnumerable<GameObject> Tree(GameObject o, bool activeOnly) {
      if (o.destroyed || activeOnly && !o.activeSelf) yield break;
      yield return o;
      foreach (Transform c in o.transform.children.ToArray())
        foreach (GameObject g in Tree(c.gameObject, activeOnly)) yield return g;
    }
    public static IEnumerable<GameObject> All(bool activeOnly) { return roots.ToArray().SelectMany(r => Tree(r, activeOnly)); }

    static List<MonoBehaviour> Behaviours(IEnumerable<GameObject> objects) {
      return objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
    }

    // Awake for what has not woken yet in an object that is active in the scene.
    internal static void Wake(GameObject o) {
      foreach (MonoBehaviour b in Behaviours(Tree(o, true))) b.Wake();
    }

    // A new game: the world is emptied, the clock reset and the named scene opened.
    public static void Boot(string scene) {
      foreach (GameObject o in roots.ToArray()) Remove(o);
      destroys.Clear(); invokes.Clear();
      levelToLoad = null;
      time = 0;
      Time.timeScale = 1;
      Open(scene);
    }

    static void Open(string scene) {
      Application.loadedLevelName = scene;
      building = true;
      scenes[scene]();
      building = false;
      foreach (GameObject r in roots.ToArray()) Wake(r);
    }

    public static void SendToAll(string method, object value) {
      foreach (MonoBehaviour b in Behaviours(All(true))) if (b.enabled) b.Call(method, value);
    }

    public static void Frame(float dt) {
      Time.deltaTime = dt * Time.timeScale;
      time += Time.deltaTime;
      foreach (MonoBehaviour b in Behaviours(All(true)))
        if (b.awoken && !b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) { b.started = true; b.Call("Start"); }
      foreach (GameObject o in All(true).ToList()) {
        foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToArray())
          if (b.started && b.enabled && !b.destroyed && o.activeInHierarchy) b.Call("FixedUpdate");
        Rigidbody body = o.GetComponent<Rigidbody>();
        if (body && o.activeInHierarchy) body.Step(Time.deltaTime);
      }
      foreach (MonoBehaviour b in Behaviours(All(true)))
        if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) b.Call("Update");
      foreach (var due in invokes.Where(i => i.Key <= time).OrderBy(i => i.Key).ToList()) { invokes.Remove(due); due.Value(); }
      foreach (var due in destroys.Where(d => d.Key <= time).ToList()) { destroys.Remove(due); Remove(due.Value); }
      if (levelToLoad != null) {
        string scene = levelToLoad;
        levelToLoad = null;
        foreach (GameObject o in roots.Where(r => !r.keep).ToArray()) Remove(o);
        Open(scene);
      }
    }

    static void Remove(Object obj) {
      if (obj.destroyed) return;
      var go = obj as GameObject;
      var gone = go ? Tree(go, false).SelectMany(g => g.components.Cast<Object>().Prepend(g)).ToList() : new List<Object> { obj };
      foreach (Object o in gone) {
        if (o is MonoBehaviour b && b.awoken) b.Call("OnDestroy");
        o.destroyed = true;
      }
      if ((object)go != null) { if (go.transform.parent) go.transform.parent.children.Remove(go.transform); else Leave(go); }
      else ((Component)obj).gameObject.components.Remove((Component)obj);
    }
  }

  public static class Time
  {
    public static float deltaTime;
    public static float timeScale = 1;
  }

  public static class Screen
  {
    /// <summary>
    /// These are settable fields here. In Unity, Screen.width and Screen.height are read-only and
    /// come from the device.
    /// </summary>
    public static int width = 720, height = 1280;
  }

  // The touch screen as Unity reports it: the host sets the finger for each frame.
  public static class Input
  {
    public static Vector3 mousePosition, acceleration;
    public static bool held, down, up;
    /// <summary>
    /// The button index is ignored, so every button reports the one finger the host sets. Unity
    /// tells the buttons apart.
    /// </summary>
    public static bool GetMouseButton(int button) { return held; }
    public static bool GetMouseButtonDown(int button) { return down; }
    public static bool GetMouseButtonUp(int button) { return up; }
  }

  public static class Debug
  {
    public static void Log(object message) { Console.WriteLine(message); }
    public static void LogError(object message) { Console.WriteLine("Error: " + message); }
  }

  public static class Handheld
  {
    public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
  }

  public class WWW
  {
    public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
  }

  public static class Application
  {
    public static string loadedLevelName;
    public static void LoadLevel(string name) { Engine.levelToLoad = name; }
    /// <summary>
    /// The URL is only logged. Unity would open it in the device's browser.
    /// </summary>
    public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
  }

  // Kept in PlayerPrefs.txt in the working directory, as a phone keeps them between starts.
  public static class PlayerPrefs
  {
    const string file = "PlayerPrefs.txt";
    static Dictionary<string, object> prefs;
    static Dictionary<string, object> Prefs {
      get {
        if (prefs == null) {
          prefs = new Dictionary<string, object>();
          if (File.Exists(file))
            foreach (string[] l in File.ReadAllLines(file).Select(l => l.Split('\t')))
              prefs[l[0]] = l[1] == "int" ? (object)int.Parse(l[2]) : float.Parse(l[2], CultureInfo.InvariantCulture);
        }
        return prefs;
      }
    }
    public static int GetInt(string key) { object v; return Prefs.TryGetValue(key, out v) && v is int i ? i : 0; }
    public static float GetFloat(string key) { object v; return Prefs.TryGetValue(key, out v) && v is float f ? f : 0; }
    public static void SetInt(string key, int value) { Prefs[key] = value; }
    public static void SetFloat(string key, float value) { Prefs[key] = value; }
    public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
    public static void DeleteAll() { Prefs.Clear(); }
    public static void Save() {
      File.WriteAllLines(file, Prefs.Select(p => string.Format(CultureInfo.InvariantCulture, "{0}\t{1}\t{2}", p.Key, p.Value is int ? "int" : "float", p.Value)));
    }
  }
}
