/*
 * Turns Controller status changes into stage setup. Each frame Update compares the cached status
 * with Controller's, runs TriggerBy once when it changes and UpdateBy otherwise. Ready loads the
 * target time and guide hints, and Start switches on enemy deployment and the stage's blocker.
 * UpdateBy clears the stage once the timer reaches the target.
 */
using UnityEngine;

public class Eventer : MonoBehaviour {
    public GameObject player;
    public Storage storageController;
    
    public float targetTime;

    private Controller mainController;
    private Controller.GameStatus gameStatus;

    // Use this for initialization
    private void Start () {
        mainController = GetComponent<Controller>();
    }
    
    // Update is called once per frame
    private void Update () {
        if (gameStatus == mainController.gameStatus) {
            UpdateBy(mainController.stageNum);
        } else {
            gameStatus = mainController.gameStatus;
            TriggerBy(mainController.stageNum);
        }
    }


    private void TriggerBy(int stageNum) {
        switch (gameStatus) {
        case Controller.GameStatus.Ready:
            targetTime = storageController.GetTargetTime(stageNum);

            // Later stages get a longer Ofuda interval; for example, stage 2 gives 10.
            GetComponent<Ofuda>().interval = 6 + (stageNum * 2);
            GetComponent<Guide>().GetInfo(Guide.InfoType.Target,(int)targetTime);
            GetComponent<Guide>().GetGesture(Guide.GestureType.SwipePlayer);

            Debug.Log("goal:" + targetTime);
            Debug.Log("dply:" + GetComponent<Ofuda>().interval);
            break;
        case Controller.GameStatus.Start:
            GetComponent<Deployer>().autoDeploy = true;
            GetComponent<Ofuda>().autoDeploy = true;

            GetComponent<Deployer>().Deploy(true);

            // Stage 0 has no blocker. Stage 1 uses a 30 s cycle, and stage 2 and above use a 15 s
            // cycle with decoys; each starts 10 s in.
            if (stageNum > 1) {
                GetComponent<Blocker>().interval = 15.0f;
                GetComponent<Blocker>().useMissing = true;
                GetComponent<Blocker>().Enabled(10);
            } else if (stageNum > 0) {
                GetComponent<Blocker>().interval = 30.0f;
                GetComponent<Blocker>().Enabled(10);
            }

            GetComponent<Guide>().GetGesture(Guide.GestureType.TapEnemy);
            break;
        default:
            break;
        }
    }

    private void UpdateBy(int stageNum) {
        if (gameStatus == Controller.GameStatus.Start) {
            if (mainController.timer >= targetTime) {
                // The timer is clamped so the recorded time equals the target exactly.
                mainController.timer = targetTime;
                mainController.GameClear();
            }
        }
    }

}
