/*
 * Runs a recurring interruption for the player. Enabled schedules, after a delay, either a blocker
 * or, when useMissing is set, a decoy hitodama. Blocking spawns the blocker under enemies,
 * disables PlayerController and tilts the player, and BlockController arms escapePoint 0.5 s
 * later. Update then spends one tap per point, and Release tears everything down. Release and
 * Missing both end by calling Enabled again with interval jittered by ten percent, so once started
 * the cycle keeps rescheduling itself. The blocker field holds the current object and is shared by
 * every tween callback.
 */
using UnityEngine;

public class Blocker : MonoBehaviour {
    public GameObject blockerPrefab;
    public GameObject hitodamaPrefab;
    public GameObject killPrefab;

    public GameObject player;
    public GameObject enemies;
    
    public AudioClip  blockSE;
    public AudioClip  killSE;

    public PlayerController playerController;
    public Guide guideController;

    public int blockerCount;
    public int killCount;

    public float interval = 30;

    public bool useMissing;
    
    private GameObject blocker;
    /// <summary>
    /// Taps still needed to escape. At zero, taps are ignored, including the 0.5 s after the
    /// blocker appears.
    /// </summary>
    private int escapePoint;
    
    // Use this for initialization
    private void Start () {
        escapePoint = 0;
    }
    
    // Update is called once per frame
    private void Update () {
        // Each tap shrinks the blocker image by ten percent, so from scale 1 three taps give 0.9,
        // 0.81 and 0.729.
        if (escapePoint > 0 && Input.GetMouseButtonDown(0)) {
            escapePoint--;

            RectTransform trans = blocker.transform.FindChild("Image").gameObject.GetComponent<UnityEngine.UI.Image>().rectTransform;
            Vector3 scale = trans.localScale;
            trans.localScale = new Vector3(scale.x * 0.9f, scale.y * 0.9f, scale.z * 0.9f);

            if (escapePoint <= 0) {
                // On the last tap the image slides down to y 0 through MoveTo while Release starts
                // the fade and teardown.
                iTween.ValueTo(gameObject, iTween.Hash(
                    "from",trans.position.y,
                    "to",0,
                    "time",0.3f,
                    "onupdate","MoveTo"
                ));

                Release();
            } else {
                // Earlier taps bounce the image: it jumps up five percent of screen height, then
                // settles two percent above where it was.
                iTween.ValueTo(gameObject, iTween.Hash(
                    "from", trans.position.y + Screen.height * 0.05f,
                    "to", trans.position.y + Screen.height * 0.02f,
                    "time", 0.3f,
                    "onupdate", "MoveTo"
                ));
            }
        }
    }

    private void Blocking() {
        blockerCount++;
        playerController.Release();
        playerController.enabled = false;
        iTween.RotateTo(player,iTween.Hash("x",40f,"time",1f));

        blocker = (GameObject)Instantiate(blockerPrefab);
        blocker.transform.SetParent(enemies.transform);
        blocker.name = "Blocker";
        blocker.tag = "Enemy";
        AudioSource source = blocker.AddComponent<AudioSource>();
        source.audio.clip = blockSE;
        source.volume = 1;
        source.loop = true;
        source.Play();

        // Tap counting starts only after this delay.
        Invoke("BlockController",0.5f);
        guideController.GetGesture(Guide.GestureType.TapBlocker);
    }

    private void BlockController() {
        escapePoint = 3;
    }

    private void Release() {
        killCount++;
        // The kill effect is placed three units behind along this object's rotation and removed
        // after 3 s.
        GameObject killGhost = (GameObject)Instantiate(killPrefab,transform.rotation * Vector3.back * 3,transform.rotation);
        killGhost.GetComponent<AudioSource>().audio.clip = killSE;
        killGhost.GetComponent<AudioSource>().Play();
        Destroy(killGhost,3);

        iTween.RotateTo(player,iTween.Hash("x",0,"time",0.5f));
        iTween.AudioTo(blocker,0,1,0.5f);

        iTween.ValueTo(gameObject,iTween.Hash(
            "from",1f,
            "to",0,
            "time",0.3f,
            "onupdate","FadeOut"
        ));
        blocker.transform.FindChild("Damaged").gameObject.SetActive(false);
        // Destruction waits 1 s so that the 0.3 s image fade and the 0.5 s audio fade can run on
        // the blocker.
        Destroy(blocker,1.0f);
        Invoke("ReleaseController",0.5f);
        // Schedules the next encounter: with interval 30 the delay falls between 27 and 33 s.
        Enabled(interval + Random.Range(interval * -0.1f,interval * 0.1f));
    }

    private void ReleaseController() {
        playerController.enabled = true;
    }

    // Transform to Update
    private void MoveTo(float val) {
        // iTween passes the tweened value each frame, and only the image's y is replaced.
        RectTransform trans = blocker.transform.FindChild("Image").gameObject.GetComponent<UnityEngine.UI.Image>().rectTransform;
        Vector3 pos = trans.position;
        pos.y = val;
        trans.position = pos;
    }

    // FadeOut to Update
    private void FadeOut(float val) {
        UnityEngine.UI.Image image = blocker.transform.FindChild("Image").gameObject.GetComponent<UnityEngine.UI.Image>();
        Color color = image.color;
        color.a = val;
        image.color = color;
    }

    private void GetGuide() {
        guideController.GetGesture(Guide.GestureType.TapBlocker);
    }
    
    ////////////////////////////////////////////////////////////////////////
    // 紛らわしい人魂
    private void PreMissing() {
        blocker = (GameObject)Instantiate(hitodamaPrefab);
        // The decoy appears five units ahead of where the player faces.
        blocker.transform.position = player.transform.rotation * Vector3.forward * 5.0f;
        blocker.transform.SetParent(enemies.transform);
        blocker.name = "Hitodama";
        blocker.tag = "Enemy";

        Invoke("Missing", 2.0f);
    }

    private void Missing() {
        // If the decoy is already gone, Unity's null check fails, and only the control re-enable
        // and rescheduling run.
        if (blocker) {
            Destroy(blocker);
            playerController.Release();
            playerController.enabled = false;
            // Integer Random.Range excludes 4, so the player turns by a multiple of 90 from -360
            // to 270 degrees.
            iTween.RotateTo(player,iTween.Hash("y",90.0f * Random.Range(-4,4),"time",0.7f));

            blocker = (GameObject)Instantiate(hitodamaPrefab);
            blocker.transform.SetParent(enemies.transform);
            blocker.name = "Hitodama";
            blocker.tag = "Enemy";

            Destroy(blocker,1.0f);
        }

        Invoke("ReleaseController",1.0f);
        Enabled(interval + Random.Range(interval * -0.1f,interval * 0.1f));
    }


    public void Enabled(float delay=10) {
        // Only odd results from 0 to 9 pass, so with useMissing about half the encounters are
        // decoys.
        if (useMissing && Random.Range(0,10) % 2 > 0) {
            Invoke("PreMissing", delay);
        } else {
            Invoke("Blocking", delay);
        }
    }

}
