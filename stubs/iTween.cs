// Stand-in for iTween, the tween library (a plug-in of the Unity project): each call adds a tween component
// to its target that moves a value linearly from where it is when the delay ends to its goal over "time"
// (1 s when not given) or at "speed" units a second, and ends on the exact goal.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
  Func<Vector3> get;
  Action<Vector3> set;
  Func<Vector3, Vector3> goal;
  float delay, time, speed, elapsed;
  bool running;
  Vector3 from, to;

  public static Hashtable Hash(params object[] args) {
    var h = new Hashtable();
    // An odd number of arguments silently drops the last one here, whereas iTween's Hash logs an
    // error for an odd count.
    for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
    return h;
  }

  static float Arg(Hashtable h, string key, float otherwise) { return h.Contains(key) ? Convert.ToSingle(h[key]) : otherwise; }
  static Vector3 Axes(Hashtable h, Vector3 v) { return new Vector3(Arg(h, "x", v.x), Arg(h, "y", v.y), Arg(h, "z", v.z)); }

  static void Launch(GameObject target, Hashtable h, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> goal) {
    iTween t = target.AddComponent<iTween>();
    t.get = get; t.set = set; t.goal = goal;
    // Only delay, time and speed are read, and keys such as easetype, looptype and oncomplete are
    // ignored, so no completion callback fires and nothing loops.
    t.delay = Arg(h, "delay", 0);
    t.time = Arg(h, "time", 1);
    t.speed = Arg(h, "speed", 0);
  }

  // A tween that adds its amounts bit by bit, as the By calls do.
  static void LaunchBy(GameObject target, Hashtable h, Vector3 amounts, Action<Vector3> add) {
    Vector3 done = Vector3.zero;
    Launch(target, h, () => Vector3.zero, v => { add(v - done); done = v; }, v => amounts);
  }

  // A From call: the value jumps to the given one now and tweens back to where it was.
  static void LaunchFrom(GameObject target, Hashtable h, Func<Vector3> get, Action<Vector3> set, Vector3 start) {
    Vector3 back = get();
    set(start);
    Launch(target, h, get, set, v => back);
  }

  void Update() {
    elapsed += Time.deltaTime;
    if (elapsed < delay) return;
    if (!running) {
      running = true;
      from = get();
      to = goal(from);
      if (speed > 0) time = Vector3.Distance(from, to) / speed;
    }
    // Progress is used as it is, which is a linear ease, whereas iTween eases with easeOutExpo
    // unless told otherwise.
    float p = time > 0 ? Mathf.Clamp01((elapsed - delay) / time) : 1;
    set(p >= 1 ? to : Vector3.Lerp(from, to, p));
    if (p >= 1) { enabled = false; Destroy(this); }
  }

  public static void Stop(GameObject target) {
    foreach (iTween t in target.components.OfType<iTween>().ToArray()) { t.enabled = false; Destroy(t); }
  }

  public static void ValueTo(GameObject target, Hashtable h) {
    // Only numeric from and to values work here, through Convert.ToSingle, whereas iTween's
    // ValueTo also tweens Vector2, Vector3, Color and Rect values.
    string message = (string)h["onupdate"];
    Launch(target, h, () => new Vector3(Arg(h, "from", 0), 0, 0), v => target.SendMessage(message, v.x), v => new Vector3(Arg(h, "to", 0), 0, 0));
  }

  public static void MoveTo(GameObject target, Hashtable h) {
    Launch(target, h, () => target.transform.position, v => target.transform.position = v, v => Axes(h, v));
  }
  public static void MoveTo(GameObject target, Vector3 position, float time) {
    MoveTo(target, Hash("x", position.x, "y", position.y, "z", position.z, "time", time));
  }
  public static void MoveBy(GameObject target, Hashtable h) {
    LaunchBy(target, h, Axes(h, Vector3.zero), d => target.transform.Translate(d.x, d.y, d.z));
  }

  public static void ScaleTo(GameObject target, Hashtable h) {
    Launch(target, h, () => target.transform.localScale, v => target.transform.localScale = v, v => Axes(h, v));
  }
  public static void ScaleBy(GameObject target, Hashtable h) {
    Launch(target, h, () => target.transform.localScale, v => target.transform.localScale = v, v => Vector3.Scale(v, Axes(h, Vector3.one)));
  }

  public static void RotateTo(GameObject target, Hashtable h) {
    Launch(target, h, () => target.transform.eulerAngles, v => target.transform.eulerAngles = v, v => {
      Vector3 e = Axes(h, v);
      return v + new Vector3(Mathf.DeltaAngle(v.x, e.x), Mathf.DeltaAngle(v.y, e.y), Mathf.DeltaAngle(v.z, e.z));
    });
  }
  public static void RotateTo(GameObject target, Vector3 rotation, float time) {
    RotateTo(target, Hash("x", rotation.x, "y", rotation.y, "z", rotation.z, "time", time));
  }
  // Amounts in turns.
  public static void RotateBy(GameObject target, Hashtable h) {
    LaunchBy(target, h, Axes(h, Vector3.zero) * 360, d => target.transform.Rotate(d));
  }

  // Shakes by up to the amounts, less and less, and ends where it began.
  public static void ShakePosition(GameObject target, Hashtable h) {
    Vector3 start = target.transform.position, amount = Axes(h, Vector3.zero);
    Launch(target, h, () => Vector3.one, v => target.transform.position = start + Vector3.Scale(amount, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f))) * v.x, v => Vector3.zero);
  }

  static Vector3 Alpha(GameObject target) { return new Vector3(target.renderer.material.color.a, 0, 0); }
  static void SetAlpha(GameObject target, Vector3 v) { Color c = target.renderer.material.color; c.a = v.x; target.renderer.material.color = c; }
  public static void FadeTo(GameObject target, Hashtable h) {
    Launch(target, h, () => Alpha(target), v => SetAlpha(target, v), v => new Vector3(Arg(h, "a", v.x), 0, 0));
  }
  public static void FadeFrom(GameObject target, Hashtable h) {
    LaunchFrom(target, h, () => Alpha(target), v => SetAlpha(target, v), new Vector3(Arg(h, "a", 1), 0, 0));
  }

  static Vector3 Audio(GameObject target) { return new Vector3(target.audio.volume, target.audio.pitch, 0); }
  static void SetAudio(GameObject target, Vector3 v) { target.audio.volume = v.x; target.audio.pitch = v.y; }
  public static void AudioTo(GameObject target, Hashtable h) {
    Launch(target, h, () => Audio(target), v => SetAudio(target, v), v => new Vector3(Arg(h, "volume", v.x), Arg(h, "pitch", v.y), 0));
  }
  public static void AudioTo(GameObject target, float volume, float pitch, float time) {
    AudioTo(target, Hash("volume", volume, "pitch", pitch, "time", time));
  }
  public static void AudioFrom(GameObject target, Hashtable h) {
    Vector3 now = Audio(target);
    LaunchFrom(target, h, () => Audio(target), v => SetAudio(target, v), new Vector3(Arg(h, "volume", now.x), Arg(h, "pitch", now.y), 0));
  }
}
