/*
 * Spawns enemy ghosts and recycles them when they are killed. Update runs an optional countdown
 * that calls Deploy, and each frame it picks the tagged enemy nearest the world origin to play its
 * sound. Deploy picks a prefab from the running enemyCount and resets the countdown, and
 * GetPosition chooses where enemies appear. Delete counts a kill, plays a short effect, and sends
 * the same enemy back to a spawn point instead of destroying it.
 */
using UnityEngine;

public class Deployer : MonoBehaviour {
    public GameObject[] enemyPrefab;
    public GameObject   killPrefab ;
    public GameObject  ofudaPrefab ;
    public GameObject player;
    public GameObject enemies;
    public AudioClip  killSE;

    public int enemyCount;
    public int killCount;
    public int cautionCount;

    public bool autoDeploy;

    /// <summary>
    /// Seconds left until the next automatic Deploy, set there to enemyCount, so the gap grows by
    /// one second per spawn.
    /// </summary>
    private float timer;
    /// <summary>
    /// Distance from the origin at which GetPosition places spawns.
    /// </summary>
    private int length = 15;

    private void Update () {
        if (autoDeploy) {
            timer -= Time.deltaTime;

            if (timer < 0) {
                Deploy();
            }
        }

        // Recounted every frame: enemies within 5 units of the origin.
        cautionCount = 0;
        // Only enemies closer than 99.9 units can be chosen as nearest.
        float distance = 99.9f;
        GameObject nearGhost = null;
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy")) {
            float value = Vector3.Distance(enemy.transform.position,Vector3.zero);

            if (value < 5) {
                cautionCount++;
            }

            if (distance > value) {
                distance = value;
                nearGhost = enemy;
            }
        }

        if (nearGhost && nearGhost.GetComponent<AudioSource>() && !nearGhost.GetComponent<AudioSource>().isPlaying) {
            nearGhost.GetComponent<AudioSource>().Play();
        }
    }

    public void Deploy(bool isFirst=false) {
        // Integer division gives a new prefab every five spawns, e.g. enemyCount 7 gives index 1.
        // Past the end of the array a random prefab is used.
        int num = Mathf.FloorToInt(enemyCount / 5);
        if (num >= enemyPrefab.Length) {
            num = Random.Range(0,enemyPrefab.Length);
        }

        GameObject enemy = (GameObject)Instantiate(
            enemyPrefab[num],
            GetPosition(isFirst),
            new Quaternion(0,0,0,0)
        );
        enemy.transform.parent = enemies.transform;
        enemy.name = string.Format("Enemy{0}",num);
        enemy.tag = "Enemy";
        enemyCount++;

        enemy.GetComponent<Enemy>().player = player;

        // Every fifth spawn raises the pitch of this object's AudioSource slightly.
        if (enemyCount % 5 == 0) {
            this.gameObject.GetComponent<AudioSource>().pitch += 0.005f;
        }

        timer = enemyCount * 1;
    }

    private Vector3 GetPosition(bool isFirst=false) {
        float len = 1.5f;
        float x = Random.Range(len * -1,len);
        float z = Random.Range(len * -1,len);

        // Pushes one random axis out by length in the direction of its sign, e.g. x = 0.4 becomes
        // 15.4. A value of exactly 0 goes to the negative side.
        if (Random.Range(0,10) % 2 == 0) {
            x += x > 0 ? length : length * -1;
        } else {
            z += z > 0 ? length : length * -1;
        }

        // The first enemy is always placed straight ahead at (0, 0, -10.5).
        if (isFirst) {
            x = 0.0f;
            z = length * -0.7f;
        }

        return new Vector3(x,0,z);
    }

    public void Delete(GameObject enemy) {
        killCount++;

        GameObject killGhost = (GameObject)Instantiate(killPrefab,enemy.transform.position,enemy.transform.rotation);
        killGhost.GetComponent<AudioSource>().audio.clip = killSE;
        killGhost.GetComponent<AudioSource>().Play();
        Destroy(killGhost,3);

        // The killed enemy is reused: it is moved to a new spawn point and its Enemy state is
        // reset.
        enemy.transform.position = GetPosition();
        if (enemy.GetComponent<Enemy>()) {
            enemy.GetComponent<Enemy>().Reset();
        }
    }
}
