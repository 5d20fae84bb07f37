// The host's part of the game, as Unity and the phone would do it: it builds the scenes "Load" and "Main"
// with the objects, components and inspector values the scripts look up (art and sounds are blank named
// placeholders), runs 30 frames a second on a 720x1280 screen and turns typed lines into touches.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
  /// <summary>
  /// Every frame advances the clock by this fixed step, so seconds become frame counts: "wait 2"
  /// runs RoundToInt(2 / (1/30)) = 60 frames.
  /// </summary>
  const float dt = 1 / 30f;
  /// <summary>
  /// Maps each button object of the current scene to the script method its UI click would call.
  /// Each scene builder clears it, and the "click" command reads it.
  /// </summary>
  static readonly Dictionary<GameObject, Action> clicks = new Dictionary<GameObject, Action>();
  /// <summary>
  /// The number of arguments each command needs. Commands not listed here, such as pause, resume
  /// and show, take none.
  /// </summary>
  static readonly Dictionary<string, int> needs = new Dictionary<string, int> { { "tap", 2 }, { "swipe", 4 }, { "hold", 3 }, { "wait", 1 }, { "tilt", 1 }, { "click", 1 } };

  /// <summary>
  /// Each line on standard input is one command. PlayerPrefs are written to disk only once input
  /// ends.
  /// </summary>
  public static void Main() {
    Start();
    string line;
    while ((line = Console.ReadLine()) != null) Run(line);
    PlayerPrefs.Save();
  }

  public static void Start() {
    // The host fixes the portrait screen size and a level device before any scene exists, so the
    // first Awake calls already see them.
    Screen.width = 720;
    Screen.height = 1280;
    Input.acceleration = Vector3.zero;
    // The scene builders are registered by name so that Application.LoadLevel("Main") from a
    // script can open the main scene later.
    Engine.scenes["Load"] = LoadScene;
    Engine.scenes["Main"] = MainScene;
    Engine.Boot("Load");
  }

  public static void Run(string line) {
    // A null separator splits on any whitespace, and empty entries are dropped, so "tap   10 20"
    // gives three words.
    string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
    if (w.Length == 0) return;
    // Each accepted command is echoed, so the output shows which input caused which log lines.
    Console.WriteLine("> " + line.Trim());
    // A listed command with no more words than its entry is turned into help. "tap 100" has 2
    // words, which is not more than 2, so it prints the usage, while "tap 100 200" goes through.
    // This also keeps every n[i] read below in range.
    if (needs.TryGetValue(w[0], out int need) && w.Length <= need) w[0] = "help";
    // Words that are not numbers become 0. For "click" this makes n[0] a 0 that is never used,
    // since the name is read from w[1].
    float[] n = w.Skip(1).Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0).ToArray();
    switch (w[0]) {
    // With zero seconds the touch is just a down frame followed by an up frame at the same point.
    case "tap": Touch(new Vector3(n[0], n[1]), new Vector3(n[0], n[1]), 0); break;
    // A swipe lasts 0.2 s, which is RoundToInt(0.2 × 30) = 6 moving frames.
    case "swipe": Touch(new Vector3(n[0], n[1]), new Vector3(n[2], n[3]), 0.2f); break;
    case "hold": Touch(new Vector3(n[0], n[1]), new Vector3(n[0], n[1]), n[2]); break;
    // The finger stays up for every waited frame. A time under half a frame, or a negative one,
    // rounds to 0 and runs no frame at all.
    case "wait": for (int i = Mathf.RoundToInt(n[0] / dt); i > 0; i--) Frame(false, false, false); break;
    // Only the z axis of the accelerometer is set, and x and y become 0. The value holds until the
    // next tilt command.
    case "tilt": Input.acceleration = new Vector3(0, 0, n[0]); break;
    case "pause": Engine.SendToAll("OnApplicationPause", true); break;
    case "resume": Engine.SendToAll("OnApplicationPause", false); break;
    case "show": Show(); break;
    case "click":
      // Only a registered button that still exists, is named as typed and is active in the
      // hierarchy counts. If several match, the first registered one wins.
      GameObject button = clicks.Keys.FirstOrDefault(b => b && b.name == w[1] && b.activeInHierarchy);
      if (!button) { Console.WriteLine("no button " + w[1] + " on screen"); break; }
      // The finger touches the button's own position. Its action runs only while an active object
      // named EventSystem exists; otherwise this is a bare tap.
      Touch(button.transform.position, button.transform.position, 0, GameObject.Find("EventSystem") ? clicks[button] : null);
      break;
    default: Console.WriteLine("commands: tap X Y, swipe X1 Y1 X2 Y2, hold X Y SECONDS, click NAME, wait SECONDS, pause, resume, tilt Z, show"); break;
    }
  }

  // The finger goes down at a, slides to b over the seconds, then lifts; a UI click happens as it lifts.
  static void Touch(Vector3 a, Vector3 b, float seconds, Action click = null) {
    // The finger starts at a, and the first frame reports it as both held and just put down.
    Input.mousePosition = a;
    Frame(true, true, false);
    // A swipe of 0.2 s gives 6 frames, at 1/6, 2/6 … 6/6 of the way, so the last one lands exactly
    // on b. When frames is 0 the loop never runs, so the division never sees zero.
    int frames = Mathf.RoundToInt(seconds / dt);
    for (int i = 1; i <= frames; i++) {
      Input.mousePosition = Vector3.Lerp(a, b, (float)i / frames);
      Frame(true, false, false);
    }
    // The UI click fires after the last held frame and before the lifting frame, so its effects
    // are already in place when scripts see the finger go up.
    if (click != null) click();
    Frame(false, false, true);
  }

  // One frame with the finger held, put down or lifted.
  public static void Frame(bool held, bool down, bool up) {
    // The flags stay as set here until the next Frame call, so scripts that poll Input between
    // frames see this frame's finger.
    Input.held = held; Input.down = down; Input.up = up;
    Engine.Frame(dt);
  }

  static void Show() {
    // Every active UI graphic is listed with the name of its sprite, or of its texture for a raw
    // image, or "-" when it has none. Its alpha is printed too, so faded-out elements can be told
    // apart.
    foreach (GameObject o in Engine.All(true)) {
      Graphic g = o.GetComponent<Graphic>();
      if (g) {
        Object art = g is Image ? (Object)((Image)g).sprite : ((RawImage)g).texture;
        Console.WriteLine("screen: {0} {1} at {2} alpha {3:0.00}", o.name, art ? art.name : "-", (Vector2)o.transform.position, g.color.a);
      }
    }
    Camera eye = Camera.main;
    if (!eye) return;
    // World objects with a renderer or collider are printed only if the main camera projects them
    // in front of it and inside the 720×1280 screen.
    foreach (GameObject o in Engine.All(true).Where(o => o.GetComponent<Renderer>() || o.GetComponent<Collider>())) {
      Vector3 p = eye.WorldToScreenPoint(o.transform.position);
      if (p.z > 0 && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height)
        Console.WriteLine("view: {0} at {1}, {2:0.0} away", o.name, (Vector2)p, Vector3.Distance(o.transform.position, eye.transform.position));
    }
  }

  // Scene building

  static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0) {
    var o = new GameObject(name);
    // The parent is attached before the position is set, and attaching keeps the world position.
    // So x, y and z are world coordinates, not offsets from the parent.
    if (parent) o.transform.SetParent(parent.transform);
    o.transform.position = new Vector3(x, y, z);
    return o;
  }
  /// <summary>
  /// The default position is the centre of the 720×1280 screen. The sprite takes the object's name,
  /// so "show" reports it under that name.
  /// </summary>
  static GameObject Ui(string name, GameObject parent, float x = 360, float y = 640, bool active = true) {
    GameObject o = Make(name, parent, x, y);
    o.AddComponent<Image>().sprite = Art<Sprite>(name);
    // During scene building, activating or deactivating wakes nothing. An object built inactive
    // stays asleep until a script activates it.
    o.SetActive(active);
    return o;
  }
  /// <summary>
  /// A blank asset that carries only a name, so logs and "show" can tell the assets apart.
  /// </summary>
  static T Art<T>(string name) where T : Object, new() { return new T { name = name }; }
  static T[] Art<T>(params string[] names) where T : Object, new() { return names.Select(Art<T>).ToArray(); }
  static void Click(GameObject button, Action action) { clicks[button] = action; }

  static void LoadScene() {
    // This drops the previous scene's buttons, so "click" can't reach destroyed objects by name.
    clicks.Clear();
    // Taken out of the scene at once, so this stays asleep and receives no updates until it is
    // copied with Instantiate.
    GameObject flurry = Engine.Prefab(new GameObject("Flurry"));
    GameObject canvas = Make("Canvas");
    Ui("Background", canvas);
    GameObject logo = Ui("Logo", canvas, 360, 900);
    GameObject start = Ui("ButtonStart", canvas, 360, 400), achievement = Ui("ButtonAchievement", canvas, 360, 250);
    // The logo and both buttons start fully transparent.
    foreach (GameObject faded in new[] { logo, start, achievement }) faded.GetComponent<Image>().color = new Color(1, 1, 1, 0);
    Ui("Loading", canvas);
    Load load = Make("Load").AddComponent<Load>();
    load.flurryPrefab = flurry;
    load.canvas = canvas;
    load.eventSystem = Make("EventSystem");
    load.tappedSprite = Art<Sprite>("tapped");
    load.selectSE = Art<AudioClip>("select");
    Click(start, load.TapStart);
    Click(achievement, load.TapAchievement);
    GameObject camera1 = Make("TitleCamera1", null, 0, 1, 3), camera2 = Make("TitleCamera2", null, 0, 1, 0);
    camera1.AddComponent<Camera>(); camera1.AddComponent<Camera1>();
    camera2.AddComponent<Camera>(); camera2.AddComponent<Camera2>();
    Make("CameraSwitcher").AddComponent<CameraSwitcher>().cameras = new[] { camera1, camera2 };
  }

  static void MainScene() {
    clicks.Clear();
    GameObject player = Make("Player");
    // The camera is a child of the player, so it moves with it. The tag is the one Unity's
    // Camera.main looks for, and "show" depends on it.
    GameObject eye = Make("MainCamera", player);
    eye.tag = "MainCamera";
    eye.AddComponent<Camera>().fieldOfView = 60;
    eye.AddComponent<BlurEffect>();
    GameObject spot = Make("Spotlight", player);
    // The spotlight carries both the game's own Light script and Unity's Light component.
    spot.AddComponent<global::Light>();
    spot.AddComponent<UnityEngine.Light>();
    Make("OfudaParticle", player).SetActive(false);

    GameObject canvas = Make("Canvas");
    Ui("Mabuta1", canvas); Ui("Mabuta2", canvas);
    Ui("Compass", canvas, 620, 1180).AddComponent<Compass>().player = player;
    Ui("CompassArrow", canvas, 620, 1180);
    GameObject panel = Ui("Panel", canvas);
    Ui("Panic", canvas, 360, 640, false).AddComponent<Panic>();
    Ui("Pause", canvas, 360, 640, false);
    Ui("Blood1", canvas); Ui("Blood2", canvas);
    GameObject tappedGhost = Ui("TappedGhost", canvas);
    GameObject sample = Make("OfudaSample", canvas, 360, 640);
    sample.AddComponent<RawImage>().texture = Art<Texture>("ofuda");
    sample.SetActive(false);
    GameObject preview = Ui("Preview", canvas);
    GameObject result = Make("Result", canvas);
    string[] buttons = { "Back", "Retry", "Feed", "Tweet", "Line" };
    for (int i = 0; i < buttons.Length; i++) {
      // Five buttons sit in a row at x = 72, 216, 360, 504 and 648, one per fifth of the 720-pixel
      // width. Each button's type is its index cast to the enum, so the order of names pairs with
      // enum values 0 to 4.
      global::Button button = Ui(buttons[i], result, 144 * i + 72, 192).AddComponent<global::Button>();
      button.type = (global::Button.ButtonType)i;
      button.clickSE = Art<AudioClip>("click");
      Click(button.gameObject, button.Action);
    }
    GameObject score = Make("Score", canvas, 360, 500);
    Score digits = score.AddComponent<Score>();
    // The sprite at index d is named after the digit d.
    digits.numeric = Art<Sprite>("0", "1", "2", "3", "4", "5", "6", "7", "8", "9");
    digits.min = Art<Sprite>("min");
    digits.sec = Art<Sprite>("sec");
    string[] places = { "1000", "100", "10", "1", "0.1", "0.01" };
    // Six digit slots sit under Score at x = 210, 270 … 510, named after their place values.
    for (int i = 0; i < places.Length; i++) Ui(places[i], score, 210 + 60 * i, 500);
    GameObject enemies = Make("Enemies"), fields = Make("Fields");
    // Without this object, "click" would touch buttons but never call their actions.
    Make("EventSystem");

    GameObject controllerObject = Make("Controller");
    controllerObject.AddComponent<AudioSource>();
    Controller c = controllerObject.AddComponent<Controller>();
    c.player = player; c.enemies = enemies; c.fields = fields; c.canvas = canvas;
    c.preview = preview; c.result = result; c.score = score;
    // The field prefabs and their name sprites share the same order: office, tunnel, grave.
    c.fieldPrefab = new[] { Office(), Tunnel(), Grave() };
    c.fieldNameSprites = Art<Sprite>("office", "tunnel", "grave");
    c.achievementSprites = Art<Sprite>("medalNone", "medal");
    c.tappedSprite = Art<Sprite>("tapped");
    c.tappedGhost = tappedGhost;
    c.ofudaPrefab = OfudaPrefab();
    c.enemyPrefab = new[] { Ghost("Normal", Enemy.EnemyType.Normal), Ghost("Blink", Enemy.EnemyType.Blink) };
    c.blockerPrefab = BlockerPrefab();
    GameObject hitodama = Make("Hitodama");
    hitodama.AddComponent<MeshRenderer>().material = Art<Material>("hitodama");
    c.hitodamaPrefab = Engine.Prefab(hitodama);
    GameObject kill = Make("Kill");
    kill.AddComponent<AudioSource>();
    c.killPrefab = Engine.Prefab(kill);
    c.selectBGM = Art<AudioClip>("selectBGM"); c.stageBGM = Art<AudioClip>("stageBGM");
    c.swipeSE = Art<AudioClip>("swipe"); c.tapSE = Art<AudioClip>("tap"); c.achievementSE = Art<AudioClip>("achievement");
    c.selectSE = Art<AudioClip>("select1", "select2"); c.endSE = Art<AudioClip>("scream1", "scream2");
    c.clearSE = Art<AudioClip>("clear"); c.killSE = Art<AudioClip>("kill"); c.blockSE = Art<AudioClip>("block"); c.panicSE = Art<AudioClip>("panic");
    c.tutorialSprite = Art<Sprite>("tutorial");
    c.infoSprites = Art<Sprite>("clear", "gameOver", "mail", "target30", "target40", "target45", "target50", "target55", "target60", "target65", "target70", "target75", "target80");
    c.guideSprites = Art<Sprite>("swipeMenu", "swipePlayer", "tap");
    c.ofudaTexture = Art<Texture>("ofuda");
    c.ofudaSprite = Art<Sprite>("ofuda");
    c.timePartition = new[] { 30, 40, 50, 60, 70 };
    Click(panel, c.GetTrueResult);
  }

  /// <summary>
  /// Fog is always black. The ambient value becomes an equal grey, such as 0.5 → (0.5, 0.5, 0.5).
  /// The skybox is named after the field, for example "OfficeSky".
  /// </summary>
  static Field Field(GameObject o, bool fog, FogMode mode, float density, float start, float end, float ambient) {
    Field f = o.AddComponent<Field>();
    f.fog = fog; f.fogMode = mode; f.fogDensity = density; f.fogStartDistance = start; f.fogEndDistance = end;
    f.fogColor = Color.black;
    f.ambientLight = new Color(ambient, ambient, ambient);
    f.skybox = Art<Material>(o.name + "Sky");
    return f;
  }

  static GameObject Office() {
    GameObject o = Make("Office");
    Field(o, false, FogMode.Exponential, 0.1f, 0, 0, 0.5f);
    Office office = o.AddComponent<Office>();
    office.floorLight = Make("FloorLight", o, 0, 2, 0);
    office.roomLight1 = Make("RoomLight1", o, -3, 2, 3);
    office.roomLight2 = Make("RoomLight2", o, 3, 2, 3);
    foreach (GameObject light in new[] { office.floorLight, office.roomLight1, office.roomLight2 }) light.AddComponent<UnityEngine.Light>();
    office.spotLight = Make("SpotLight", o, 0, 2, -3);
    office.lightNoise = Make("LightNoise", o, 0, 2, -3);
    office.lightNoise.AddComponent<AudioSource>();
    office.door1 = Door(o, "Door1", -1, 90);
    office.door2 = Door(o, "Door2", 1, -90);
    office.dryIce = Make("DryIce", o, 0, -1, 6);
    office.poster = Make("Poster", o, 4, 0.5f, 0);
    office.poster.AddComponent<MeshRenderer>();
    office.ghost = Make("Ghosts", o);
    // The loop takes i = -1 and 1, so it makes two ghosts at x = -1 and x = 1, 8 units ahead.
    for (int i = -1; i <= 1; i += 2) {
      GameObject ghost = Make("OfficeGhost", office.ghost, i, 0, 8);
      ghost.AddComponent<MeshRenderer>().material = Art<Material>("officeGhost");
      ghost.AddComponent<OfficeGhost>();
    }
    office.smoker = Make("Smoker", o, 0, 1, -3);
    office.ashtray = Make("Ashtray", o, 2, -0.5f, -2);
    office.ashtray.AddComponent<Rigidbody>();
    office.ashtray.AddComponent<AudioSource>().clip = Art<AudioClip>("ashtray");
    office.posterMaterial1 = Art<Material>("poster1");
    office.posterMaterial2 = Art<Material>("poster2");
    office.lightSE = Art<AudioClip>("lightNoise1", "lightNoise2");
    // Each field is returned as a prefab outside the scene, so none of its scripts wake until it
    // is instantiated.
    return Engine.Prefab(o);
  }

  static GameObject Door(GameObject office, string name, float x, float angle) {
    GameObject door = Make(name, office, x, 0, 6);
    OfficeDoor d = door.AddComponent<OfficeDoor>();
    // The pivot lies half a unit further out than the door: Door1 at x = -1 turns about x = -1.5,
    // and Door2 at x = 1 turns about x = 1.5. The two opposite angles swing the doors in mirror
    // image.
    d.pivot = new Vector3(x * 1.5f, 0, 6);
    d.angle = angle;
    d.speed = 60;
    door.AddComponent<AudioSource>().clip = Art<AudioClip>("creak");
    return door;
  }

  static GameObject Tunnel() {
    GameObject o = Make("Tunnel");
    Field(o, true, FogMode.Exponential, 0.15f, 0, 0, 0.2f);
    Tunnel tunnel = o.AddComponent<Tunnel>();
    tunnel.can = Make("Can", o, 10, -0.9f, -3);
    tunnel.can.AddComponent<Rigidbody>();
    tunnel.can.AddComponent<MeshRenderer>().material = Art<Material>("can");
    tunnel.can.AddComponent<TunnelCan>();
    tunnel.lights = new[] { Make("EntranceLight1", o, -2, 2, -10), Make("EntranceLight2", o, 2, 2, -10) };
    foreach (GameObject light in tunnel.lights) light.AddComponent<Animation>();
    return Engine.Prefab(o);
  }

  static GameObject Grave() {
    GameObject o = Make("Grave");
    // Linear fog here runs from 5 to 30 units, so the density argument is passed as 0.
    Field(o, true, FogMode.Linear, 0, 5, 30, 0.3f);
    o.AddComponent<Grave>().skybox = Art<Material>("graveSky", "graveSkyRed");
    return Engine.Prefab(o);
  }

  static GameObject Ghost(string name, Enemy.EnemyType type) {
    GameObject o = Make(name);
    Enemy enemy = o.AddComponent<Enemy>();
    enemy.enemyType = type;
    // The two materials take the ghost's name with 1 and 2 appended, for example "Normal1" and
    // "Normal2".
    enemy.materials = Art<Material>(name + "1", name + "2");
    o.AddComponent<MeshRenderer>();
    o.AddComponent<AudioSource>().clip = Art<AudioClip>("ghostVoice");
    o.AddComponent<SphereCollider>();
    return Engine.Prefab(o);
  }

  static GameObject OfudaPrefab() {
    GameObject o = Make("Ofuda");
    o.AddComponent<SphereCollider>();
    Make("OfudaImage", o).AddComponent<MeshRenderer>().material = Art<Material>("ofuda");
    Make("Particle", o).SetActive(false);
    return Engine.Prefab(o);
  }

  static GameObject BlockerPrefab() {
    GameObject o = Make("Blocker");
    Ui("Image", o);
    GameObject damaged = Ui("Damaged", o);
    // The damaged overlay starts fully transparent over the plain blocker image.
    damaged.GetComponent<Image>().color = new Color(1, 1, 1, 0);
    damaged.AddComponent<Damaged>();
    return Engine.Prefab(o);
  }
}
