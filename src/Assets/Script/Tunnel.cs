/*
 * Drives the tunnel scene from Controller's status each frame. Ready plays the entrance lights and
 * resets the can once, and Start shows the can. GameOver after a clear, or any other status,
 * resets everything through Start.
 */
using UnityEngine;

public class Tunnel : MonoBehaviour {
    [Header("GameObject")]
    public GameObject can;
    public GameObject[] lights;
    
    private Controller controller;
    private bool isStarted;
    
    // Use this for initialization
    private void Awake () {
        controller = GameObject.Find("Controller").GetComponent<Controller>();
    }

    private void Start () {
        // Clearing isStarted lets the next Ready replay the entrance.
        isStarted = false;
        foreach (GameObject light in lights) {
            light.GetComponent<Animation>().Stop();
        }

        can.SetActive(false);
    }
    
    // Update is called once per frame
    private void Update () {
        if (controller.gameStatus == Controller.GameStatus.Ready) {
            ActionTrigger();
        } else if (controller.gameStatus == Controller.GameStatus.Start) {
            can.SetActive(true);
        } else if (controller.gameStatus == Controller.GameStatus.GameOver) {
            if (controller.isClear) {
                Start();
            }
        } else {
            Start();
        }
    }

    private void ActionTrigger() {
        // Ensures the lights and can reset fire only once per Ready phase, not every frame.
        if (isStarted) {
            return;
        }
        isStarted = true;
        can.GetComponent<TunnelCan>().Reset();

        // EntranceLight
        foreach (GameObject light in lights) {
            light.GetComponent<Animation>().Play();
        }
    }
}
