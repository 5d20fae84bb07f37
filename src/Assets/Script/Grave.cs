/*
 * Swaps the global skybox with the game phase. It uses skybox[0] when this component starts,
 * skybox[1] when Controller enters Start, and skybox[0] again on GameClear or GameOver. Update
 * acts only on a status change, so other states keep the current sky; the array needs at least two
 * materials.
 */
using UnityEngine;

public class Grave : MonoBehaviour {
    public Material[] skybox;

    private Controller mainController;

    private Controller.GameStatus gameStatus;

    private void Awake() {
        mainController = GameObject.Find("Controller").GetComponent<Controller>();
    }
    
    // Use this for initialization
    private void Start () {
        RenderSettings.skybox = skybox[0];
    }
    
    // Update is called once per frame
    private void Update () {
        if (gameStatus == mainController.gameStatus) {

        } else {
            gameStatus = mainController.gameStatus;
            if (mainController.gameStatus == Controller.GameStatus.Start) {
                RenderSettings.skybox = skybox[1];
            } else if (mainController.gameStatus == Controller.GameStatus.GameClear) {
                RenderSettings.skybox = skybox[0];
            } else if (mainController.gameStatus == Controller.GameStatus.GameOver) {
                RenderSettings.skybox = skybox[0];
            }
        }
    }
}
