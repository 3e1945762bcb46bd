/*
 * Spawns gun pickups around this object's position at a fixed interval once the player has been
 * created. Each spawn is shifted toward the player's horizontal direction of travel, then moved
 * out by a random angle and distance. It gets a gun prefab from the main or sub list, chosen by
 * MainGunProbability, and is tinted to match. Random picks avoid repeating the previous pick from
 * the same list. A debug mode lets shift and number keys choose a gun directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class DropGuns : MonoBehaviour
{
    public int MinRange;
    public int MaxRange;
    public float Interval;
    public GameObject drop;
    public float CenterOffset = 1.0f;

    private float timer;
    private int dist;
    private float dir;

    public List<GameObject> mainGunPrefabs;
    public List<GameObject> subGunPrefabs;

    public Color weaponColor = Color.magenta;
    public Color subweaponColor = Color.green;

    /// <summary>
    /// This is the chance that a spawn uses the main list. At 0.3, roughly three in ten drops are
    /// main guns.
    /// </summary>
    [Range(0f, 1f)]
    public float MainGunProbability;

    public bool debugDrops = false;
    [System.NonSerialized]
    public bool dropping = false;

    private GameObject playerRef;

    // Use this for initialization
    void Start()
    {
        dropping = false;
        timer = Interval;
        // Spawning stays off until the CreatePlayerScript on the object tagged CityManager raises
        // PlayerCreatedEvent. That event stores the player and sets dropping.
        GameObject.FindGameObjectWithTag("CityManager").GetComponent<CreatePlayerScript>().PlayerCreatedEvent += SetPlayerRef;
    }

    // Update is called once per frame
    void Update()
    {
        if (!dropping)
            return;

        timer = timer + Time.deltaTime;

        if (timer >= Interval)
        {
            // The timer is reset before the checks below. A skipped spawn, from an empty main list
            // or no player yet, therefore still waits a full interval.
            timer = 0;
            if (mainGunPrefabs.Count > 0)
            {
                if (playerRef == null)
                    return;

                Vector3 basePos = transform.position;

                dir = Random.Range(0, 360);
                // The player's velocity, flattened and normalized, moves the drop centre
                // CenterOffset units in the direction the player is heading. With no horizontal
                // velocity, Normalize gives zero and no shift is made.
                Vector3 playerOffset = GameObject.FindGameObjectWithTag("Player").rigidbody.velocity;
                playerOffset.y = 0;
                playerOffset.Normalize();
                playerOffset = playerOffset * CenterOffset;
                basePos = basePos + playerOffset;

                // The integer overload of Random.Range excludes its maximum, so the distance runs
                // from MinRange to MaxRange minus one.
                Vector2 dropvec = new Vector2(Mathf.Cos(dir), Mathf.Sin(dir)) * Random.Range(MinRange, MaxRange);
                basePos.x = basePos.x + dropvec.x;
                basePos.z = basePos.z + dropvec.y;

                GameObject temp = Instantiate(drop, basePos, Random.rotation) as GameObject;
                // In debug mode, holding Left Shift picks a main gun and Right Shift a sub gun by
                // number key, clamped to the list. With no number pressed it is the first.
                if (debugDrops)
                {
                    if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                    {
                        int gun = -1;
                        if (Input.GetKey(KeyCode.Alpha0))
                            gun = 0;
                        else if (Input.GetKey(KeyCode.Alpha1))
                            gun = 1;
                        else if (Input.GetKey(KeyCode.Alpha2))
                            gun = 2;
                        else if (Input.GetKey(KeyCode.Alpha3))
                            gun = 3;
                        else if (Input.GetKey(KeyCode.Alpha4))
                            gun = 4;
                        else if (Input.GetKey(KeyCode.Alpha5))
                            gun = 5;
                        else if (Input.GetKey(KeyCode.Alpha6))
                            gun = 6;
                        else if (Input.GetKey(KeyCode.Alpha7))
                            gun = 7;
                        else if (Input.GetKey(KeyCode.Alpha8))
                            gun = 8;
                        else if (Input.GetKey(KeyCode.Alpha9))
                            gun = 9;

                        if (Input.GetKey(KeyCode.LeftShift))
                        {
                            temp.GetComponent<GunDrop>().gun = mainGunPrefabs[Mathf.Clamp(gun, 0, mainGunPrefabs.Count - 1)];
                        }
                        else if (Input.GetKey(KeyCode.RightShift))
                        {
                            temp.GetComponent<GunDrop>().gun = subGunPrefabs[Mathf.Clamp(gun, 0, subGunPrefabs.Count - 1)];
                        }
                        temp.renderer.material.color = Color.yellow;
                        return;
                    }
                }
                // mainGun chooses both the list and the tint: weaponColor for main guns and
                // subweaponColor for sub guns.
                bool mainGun = Random.Range(0f, 1f) <= MainGunProbability;
                if (mainGun)
                {
                    temp.GetComponent<GunDrop>().gun = GetRandomNonconsecutive(mainGunPrefabs);
                }
                else
                {
                    temp.GetComponent<GunDrop>().gun = GetRandomNonconsecutive(subGunPrefabs);
                }
                temp.renderer.material.color = mainGun ? weaponColor : subweaponColor;
            }
        }
    }

    private GameObject GetRandomNonconsecutive(List<GameObject> objects)
    {
        // An empty list yields null, and a one-item list always returns its only item.
        if (objects.Count == 0)
        {
            return null;
        }
        else if (objects.Count == 1)
        {
            return objects[0];
        }
        // The last slot holds the previous pick and is left out of the draw; the new pick is then
        // swapped into it, reordering the list in place. With [A, B, C], drawing index 0 returns A
        // and leaves [C, B, A], so the next call cannot return A.
        int gunIndex = Random.Range(0, objects.Count - 1);
        GameObject gun = objects[gunIndex];
        SwapElements(objects, gunIndex, objects.Count - 1);
        return gun;
    }

    public void SetPlayerRef(InitInfo info)
    {
        playerRef = info.player;
        dropping = true;
    }

    private void SwapElements(List<GameObject> list, int a, int b)
    {
        GameObject temp = list[a];
        list[a] = list[b];
        list[b] = temp;
    }
}
