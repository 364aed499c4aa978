/*
 * Spawns ships from waypoint nodes flagged CanSpawnShips, up to AllowedSpanCount ships in total.
 * Start gathers and hides those nodes. Update waits out a shared cooldown, then picks a random
 * node whose own timer has run out, instantiates the prefab at its position and rotation, and
 * passes that node to the ship as NodeStart.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipSpawnManager : MonoBehaviour
{
    public class ShipSpawn
    {
        public GameObject spawnObject { get; set; }
        public float lastSpawnTime { get; set; }
    }

    public GameObject shipPrefab;

    public List<ShipSpawn> spawns = new List<ShipSpawn>();

    public float globalCooldown = 2.0f;
    public float SpawnCooldown = 5.0f;
    public int AllowedSpanCount;

    protected float globalCooldownNow;

    void Start()
    {


        GameObject[] navs = GameObject.FindGameObjectsWithTag("NaviNode");

        foreach (var item in navs)
        {
            WaypointNode nav = item.GetComponent<WaypointNode>();
            if (!nav.CanSpawnShips)
                continue;

            spawns.Add(new ShipSpawn() { spawnObject = item, lastSpawnTime = 0 });

            MeshRenderer mr = item.GetComponent<MeshRenderer>();
            mr.enabled = false; // hide
        }

    }

    void Update()
    {
        if (AllowedSpanCount < 1)
            return;

        // Starting from 0, the first frame only counts down, so the first spawn comes one frame
        // later. Per-node timers advance only in frames after this cooldown has run out.
        if (globalCooldownNow >= 0)
        {
            globalCooldownNow -= Time.deltaTime;
            return;
        }



        foreach (var item in spawns)
        {
            if (item.lastSpawnTime >= 0)
                item.lastSpawnTime -= Time.deltaTime;
        }



        // Timers start at 0, so every node is ready at first, and a node that spawns is blocked
        // for SpawnCooldown seconds of such frames.
        List<ShipSpawn> readySpawns = spawns.FindAll(x => x.lastSpawnTime <= 0.0f);

        if (readySpawns.Count > 0)
        {

            ShipSpawn spawn = readySpawns[Random.Range(0, readySpawns.Count)];

            spawn.lastSpawnTime = SpawnCooldown;

            Quaternion rot = spawn.spawnObject.transform.rotation;

            GameObject ship = (GameObject)Instantiate(shipPrefab, spawn.spawnObject.transform.position, rot);

            ShipBehaviour shipScript = ship.GetComponent<ShipBehaviour>();
            shipScript.NodeStart = spawn.spawnObject;
            AllowedSpanCount--;

            globalCooldownNow = globalCooldown;

        }
    }
}
