/*
 * After the player is created, scatters IntegratedSpawnTrigger prefabs over randomly chosen city
 * graph nodes, using each node at most once and none within minPlayerStartDistance of the start.
 * Each trigger gets the player's transform, a random trigger radius and, if it has none of its
 * own, this manager's enemy types. Each trigger reports back through SpawnTriggeredEvent, and the
 * manager then drops it from its list. Backspace destroys every object tagged Enemy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

public class SpawnTriggerManager : MonoBehaviour
{
    [Range(0, 1)]
    public float spawnPointSaturation;
    public float baseSpawnRadius;
    public float spawnRadiusVariance;
    public float minPlayerStartDistance;
    public GameObject spawnerPrefab;
    public GameObject spawnerParent;
    public List<GameObject> enemyTypes = new List<GameObject>();
    private List<GameObject> spawnTriggers = new List<GameObject>();

	void Start ()
    {
        gameObject.GetComponent<CreatePlayerScript>().PlayerCreatedEvent += PlaceSpawnTriggers;
	}

    void PlaceSpawnTriggers(InitInfo info)
    {
        RNG rng = new RNG((int)Stopwatch.GetTimestamp());
        // The waves of a new play of the level count from the first again.
        IntegratedSpawnTrigger.waveNumber = 0;

        List<int> used = new List<int>();
        // Saturation is the share of nodes to use, e.g. 0.3 of 50 nodes floors to 15 triggers.
        int num = Mathf.FloorToInt(spawnPointSaturation * info.cityGraph.Count);
        // No more triggers than nodes far enough from the start, so the retries below end.
        num = Mathf.Min(num, info.cityGraph.Count(w => (info.playerStart - w.p).sqrMagnitude >= minPlayerStartDistance * minPlayerStartDistance));
        for (int i = 0; i < num; i++)
        {
            int index = rng.Range(0, info.cityGraph.Count - 1);
            bool alreadyUsed = used.Contains(index);
            bool tooCloseToStart = (info.playerStart - info.cityGraph[index].p).sqrMagnitude < minPlayerStartDistance * minPlayerStartDistance;
            // This retries until a node is unused and far enough from the start.
            while (alreadyUsed || tooCloseToStart)
            {
                index = rng.Range(0, info.cityGraph.Count - 1);
                alreadyUsed = used.Contains(index);
                tooCloseToStart = (info.playerStart - info.cityGraph[index].p).sqrMagnitude < minPlayerStartDistance * minPlayerStartDistance;
            }
            used.Add(index);
            GameObject go = Instantiate(spawnerPrefab) as GameObject;
            go.transform.parent = spawnerParent.transform;
            // Sets localPosition, so node coordinates are read relative to spawnerParent.
            go.transform.localPosition = info.cityGraph[index].p;
            var script = go.GetComponent<IntegratedSpawnTrigger>();
            script.playerPosRef = info.playerTransform;
            spawnTriggers.Add(go);

            // The radius is drawn around the base value, e.g. a base of 10 with a variance of 2
            // gives a value between 8 and 12.
            float rad = rng.Range(baseSpawnRadius - spawnRadiusVariance, baseSpawnRadius + spawnRadiusVariance);
            script.triggerRadius = rad;

            // Enemy types already set on the prefab take precedence; the manager's list is copied
            // only when the trigger's list is empty.
            if (script.enemyTypes.Count == 0)
            {
                for (int j = 0; j < enemyTypes.Count; j++)
                {
                    script.enemyTypes.Add(enemyTypes[j]);
                }
            }

            script.SpawnTriggeredEvent += RemoveSpawner;
        }
    }

    void RemoveSpawner(GameObject spawner)
    {
        int i = 0;
        // A linear search by identity. Each trigger raises the event once, just before destroying
        // itself, so it is removed once.
        while (!spawnTriggers[i].Equals(spawner))
        {
            i++;
        }
        spawnTriggers.RemoveAt(i);
    }

	void Update ()
    {
	    if (Input.GetKeyDown(KeyCode.Backspace))
        {
            var enemies = GameObject.FindGameObjectsWithTag("Enemy");
            for (int i = 0; i < enemies.Length; i++)
            {
                DestroyImmediate(enemies[i]);
            }
        }
	}
}
