/*
 * Waits each frame until the player comes within triggerRadius, then plays its AudioSource and
 * queues a wave of enemy type indices. It then switches its per-frame work to releasing them one
 * at a time, each time spawnTimer passes spawnStaggerTime. When the queue empties it raises
 * SpawnTriggeredEvent with its own GameObject and destroys itself. The per-frame work is swapped
 * through the UpdateBehavior delegate, which Start points at CheckTrigger.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class IntegratedSpawnTrigger : MonoBehaviour
{
    public float triggerRadius;
    public float spawnStaggerTime;
    public List<GameObject> enemyTypes = new List<GameObject>();
    private List<int> toSpawn = new List<int>();
    public Transform playerPosRef;
    private Transform myPosRef;
    private float spawnTimer;

    public AudioClip enemyAggroSound;

    public delegate void SpawnTriggeredEventHandler(GameObject me);
    public event SpawnTriggeredEventHandler SpawnTriggeredEvent;

    private delegate void UpdateMethod();
    private UpdateMethod UpdateBehavior;

    internal static int waveNumber = 0;

	// Use this for initialization
	void Start ()
    {
        myPosRef = gameObject.transform;
        UpdateBehavior = CheckTrigger;
	}
	
	// Update is called once per frame
	void Update ()
    {
        UpdateBehavior();
	}

    void CheckTrigger()
    {
        // Compares squared lengths to avoid a square root: with a radius of 10, the trigger fires
        // once the squared distance drops below 100.
        if ((playerPosRef.position - myPosRef.position).sqrMagnitude < triggerRadius * triggerRadius)
        {
            gameObject.GetComponent<AudioSource>().Play();
            SetupSpawnList();
            // Swapping the delegate makes the trigger fire only once; later frames only release
            // the queue.
            UpdateBehavior = UpdateSpawns;
        }
    }

    void SetupSpawnList()
    {
        RNG rng = new RNG((int)Stopwatch.GetTimestamp());
        // waveNumber is static and shared by every trigger, so each trigger that fires queues one
        // more enemy than the one before: 1, then 2, then 3. SpawnTriggerManager starts it at 0
        // for each play of the level.
        for (int i = 0; i < waveNumber + 1; i++)
        {
            // Each slot is index 0 or 1 with even odds, so only the first two enemyTypes entries
            // are queued here.
            if (rng.fvalue < 0.5f)
            {
                toSpawn.Add(0);
            }
            else
            {
                toSpawn.Add(1);
            }
        }

        waveNumber += 1;
    }

    void UpdateSpawns()
    {
        spawnTimer += Time.deltaTime;
        if (spawnTimer > spawnStaggerTime)
        {
            Spawn();

            spawnTimer = 0;
        }

        // This check runs in the same frame as the last Spawn, so the event and Destroy follow the
        // final enemy without waiting another stagger.
        if (toSpawn.Count == 0)
        {
            if (SpawnTriggeredEvent != null)
            {
                SpawnTriggeredEvent(gameObject);
            }
            GameObject.Destroy(gameObject);
        }
    }

    void Spawn()
    {
        if (toSpawn.Count == 0)
        {
            return;
        }

        int type = toSpawn[0];
        // The spawn routine is chosen by the prefab's name, not the index, so an entry whose name
        // matches no case is removed from the queue without spawning anything.
        string typeName = enemyTypes[type].name;
        switch (typeName)
        {
            case "EnemySwarm":
                SpawnSmallEnemy();
                break;
            case "Enemy":
                SpawnMediumEnemy();
                break;
            case "GunUsingEnemy":
                SpawnGunEnemy();
                break;
            default:
                break;
        }

        toSpawn.RemoveAt(0);
    }

    void SpawnSmallEnemy()
    {
        Vector3 pos = new Vector3(myPosRef.position.x, 2, myPosRef.position.z);
        RNG rng = new RNG((int)Stopwatch.GetTimestamp());
        float x = rng.fvalue;
        // For x = 0.6, z = sqrt(1 − 0.36) = 0.8, so the two small enemies are placed one unit from
        // the spawn point on opposite sides.
        float z = Mathf.Sqrt(1.0f - x * x);

        GameObject go = Instantiate(enemyTypes[0], pos + new Vector3(x, 0, z), Quaternion.identity) as GameObject;
        var moveScript = go.AddComponent<IntegratedEnemyMovement>();
        moveScript.aggroSound = enemyAggroSound;
        moveScript.Init();

        go = Instantiate(enemyTypes[0], pos + new Vector3(-x, 0, -z), Quaternion.identity) as GameObject;
        moveScript = go.AddComponent<IntegratedEnemyMovement>();
        moveScript.aggroSound = enemyAggroSound;
        moveScript.Init();
    }

    void SpawnMediumEnemy()
    {
        Vector3 pos = new Vector3(myPosRef.position.x, 2, myPosRef.position.z);
        GameObject go = Instantiate(enemyTypes[1], pos, Quaternion.identity) as GameObject;
        var moveScript = go.AddComponent<IntegratedEnemyMovement>();
        moveScript.aggroSound = enemyAggroSound;
        moveScript.Init();
    }

    void SpawnGunEnemy()
    {
        Vector3 pos = new Vector3(myPosRef.position.x, 2, myPosRef.position.z);
        // Gun enemies get no IntegratedEnemyMovement, unlike the other two kinds.
        Instantiate(enemyTypes[2], pos, Quaternion.identity);
    }
}
