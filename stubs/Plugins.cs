// Stand-ins for the game's other plug-ins, none of which can run here; each prints what it would do:
// GoogleMobileAds.Api (the ad service), FlurryManager (Flurry analytics), SocialConnector (the phone's
// share sheet) and BlurEffect (Unity's blur image effect; nothing is drawn here).
using UnityEngine;

namespace GoogleMobileAds.Api
{
  public class AdSize
  {
    public static readonly AdSize Banner = new AdSize();
  }

  public enum AdPosition { Top }

  public class AdRequest
  {
    public class Builder
    {
      public AdRequest Build() { return new AdRequest(); }
    }
  }

  public class BannerView
  {
    readonly string unitId;
    public BannerView(string adUnitId, AdSize size, AdPosition position) { unitId = adUnitId; }
    public void LoadAd(AdRequest request) { Debug.Log("Ad: banner shown " + unitId); }
    public void Hide() { Debug.Log("Ad: banner hidden " + unitId); }
    public void Destroy() { Debug.Log("Ad: banner destroyed " + unitId); }
  }

  public class InterstitialAd
  {
    readonly string unitId;
    bool loaded;
    public InterstitialAd(string adUnitId) { unitId = adUnitId; }
    /// <summary>
    /// Loading finishes at once here; the real ad loads over the network and may fail.
    /// </summary>
    public void LoadAd(AdRequest request) { loaded = true; }
    public bool IsLoaded() { return loaded; }
    public void Show() { Debug.Log("Ad: interstitial shown " + unitId); }
    public void Destroy() { Debug.Log("Ad: interstitial destroyed " + unitId); }
  }
}

public static class FlurryManager
{
  public static void logEvent(string eventId) { Debug.Log("Flurry: " + eventId); }
}

public static class SocialConnector
{
  public static void Share(string text, string url) { Debug.Log("SocialConnector.Share: " + text + url); }
}

public class BlurEffect : MonoBehaviour
{
  public int iterations;
  public float blurSpread;
}
