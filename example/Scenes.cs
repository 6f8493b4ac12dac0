// The engine's part of the start: each scene built in code in place of the engine's scene files,
// with the objects, components and Inspector values that the scripts read.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Pathfinding;
using UnityStandardAssets.Utility;

/// <summary>
/// Each builder runs from Engine.Load after the previous scene's objects are destroyed; it only
/// creates objects and fills fields, and the scripts' Awake and Start follow in later frames, so
/// every field they read on waking is set here first.
/// </summary>
public static class Scenes
{
    // The play scene that "Loading" opens: "GamePlay" (truck) or "Bus"; none leaves it empty.
    public static string Mode;

    /// <summary>
    /// The keys are the names that the scripts and Program pass to LoadLevel.
    /// </summary>
    public static void Register()
    {
        Engine.Scenes["MainMenu"] = MainMenu;
        Engine.Scenes["BusMenu"] = BusMenu;
        Engine.Scenes["LevelSelection"] = LevelSelection;
        // Stands for the loading screen, whose own script is not part of the project.
        Engine.Scenes["Loading"] = () => { if (Mode != null) Application.LoadLevel(Mode); };
        Engine.Scenes["GamePlay"] = Truck;
        Engine.Scenes["Bus"] = Bus;
    }

    static GameObject Obj(string name, GameObject parent = null, string tag = "Untagged", bool active = true)
    {
        // The GameObject constructor adds the object to Engine.Objects, so every object built here
        // is in the scene at once.
        var g = new GameObject(name) { tag = tag };
        // An inactive parent hides its children through activeInHierarchy even when a child itself
        // is active.
        g.transform.parent = parent?.transform;
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Names count from 1 while indices count from 0: Many("Layout", 12) gives Layout1 at index 0
    /// through Layout12 at index 11.
    /// </summary>
    static GameObject[] Many(string name, int count, bool active = true) =>
        Enumerable.Range(1, count).Select(i => Obj(name + i, active: active)).ToArray();

    // An object the scene's colliders make a trigger.
    static GameObject Zone(string name, string tag)
    {
        GameObject g = Obj(name, tag: tag);
        // This Collider is what Program.Trigger hands to the other object's OnTriggerEnter;
        // without it the receiver would get null.
        g.AddComponent<Collider>();
        return g;
    }

    static Text Label(string name, string text = "")
    {
        Text t = Obj(name).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static void MainMenu()
    {
        MainMenu menu = Obj("MainMenu").AddComponent<MainMenu>();
        menu.gameObject.AddComponent<AudioSource>();
        menu.mainPanel = Obj("mainPanel");
        menu.exitPanel = Obj("exitPanel");
        menu.settings = Obj("settings");
        menu.ratePanel = Obj("ratePanel");
        menu.volumeBtn = Obj("volumeBtn").AddComponent<Button>();
        // The Image starts with no sprite; Program prints its sprite's name after triggerAudio.
        menu.volumeBtn.gameObject.AddComponent<Image>();
        menu.click = new AudioClip { name = "click" };
    }

    static void BusMenu()
    {
        GameStart menu = Obj("GameStart").AddComponent<GameStart>();
        menu.RateWind = Obj("RateWind");
        menu.ExitWind = Obj("ExitWind");
        menu.VolumeButton = Obj("VolumeButton");
        menu.VolumeButton.AddComponent<Image>();
        menu.VolumeOff = new Sprite { name = "VolumeOff" };
        menu.VolumeOnB = new Sprite { name = "VolumeOnB" };
        menu.Sound_Touch = new AudioClip { name = "Touch" };
        menu.Scoretxt = Label("Score");
    }

    static void LevelSelection()
    {
        // LevelManger.Awake fills Levels and Stars from PlayerPrefs, so both arrays need their
        // twelve slots before the first frame; with nothing saved, "Levels" reads as 1 and only
        // Levels[0] becomes true.
        LevelManger manager = Obj("LevelManger").AddComponent<LevelManger>();
        manager.zigzag = true;
        manager.icon = Enumerable.Range(1, 12).Select(i => new Sprite { name = "icon" + i }).ToArray();
        manager.Levels = new bool[12];
        manager.Stars = new int[12];
        for (int i = 1; i <= 12; i++)
        {
            // Named "1" to "12"; Program.Press and PrintLevels find the buttons by these names.
            Levels level = Obj(i.ToString()).AddComponent<Levels>();
            GameObject g = level.gameObject;
            level.btn = g.AddComponent<Button>();
            level.btn.image = g.AddComponent<Image>();
            // Every button starts not interactable.
            level.btn.interactable = false;
            // LevelNo, the three stars and the CurrentLevel marker start hidden, while LockIcon
            // starts shown.
            level.LevelNo = Obj("LevelNo", g, active: false).AddComponent<Text>();
            level.Stars = Enumerable.Range(1, 3).Select(s => Obj("Star" + s, g, active: false)).ToArray();
            level.CurrentLevel = Obj("CurrentLevel", g, active: false);
            level.LockIcon = Obj("LockIcon", g);
        }
    }

    static void Truck()
    {
        GamePlay play = Obj("GamePlay").AddComponent<GamePlay>();
        // Each of the twelve layouts gets these twelve children.
        string[] spots = { "Car1", "Car2", "Car3", "Car4", "PTruck", "parking", "parking1", "parking2", "Parking0", "Parking1", "Parking2", "Parking3" };
        play.Levels = Many("Layout", 12);
        for (int i = 0; i < 12; i++)
            for (int j = 0; j < spots.Length; j++)
            {
                // Parking zones wait hidden until a layout's branch shows them; Parking0 is the first.
                bool zone = spots[j].ToLower().StartsWith("parking") && spots[j] != "Parking0";
                // Layout i sits at x = 100i and its spot j at z = 10j, so Parking0 (j = 8) of the
                // third layout is at (200, 0, 80); the test lowers the name, so parking, parking1,
                // parking2 and Parking1 to Parking3 start hidden, while PTruck and the cars start
                // shown.
                Obj(spots[j], play.Levels[i], active: !zone).transform.position = new Vector3(100 * i, 0, 10 * j);
            }
        // Seventeen cars, Car0 to Car16, kept out of the scene by Engine.Prefab, so
        // GameObject.Find("Car1") finds a layout's spot and not this prefab.
        play.cars = Enumerable.Range(0, 17).Select(i =>
        {
            GameObject car = Engine.Prefab(Obj("Car" + i));
            car.AddComponent<RCC_CarControllerV3>().enabled = false;
            car.AddComponent<Rigidbody>();
            return car.transform;
        }).ToArray();
        GameObject truck = Obj("Truck");
        truck.AddComponent<Rigidbody>();
        truck.AddComponent<RCC_CarControllerV3>().enabled = false;
        play.truck = truck.transform;
        play.truckColliders = Many("TruckCollider", 10);
        play.loadedCars = Many("LoadedCar", 8);
        // The loaded cars stand in a row at (0, 5, i), one unit apart.
        for (int i = 0; i < 8; i++)
            play.loadedCars[i].transform.position = new Vector3(0, 5, i);
        play.ramp = Obj("Ramp");
        play.floorTop = Obj("FloorTop").transform;
        play.floorMiddle = Obj("FloorMiddle").transform;
        play.animTop = Obj("AnimTop");
        play.animTop.AddComponent<Animator>();
        play.animMiddle = Obj("AnimMiddle");
        play.animMiddle.AddComponent<Animator>();
        play.success = Obj("SuccessPanel");
        play.fail = Obj("FailPanel");
        play.pause = Obj("PausePanel");
        // No field points at these three, so scripts have to look them up.
        Obj("Camera").AddComponent<RCC_Camera>();
        Obj("MiniMap").AddComponent<bl_MiniMap>();
        Obj("FollowCamera").AddComponent<SmoothFollow>();
    }

    static void Bus()
    {
        GameController game = Obj("GameController").AddComponent<GameController>();
        game._Levels = Many("BusLevel", 12);
        // All twelve celebrations start hidden.
        game._Child_Celebrating = Many("Celebrating", 12, false);
        // Three seats, as many as the passengers built below.
        game._sitCivillians = Many("Seat", 3);
        // Indexed by the level number itself: slot 0 is never shown.
        game.AlignText = Enumerable.Range(0, 13).Select(i => Label("Hint" + i, "Level " + i + ": pick them up")).ToArray();
        // Element k holds 130 + 10k: 130 at index 0 up to 240 at index 11.
        game.mytime = Enumerable.Range(1, 12).Select(i => 120 + 10 * i).ToArray();
        game.LevelUpCanvas = Obj("LevelUpCanvas").AddComponent<Canvas>();
        game.LevelFailCanvas = Obj("LevelFailCanvas").AddComponent<Canvas>();
        game.timeText = Label("Time");
        game.scoreMenu = Label("ScoreMenu");
        game.lavelUpScore = Label("LevelUpScore");
        game.levelFailScore = Label("LevelFailScore");
        game.HintWindow = Obj("HintWindow");
        game.TimeHint = Obj("TimeHint");

        GameObject bus = Obj("Bus");
        BsController driver = bus.AddComponent<BsController>();
        bus.AddComponent<Rigidbody>();
        // The Collider lets Program.Trigger pass the bus to the zones' OnTriggerEnter.
        bus.AddComponent<Collider>();
        driver.rccCam = Obj("RccCamera").AddComponent<Camera>();
        driver.frontCam = Obj("FrontCamera").AddComponent<Camera>();
        // Starts three up and ten back from the origin; once enabled, CameraRotate turns it about
        // the bus at its default 20 degrees a second.
        driver.frontCam.transform.position = new Vector3(0, 3, -10);
        CameraRotate rotate = driver.frontCam.gameObject.AddComponent<CameraRotate>();
        rotate.enabled = false;
        rotate.target = bus.transform;
        driver._pickAstar = Many("PickGraph", 12);
        driver._dropAstar = Many("DropGraph", 12);
        foreach (GameObject graph in driver._pickAstar.Concat(driver._dropAstar))
            graph.AddComponent<AstarPath>().enabled = false;
        driver._busPos = Many("BusPos", 12);
        // Bus start points and the drop targets below share x = 50i, so level i's start at (50i,
        // 0, 5) lies 35 units along z from its drop target at (50i, 0, 40).
        for (int i = 0; i < 12; i++)
            driver._busPos[i].transform.position = new Vector3(50 * i, 0, 5);
        driver.ramp = Obj("BusRamp");
        GameObject doorway = Obj("Door");
        doorway.AddComponent<Animator>();
        // door.Start fetches the Animator from this same object; Start runs in a later frame,
        // after both are added.
        doorway.AddComponent<door>();

        GameObject outside = Zone("OutsideTarget", "outTarget");
        driver.outerTarget = outside;
        GameObject inside = Zone("InsideTarget", "InTarget");
        inside.transform.position = new Vector3(0, 1, 2);
        // targetReached reacts only to a collider tagged LastCivilian, which is the third
        // passenger below.
        inside.AddComponent<targetReached>();
        // The tags give two Civilian passengers and one LastCivilian, named Passenger1 to
        // Passenger3.
        game._Civillians = new[] { "Civilian", "Civilian", "LastCivilian" }.Select((tag, i) =>
        {
            GameObject p = Obj("Passenger" + (i + 1), tag: tag);
            p.AddComponent<MineBotAI>();
            p.AddComponent<CapsuleCollider>();
            p.AddComponent<CharacterController>();
            p.AddComponent<NavMeshAgent>();
            CevillionControl walker = p.AddComponent<CevillionControl>();
            walker.anim = p.AddComponent<Animator>();
            // Every passenger shares the same outside and inside targets.
            walker.outSideTarget = outside;
            walker.insideTarget = inside;
            walker.inertarget = inside.transform;
            return p;
        }).ToArray();

        DropChrecterController drops = Obj("DropController").AddComponent<DropChrecterController>();
        drops.anim = drops.gameObject.AddComponent<Animator>();
        drops.dropChrecters = Enumerable.Range(1, 2).Select(i =>
        {
            // A Zone, so each drop passenger carries a Collider and the DropCivilian tag for the
            // trigger handlers.
            GameObject p = Zone("DropPassenger" + i, "DropCivilian");
            p.AddComponent<MineBotAI>();
            p.AddComponent<Animator>();
            p.AddComponent<dropCollusionTest>();
            return p;
        }).ToArray();
        drops.dropTargts = Many("DropTarget", 12);
        for (int i = 0; i < 12; i++)
            drops.dropTargts[i].transform.position = new Vector3(50 * i, 0, 40);
        // Program sends the first drop passenger to this target.
        drops.firstTarget = Zone("FirstTarget", "OutDropTarget");
        // The scripts tell these zones apart by tag (parking, Drop, Wals), while Program finds
        // them by name.
        Zone("ParkingZone", "parking");
        Zone("DropZone", "Drop");
        Zone("Wall", "Wals");
    }
}
