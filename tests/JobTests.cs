using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The scene is static: the tests of this one class run one at a time, each from an empty scene.
public class JobTests
{
    readonly StringWriter log = new StringWriter();

    public JobTests()
    {
        Host.Clear();
        Console.SetOut(log);
    }

    string[] Lines() => log.ToString().Split(Environment.NewLine);

    static void Play(float seconds)
    {
        // Rounding makes the frame count exact: Play(2.5f) plays 50 frames and Play(0.05f) plays
        // one.
        for (int frame = 0; frame < MathF.Round(seconds * 20); frame++)
            Host.PlayFrame(0.05f);
    }

    static T Make<T>(string name, float x, float z, string tag = "Untagged") where T : Component, new()
    {
        var owner = new GameObject(name) { tag = tag };
        owner.transform.position = new Vector3(x, 0, z);
        return owner.AddComponent<T>();
    }

    /// <summary>
    /// Links go one way, from the new node to the given ones, so a node that must point back has
    /// its nodes array set again afterward, as in J2 and J8.
    /// </summary>
    static WaypointNode Node(string name, float x, float z, params WaypointNode[] links)
    {
        var node = Make<WaypointNode>(name, x, z, "NaviNode");
        node.nodes = links.Select(o => o.gameObject).ToArray();
        node.gameObject.AddComponent<MeshRenderer>();
        node.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        return node;
    }

    static WaypointNode Harbour(float x, float z, params WaypointNode[] links)
    {
        var harbour = Node("Harbour", x, z, links);
        harbour.IsFinalDestination = true;
        return harbour;
    }

    /// <summary>
    /// A null start leaves NodeStart null, as for the prefab, whose clones get a start from the
    /// spawner in J1.
    /// </summary>
    static ShipBehaviour NewShip(WaypointNode start)
    {
        var ship = Make<ShipBehaviour>("Ship", 0, 0, "Ship");
        ship.NodeStart = start?.gameObject;
        ship.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        return ship;
    }

