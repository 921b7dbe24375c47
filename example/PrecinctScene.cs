/*
 * BuildScene wires everything through two helpers: Make hangs an object under a given parent or,
 * with no parent, makes an inactive root and queues it in _roots, and Prefab uses Make to put an
 * object under the inactive Prefabs holder. Sub-builders fill the pools, animals, belt, mini-games
 * and cutscenes, storing the components they create in the public fields. One loop then activates
 * every root in creation order. The pools register themselves only when their root wakes, so
 * spawning Mike and the car has to come after that loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AdvancedFPSCounter;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the precinct scene in code, as the editor's scene and prefabs hold it. Prefabs stay
/// under an inactive holder; the scene's objects are built inactive and then activated in order,
/// as a scene load wakes them.
/// </summary>
public class PrecinctScene
{
    /// <summary>
    /// Components built by BuildScene, assigned as it runs, so callers read them after Build
    /// returns.
    /// </summary>
    public Game Game;
    public GameCamera Camera;
    public Belt Belt;
    public AnimalManager Animals;
    public MiniGamesManager MiniGames;
    public OldManController OldMan;
    public PrecinctCrowd Crowd;
    public TextMeshProUGUI Console;
    public ShowFPS Fps;
    public TextMeshProUGUI Label;
    public Transform Mike;
    public Transform Car;

    /// <summary>
    /// Parentless objects in creation order; the activation loop walks this list, so the order
    /// roots are made is the order they wake.
    /// </summary>
    readonly List<GameObject> _roots = new List<GameObject>();
    /// <summary>
    /// Set first in BuildScene: Prefab passes it to Make, and a null parent there would turn a
    /// prefab into a scene root that gets activated.
    /// </summary>
    Transform _prefabs;

    /// <summary>
    /// Positions are local to the parent and z is always 0; with rect true the object gets a
    /// RectTransform for UI layout.
    /// </summary>
    GameObject Make(string name, Transform parent, float x = 0, float y = 0, bool rect = false)
    {
        var go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        else
        {
            // Roots are deactivated before any component is added, so those components stay asleep
            // until the final loop; children need no flag of their own, since an inactive root
            // keeps them inactive in the hierarchy.
            go.SetActive(false);
            _roots.Add(go);
        }
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    /// <summary>
    /// The holder is inactive, so prefab components never run themselves; only the copies a pool
    /// instantiates do.
    /// </summary>
    GameObject Prefab(string name, params Type[] components)
    {
        var go = Make(name, _prefabs);
        foreach (var type in components) go.AddComponent(type);
        return go;
    }

    /// <summary>
    /// Only bounds are set, centred on the origin: Sprite(8, 20) gives extents of 4 by 10.
    /// </summary>
    static Sprite Sprite(float width, float height)
    {
        return new Sprite { bounds = new Bounds(Vector3.zero, new Vector3(width, height)) };
    }

    public static PrecinctScene Build()
    {
        var scene = new PrecinctScene();
        scene.BuildScene();
        return scene;
    }

    void BuildScene()
    {
        // Created directly rather than through Make, so the holder is never queued in _roots and
        // never activated.
        var holder = new GameObject("Prefabs");
        holder.SetActive(false);
        _prefabs = holder.transform;

        var cameraObject = Make("Main Camera", null);
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>();
        Camera = cameraObject.AddComponent<GameCamera>();

        var gameObject = Make("Game", null);
        Game = gameObject.AddComponent<Game>();
        Game.gameCamera = Camera;
        Game.PC = gameObject.AddComponent<Player>();
        var avatar = Make("PlayerAvatar", gameObject.transform, 0, -30);
        avatar.AddComponent<SpriteRenderer>();
        avatar.AddComponent<Animator>();
        Game.PC.AvatarTransform = avatar.transform;
        Game.trafficManager = gameObject.AddComponent<TrafficManager>();
        Game.trafficManager.parkingLane.start = new Vector3(-400, -30);
        Game.storyManager = gameObject.AddComponent<StoryManager>();
        Game.conversations = gameObject.AddComponent<Conversations>();
        Game.sceneManager = gameObject.AddComponent<SceneManager>();
        Game.shadows = gameObject.AddComponent<Shadows>();
        gameObject.AddComponent<People>();

        // The Pools root is queued right after the camera and Game, so in the final loop the pools
        // wake before Animals, SpawnPoints and the rest.
        BuildPools();
        BuildAnimals();

        var spawnPoints = Make("SpawnPoints", null);
        spawnPoints.AddComponent<SpawnPointsPool>();
        // Reachable as SpawnPointsPool.GetSpawn("cutscene_mike") once SpawnPoints wakes; it sits
        // where Mike is later put, at (-100, -30).
        Make("cutscene_mike", spawnPoints.transform, -100, -30);

        BuildBelt();
        BuildMiniGames();
        BuildCutscenes();

        OldMan = Make("OldManController", null, 0, -40).AddComponent<OldManController>();

        var crowd = Make("Crowd", null);
        Crowd = crowd.AddComponent<PrecinctCrowd>();
        // At x -320 and 320 these spawns lie on the edges of a 640-wide camera view centred at 0,
        // which IsInView still counts as visible.
        Crowd.PasserbySpawns = new[]
        {
            Make("passerby_spawn_left", crowd.transform, -320, -60).transform,
            Make("passerby_spawn_right", crowd.transform, 320, -60).transform
        };
        Crowd.PoliceSpawns = new[]
        {
            Make("police_spawn_door", crowd.transform, 150, -20).transform,
            Make("police_spawn_car", crowd.transform, 180, -40).transform
        };

        var console = Make("DebugConsole", null);
        Console = console.AddComponent<TextMeshProUGUI>();
        console.AddComponent<DebugConsole>().console = Console;

        var fps = Make("FPS", null);
        fps.AddComponent<AFPSCounter>();
        Fps = fps.AddComponent<ShowFPS>();
        Fps.textFPS = Make("fps_text", fps.transform).AddComponent<TextMeshProUGUI>();
        Fps.textMemory = Make("mem_text", fps.transform).AddComponent<TextMeshProUGUI>();

        var label = Make("PrecinctLabel", null);
        Label = label.AddComponent<TextMeshProUGUI>();
        label.AddComponent<AutoLocalize>().stringID = " l_precinct ";

        Make("AvailableOnSteam", null).AddComponent<AvailableOnSteam>();

        // Roots wake in creation order: camera, Game, pools, animals, spawn points, belt,
        // mini-games, old man, crowd, console, FPS, label and the last root.
        foreach (var root in _roots) root.SetActive(true);

        // Works only after the loop above: Pools["People"] is filled when that pool wakes, and
        // "mike" must match a prefab name in it.
        Mike = PoolManager.Pools["People"].Spawn("mike");
        Mike.position = new Vector3(-100, -30);
        Car = SpawnCar();
        Car.position = new Vector3(100, -30);
    }

    /// <summary>
    /// Spawns a car from the "Cars" pool and hands it its own record and parking slot, as the
    /// traffic manager would.
    /// </summary>
    public static Transform SpawnCar()
    {
        // Each call gives the car a new slot and record, so a reused pooled car does not keep the
        // previous one's.
        var car = PoolManager.Pools["Cars"].Spawn("car");
        car.GetComponent<TrafficCar>().slot = new ParkingSlot { forceTicketsActivation = true };
        car.GetComponent<Car>().info = new CarInfo
        {
            name = "car_01",
            tires = "good",
            lights = "good",
            parkTime = 930,
            paidTime = 1030,
            reportRewards = new List<string> { "police:5", "money:20" },
            reportPenalties = new List<string> { "police:-5", "people:-2" }
        };
        return car;
    }

    void BuildPools()
    {
        var cat = Prefab("cat", typeof(Cat));
        // Disabling these on the prefab carries over to every pooled copy, which starts with them
        // off.
        cat.GetComponent<Autosort>().enabled = false;
        cat.GetComponent<PolyNavAgent>().enabled = false;

        // Keys become pool names, and the prefab object names are what Spawn looks up, such as
        // "mike" or "car".
        var pools = new Dictionary<string, GameObject[]>
        {
            { "Animals", new[] { cat, Prefab("pigeon", typeof(Pigeon)), Prefab("pigeonpoop", typeof(PigeonPoop)) } },
            { "People", new[] { Prefab("oldman", typeof(SpriteRenderer), typeof(Animator)), Prefab("passerby", typeof(SpriteRenderer)), Prefab("mike", typeof(SpriteRenderer), typeof(Animator)) } },
            { "Markers", new[] { Prefab("marker_ticket", typeof(SpriteRenderer)), Prefab("marker_radio", typeof(SpriteRenderer)), Prefab("marker_tow", typeof(SpriteRenderer)) } },
            { "Shadows", new[] { Prefab("wheel_shadow", typeof(SpriteRenderer)) } },
            { "Cars", new[] { BuildCarPrefab() } }
        };

        var root = Make("Pools", null);
        foreach (var pool in pools)
        {
            var spawnPool = Make(pool.Key, root.transform).AddComponent<SpawnPool>();
            spawnPool.poolName = pool.Key;
            spawnPool.prefabs = pool.Value.Select(p => p.transform).ToList();
            spawnPool.logMessages = pool.Key == "People";
        }
    }

    GameObject BuildCarPrefab()
    {
        var car = Prefab("car", typeof(SpriteRenderer));
        var component = car.AddComponent<Car>();
        component.animator = car.AddComponent<Animator>();
        car.AddComponent<TrafficCar>().isParked = true;

        var elements = Make("elements", car.transform);
        component.carElementsContainer = elements.transform;
        foreach (var part in new[] { "body", "roof" })
        {
            var body = Make(part, elements.transform);
            body.tag = "CarBody";
            body.AddComponent<SpriteRenderer>();
        }
        foreach (var wheelName in new[] { "fwheel", "rwheel" })
        {
            // Front wheel at (20, -8) and rear wheel at (-20, -8) relative to the container, each
            // with an 8 by 20 sprite.
            var wheel = Make(wheelName, elements.transform, wheelName == "fwheel" ? 20 : -20, -8);
            wheel.AddComponent<CarWheels>();
            wheel.AddComponent<SpriteRenderer>().sprite = Sprite(8, 20);
        }
        // Find searches only the container's direct children, so this depends on the wheel named
        // fwheel that was just made.
        component.frontWheel = elements.transform.Find("fwheel").GetComponent<SpriteRenderer>();

        component.ticket = Make("ticket", car.transform);
        component.ticket.AddComponent<SpriteRenderer>();
        component.outline = Make("outline", car.transform);
        component.outline.AddComponent<SpriteRenderer>();

        var sparks = Make("sparks", car.transform);
        component.sparks = sparks.AddComponent<Animator>();
        sparks.AddComponent<CarLightSparks>();
        // Sparks and signals start inactive on the prefab, so each spawned car has them off until
        // something activates them.
        sparks.SetActive(false);

        var signals = Make("signals", car.transform);
        component.signals = signals.AddComponent<CarSignals>();
        signals.SetActive(false);

        Make("exhaust", car.transform, -30, -5).AddComponent<Exhaust>();
        var lights = Make("lights", car.transform);
        lights.AddComponent<CarLights>();
        // Named by whatever lightsSetName holds on the newly added Car component, so the set takes
        // that field's default value.
        var set = Make(component.lightsSetName, lights.transform);
        foreach (var light in new[] { "FrontGood", "FrontBad", "RearGood", "RearBad" }) Make(light, set.transform);
        component.passengerSpawns = new List<GameObject>();
        return car;
    }

    void BuildAnimals()
    {
        var animals = Make("Animals", null);
        Animals = animals.AddComponent<AnimalManager>();

        var ledges = new[]
        {
            new { name = "ledge_a (611)", x = -200f, y = 100f },
            new { name = "ledge_b (611)", x = -200f, y = 140f },
            new { name = "ledge_c (621)", x = 0f, y = 100f },
            new { name = "ledge_d (631)", x = 200f, y = 100f },
            new { name = "ledge_e (640)", x = -100f, y = 170f },
            new { name = "ledge_f (650)", x = 100f, y = 170f },
            new { name = "ledge_g (660)", x = 0f, y = 60f },
            new { name = "ledge_h (660)", x = 250f, y = 160f }
        };
        foreach (var ledge in ledges)
        {
            // Each ledge gets an 80 by 4 box collider centred at its point.
            Make(ledge.name, animals.transform, ledge.x, ledge.y).AddComponent<BoxCollider2D>().size = new Vector2(80, 4);
        }

        var catSpawns = Make("CatSpawns", animals.transform);
        Animals.CatSpawns = catSpawns;
        var points = new[] { -250f, -80f, 90f, 260f };
        for (var i = 0; i < points.Length; i++)
        {
            // y drops 5 per spawn: cat_spawn_0 sits at (-250, -40) and cat_spawn_3 at (260, -55).
            Make("cat_spawn_" + i, catSpawns.transform, points[i], -40 - 5 * i).tag = "CatSpawn";
        }
    }

    void BuildBelt()
    {
        var beltObject = Make("Belt", null);
        Belt = beltObject.AddComponent<Belt>();

        // Enum.GetNames lists names in order of their values, so elements[i] matches value i when
        // the values run 0, 1, 2 and so on.
        Belt.elements = Enum.GetNames(typeof(Belt.BeltElement)).Select(name =>
        {
            var element = Make(name, beltObject.transform);
            element.AddComponent<Button>();
            Make("clickBtn", element.transform).AddComponent<Button>();
            Make("outline", element.transform).AddComponent<Image>();
            return element;
        }).ToArray();
        Belt.elementsMobile = new GameObject[0];

        Belt.ticket = Make("TicketButton", beltObject.transform).AddComponent<Button>();
        Belt.revolver = Make("RevolverButton", beltObject.transform).AddComponent<Button>();
        Belt.mobileRadioMenu = Make("MobileRadioMenu", beltObject.transform);
        Belt.closeRadioMenu = Make("CloseRadioMenu", beltObject.transform);
    }

    void BuildMiniGames()
    {
        MiniGames = Make("MiniGames", null, 0, 0, true).AddComponent<MiniGamesManager>();

        // Made with Make directly under the inactive holder so that it gets a RectTransform, which
        // Prefab cannot request.
        var trunk = Make("MGTrunk", _prefabs, 0, 0, true);
        trunk.AddComponent<MGTrunk>();
        // Element sizes in cells, by id: 1 is 3x3, 2 is 2x2, 3 and 4 are 2x1, 5 to 7 are 1x1.
        var sizes = new[] { 3, 3, 2, 2, 2, 1, 2, 1, 1, 1, 1, 1, 1, 1 };
        for (var id = 1; id <= 7; id++)
        {
            var element = Make("element_" + id, trunk.transform, 0, 0, true).AddComponent<MGTrunkElement>();
            element.id = id;
            // Each id reads one pair: id 3 takes sizes[4] = 2 as width and sizes[5] = 1 as height.
            element.elementWidthInCells = sizes[2 * id - 2];
            element.elementHeightInCells = sizes[2 * id - 1];
        }
        MiniGames.MGTrunkPrefab = trunk;
    }

    /// <summary>
    /// Must run after the Game object is built, since it writes both cutscene prefabs into
    /// Game.storyManager.
    /// </summary>
    void BuildCutscenes()
    {
        var first = Prefab("cutscene_1_1", typeof(Cutscene_1_1));
        Make("ricochets", first.transform).AddComponent<ParticleSystem>();
        var suspectCar = Make("suspect_car", first.transform);
        var car = suspectCar.AddComponent<Car>();
        car.gang = Make("gang", suspectCar.transform);
        car.gang.AddComponent<Animator>();
        Make("policeman", first.transform).AddComponent<Animator>();
        Make("PlayerAvatar", Make("player", first.transform, -20, 0).transform).AddComponent<Animator>();

        Game.storyManager.cutscene1_1Prefab = first;
        Game.storyManager.cutscene1_2Prefab = Prefab("cutscene_1_2", typeof(Cutscene_1_2));
    }
}
