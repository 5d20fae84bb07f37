/*
 * Counts the ofuda the player holds and mirrors the count as a row of canvas icons, with stocks
 * slots 0 to cnt-1 filled. Decrement spends one and Increment picks one up; with infinity both
 * succeed and the count stays at maxCnt. With autoDeploy a pickup prefab appears in the field
 * every interval seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ofuda : MonoBehaviour {

  public GameObject ofudaPrefab;
  public GameObject canvas;
  public Sprite     ofudaSprite;
  public bool       autoDeploy;
  public bool       infinity;

  public int interval = 10; // 配置間隔

  private GameObject[] stocks;
  private int cnt     = 5;  // 初期配置枚数
  private int maxCnt  = 10; // 最大配置枚数
  /// <summary>
  /// Starts at 0, so with autoDeploy the first Deploy runs on the first frame.
  /// </summary>
  private float timer;      // 配置タイマー

  // Use this for initialization
  void Start() {
    if (infinity) {
      cnt = maxCnt;
    }
    stocks = new GameObject[maxCnt];

    for (int i = 0; i < cnt; i++) {
      // お札表示
      SetImage(i);
    }
  }

  // Update is called once per frame
  void Update() {
    // ほっとくと勝手に配置する
    if (autoDeploy) {
      timer -= Time.deltaTime;

      if (timer < 0) {
        Deploy();
      }
    }

    foreach (GameObject ofuda in stocks) {
      if (ofuda) {
        Vector2 size = ofuda.GetComponent<Image>().rectTransform.sizeDelta;

        // New icons start at 180 by 480 and shrink 12 by 36 per frame, reaching 60 by 120 after
        // ten frames.
        if (size.x > 60) {
          size.x      -= 12;
          size.y      -= 36;
          ofuda.GetComponent<Image>().rectTransform.sizeDelta = size;
        }
      }
    }
  }

  // 配置する
  public void Deploy() {
    GameObject ofudaObj;

    ofudaObj = (GameObject)Instantiate(ofudaPrefab);
    ofudaObj.transform.position = GetPosition();
    ofudaObj.transform.eulerAngles = new Vector3(0, 45, 0);
    ofudaObj.transform.SetParent(GameObject.Find("Fields").transform);
    ofudaObj.name = "Ofuda";
    ofudaObj.tag = "Ofuda";

    iTween.FadeFrom(ofudaObj.transform.FindChild("OfudaImage").gameObject, iTween.Hash("a", 0));
    iTween.FadeTo(ofudaObj.transform.FindChild("OfudaImage").gameObject, iTween.Hash("a", 1f, "time", 3f));

    timer = interval;
  }

  // お札を拾った
  public bool Increment() {
    if (infinity) { return true; }
    if (cnt >= maxCnt) {
      return false;
    }

    SetImage(cnt);
    cnt++;

    return true;
  }

  // お札を使った
  public bool Decrement() {
    if (infinity) { return true; }
    if (cnt <= 0) {
      return false;
    }

    // Decrementing first makes cnt the index of the last filled slot, which is the one removed.
    cnt--;
    DeleteImage(cnt);

    return true;
  }

  // ランダムな座標を返す
  private Vector3 GetPosition() {
    float x   = Random.Range(-0.5f, 0.5f);
    float z   = Random.Range(-0.5f, 0.5f);
    // Integer overload, so off is 3 to 6; it pushes one random axis away from the origin, e.g. x
    // 0.2 with off 4 becomes 4.2.
    float off = Random.Range(3, 7);

    if (Random.Range(0, 10) % 2 == 0) {
      x += x > 0 ? off : off * -1;
    } else {
      z += z > 0 ? off : off * -1;
    }

    return new Vector3(x, -0.9f, z);
  }

  // お札の画像を表示
  private void SetImage(int i) {
    stocks[i] = new GameObject("ofudaStock");
    stocks[i].transform.SetParent(canvas.transform);
    stocks[i].transform.localScale = Vector3.one;
    // Slots step 4% of screen width from 32%: slot 0 at 0.32, slot 9 at 0.68.
    stocks[i].transform.position = new Vector2(Screen.width * 0.04f * (i + 8), Screen.height * 0.92f);
    Image stockImage = stocks[i].AddComponent<Image>();
    stockImage.rectTransform.sizeDelta = new Vector2(180, 480);
    stockImage.rectTransform.Rotate(new Vector3(0, 0, -30));
    stockImage.sprite = ofudaSprite;
  }

  // お札の表示を消す
  private void DeleteImage(int i) {
    Destroy(stocks[i], 0.5f);
    iTween.ScaleBy(stocks[i], iTween.Hash("x", 0f, "y", 1.5f, "time", 0.5f));
  }

  // Objectが破棄されたときに呼ばれる
  // 合流時の重複を防ぐ
  private void OnDestroy() {
    // Icons are children of canvas, not of this object, so they are destroyed here explicitly.
    for (int i = 0; i < maxCnt; i++) {
      Destroy(stocks[i]);
    }
  }
}
