/*
 * Runs the title screen. Awake sets up a persistent prefab object and wires the Storage component
 * into the SocialManager. Start shows the title UI and begins the fade and shake animations. The
 * tap handlers play feedback through TapAction, then either swap to the loading view and load the
 * "Main" scene, or open achievements after a delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class Load : MonoBehaviour {

  public GameObject flurryPrefab;
  public GameObject canvas;
  public GameObject eventSystem;
  public GameObject se;
  public Sprite     tappedSprite;
  public AudioClip  selectSE;

  private Storage storageController;
  private SocialManager googlePlayManager;

  void Awake() {
    // The name check keeps the persistent object from being instantiated again when this scene
    // reloads.
    if (GameObject.Find("Flurry") == null) {
      GameObject flurryObj = (GameObject)Instantiate(flurryPrefab);

      flurryObj.name = "Flurry";
      DontDestroyOnLoad(flurryObj);
    }

    storageController  = gameObject.AddComponent<Storage>();
    googlePlayManager  = gameObject.AddComponent<SocialManager>();

    // SocialManager needs the storage reference before any ShowAchievements call.
    googlePlayManager.storageController = storageController;
  }

  // Use this for initialization
  void Start() {
    canvas.transform.FindChild("Background").gameObject.SetActive(true);
    canvas.transform.FindChild("Logo").gameObject.SetActive(true);
    canvas.transform.FindChild("ButtonStart").gameObject.SetActive(true);
    canvas.transform.FindChild("ButtonAchievement").gameObject.SetActive(true);
    canvas.transform.FindChild("Loading").gameObject.SetActive(false);

    // Logo animates over 0 to 3s. Buttons fade in from 2.5s to 3.2s, near the end of their 3s and
    // 3.1s shakes.
    iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 3f, "onupdate", "AnimationLogo"));
    iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.7f, "delay", 2.5f, "onupdate", "AnimationBanner"));
    iTween.ShakePosition(canvas.transform.FindChild("ButtonStart").gameObject, iTween.Hash("x", 100, "y", 100, "time", 3.1f));
    iTween.ShakePosition(canvas.transform.FindChild("ButtonAchievement").gameObject, iTween.Hash("x", 100, "y", 100, "time", 3f));
  }

  private void AnimationLogo(float val) {
    Image logoImage = canvas.transform.FindChild("Logo").GetComponent<Image>();
    Color imageColor = logoImage.color;

    // Scale goes from 1.3 at val 0 to 1.0 at val 1. Alpha is val*1.2, so it reaches 1 at val of
    // about 0.83, roughly 2.5s in.
    logoImage.rectTransform.localScale = Vector3.one * (1.3f - val * 0.3f);
    imageColor.a = val * 1.2f;
    logoImage.color = imageColor;
  }

  private void AnimationBanner(float val) {
    Image startImage = canvas.transform.FindChild("ButtonStart").GetComponent<Image>();
    Image achievementImage = canvas.transform.FindChild("ButtonAchievement").GetComponent<Image>();
    // Both buttons take the start button's colour with the new alpha.
    Color imageColor = startImage.color;

    imageColor.a = val;
    startImage.color = imageColor;
    achievementImage.color = imageColor;
  }

  public void TapStart() {
    TapAction();
    Invoke("ShowLoading", 0.2f);
    Invoke("Loading", 0.5f);
  }

  private void ShowLoading() {
    canvas.transform.FindChild("Background").gameObject.SetActive(false);
    canvas.transform.FindChild("Logo").gameObject.SetActive(false);
    canvas.transform.FindChild("ButtonStart").gameObject.SetActive(false);
    canvas.transform.FindChild("ButtonAchievement").gameObject.SetActive(false);
    canvas.transform.FindChild("Loading").gameObject.SetActive(true);
  }

  private void Loading() {
    Application.LoadLevel("Main");
  }

  public void TapAchievement() {
    TapAction();
    Invoke("ShowAchievements", 0.5f);
  }

  private void ShowAchievements() {
    googlePlayManager.ShowAchievements();
  }

  private void TapAction() {
    // Turning off the event system blocks further taps for 2 seconds, until TapRelease.
    eventSystem.SetActive(false);
    Invoke("TapRelease", 2f);

    // The tap marker is a square 30% of screen width, placed at the pointer and removed after
    // 0.5s.
    GameObject tappedObj = new GameObject("Tapped");
    float tappedSize     = Screen.width * 0.3f;

    tappedObj.AddComponent<Image>().rectTransform.sizeDelta = new Vector2(tappedSize, tappedSize);
    tappedObj.transform.SetParent(canvas.transform);
    tappedObj.transform.position = Input.mousePosition;
    tappedObj.GetComponent<Image>().sprite = tappedSprite;
    Destroy(tappedObj, 0.5f);

    // A temporary AudioSource plays the select sound and is destroyed after 1 second.
    GameObject soundEffect = new GameObject("SoundEffect");
    soundEffect.AddComponent<AudioSource>();
    soundEffect.GetComponent<AudioSource>().audio.clip = selectSE;
    soundEffect.GetComponent<AudioSource>().volume    = 1.0f;
    soundEffect.GetComponent<AudioSource>().Play();
    Destroy(soundEffect, 1.0f);
  }

  private void TapRelease() {
    eventSystem.SetActive(true);
  }
}
