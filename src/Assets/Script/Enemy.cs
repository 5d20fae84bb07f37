/*
 * Drives one ghost that walks toward the player, plays a looping sway animation, and ends the game
 * on contact. Start resets the ghost and begins either the plain or the blinking loop; each loop
 * reschedules itself every animate seconds with Invoke until the ghost is touched. Update moves it
 * toward the player unless it is touched or hidden by a blink. Touched clears the other ghosts,
 * calls Controller.GameOver and tweens this ghost onto the player. Reset is also called by
 * Deployer when the ghost is recycled.
 */
using UnityEngine;

public class Enemy : MonoBehaviour {
    public enum EnemyType { Normal, Blink };

    public Material[] materials;
    public GameObject player;

    public EnemyType enemyType = EnemyType.Normal;

    public float animate = 1;
    public float speed = 1;
    private float tilt = 0.25f;
    private float stepFront = 0.6f;
    private float stepSide = 0.002f;
    private float hitRange = 0.5f;
    private float maxSpeed = 1.5f;

    private bool touched;
    private bool isStop;
    private int frameIdx;
    private int morphingIdx;

    private void Start () {
        Reset();
        // Small random change to the loop period so ghosts do not sway in step.
        animate += Random.Range(-0.1f,0.1f);
        morphingIdx = 0;

        transform.Rotate(new Vector3(0,0,-2));

        switch (enemyType) {
        case EnemyType.Normal:
            Morphing();
            break;
        case EnemyType.Blink:
            MorphingWithBlink();
            break;
        default:
            Morphing();
            break;
        }
    }

    private void Update () {
        if (touched) {
            return;
        }
        if (isStop) {
            return;
        }

        Vector3 pos = transform.position;
        // The heading set in the previous frame points the back of the ghost at the player, so
        // moving along back goes toward them at 40% of speed. The other 60% comes from the MoveBy
        // step in the loops.
        pos += transform.rotation * Vector3.back * speed * (1 - stepFront) * Time.deltaTime;
        transform.position = pos;

        transform.LookAt(player.transform.position);
        // LookAt aims forward at the player; the half turn makes back face them instead.
        transform.Rotate(new Vector3(0,180,0));

        if (Vector3.Distance(player.transform.position,transform.position) <= hitRange) {
            Touched();
        }
    }

    private void Touched() {
        // Setting touched first stops Update, Morphing and MorphingWithBlink from running again.
        touched = true;
        gameObject.AddComponent<Vibration>().timer = 0.2f;
        gameObject.renderer.material.color = Color.white;
        gameObject.collider.enabled = true;

        // ゴーストをすべて削除
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy")) {
            if (enemy != gameObject) {
                Destroy(enemy);
            }
        }

        // 含み笑いコマンド非表示
        GameObject.Find("Canvas").transform.FindChild("TappedGhost").gameObject.SetActive(false);

        // 御札.Particle
        player.transform.FindChild("OfudaParticle").gameObject.SetActive(false);

        // ゲームオーバー
        Controller controller = GameObject.Find("Controller").GetComponent<Controller>();
        controller.GameOver(this.transform.position);

        // 動きを再設定
        Reset();

        // プレイヤーに向く
        transform.LookAt(player.transform.position);
        transform.Rotate(new Vector3(0,180,0));

        // プレイヤーに近づく
        iTween.MoveTo(gameObject,player.transform.position,0.8f);
    }

    private void Morphing() {
        if (touched) {
            return;
        }

        // Reset sets frameIdx to 0, so the first call shows material 1 when there is more than
        // one.
        frameIdx = (frameIdx + 1) % materials.Length;
        gameObject.GetComponent<MeshRenderer>().material = materials[frameIdx];

        morphingIdx++;
        // Alternates +1 and -1 so each step tilts and sidesteps the other way from the last.
        float dir = morphingIdx % 2 == 1 ? 1 : -1;

        iTween.RotateBy(gameObject,iTween.Hash(
            "z", dir,
            "speed", tilt
        ));
        iTween.MoveBy(gameObject,iTween.Hash(
            "x", stepSide * dir * -1,
            "z", speed * stepFront * -1 * animate,
            "time", animate * 0.9f
        ));

        // Reschedules itself; the chain ends only through the touched check.
        Invoke("Morphing",animate);
    }

    private void MorphingWithBlink() {
        if (touched) {
            return;
        }

        frameIdx = (frameIdx + 1) % materials.Length;
        gameObject.GetComponent<MeshRenderer>().material = materials[frameIdx];

        morphingIdx++;
        float dir = morphingIdx % 2 == 1 ? 1 : -1;

        iTween.RotateBy(gameObject,iTween.Hash(
            "z", dir,
            "speed", tilt
        ));
        iTween.MoveBy(gameObject,iTween.Hash(
            "x", stepSide * dir * -1,
            "z", speed * stepFront * -1 * animate,
            "time",animate * 0.9f
        ));

        // Fades from 1 to 0 over 30% of the period, then the second tween fades back in from 40%
        // to 70%. The ghost stays hidden between the two.
        iTween.ValueTo(gameObject,iTween.Hash(
            "from",1f,
            "to",0,
            "time",animate * 0.3f,
            "onupdate","FadeOut"
        ));
        iTween.ValueTo(gameObject,iTween.Hash(
            "from",0,
            "to",1f,
            "time",animate * 0.3f,
            "delay",animate * 0.4f,
            "onupdate","FadeOut"
        ));

        Invoke("MorphingWithBlink",animate);
    }


    // FadeOut to Update
    private void FadeOut(float val) {
        Color color = renderer.material.color;
        if (val > 0) {
            collider.enabled = true;

            color.a = val;
            renderer.material.color = color;

            isStop = false;
        } else {
            collider.enabled = false;
            isStop = true;
        }
    }

    public void Reset() {
        frameIdx = 0;
        gameObject.GetComponent<MeshRenderer>().material = materials[frameIdx];
        gameObject.GetComponent<AudioSource>().Stop();

        iTween.Stop(gameObject);

        // Speed grows by 0.1 on each reset, including the one in Start, until it reaches about 1.5
        // after five resets from the default of 1.
        if (speed < maxSpeed) {
            speed += 0.1f;
        }
    }

}
