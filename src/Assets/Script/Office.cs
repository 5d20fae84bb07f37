/*
 * Runs a scripted haunting of the office scene, driven by the Controller's game status. Start puts
 * every prop, light and door back to its first state, and Update calls it again whenever the game
 * is not running or has been cleared. While the status is Start, ActionTrigger runs once and
 * schedules timed events with Invoke; which events run depends on Eventer.targetTime. Some events,
 * such as the light flicker, reschedule themselves while isStarted is true. Start clears isStarted
 * and cancels every pending Invoke.
 */
using UnityEngine;

public class Office : MonoBehaviour {
    [Header("GameObject")]
    public GameObject floorLight;
    public GameObject roomLight1;
    public GameObject roomLight2;
    public GameObject spotLight;
    public GameObject lightNoise;
    public GameObject door1;
    public GameObject door2;
    public GameObject dryIce;
    public GameObject poster;
    public GameObject ghost;
    public GameObject smoker;
    public GameObject ashtray;

    [Header("Material")]
    public Material posterMaterial1;
    public Material posterMaterial2;

    [Header("Audio")]
    public AudioClip[] lightSE;
    
    private Controller controller;
    private GameObject player;

    /// <summary>
    /// Pose captured in Awake so Start can put back an ashtray that physics has moved.
    /// </summary>
    private Vector3 ashtrayPosition;
    private Vector3 ashtrayAngle;
    private bool isStarted;
    private float sparkleTime;
    
    // Use this for initialization
    private void Awake () {
        controller = GameObject.Find("Controller").GetComponent<Controller>();
        ashtrayPosition = ashtray.transform.position;
        ashtrayAngle = ashtray.transform.eulerAngles;
    }

    private void Start () {
        RenderSettings.fog = false;
        RenderSettings.ambientLight = new Color(0.5f, 0.5f, 0.5f, 1.0f);
        player = GameObject.Find("Player");

        isStarted = false;
        // Stops all scheduled events from a previous run.
        CancelInvoke();
        floorLight.light.intensity = 3;
        roomLight1.light.color = Color.white;
        roomLight2.light.color = Color.white;
        spotLight.SetActive(true);

        door1.GetComponent<OfficeDoor>().isOpen = false;
        door2.GetComponent<OfficeDoor>().isOpen = false;
        dryIce.SetActive(false);
        poster.GetComponent<MeshRenderer>().material = posterMaterial1;
        ghost.SetActive(false);
        smoker.SetActive(false);

        ashtray.transform.position = ashtrayPosition;
        ashtray.transform.eulerAngles = ashtrayAngle;
        ashtray.rigidbody.isKinematic = false;

        lightNoise.GetComponent<AudioSource>().audio.Stop();
    }
    
    // Update is called once per frame
    private void Update () {
        if (controller.gameStatus == Controller.GameStatus.Start) {
            ActionTrigger();

            // Opens both doors once the player's yaw is within 10 degrees of zero.
            if (player.transform.eulerAngles.y < 10 || player.transform.eulerAngles.y > 350) {
                if (!door1.GetComponent<OfficeDoor>().isOpen) {
                    door1.GetComponent<OfficeDoor>().isOpen = true;
                    door1.GetComponent<AudioSource>().Play();

                    door2.GetComponent<OfficeDoor>().isOpen = true;
                    dryIce.SetActive(true);
                }
            }
        } else if (controller.gameStatus == Controller.GameStatus.GameOver) {
            if (controller.isClear) {
                Start();
            }
        } else {
            // Any other status keeps the room at its initial state every frame.
            Start();
        }
    }

    private void ActionTrigger() {
        // The guard makes the event schedule start only once per run.
        if (isStarted) {
            return;
        }
        isStarted = true;

        RenderSettings.fog = true;
        AmbientLight();
        Invoke("FadeFloorLight", 10);

        Invoke("ChangePoster", 30);

        // Longer target times unlock more events: above 40 the spotlight and ashtray, above 45
        // also the red lights and the ghost.
        if (GameObject.Find("Controller").GetComponent<Eventer>().targetTime > 40) {
            Invoke("FadeSpotLight", 20);
            
            Invoke("KickAshTray", 25);
        }

        if (GameObject.Find("Controller").GetComponent<Eventer>().targetTime > 45) {
            Invoke("ChangeRoomColor", 20);

            Invoke("AddedGhosts", 25);
        }
    }

    private void AmbientLight() {
        Color color = RenderSettings.ambientLight;
        // Steps down 0.01 every 0.1 s, so starting from 0.5 it takes about 40 steps, roughly 4 s,
        // to reach 0.1.
        if (RenderSettings.ambientLight.r > 0.1f) {
            color.r -= 0.01f;
            color.g -= 0.01f;
            color.b -= 0.01f;

            RenderSettings.ambientLight = color;

            Invoke("AmbientLight",0.1f);
        }
    }

    private void FadeFloorLight() {
        float time = 0;
        // The first call drops the light to 0.5. Later calls flicker between 0.8 and 1.0, with
        // bursts every 0.05 s that use up sparkleTime, then a random pause of 0.1 to 2 s.
        if (floorLight.light.intensity > 0.5f) {
            floorLight.light.intensity = 0.5f;
            time = 0.05f;
        } else {
            floorLight.light.intensity = Random.Range(0.8f,1.0f);

            if (sparkleTime > 0) {
                time = 0.05f;
                sparkleTime -= time;
            } else {
                time = Random.Range(0.1f, 2.0f);
                sparkleTime = Random.Range(0.05f, 0.2f);
            }
        }

        if (isStarted) {
            Invoke("FadeFloorLight", time);
        }
    }

    private void KickAshTray() {
        ashtray.rigidbody.AddTorque(new Vector3(-10, 0, 5));
        ashtray.GetComponent<AudioSource>().Play();

        // After 5 s the ashtray is frozen in place; Start makes it movable again.
        Invoke("StopAshTray",5);
    }

    private void StopAshTray() {
        ashtray.rigidbody.isKinematic = true;
    }

    private void FadeSpotLight() {
        float time = 0;
        // Toggles the spotlight: it stays off for 2 to 4 s, with a random noise clip playing and
        // the smoker shown, then comes back on for 0.5 s.
        if (spotLight.activeInHierarchy) {
            spotLight.SetActive(false);

            lightNoise.GetComponent<AudioSource>().audio.clip = lightSE[Random.Range(0,lightSE.Length)];
            lightNoise.GetComponent<AudioSource>().audio.Play();

            smoker.SetActive(true);

            time = Random.Range(2.0f, 4.0f);
        } else {
            spotLight.SetActive(true);
            lightNoise.GetComponent<AudioSource>().audio.Stop();

            smoker.SetActive(false);

            time = 0.5f;
        }

        if (isStarted) {
            Invoke("FadeSpotLight", time);
        }
    }

    private void ChangePoster() {
        poster.GetComponent<MeshRenderer>().material = posterMaterial2;
    }

    private void ChangeRoomColor() {
        roomLight1.light.color = Color.red;
        roomLight2.light.color = Color.red;
    }

    private void AddedGhosts() {
        ghost.SetActive(true);
    }
}
