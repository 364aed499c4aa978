// The start: does the Unity host's part for the harbour scene. It builds in code, through the Unity stand-in,
// what the scene would hold, plays a minute of game time and, as a player would, flings the first ship onto the rock.
using System;
using System.Linq;
using UnityEngine;

static class Program
{
    /// <summary>
    /// Builds one waypoint: a NaviNode-tagged object on the ground plane, a renderer the spawner
    /// can hide, and a 2 x 2 x 2 trigger box that a ship's trigger overlaps when it reaches the
    /// node.
    /// </summary>
    static WaypointNode Node(string name, float x, float z)
    {
        var node = new GameObject(name) { tag = "NaviNode" };
        node.transform.position = new Vector3(x, 0, z);
        node.AddComponent<MeshRenderer>();
        var trigger = node.AddComponent<BoxCollider>();
        trigger.size = new Vector3(2, 2, 2);
        trigger.isTrigger = true;
        var waypoint = node.AddComponent<WaypointNode>();
        // Starts empty rather than null because the linking loop below appends to it.
        waypoint.nodes = new GameObject[0];
        return waypoint;
    }

    static void Main()
    {
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 60, 0);
        // Euler(90, 0, 0) turns the camera's forward (0, 0, 1) into (0, -1, 0), so screen points
        // map straight down onto the harbour, which the drag below relies on.
        camera.transform.rotation = Quaternion.Euler(90, 0, 0); // looking down on the harbour
        camera.AddComponent<Camera>();
        var fog = camera.AddComponent<SetupCamera>();
        fog.fogColor = new Color(0.6f, 0.65f, 0.7f);
        fog.fogDensity = 0.02f;
        fog.fogStartDistance = 20;
        fog.fogEndDistance = 120;

        var rock = new GameObject("Terrain");
        // The rock lies west of the spawn points at x = -15, on the side a ship is flung toward.
        rock.transform.position = new Vector3(-27, 0, 0);
        rock.AddComponent<BoxCollider>().size = new Vector3(6, 4, 6);
        var lighthouse = new GameObject("Lighthouse").AddComponent<LighthouseLights>();
        lighthouse.transform.position = rock.transform.position;
        lighthouse.height = 15;
        lighthouse.speed = 0.5f;
        var beam = new GameObject("LightBeam").AddComponent<LineRenderer>();
        new GameObject("DamageLine").AddComponent<LineRenderer>();

        // The input script below is given 1 << 4 = 16 as its waterLayer mask, which selects
        // objects on this layer.
        var water = new GameObject("Water") { layer = 4 };
        water.transform.position = new Vector3(0, -2, 0);
        // With the box 1 unit high around y = -2, the surface is at y = -1.5, below the node
        // triggers, which reach from y = -1 to y = 1, so the water never touches them.
        water.AddComponent<BoxCollider>().size = new Vector3(120, 1, 80);
        var waves = water.AddComponent<WaveController>();
        waves.height = 0.5f;
        waves.time = 2;

        // Two spawn points in the west, two harbours in the east and three nodes between them, linked both ways.
        var nodes = new[] { Node("Spawn North", -15, 10), Node("Spawn South", -15, -10), Node("North", -3, 6),
            Node("South", -3, -6), Node("Middle", 6, 0), Node("Harbour North", 15, 10), Node("Harbour South", 15, -10) };
        // The chained assignment sets all four flags to true: the two western nodes spawn ships
        // and the two eastern ones are harbours.
        nodes[0].CanSpawnShips = nodes[1].CanSpawnShips = nodes[5].IsFinalDestination = nodes[6].IsFinalDestination = true;
        // Each pair is linked in both directions; (2, 4), for example, adds Middle to North's list
        // and North to Middle's.
        foreach (var (a, b) in new[] { (0, 2), (0, 3), (1, 2), (1, 3), (2, 4), (3, 4), (2, 5), (3, 6), (4, 5), (4, 6) })
        {
            nodes[a].nodes = nodes[a].nodes.Append(nodes[b].gameObject).ToArray();
            nodes[b].nodes = nodes[b].nodes.Append(nodes[a].gameObject).ToArray();
        }

        var prefab = new GameObject("Ship") { tag = "Ship" };
        prefab.AddComponent<Ship>().sailSpeed = 6;
        prefab.AddComponent<ShipBehaviour>();
        prefab.AddComponent<BoxCollider>().isTrigger = true;
        // Outside the scene the prefab gets no Start or Update and is not found by tag; only its
        // clones, which keep the Ship tag, are played.
        Host.MakePrefab(prefab);
        var spawner = new GameObject("Ship Spawner").AddComponent<ShipSpawnManager>();
        spawner.shipPrefab = prefab;
        // At most three ships: as test J1 shows, each spawn counts this down.
        spawner.AllowedSpanCount = 3;
        new GameObject("Input").AddComponent<InputMouse>().waterLayer = 1 << water.layer;

        // At twenty frames a second, the 1200 frames below cover 60 seconds.
        const float frame = 0.05f;
        Vector3 dragFrom = new Vector3(), dragTo = new Vector3();
        string lastStates = "";
        for (int i = 1; i <= 1200; i++)
        {
            if (i == 60) // the player presses over the first ship and drags away from the rock
            {
                dragFrom = GameObject.FindGameObjectsWithTag("Ship")[0].transform.position;
                // The drag ends 6 units further from the rock. For a ship at (-15, 0, 10), the
                // direction away from (-27, 0, 0) is (12, 0, 10) / 15.62, so dragTo is about
                // (-10.39, 0, 13.84). The ship is flung the opposite way, toward the rock.
                dragTo = dragFrom + Vector3.Normalize(dragFrom - rock.transform.position) * 6;
                Input.leftButtonHeld = true;
            }
            // Frames 60 to 70 move the pointer in ten equal steps, each world point turned into a
            // point on the 800 x 600 screen through the camera.
            if (i >= 60 && i <= 70)
                Input.mousePosition = Camera.main.WorldToScreenPoint(Vector3.Lerp(dragFrom, dragTo, (i - 60) / 10f));
            // Because heldLastFrame is still true here, frame 71 is the one where GetMouseButtonUp
            // reports the release.
            if (i == 71)
                Input.leftButtonHeld = false;

            Host.PlayFrame(frame);

            // Every five seconds, and whenever a ship's state changes.
            var ships = GameObject.FindGameObjectsWithTag("Ship").Select(s => s.GetComponent<ShipBehaviour>()).ToList();
            // Joining the states into one string lets a single comparison catch a change in any
            // ship or in the number of ships.
            string states = string.Join(", ", ships.Select(s => s.State));
            // i % 100 == 0 prints at 5, 10, ... 60 s.
            if (i % 100 == 0 || states != lastStates)
                Console.WriteLine($"-- {i * frame:F2} s: ships " + string.Join(", ", ships.Select(s => $"{s.transform.position} {s.State}")) +
                    $"; beam end {beam.GetPosition(1)}; water at {water.transform.position.y:F2}; fog {(RenderSettings.fog ? "on" : "off")}");
            lastStates = states;
        }
    }
}
