/*
 * Hides its own renderer and its child "Cube". The first Player collider to enter its trigger
 * makes it build a list of enemy names for the current wave, which it releases from the end of the
 * list at the Cube's position, one entry every 0.3 seconds. The wave count is static, so each
 * trigger fired anywhere in the scene grows the next wave. Each name is matched to an EnemyObject
 * prefab by name, swarm entries become four enemies, and every spawned enemy gets a spawn effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnEnemiesScript : MonoBehaviour
{
	public List<GameObject> EnemyObject;
	GameObject SpawnPoint;
	bool TriggerUsed;
    public GameObject SpawnEffect;

    List<string> HoardList = new List<string>();
    public int HoardCount = 2;
	static int WaveNumber = 0;
    /// <summary>
    /// Starts true, so about 0.1 seconds after load the first SpawnDude finds the list empty and
    /// clears the flag until the trigger sets it again.
    /// </summary>
    bool ReleaseHoard = true;
    public float spawntimer = 0.1f;
    


	// Use this for initialization
	void Start ()
    {
        SpawnPoint = transform.FindChild("Cube").gameObject;
                
        renderer.enabled = false;
        SpawnPoint.renderer.enabled = false;

    }

    void UpdateHoard()
    {
        // Each instance runs this only once, so with the default HoardCount of 2, a trigger at
        // wave 0 queues 2 names, at waves 1 to 4 queues 7, and at later waves queues 4.
        if (WaveNumber == 0)
        {
            for (int i = 0; i < HoardCount; i++)
            {
                // Integer Random.Range excludes its maximum, so this gives 0 or 1 with even odds.
                int random = Random.Range(0, 2);
                
                if (random == 0)
                {
                    HoardList.Add("Enemy");
                }
                else
                {
                    HoardList.Add("EnemySwarm");
                }
            }
        }
        else if (WaveNumber < 5)
        {
            HoardCount += 5;
            
            for (int i = 0; i < HoardCount; i++)
            {
                int random = Random.Range(0, 2);

                if (random == 0)
                {
                    HoardList.Add("Enemy");
                }
                else
                {
                    HoardList.Add("EnemySwarm");
                }
            }

        }
        else
        {

            HoardCount += 2;

            for (int i = 0; i < HoardCount; i++)
            {
                // The values 0 or 2 queue Enemy, 1 queues EnemySwarm, and 3 draws again between
                // GunUsingEnemy and Enemy, giving odds of 5/8 Enemy, 1/4 swarm and 1/8 gun.
                int random = Random.Range(0, 4);

                if (random == 0 || random == 2)
                {
                    HoardList.Add("Enemy");
                }
                else if (random == 1)
                {
                    HoardList.Add("EnemySwarm");
                }
                else if (random == 3)
                {
                    int gunNeedsSpawned = Random.Range(0, 2);
                    if (gunNeedsSpawned == 1)
                    {
                        HoardList.Add("GunUsingEnemy");
                    }
                    else
                    {
                        HoardList.Add("Enemy");
                    }
                }  
                                
            }
        }


        WaveNumber++;
        Debug.Log("WaveNumber: " + WaveNumber);
        ReleaseHoard = true;
    }

    void OnTriggerEnter(Collider col)
    {
        // TriggerUsed limits each instance to one wave, however often the player re-enters.
        if (!TriggerUsed && col.tag == "Player")
        {
            UpdateHoard();
            TriggerUsed = true;
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (ReleaseHoard)
        {
            spawntimer -= Time.deltaTime;
            if (spawntimer <= 0)
            {
                // After the first spawn the interval is 0.3 seconds; only the first wait uses the
                // inspector's spawntimer.
                spawntimer = 0.3f;                
                SpawnDude();
            }
        }
	}

    void SpawnDude()
    {
        if (HoardList.Count > 0)
        {
            // Takes from the end, so the wave is released in the reverse of the order it was
            // built.
            string name = HoardList[HoardList.Count - 1];
            int i = 0;
            for (; i < EnemyObject.Count; ++i)
                if (EnemyObject[i] != null && EnemyObject[i].name == name)
                    break;

            // An unmatched name returns before RemoveAt, so the entry stays at the end and is
            // tried again on the next tick.
            if (i == EnemyObject.Count)
            {
                Debug.Log("Could Not Find Enemy Type: " + name);
                return;
            }

            // Offsets are whole units 0 to 5 on x and z, so enemies land in a 6 by 6 square with
            // the spawn point at one corner rather than in the middle.
            int X = Random.Range(0, 6);
            int Z = Random.Range(0, 6);

            if (name == "EnemySwarm")
            {
                GameObject E = Instantiate(EnemyObject[i], SpawnPoint.transform.position + new Vector3(1, 0, 0) + new Vector3(X, 0, Z), SpawnPoint.transform.rotation) as GameObject;
                E.AddComponent<EnemyMoveScript>().Init();
                
                X = Random.Range(0, 6);
                Z = Random.Range(0, 6);

                GameObject E2 = Instantiate(EnemyObject[i], SpawnPoint.transform.position + new Vector3(-1, 0, 0) + new Vector3(X, 0, Z), SpawnPoint.transform.rotation) as GameObject;
                E2.AddComponent<EnemyMoveScript>().Init();

                X = Random.Range(0, 6);
                Z = Random.Range(0, 6);

                GameObject E3 = Instantiate(EnemyObject[i], SpawnPoint.transform.position + new Vector3(0, 0, -1) + new Vector3(X, 0, Z), SpawnPoint.transform.rotation) as GameObject;
                E3.AddComponent<EnemyMoveScript>().Init();

                X = Random.Range(0, 6);
                Z = Random.Range(0, 6);

                GameObject E4 = Instantiate(EnemyObject[i], SpawnPoint.transform.position + new Vector3(0, 0, 1) + new Vector3(X, 0, Z), SpawnPoint.transform.rotation) as GameObject;
                E4.AddComponent<EnemyMoveScript>().Init();

                HoardList.RemoveAt(HoardList.Count - 1);

                Instantiate(SpawnEffect, E.transform.position, E.transform.rotation);
                Instantiate(SpawnEffect, E2.transform.position, E2.transform.rotation);
                Instantiate(SpawnEffect, E3.transform.position, E3.transform.rotation);
                Instantiate(SpawnEffect, E4.transform.position, E4.transform.rotation);

            }
            else if (name == "Enemy")
            {
                GameObject E = Instantiate(EnemyObject[i], SpawnPoint.transform.position + new Vector3(X, 0, Z), SpawnPoint.transform.rotation) as GameObject;
                E.AddComponent<EnemyMoveScript>().Init();

                Instantiate(SpawnEffect, E.transform.position, E.transform.rotation);
                HoardList.RemoveAt(HoardList.Count - 1);
            }
            else
            {
                // Any other matched name, such as GunUsingEnemy, spawns without EnemyMoveScript.
                GameObject E = Instantiate(EnemyObject[i], SpawnPoint.transform.position + new Vector3(X, 0, Z), SpawnPoint.transform.rotation) as GameObject;

                Instantiate(SpawnEffect, E.transform.position, E.transform.rotation);
                HoardList.RemoveAt(HoardList.Count - 1);
            }
        }
        else
        {
            ReleaseHoard = false;
        }
    }

}
