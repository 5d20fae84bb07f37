// Stand-in for Unity's built-in components and assets (Camera, Physics, Rigidbody, AudioSource, Light,
// Animation, Renderer, Material, RenderSettings, Sprite, Texture, AudioClip) and for UnityEngine.UI
// (Image, RawImage): Unity can't run here. Nothing is drawn or heard; sounds print what plays.
using System;
using System.Linq;

namespace UnityEngine
{
  public class Camera : Behaviour
  {
    public float fieldOfView = 60;

    public static Camera main {
      get {
        return Engine.All(true).Where(o => o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);
      }
    }

    float Tan { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
    float Aspect { get { return (float)Screen.width / Screen.height; } }

    public Ray ScreenPointToRay(Vector3 p) {
      // The ray starts at the camera's position, whereas Unity starts it on the near clip plane.
      var dir = new Vector3((2 * p.x / Screen.width - 1) * Tan * Aspect, (2 * p.y / Screen.height - 1) * Tan, 1);
      return new Ray(transform.position, transform.rotation * dir);
    }
    public Vector3 WorldToScreenPoint(Vector3 p) {
      Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
      return new Vector3((v.x / (v.z * Tan * Aspect) + 1) * Screen.width / 2, (v.y / (v.z * Tan) + 1) * Screen.height / 2, v.z);
    }
  }

  public struct Ray
  {
    public Vector3 origin, direction;
    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
  }

  public struct RaycastHit
  {
    public Collider collider;
    public float distance;
    public Transform transform { get { return collider.transform; } }
  }

  public class Collider : Behaviour
  {
    // Where the ray first meets the collider, or a negative number.
    internal virtual float Hit(Ray ray) { return -1; }
  }

  public class SphereCollider : Collider
  {
    public float radius = 0.5f;

    internal override float Hit(Ray ray) {
      Vector3 o = ray.origin - transform.position;
      float b = Vector3.Dot(o, ray.direction), c = Vector3.Dot(o, o) - radius * radius, d = b * b - c;
      if (d < 0) return -1;
      float t = -b - (float)Math.Sqrt(d);
      // From inside the sphere this returns the exit distance, so Physics.Raycast hits a collider
      // that contains the ray's origin, which Unity's raycasts do not detect.
      return t >= 0 ? t : -b + (float)Math.Sqrt(d);
    }
  }

  public static class Physics
  {
    // The nearest enabled collider on an active object along the ray.
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) {
      var ray = new Ray(origin, direction);
      hitInfo = Engine.All(true).SelectMany(o => o.components.OfType<Collider>())
        .Where(c => c.enabled && !c.destroyed)
        .Select(c => new RaycastHit { collider = c, distance = c.Hit(ray) })
        .Where(h => h.distance >= 0).OrderBy(h => h.distance).FirstOrDefault();
      return hitInfo.collider != null;
    }
  }

  public class Rigidbody : Component
  {
    public Vector3 velocity, angularVelocity;
    public bool isKinematic;

    public void AddForce(Vector3 force) { velocity += force * Time.deltaTime; }
    public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
    public void AddTorque(Vector3 torque) { angularVelocity += torque * Time.deltaTime; }

    /// <summary>
    /// No gravity or drag is applied here, whereas a Unity Rigidbody falls under gravity by
    /// default.
    /// </summary>
    internal void Step(float dt) {
      if (isKinematic) { velocity = angularVelocity = Vector3.zero; return; }
      transform.position += velocity * dt;
      if (angularVelocity != Vector3.zero)
        transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
    }
  }

  public class AudioClip : Object { }
  public class Sprite : Object { }
  public class Texture : Object { }

  public class AudioSource : Behaviour
  {
    public AudioClip clip;
    public float volume = 1, pitch = 1;
    public bool loop, isPlaying;

    public void Play() {
      // isPlaying stays true until Stop is called, whereas in Unity it turns false when a clip
      // that does not loop ends.
      isPlaying = true;
      Debug.Log(string.Format("Sound: {0} on {1}", clip ? clip.name : "nothing", gameObject.name));
    }
    public void Stop() { isPlaying = false; }
  }

  public class Light : Behaviour
  {
    public float intensity = 1;
    public Color color = Color.white;
  }

  public class Animation : Behaviour
  {
    public bool isPlaying;
    public void Play() { isPlaying = true; }
    public void Stop() { isPlaying = false; }
  }

  public class Material : Object
  {
    public Color color = Color.white;
  }

  public class Renderer : Component
  {
    Material shared;
    bool own;

    // Reading it gives this renderer its own copy, as in Unity.
    public Material material {
      get {
        if (shared && !own) { shared = new Material { name = shared.name, color = shared.color }; own = true; }
        return shared;
      }
      set { shared = value; own = false; }
    }
  }

  public class MeshRenderer : Renderer { }

  public enum FogMode { Linear = 1, Exponential, ExponentialSquared }

  public static class RenderSettings
  {
    public static bool fog;
    public static Color fogColor, ambientLight;
    public static FogMode fogMode;
    public static float fogDensity, fogStartDistance, fogEndDistance;
    public static Material skybox;
  }

  public class GUIStyle { }
}

namespace UnityEngine.UI
{
  public class Graphic : MonoBehaviour
  {
    public Color color = Color.white;
    public RectTransform rectTransform { get { return (RectTransform)transform; } }
  }

  public class Image : Graphic
  {
    public Sprite sprite;
  }

  public class RawImage : Graphic
  {
    public Texture texture;
  }
}
