/*
 * Turns pointer input into player actions: a press raycasts to spend an ofuda on an enemy or pick
 * one up, and a drag spins the player about world Y. After a paid enemy hit, holding keeps
 * removing enemies under the pointer every 0.3 s at no further cost. On release the spin coasts
 * down, then snaps to the nearest 90° heading.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour {

  public GameObject controller;
  public GameObject tappedGhost;
  public Ofuda      ofudaController;
  public bool       swipeLock;

  /// <summary>
  /// Pointer position of the previous frame, so each drag step measures only that frame's movement.
  /// </summary>
  private Vector3 clickEnd;
  private float   swipeForce;
  private float   swipeVelocity;
  private float   angleVelocity;
  private float   delayTime;
  private bool    clickEnemy;
  private bool    isSwipe;
  /// <summary>
  /// 45° sector faced at release, which sets how long coasting lasts.
  /// </summary>
  private int     angleIndex;

  // Use this for initialization
  void Start() {
    swipeForce    = 0;
    swipeVelocity = 0;
    angleVelocity = 0;
    clickEnemy    = false;
    isSwipe       = false;
    tappedGhost.GetComponent<Image>().rectTransform.localScale = Vector3.one;
    tappedGhost.GetComponent<Image>().rectTransform.pivot      = new Vector2(0.5f, 0.3f);
    tappedGhost.GetComponent<Image>().rectTransform.sizeDelta  = new Vector2(Screen.width * 0.1f, Screen.width * 0.2f);
  }

  // Update is called once per frame
  void Update() {
    if (Input.GetMouseButton(0)) {
      tappedGhost.GetComponent<Image>().rectTransform.position = Input.mousePosition;
      // スワイプ
      RaycastHit hit;
      Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

      if (Input.GetMouseButtonDown(0)) {
        swipeForce = 0;
        clickEnd = Input.mousePosition;

        if (Physics.Raycast(ray.origin, ray.direction, out hit)) {
          switch (hit.collider.tag) {
          case "Enemy":
            if (ofudaController.Decrement()) {
              controller.GetComponent<Deployer>().Delete(hit.collider.gameObject);
              clickEnemy = true;
              tappedGhost.SetActive(clickEnemy);
              transform.FindChild("OfudaParticle").gameObject.SetActive(true);
              delayTime = 0;
            }
            break;
          case "Ofuda":
            if (!ofudaController.Increment()) break;
            // Untagging stops later raycasts from collecting this pickup again during its 1.5 s
            // before destruction.
            hit.collider.tag = "Untagged";
            hit.transform.FindChild("Particle").gameObject.SetActive(true);
            iTween.FadeTo(hit.transform.FindChild("OfudaImage").gameObject, iTween.Hash("a", 0, "time", 0.1f));
            Destroy(hit.collider.gameObject, 1.5f);
            break;
          }
        }
      } else {
        if (clickEnemy) {
          delayTime += Time.deltaTime;

          if (delayTime >= 0.3f) {
            if (Physics.Raycast(ray.origin, ray.direction, out hit)) {
              if (hit.collider.tag == "Enemy") {
                controller.GetComponent<Deployer>().Delete(hit.collider.gameObject);
                delayTime = 0;
              }
            }
          }
        } else if (!swipeLock) {
          // Horizontal movement as a share of screen width, scaled by frame time: 54 px leftward
          // on a 1080 px screen at 1/60 s gives 0.05 × 1/60 × 8000 ≈ 6.7° of turn.
          swipeForce = ((clickEnd.x - Input.mousePosition.x) / Screen.width) * Time.deltaTime * 8000;

          // Latches once any frame exceeds 1 and stays true until Release, so small later moves
          // still rotate.
          if (Mathf.Abs(swipeForce) > 1) {
            isSwipe = true;
          }

          if (Mathf.Abs(swipeForce) > 15) {
            swipeForce = 15 * (Mathf.Abs(swipeForce) / swipeForce);
          }

          if (isSwipe) {
            transform.Rotate(0, swipeForce, 0, Space.World);
          }

          clickEnd = Input.mousePosition;
        }
      }
    } else if (Input.GetMouseButtonUp(0)) {
      Release();
      // Release has reset the SmoothDamp velocities but left swipeForce for coasting.
      angleIndex = Mathf.RoundToInt(transform.eulerAngles.y / 45f);
    } else {
      clickEnemy = false;
      tappedGhost.SetActive(false);
      transform.FindChild("OfudaParticle").gameObject.SetActive(false);

      // 回転感性
      if (Mathf.Abs(swipeForce) > 3) {
        // Within the release sector the force decays slowly (smooth time 5); once a 45° boundary
        // is crossed it drops almost at once, ending the spin near the next sector.
        float time = (angleIndex == Mathf.RoundToInt(transform.eulerAngles.y / 45f)) ? 5 : 0.01f;

        swipeForce = Mathf.SmoothDamp(swipeForce, 0, ref swipeVelocity, time);
        transform.Rotate(0, swipeForce, 0, Space.World);
      } else {
        // Nearest multiple of 90, e.g. 130° snaps to 90° and 140° to 180°.
        float angle = Mathf.Round(transform.eulerAngles.y / 90) * 90;
        Vector3 playerAngle = transform.eulerAngles;
        float angleY = Mathf.SmoothDampAngle(transform.eulerAngles.y, angle, ref angleVelocity, 0.05f);

        playerAngle.y         = angleY;
        transform.eulerAngles = playerAngle;
      }
    }
  }

  public void Release() {
    swipeVelocity = 0;
    angleVelocity = 0;
    clickEnemy    = false;
    isSwipe       = false;
    tappedGhost.SetActive(false);
    transform.FindChild("OfudaParticle").gameObject.SetActive(false);
  }
}
