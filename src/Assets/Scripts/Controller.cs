/*
 * Drives one scene's whole game loop: it chooses a stage by swipe, runs the tutorial or the stage,
 * and shows the clear or game-over result. Awake builds the storage, social and ad helpers and
 * instantiates every field, and Start resets the player, canvas and audio. Update then branches on
 * gameStatus, which moves from Loading to Select, optionally Tutorial, then Ready, Start, and
 * finally GameClear or GameOver. Gameplay helpers (Ofuda, PlayerController, Deployer, Blocker) are
 * added as components when a stage begins and destroyed when it ends. Delayed steps are chained
 * with Invoke and iTween callbacks, and Reset re-runs Start to loop back to selection.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Canvas children are looked up by name throughout (Mabuta1, Mabuta2, Compass, CompassArrow,
/// Panel, Panic, Pause, Blood1, Blood2, Info), so renaming them in the scene breaks these lookups.
/// </summary>
public class Controller : MonoBehaviour 
{
  #region Prefabへの参照 (単価)
    [Header("GameObject")]
    public GameObject player;
    public GameObject enemies;
    public GameObject fields;
    public GameObject canvas;
    public GameObject preview;
    public GameObject result;
    public GameObject score;
    [Header("Fieldes")]
    public GameObject[] fieldPrefab;
    public Sprite[] fieldNameSprites;
    public Sprite[] achievementSprites;
    public Sprite tappedSprite;
    public GameObject tappedGhost;
    public GameObject ofudaPrefab;

    [Header("Enemy")]
    public GameObject[] enemyPrefab;
    public GameObject blockerPrefab;
    public GameObject hitodamaPrefab;
    public GameObject killPrefab;

    [Header("SoundEffects")]
    public AudioClip selectBGM;
    public AudioClip stageBGM;
    public AudioClip swipeSE;
    public AudioClip tapSE;
    public AudioClip achievementSE;
    public AudioClip[] selectSE;
    public AudioClip[] endSE;
    public AudioClip clearSE;
    public AudioClip killSE;
    public AudioClip blockSE;
    public AudioClip panicSE;

    [Header("Guides")]
    public Sprite tutorialSprite;
    public Sprite[] infoSprites;
    public Sprite[] guideSprites;
    public Texture  ofudaTexture;
    public Sprite   ofudaSprite;
  #endregion

  #region パラメータ
    [Header("Parameter")]
    public float timer;
    /// <summary>
    /// Index of the current stage, which is also the N in the "Field_N" child names under fields.
    /// </summary>
    public int stageNum;
    public bool isClear;
    public int[] timePartition; // score
    public GameStatus gameStatus;
    public enum GameStatus {
      Loading,
      Select,
      Tutorial,
      Ready,
      Start,
      GameOver,
      GameClear
    }

    /// <summary>
    /// Number of selectable stages, equal to saved progress plus one, so swiping only cycles
    /// through unlocked fields.
    /// </summary>
    private int fieldCount;

    /// <summary>
    /// Screen position where the current press began; clickEnd holds the position from the previous
    /// frame while dragging and the final position on release.
    /// </summary>
    private Vector3 clickStart;
    private Vector3 clickEnd;
    /// <summary>
    /// Resting position of Mabuta1, captured in Start; both Mabuta objects are snapped back to it
    /// after each release.
    /// </summary>
    private Vector3 mabutaBase;
    /// <summary>
    /// Point the player turns toward after a game over; Update slerps toward it each frame.
    /// </summary>
    private Vector3 lookAt;
    private float volumeBGM = 0.5f;
    private float volumeSE = 0.5f;

    /// <summary>
    /// Set to 1.5 on press and counted down while held, so a press held longer than 1.5 seconds is
    /// ignored on release.
    /// </summary>
    private float modeTimer;
    /// <summary>
    /// Raised once a drag passes 10% of screen height; it makes the next release switch stages.
    /// </summary>
    private bool stageChange;
    /// <summary>
    /// Set once a drag exceeds 30% of screen height; it stops the Mabuta objects from moving until
    /// release.
    /// </summary>
    private bool lockMabuta;
    /// <summary>
    /// Counts down stage swipes after every stage is unlocked; at zero the Panic panel appears.
    /// Start does not reset it, so the panel shows at most once per scene load.
    /// </summary>
    private int panicCounter = 3;
    /// <summary>
    /// Handed to the Ofuda component in GameReady once the second swipe command has been entered.
    /// </summary>
    private bool isOfudaInfinity;

    /// <summary>
    /// Progress through each hidden swipe command, indexed by the type argument of CheckCommand (0
    /// and 1).
    /// </summary>
    private int[] commandIdx = new int[2];
  #endregion

  #region ゲーム内コンポーネント
    private Storage storageController;
    private Deployer deployController;
    private Blocker blockController;
    private Ofuda ofudaController;
    private PlayerController playerController;
    private FieldPicker fieldPickerController;
    private Guide guideController;
    private GameObject blocker;
    private GameObject fieldPicker;

    // 外部連携系
    private SocialManager socialManager;
    private AdManager adManager;
  #endregion

  // General methods

    void Awake() {
      // With modeTimer at 0, a release before any press in select mode falls through to the swipe
      // and tap checks.
      modeTimer = 0;

      #region 単一コンポーネント
        storageController = gameObject.AddComponent<Storage>();
        // The last stage index is derived from the prefab count, e.g. 5 field prefabs give
        // lastStageNum 4.
        storageController.lastStageNum = fieldPrefab.Length - 1;
        storageController.SaveByBoot();
        storageController.timePartition = timePartition;
        // The starting stage is taken from saved progress, so a returning player opens on their
        // furthest stage.
        stageNum = storageController.GetProgress();

        socialManager = gameObject.AddComponent<SocialManager>();
        socialManager.storageController = storageController;

        adManager = gameObject.AddComponent<AdManager>();
      #endregion

      gameStatus = GameStatus.Loading;

      // Every field is instantiated up front and named Field_i, because stage switching later
      // finds fields by that name. Only the current one is initialised; the others stay inactive
      // until selected.
      for (int i = 0; i < fieldPrefab.Length; i++) {
          GameObject field = (GameObject)Instantiate(fieldPrefab[i]);
          field.transform.parent = fields.transform;
          field.name = string.Format("Field_{0}", i);

          // 現在のステージ生成
          if(i == stageNum) {
            if(field.GetComponent<Field>()) {
              field.GetComponent<Field>().Init();
            }
          } else {
            // 他のFieldを３Ｄオブジェクトが入っているFieldをDisabled
            field.SetActive(false);
          }
      }

      #region 叩かれたらダメージを受けてなでなでしてくれる
        // The Eventer is created once here and not in Start, so it outlives the Reset/Start cycle.
        Eventer eventController = gameObject.AddComponent<Eventer>();
        eventController.player = player;
        eventController.storageController = storageController;
      #endregion

      // 瞼を初期化
      canvas.transform.FindChild("Mabuta1").gameObject.SetActive(true);
      canvas.transform.FindChild("Mabuta2").gameObject.SetActive(true);
    }

    void Start () {
      GetLog("step_select");

      gameStatus = GameStatus.Loading;
      isClear    = false;

      // プレイヤーを初期化
      lookAt = Vector3.forward;
      // The player is reset to the origin facing forward. Camera and spotlight stay off during
      // selection and are enabled in GetTutorial or GameReady.
      player.transform.position    = Vector3.zero;
      player.transform.eulerAngles = Vector3.zero;
      player.transform.FindChild("MainCamera").gameObject.SetActive(false);
      player.transform.FindChild("Spotlight").gameObject.SetActive(false);
      player.transform.FindChild("Spotlight").gameObject.GetComponent<Light>().light.intensity = 5f;
      canvas.transform.FindChild("Compass").gameObject.SetActive(false);
      canvas.transform.FindChild("CompassArrow").gameObject.SetActive(false);
      canvas.transform.FindChild("Panel").gameObject.SetActive(false);
      canvas.transform.FindChild("Panic").gameObject.SetActive(false);

      // 帯の初期状態
      iTween.ScaleTo(canvas.transform.FindChild("Mabuta1").gameObject, iTween.Hash("y", 1f, "time", 0.1f));
      iTween.ScaleTo(canvas.transform.FindChild("Mabuta2").gameObject, iTween.Hash("y", 1f, "time", 0.1f));
      // The resting position is read right after the scale tweens start; the tweens change scale
      // only, so the position is unaffected.
      mabutaBase = canvas.transform.FindChild("Mabuta1").position;
      // resultを初期化
      result.SetActive(false);
      score.SetActive(false);

      // previewを初期化
      preview.SetActive(true);

      // 御札敵を初期化
      tappedGhost.SetActive(false);

      // canvasを初期化
      canvas.transform.FindChild("Blood1").gameObject.SetActive(false);
      canvas.transform.FindChild("Blood2").gameObject.SetActive(false);

      #region 使い方script
        // A fresh Guide is added on every Start, which matters because GameClear and GameOver
        // destroy the previous one.
        guideController = gameObject.AddComponent<Guide>();
        guideController.canvas = canvas;
        guideController.result = result;
        guideController.infoSprites   = infoSprites;
        guideController.guideSprites  = guideSprites;
        guideController.ofudaTexture  = ofudaTexture;
      #endregion

      // For example, a saved progress of 2 gives three selectable stages, 0 through 2.
      fieldCount = storageController.GetProgress() + 1;

      // 画像によるステージ選択
      if(storageController.GetProgress() > 0) {
        fieldPickerController = gameObject.AddComponent<FieldPicker>();  
        fieldPickerController.canvas = canvas;
        fieldPickerController.storageController = storageController;
        fieldPickerController.fieldNameSprites  = fieldNameSprites;
        fieldPickerController.achievementSprites= achievementSprites;
        fieldPickerController.achievementSE = achievementSE;
        fieldPickerController.fieldCount = fieldCount;
        fieldPickerController.timePartition = timePartition;

        guideController.GetGesture(Guide.GestureType.SwipeMenu);
      } else {
        fieldPicker = new GameObject("FieldPicker_0");
        fieldPicker.transform.SetParent(canvas.transform);
        fieldPicker.transform.position = new Vector2(Screen.width / 2, Screen.height / 2);
        Image img = fieldPicker.AddComponent<Image>();
        img.rectTransform.sizeDelta = new Vector2(600, 120);
        img.sprite = fieldNameSprites[0];
        img.color  = Color.white;
        img.transform.localScale = Vector3.one;
      }
     
      PlayBGM(selectBGM);
      iTween.AudioTo(gameObject, iTween.Hash("volume", volumeBGM));
      adManager.HideBannerAd();
      adManager.InitializeInterstitialAd();

      // Input is not read until this delay ends, because Update handles selection only in the
      // Select state.
      Invoke("Selectable", 0.5f);
    }

    void Selectable() {
      gameStatus = GameStatus.Select;
    }

    /// <summary>
    /// Acts as a state machine on gameStatus; Loading is a deliberate idle state that ignores input
    /// while transitions or delayed Invokes run.
    /// </summary>
    void Update () {
      if(gameStatus == GameStatus.Select) {
        ControllerForStageSelect();
      } else if(gameStatus == GameStatus.Tutorial) {
        if(Input.GetMouseButtonUp(0)) {
          PlaySE(tapSE);
          GameReady();
        }
      } else if(gameStatus == GameStatus.Ready) {
        // 待機
        if(Mathf.Abs(player.transform.rotation.y) >= 0.999f) {
          GameStart();
        }
      } else if(gameStatus == GameStatus.Start) {
        // While paused, timeScale is 0, so deltaTime is 0 and the timer stops.
        timer += Time.deltaTime;
            
        // Resumes after OnApplicationPause froze time: the first press restores normal time, hides
        // the Pause panel and brings the BGM back from 30% to full volume.
        if(Time.timeScale == 0 && Input.GetMouseButtonDown(0)) {
          Time.timeScale = 1;
          canvas.transform.FindChild("Pause").gameObject.SetActive(false);
          gameObject.GetComponent<AudioSource>().audio.volume = volumeBGM;
        } 
      } else if(gameStatus == GameStatus.GameOver) {
        // Moves 10% of the remaining angle each frame, so the turn eases out toward lookAt.
        player.transform.rotation = Quaternion.Slerp(player.transform.rotation, Quaternion.LookRotation(lookAt - player.transform.position), 0.1f);
      }
    }

  // Original methods

    void ControllerForStageSelect() {
      GameObject mabuta1 = canvas.transform.FindChild("Mabuta1").gameObject;
      GameObject mabuta2 = canvas.transform.FindChild("Mabuta2").gameObject;
      
      // スワイプで切り替え
      if(Input.GetMouseButton(0)) {
        if(Input.GetMouseButtonDown(0)) {
          clickEnd = clickStart = Input.mousePosition;
          modeTimer = 1.5f;
        }
        modeTimer -= Time.deltaTime;

        if(!lockMabuta) {
          // The comparison uses the previous frame's clickEnd, so movement is measured one frame
          // late.
          if(Mathf.Abs(clickStart.y - clickEnd.y) <= (Screen.height * 0.3f)) {
            // Each frame's vertical movement pushes Mabuta1 down and Mabuta2 up by the same
            // amount, whatever the drag direction.
            mabuta1.transform.Translate(0, Mathf.Abs(clickEnd.y - Input.mousePosition.y) * -1, 0);
            mabuta2.transform.Translate(0, Mathf.Abs(clickEnd.y - Input.mousePosition.y), 0);

            if(Mathf.Abs(clickStart.y - clickEnd.y) >= (Screen.height * 0.1f)) {
              stageChange = true;
            }
          } else {
            lockMabuta = true;
          }
        }

        // Stored after the checks so the next frame compares against this frame's position.
        clickEnd = Input.mousePosition;
      } else if(Input.GetMouseButtonUp(0)) {
        // 短い時間だけ触っていたならフィールドチェンジ
        if(modeTimer < 0) {
          modeTimer = 0;
        } else if(stageChange) {
          stageChange = false;

          fields.transform.FindChild(string.Format("Field_{0}", stageNum)).gameObject.SetActive(false);

          // A release lower than the press (clickStart.y > clickEnd.y) moves to the next stage,
          // and anything else moves back, wrapping around. For example, with fieldCount 3, stage 2
          // goes forward to 0 and stage 0 goes back to (0-1+3)%3 = 2.
          stageNum = (clickStart.y > clickEnd.y)
          ? (stageNum + 1) % fieldCount
          : (stageNum - 1 + fieldCount) % fieldCount;

          // Every stage swipe also feeds one direction bit into the hidden command sequences.
          CheckCommands(clickStart.y > clickEnd.y);

          GameObject nextField = fields.transform.FindChild(string.Format("Field_{0}", stageNum)).gameObject;
          nextField.SetActive(true);

          if(nextField.GetComponent<Field>()) {
            nextField.GetComponent<Field>().Init();
          }

          PlaySE(swipeSE);

          // Counting starts only once progress has reached the last stage, so early players never
          // see the Panic panel.
          if(panicCounter > 0 && storageController.lastStageNum <= storageController.GetProgress()) {
            panicCounter--;

            if(panicCounter == 0) {
              canvas.transform.FindChild("Panic").gameObject.SetActive(true);
              PlaySE(panicSE);
            }
          }
        } else if(Mathf.Abs(clickStart.y - clickEnd.y) <= (Screen.height * 0.03f)) {
          // クリックされていたら
          Tapped();
          // Switching to Loading blocks further selection input during the 0.5 second delay before
          // the next step.
          gameStatus = GameStatus.Loading;

          // The tutorial is shown only when there is no saved progress; its tap then leads to
          // GameReady.
          if(storageController.GetProgress() > 0) {
            Invoke("GameReady", 0.5f);
          } else {
            Invoke("GetTutorial", 0.5f);
          }
        }

        // Both Mabuta objects are snapped back to mabutaBase after every release, whatever the
        // branch.
        lockMabuta = false;
        mabuta1.transform.position = mabutaBase;
        mabuta2.transform.position = mabutaBase;
      }
    }

    /// <summary>
    /// Prepares the scene much like GameReady but without gameplay components, then shows the
    /// tutorial image and waits in the Tutorial state for a tap.
    /// </summary>
    void GetTutorial() {
      GetLog("step_tutorial");

      gameStatus = GameStatus.Loading;

      // プレイヤーを初期化
      player.transform.eulerAngles = Vector3.zero;
      player.transform.FindChild("MainCamera").gameObject.SetActive(true);
      player.transform.FindChild("Spotlight").gameObject.SetActive(true);
      canvas.transform.FindChild("Compass").gameObject.SetActive(true);
      canvas.transform.FindChild("CompassArrow").gameObject.SetActive(true);

      // previewを初期化
      preview.SetActive(false);

      // 画像によるステージ選択
      if(fieldPickerController) {
        fieldPickerController.Close();
      } else {
        Destroy(fieldPicker);
      }

      // 帯を初期化
      iTween.ScaleTo(canvas.transform.FindChild("Mabuta1").gameObject, iTween.Hash("y", 4f, "time", 5f));
      iTween.ScaleTo(canvas.transform.FindChild("Mabuta2").gameObject, iTween.Hash("y", 4f, "time", 5f));

      // Called without a clip, this only stops the select BGM.
      PlayBGM();

      GameObject infoPanel = new GameObject("Info");
      infoPanel.transform.SetParent(canvas.transform);
      infoPanel.transform.SetAsLastSibling();

      Image img = infoPanel.AddComponent<Image>();
      img.sprite = tutorialSprite;
      img.rectTransform.position = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
      // The height is derived from screen width (1.42 times it) to keep the image's aspect ratio,
      // e.g. a 1000 px wide screen gives an 800 by 1420 image.
      img.rectTransform.sizeDelta = new Vector2(Mathf.RoundToInt(Screen.width * 0.8f), Mathf.RoundToInt(Screen.width * 1.42f));
      guideController.DeleteGesture();

      gameStatus = GameStatus.Tutorial;
    }

    /// <summary>
    /// Records the play and builds the per-stage Ofuda and PlayerController. It then enters Ready,
    /// where Update waits for the player to turn around before GameStart.
    /// </summary>
    void GameReady() {
      GetLog("step_play");
      GetLog(string.Format("step_play_{0}", stageNum));

      gameStatus = GameStatus.Loading;
      // Storage
      storageController.SaveByPlay(stageNum);

      // ゲーム進行
      ofudaController   = gameObject.AddComponent<Ofuda>();
      ofudaController.ofudaPrefab = ofudaPrefab;
      ofudaController.canvas      = canvas;
      ofudaController.ofudaSprite = ofudaSprite;
      // The infinite-ofuda flag is copied at stage start, so entering the command later affects
      // only the next stage.
      ofudaController.infinity    = isOfudaInfinity;

      // プレイヤーを初期化
      player.transform.eulerAngles = Vector3.zero;
      playerController = player.AddComponent <PlayerController>();
      playerController.controller = gameObject;
      playerController.ofudaController = ofudaController;
      playerController.tappedGhost = tappedGhost;

      // プレイヤーを初期化
      player.transform.FindChild("MainCamera").gameObject.SetActive(true);
      // Blur goes from 10 iterations to 0 over half a second as the camera turns on.
      SetBlur(10, 0, 0.5f);
      player.transform.FindChild("Spotlight").gameObject.SetActive(true);
      player.transform.FindChild("Spotlight").eulerAngles = Vector3.zero;
      canvas.transform.FindChild("Compass").gameObject.SetActive(true);
      canvas.transform.FindChild("CompassArrow").gameObject.SetActive(true);

      // previewを初期化
      preview.SetActive(false);

      // 画像によるステージ選択
      if(fieldPickerController) {
        fieldPickerController.Close();
      } else {
        Destroy(fieldPicker);
      }

      // 帯を初期化
      iTween.ScaleTo(canvas.transform.FindChild("Mabuta1").gameObject, iTween.Hash("y", 4f, "time", 5f));
      iTween.ScaleTo(canvas.transform.FindChild("Mabuta2").gameObject, iTween.Hash("y", 4f, "time", 5f));

      PlayBGM();

      gameStatus = GameStatus.Ready;
    }

    /// <summary>
    /// Public because it can be called from outside; the Ready branch of Update also calls it. The
    /// Loading guard keeps Update from re-entering while setup runs.
    /// </summary>
    public void GameStart () {
      gameStatus = GameStatus.Loading;

      // タイマーをリセット
      timer = 0;

      // プレイヤーの顔と御札発射方向を正面に固定
      player.transform.rotation = new Quaternion(0, 1, 0, 0);

      PlayBGM(stageBGM);
      // The BGM starts at 1.5 times the normal volume and settles to volumeBGM over 6 seconds.
      iTween.AudioFrom(gameObject, iTween.Hash(
          "volume", volumeBGM * 1.5f
          ));
      iTween.AudioTo(gameObject, iTween.Hash(
          "volume", volumeBGM,
          "time",   6f
          ));
      // 敵配置
      deployController = gameObject.AddComponent<Deployer>();
      deployController.enemyPrefab  = enemyPrefab;
      deployController.killPrefab    = killPrefab;
      deployController.ofudaPrefab  = ofudaPrefab;
      deployController.player       = player;
      deployController.enemies      = enemies;

      deployController.killSE       = killSE;

      // blocker
      blockController = gameObject.AddComponent<Blocker>();
      blockController.blockerPrefab = blockerPrefab;
      blockController.hitodamaPrefab = hitodamaPrefab;
      blockController.killPrefab    = killPrefab;
      blockController.player        = player;
      blockController.enemies       = enemies;

      blockController.blockSE       = blockSE;
      blockController.killSE        = killSE;
      // The Blocker receives the PlayerController created in GameReady, so GameReady must run
      // before GameStart.
      blockController.playerController = playerController;

      blockController.guideController = guideController;

      gameStatus = GameStatus.Start;
    }

    /// <summary>
    /// The log events fire on every call, but the state check lets the rest run only once per
    /// clear. It relies on deployController from GameStart for the kill count.
    /// </summary>
    public void GameClear() {
      GetLog("step_win");
      GetLog(string.Format("step_win_{0}", stageNum));

      // コントロールを１度だけ
      if(gameStatus!=GameStatus.GameClear) {
        // ここから結果画面
        gameStatus = GameStatus.GameClear;
        isClear    = true;

        // clear済みにする
        storageController.SaveByResult(true, timer, deployController.killCount, stageNum);
        socialManager.CheckAchievements ();

        // コンパス消す
        canvas.transform.FindChild("Compass").gameObject.SetActive(false);
        canvas.transform.FindChild("CompassArrow").gameObject.SetActive(false);

        // コンポーネント削除
        Destroy(deployController);
        Destroy(blockController);
        Destroy(playerController);
        Destroy(ofudaController);
        Destroy(guideController);

        // 音消す
        PlayBGM(null);

        // 敵消す
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
          Destroy(enemy);

        // クリア音
        PlaySE(clearSE);

        // 画面エフェクト
        SetBlur(0, 10, 0.1f);
        Invoke("GetClearEffect", 0.1f);

        // The result sequence is score at 1 second and result at 4 seconds; GameOver uses 2 and 4.
        Invoke ("GetScore", 1.0f);
        Invoke("GetResult", 4);

        // 御札敵を非表示にする
        tappedGhost.SetActive(false);
      }
    }

    // ブラー機能
    void GetClearEffect() {
      SetBlur(10, 0, 1);

      // The same Clear info is requested again by GetScore.
      guideController.GetInfo(Guide.InfoType.Clear, 0);
    }

    /// <summary>
    /// vec is the point the player turns to face during the GameOver state of Update. Like
    /// GameClear, only the first call does the saving and teardown.
    /// </summary>
    public void GameOver (Vector3 vec) {
      GetLog("step_lose");
      GetLog(string.Format("step_lose_{0}", stageNum));

      // コントロールを１度だけ
      if(gameStatus!=GameStatus.GameOver) {
        // ここから結果画面
        gameStatus = GameStatus.GameOver;

        storageController.SaveByResult(false, timer, deployController.killCount, stageNum);
        socialManager.CheckAchievements ();

        // コンパス消す
        canvas.transform.FindChild("Compass").gameObject.SetActive(false);
        canvas.transform.FindChild("CompassArrow").gameObject.SetActive(false);

        lookAt = vec;

        // 音消す
        PlayBGM(null);

        // コンポーネント削除
        Destroy(deployController);
        Destroy(blockController);
        Destroy(playerController);
        Destroy(ofudaController);
        Destroy(guideController);

        // The effects are staggered: a random end sound at 1 s, the first blood overlay at 1.3 s,
        // then blur plus the second overlay at 1.5 s.
        Invoke("GetEffect1", 1f);
        Invoke("GetEffect2", 1.3f);
        Invoke("GetEffect3", 1.5f);

        Invoke ("GetScore", 2.0f);
        Invoke("GetResult", 4);

        // 御札敵を非表示にする
        tappedGhost.SetActive(false);
      }
    }

    void GetEffect1() {
      // Random.Range with int arguments excludes the upper bound, so any index of endSE can be
      // chosen.
      int select = Random.Range(0, endSE.Length);
      PlaySE(endSE[select]);
    }

    void GetEffect2() {
      canvas.transform.FindChild("Blood1").gameObject.SetActive(true);
    }

    void GetEffect3() {
      SetBlur(0, 10, 0.5f);
      canvas.transform.FindChild("Blood2").gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the clear or game-over info, reveals the panel, and asks the Score component on score
    /// to display; score must carry that component.
    /// </summary>
    private void GetScore() {
      if(isClear) {
        guideController.GetInfo(Guide.InfoType.Clear, 0);
      } else {
        guideController.GetInfo(Guide.InfoType.GameOver, 0);
      }
      canvas.transform.FindChild("Panel").gameObject.SetActive(true);
      score.SetActive(true);

      score.GetComponent<Score>().Show();
    }

    void GetResult() {
      result.SetActive(true);
      adManager.ShowBannerAd();

      // The interstitial shows only when the stored play count is a multiple of 3, e.g. on plays
      // 3, 6 and 9.
      if(storageController.GetPlayCount() % 3 == 0) {
        adManager.ShowInterstitialAd();
      }

      // The spotlight dims from the intensity of 5 set in Start to 2 behind the result screen.
      player.transform.FindChild("Spotlight").gameObject.GetComponent<Light>().light.intensity = 2;
    }

    /// <summary>
    /// Only a cleared stage has this effect: the player tilts 40 degrees on x, a blocker prefab
    /// appears on the canvas with its sound, and its image fades out.
    /// </summary>
    public void GetTrueResult() {
      if(gameStatus == GameStatus.GameClear) {
        iTween.RotateTo(player, iTween.Hash(
            "x", 40f,
            "time", 1.0f
            ));

        guideController.GetGesture(Guide.GestureType.TapSnsButton);

        blocker = (GameObject)Instantiate(blockerPrefab);
        blocker.transform.SetParent(canvas.transform);
        AudioSource audioSource = blocker.AddComponent <AudioSource>();
        audioSource.audio.clip = blockSE;
        audioSource.volume = 1;
        audioSource.Play();

        // After 3.5 s, GetEffect4 receives values from 1 down to 0 over 0.3 s; the blocker itself
        // is destroyed at 5 s, after the fade ends.
        iTween.ValueTo(gameObject,iTween.Hash("from", 1f, "to", 0, "time", 0.3f, "delay", 3.5f, "onupdate","GetEffect4"));
        Destroy (blocker, 5);

        guideController.GetInfo(Guide.InfoType.Mail, 0);
      }
    }

    /// <summary>
    /// Sets the alpha of the blocker's child named "Image", so the blocker prefab must have that
    /// child with an Image component.
    /// </summary>
    void GetEffect4(float val) {
      Image image = blocker.transform.FindChild("Image").gameObject.GetComponent<Image>();
      Color tempColor = image.color;
      tempColor.a = val;
      image.color = tempColor;
    }

    /// <summary>
    /// Clears enemies, ofuda and any tutorial info panel, then restarts the scene flow by
    /// re-invoking Start. The Loading check keeps repeated calls from queueing Start more than
    /// once.
    /// </summary>
    public void Reset() {
      foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy")) {
        Destroy(enemy);        
      }
      foreach (GameObject ofuda in GameObject.FindGameObjectsWithTag("Ofuda")) {
        Destroy(ofuda);        
      }
      if(canvas.transform.FindChild("Info"))
        Destroy (canvas.transform.FindChild("Info").gameObject);
      if(gameStatus != GameStatus.Loading) {
        gameStatus = GameStatus.Loading;
        Invoke ("Start", 0.1f);
      }
    }

    /// <summary>
    /// Shows the tap sprite for half a second at the release point and plays a random select sound.
    /// </summary>
    private void Tapped() {
      GameObject tapped = new GameObject("Tapped");
      float tappedSize = Screen.width * 0.3f;
      tapped.AddComponent<Image>().rectTransform.sizeDelta = new Vector2(tappedSize, tappedSize);
      tapped.transform.SetParent(canvas.transform);
      tapped.transform.position = new Vector2(clickEnd.x, clickEnd.y);
      tapped.GetComponent<Image>().sprite = tappedSprite;

      Destroy(tapped, 0.5f);

      int select = Random.Range(0, selectSE.Length);
      PlaySE(selectSE[select]);
    }

    // use sounds
    private void PlayBGM(AudioClip audio = null) {
      gameObject.GetComponent<AudioSource>().Stop();
      if(audio != null) {
        gameObject.GetComponent<AudioSource>().audio.clip = audio;
        gameObject.GetComponent<AudioSource>().Play();
      }
    }

    /// <summary>
    /// Each effect gets its own temporary AudioSource object so sounds can overlap. It is destroyed
    /// after 10 seconds, which cuts off any longer clip.
    /// </summary>
    public void PlaySE(AudioClip audio) {
      GameObject soundEffect = new GameObject("SoundEffect");
      soundEffect.AddComponent<AudioSource>();
      soundEffect.GetComponent<AudioSource>().audio.clip = audio;
      soundEffect.GetComponent<AudioSource>().volume = volumeSE;
      soundEffect.GetComponent<AudioSource>().Play();
      Destroy(soundEffect, 10);
    }

    private void SetBlur(int start, int end, float time) {
      // A new BlurController is added to the main camera on each call; it animates from start to
      // end iterations over time seconds.
      BlurController blur = Camera.main.gameObject.AddComponent<BlurController>();
      blur.startIterations = start;
      blur.endIterations   = end;
      blur.time = time;
    }

    /// <summary>
    /// Each swipe direction is fed to both sequences independently. A 1 entry matches a swipe whose
    /// press began higher on screen than its release, and a 0 matches the opposite.
    /// </summary>
    private void CheckCommands(bool key) {
      // command1 delete all
      int[] delete = { 1, 1, 1, 1, 1, 1,
        0, 0, 0, 0, 0, 0,
        1, 1, 1, 1, 1, 1
      };
      if(CheckCommand(delete, 0, key)) {
        Debug.Log("OK delete all!"); 
        socialManager.ResetAchievements ();
        // Wipes all saved preferences and reloads the "Load" scene after resetting achievements.
        PlayerPrefs.DeleteAll();
        Application.LoadLevel("Load");
      }

      int[] mugen = { 1, 1, 1, 1, 1, 1,
        1, 0, 0, 0, 0, 0,
        1, 1, 1
      };
      if(CheckCommand(mugen, 1, key)) {
        Debug.Log("OK ofuda mugen!"); 
        PlaySE(selectSE[0]);
        isOfudaInfinity = true;
      }
    }

    /// <summary>
    /// Advances this command's index when the input matches the expected entry and returns true
    /// once the whole sequence is matched, resetting the index to 0. A mismatch also resets the
    /// index, and the mismatching input is not re-tested as a new first entry.
    /// </summary>
    private bool CheckCommand(int[] command, int type, bool key) {
      int inputKey = key ? 1 : 0;

      if(command[commandIdx[type]] == inputKey) {
        commandIdx[type]++;
        if(commandIdx[type] >= command.Length) {
          commandIdx[type] = 0;
          return true;
        }
      }
      else {
        commandIdx[type] = 0; 
      }

      Debug.Log("[" + type + "]chk:" + commandIdx[type]);
      return false;
    }


    /// <summary>
    /// Only acts during play: any pause or resume event freezes time, shows the Pause panel and
    /// lowers the BGM to 30%. The next press in Update restores them.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus) {
      if(gameStatus == GameStatus.Start) {

        if(pauseStatus == true) {
          Debug.Log("pause");
        } else {
          Debug.Log("play");
        }
        Time.timeScale = 0;

        GameObject obj = canvas.transform.FindChild("Pause").gameObject;
        obj.SetActive(true);

        Invoke("Loading", 3);

        gameObject.GetComponent<AudioSource>().volume = volumeBGM * 0.3f;

      }
    }

    /// <summary>
    /// Events are logged only when a GameObject named "Flurry" is present in the scene.
    /// </summary>
    void GetLog(string eventId) {
      if(GameObject.Find("Flurry")) {
        FlurryManager.logEvent (eventId);
      }
    }
}