    [Fact]
    public void J1_ShipsSpawnWithinTheLimitAndTheCooldowns()
    {
        var spawn = Node("Spawn", 0, 0);
        spawn.CanSpawnShips = true;
        var other = Node("Other", 0, 9);
        Harbour(50, 0, spawn);
        var prefab = NewShip(null).gameObject;
        Host.MakePrefab(prefab);
        var spawner = Make<ShipSpawnManager>("Spawner", 0, 0);
        spawner.shipPrefab = prefab;
        spawner.AllowedSpanCount = 3;
        spawner.globalCooldown = 1;
        spawner.SpawnCooldown = 3;

        Play(0.2f);
        var ship = GameObject.FindGameObjectsWithTag("Ship").Single();
        // The ship starts from the only node allowed to spawn; that node's renderer is switched
        // off while the other node stays visible.
        Assert.Same(spawn.gameObject, ship.GetComponent<ShipBehaviour>().NodeStart);
        Assert.False(spawn.GetComponent<MeshRenderer>().enabled);
        Assert.True(other.GetComponent<MeshRenderer>().enabled);
        // At 2.7 s the 1 s global cooldown is over but the spawn point's 3 s is not, so there is
        // still only one spawn and the count reads 3 - 1 = 2; by 4.7 s a second spawn brings it to
        // 1.
        Play(2.5f); // the global cooldown is over, the spawn point's is not
        Assert.Equal(2, spawner.AllowedSpanCount);
        Play(2);
        Assert.Equal(1, spawner.AllowedSpanCount);
        Play(10);
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("Ship").Length);
    }

    [Fact]
    public void J2_ShipSailsItsRouteToAHarbour()
    {
        var start = Node("Start", 0, 0);
        var middle = Node("Middle", 4, 0, start);
        var harbour = Harbour(4, 4, middle);
        middle.nodes = new[] { start.gameObject, harbour.gameObject };
        var ship = NewShip(start);

        Play(0.05f);
        // After one frame the ship heads for Middle while PathToTake holds the rest of the route,
        // the harbour; the logged lines must match word for word.
        Assert.Equal(new[] { harbour }, ship.PathToTake);
        Assert.Same(middle.gameObject, ship.nodeCurrentDestination);
        Assert.Contains("is path possible: True", Lines());
        Assert.Contains("path lenght: 2", Lines());
        Play(4);
        Assert.Same(harbour.gameObject, ship.nodeCurrentDestination);
        Play(4);
        Assert.Equal(ShipBehaviour.eState.TraveledToSafety, ship.State);
        Assert.Null(GameObject.Find("Ship"));
    }

    [Fact]
    public void J2_TheShorterOfTwoRoutesIsTaken()
    {
        var start = Node("Start", 0, 0);
        var far = Node("Far", 5, -8, start);
        var near = Node("Near", 5, 1, start);
        Harbour(10, 0, far, near);
        var ship = NewShip(start);

        Play(0.05f);
        Assert.Same(near.gameObject, ship.nodeCurrentDestination);

        var alone = NewShip(Node("Alone", 0, 0)); // no route to a harbour: it waits
        Play(0.05f);
        Assert.Equal(ShipBehaviour.eState.Cruise, alone.State);
    }

    [Fact]
    public void J3_ShipThatMeetsTheRocksSinks()
    {
        var start = Node("Start", 0, 0);
        Harbour(10, 0, start);
        // A solid box of size 1 named Terrain at x = 3 lies on the straight way from Start to the
        // harbour at x = 10.
        Make<BoxCollider>("Terrain", 3, 0);
        var ship = NewShip(start);

        Play(2.5f);
        Assert.Equal(ShipBehaviour.eState.Sink, ship.State);
        Play(2);
        Assert.Equal(ShipBehaviour.eState.Drowned, ship.State);
        Assert.True(ship.transform.position.y <= -1);
        Assert.Null(GameObject.Find("Ship"));
    }

    /// <summary>
    /// Builds a camera 20 units above the origin looking down, water on layer 4 with its top at y =
    /// -0.5 and a solid ship at the origin, then plays three frames: press, move, release.
    /// </summary>
    static Ship Drag(Vector3 from, Vector3 to)
    {
        var camera = Make<Camera>("Main Camera", 0, 0, "MainCamera");
        camera.transform.position = new Vector3(0, 20, 0);
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        var water = Make<BoxCollider>("Water", 0, 0);
        water.gameObject.layer = 4;
        water.transform.position = new Vector3(0, -1, 0);
        water.size = new Vector3(100, 1, 100);
        Make<LineRenderer>("DamageLine", 0, 0);
        Make<InputMouse>("Input", 0, 0).waterLayer = 1 << 4;
        var ship = Make<Ship>("Ship", 0, 0, "Ship");
        ship.sailSpeed = 2;
        ship.gameObject.AddComponent<BoxCollider>();

        Input.mousePosition = Camera.main.WorldToScreenPoint(from);
        Input.leftButtonHeld = true;
        Host.PlayFrame(0.05f);
        Input.mousePosition = Camera.main.WorldToScreenPoint(to);
        Host.PlayFrame(0.05f);
        Input.leftButtonHeld = false;
        Host.PlayFrame(0.05f);
        return ship;
    }

    [Fact]
    public void J4_DraggedShipIsFlungTheOtherWay()
    {
        // The press meets the ship, which is logged as Yes. The drag runs toward -z, so the ship's
        // direction comes out as (0, 0, 1).
        var ship = Drag(new Vector3(), new Vector3(0, -0.5f, -5));

        Assert.Contains("Yes", Lines());
        Assert.Equal(-5, GameObject.Find("DamageLine").GetComponent<LineRenderer>().GetPosition(1).z, 2);
        Assert.Equal(0, ship.direction.x, 3);
        Assert.Equal(1, ship.direction.z, 3);
        Play(1);
        // 2.1 is 2 units a second times 1.05 s, the release frame plus Play(1).
        Assert.Equal(2.1f, ship.transform.position.z, 3); // the release frame and one second at sailSpeed
    }

    [Fact]
    public void J4_PressOffTheShipSteersNothing()
    {
        // The press lands on the water beside the ship and is logged as No, so direction keeps its
        // zero default.
        var ship = Drag(new Vector3(5, 0, 5), new Vector3(5, 0, 0));

        Assert.Contains("No", Lines());
        Assert.Equal(new Vector3(), ship.direction);
    }

    [Fact]
    public void J5_BeamSweepsRoundTheLighthouse()
    {
        var lighthouse = Make<LighthouseLights>("Lighthouse", 10, 5);
        lighthouse.height = 12;
        lighthouse.speed = 2;
        var beam = Make<LineRenderer>("LightBeam", 0, 0);
        var damage = Make<LineRenderer>("DamageLine", 0, 0);

        Host.PlayFrame(0.25f);
        Assert.Equal(new Vector3(10, 4, 5), beam.GetPosition(0));
        Assert.Equal(new Vector3(10, 9, 5), damage.GetPosition(0));
        // The angle is speed times elapsed time: 2 x 0.25 = 0.5 rad, then 2 x 0.75 = 1.5. The far
        // end is 40 units out, at height 12.
        Assert.Equal(new Vector3(10 + 40 * MathF.Sin(0.5f), 12, 5 + 40 * MathF.Cos(0.5f)), beam.GetPosition(1));
        Host.PlayFrame(0.5f);
        Assert.Equal(new Vector3(10 + 40 * MathF.Sin(1.5f), 12, 5 + 40 * MathF.Cos(1.5f)), beam.GetPosition(1));
    }

    [Fact]
    public void J5_WithoutABeamNothingFails()
    {
        // No LightBeam or DamageLine exists here; the test passes if a second of frames throws
        // nothing.
        Make<LighthouseLights>("Lighthouse", 0, 0);
        Play(1);
    }

    [Fact]
    public void J6_FogIsSetBeforeEachRender()
    {
        // The object also needs a Camera, because Host sends OnPreRender only to objects that have
        // one.
        var setup = Make<SetupCamera>("Main Camera", 0, 0);
        setup.gameObject.AddComponent<Camera>();
        setup.fogColor = Color.red;
        setup.fogDensity = 0.3f;
        setup.fogEndDistance = 50;
        // RenderSettings is static and Host.Clear leaves it alone, so fog is switched off first to
        // show that this frame turns it on.
        RenderSettings.fog = false;

        Host.PlayFrame(0.05f);
        Assert.True(RenderSettings.fog);
        Assert.Equal(Color.red, RenderSettings.fogColor);
        Assert.Equal(0.3f, RenderSettings.fogDensity);
        Assert.Equal(FogMode.Linear, RenderSettings.fogMode);
        Assert.Equal(50, RenderSettings.fogEndDistance);
    }

    [Fact]
    public void J7_WaterRisesAndFallsOnAnEasedSine()
    {
        var waves = Make<WaveController>("Water", 0, 0);
        waves.height = 2;
        waves.time = 4;

        // The zero-length frame runs Start. After 1 s of a 4 s cycle the eased share is (1 -
        // cos(π/4)) / 2; times height 2, that gives about 0.293. At 4 s the water peaks at 2, and
        // at 6 s, halfway back down, it is at 1.
        Host.PlayFrame(0); // Start
        Host.PlayFrame(1);
        Assert.Equal(1 - MathF.Cos(MathF.PI / 4), waves.transform.position.y, 4);
        Host.PlayFrame(3);
        Assert.Equal(2, waves.transform.position.y, 4);
        Host.PlayFrame(2);
        Assert.Equal(1, waves.transform.position.y, 4);
    }

    [Fact]
    public void J8_DebugLinesToLinkedNodes()
    {
        var a = Node("A", 0, 0);
        var b = Node("B", 3, 4, a);
        a.nodes = new[] { b.gameObject };
        // A and B link to each other, but only A has debugging enabled, so the frame draws one red
        // 2 s line from A to B; calling DrawRelations on B draws the line back.
        a.DebugEnabled = true;

        Host.PlayFrame(0.05f);
        Assert.Equal(new[] { "DrawLine (0.00, 0.00, 0.00) (3.00, 0.00, 4.00) RGBA(1, 0, 0, 1) 2s" }, Lines().Where(l => l.StartsWith("Draw")));
        b.DrawRelations();
        Assert.Contains("DrawLine (3.00, 0.00, 4.00) (0.00, 0.00, 0.00) RGBA(1, 0, 0, 1) 2s", Lines());
    }
}
