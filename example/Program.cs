// The start: opens "MainMenu", runs frames, and plays what a player would: a click is a call of
// the method the button would call, and a trigger or parking event is raised where the scene's
// zones would raise it. It prints what each step changed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Plays one fixed path through both games: the main menu, then truck levels 1 to last in
    /// order, then bus level last and the bus menu; with the argument 3, truck levels 1, 2 and 3
    /// are played, then bus level 3.
    /// </summary>
    static void Main(string[] args)
    {
        // A non-numeric first argument makes int.Parse throw before any scene opens; a level with
        // no button of that name makes Press throw later.
        int last = args.Length > 0 ? int.Parse(args[0]) : 1;
        // Engine.Load builds only names present in Engine.Scenes, so registering has to come
        // before the first LoadLevel; an unregistered name leaves an empty scene.
        Scenes.Register();
        // LoadLevel only records the name; the scene is built at the end of the first frame Step
        // runs, so Find below already sees its objects.
        Step("start", () => Application.LoadLevel("MainMenu"));
        MainMenu menu = Find<MainMenu>();
        Step("Settings", menu.Settings);
        Step("optSteer", menu.optSteer);
        Console.WriteLine("  optSteering = " + PlayerPrefs.GetString("optSteering"));
        Step("triggerAudio", menu.triggerAudio);
        Console.WriteLine("  volume " + AudioListener.volume + ", sprite " + menu.volumeBtn.GetComponent<UnityEngine.UI.Image>().sprite.name);
        Step("RateUs", menu.RateUs);
        Step("Now", menu.Now);
        Step("Exit", menu.Exit);
        Step("Later", menu.Later);
        Step("No", menu.No);
        Step("moregames", menu.moregames);

        // Mode has to be set before Play: the Loading scene opens whatever Mode names, and it
        // opens nothing while Mode is null.
        Scenes.Mode = "GamePlay";
        Step("Play", menu.Play);
        PrintLevels();
        for (int level = 1; level <= last; level++)
            PlayTruckLevel(level);

        // From here on, a pass through Loading opens the Bus scene.
        Scenes.Mode = "Bus";
        PlayBusLevel(last);
        Step("bus menu", () => Application.LoadLevel("BusMenu"));
        GameStart busMenu = Find<GameStart>();
        Console.WriteLine("  score shown: " + busMenu.Scoretxt.text);
        Step("Volume_Button", busMenu.Volume_Button);
        Step("Volume_Button", busMenu.Volume_Button);
        Console.WriteLine("  volume " + AudioListener.volume);
        Step("Rate", busMenu.Rate);
        Step("More", busMenu.More);
        Step("Exit", busMenu.Exit);
        Step("ExitLater", busMenu.ExitLater);
        Step("RateLater", busMenu.RateLater);
        Step("ExitNow", busMenu.ExitNow);
    }

    /// <summary>
    /// Returns null when no active object carries a T, and the member access that follows at each
    /// call then throws.
    /// </summary>
    static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    /// <summary>
    /// A snapshot of the active objects; Step compares two of these as sets.
    /// </summary>
    static HashSet<GameObject> Shown() => Engine.Objects.Where(g => g.activeInHierarchy).ToHashSet();

    static string Names(IEnumerable<GameObject> objects) => string.Join(", ", objects.Select(g => g.name));

    // Does one thing, runs frames for the given time (long enough for a scene to open and start)
    // and prints what changed.
    static void Step(string what, Action act, float seconds = 0.3f)
    {
        // Taken before the act, since a scene load destroys every object and replaces
        // loadedLevelName.
        string scene = Application.loadedLevelName, url = Application.openedURL;
        HashSet<GameObject> before = Shown();
        act();
        // Frames last a tenth of a second, so 0.3 runs 3 frames, 2.1 runs 21 and 14.5 runs 145; a
        // load asked for by the act happens at the end of the first of them.
        Engine.Run(seconds);
        HashSet<GameObject> after = Shown();
        string line = what + ":";
        // After a scene change every object is new, so only the new scene is named instead of
        // listing shown and hidden objects.
        if (scene != Application.loadedLevelName)
            line += " scene " + Application.loadedLevelName + " opened";
        else
        {
            if (after.Except(before).Any())
                line += " shows " + Names(after.Except(before)) + ";";
            if (before.Except(after).Any())
                line += " hides " + Names(before.Except(after)) + ";";
        }
        if (url != Application.openedURL)
            line += " opens " + Application.openedURL;
        // Step reads the flag without clearing it, so once set it shows on each later line unless
        // something resets it.
        if (Application.quitRequested)
            line += " quits";
        Console.WriteLine(line);
    }

    // A trigger, delivered to both objects with the other one's Collider.
    public static void Trigger(GameObject a, GameObject b)
    {
        // Each side's behaviours get OnTriggerEnter with the other side's first Collider, or null
        // when that side has none, which is why Scenes gives zones, the bus and the drop
        // passengers a Collider.
        a.SendMessage("OnTriggerEnter", b.GetComponent<Collider>());
        b.SendMessage("OnTriggerEnter", a.GetComponent<Collider>());
    }

    // A click on a level button, which only an interactable button takes.
    public static void Press(int level)
    {
        // Finds the button by object name, which Scenes sets to the level number, "1" to "12";
        // First throws InvalidOperationException when no such button is in the scene.
        Levels button = Engine.Objects.Select(g => g.GetComponent<Levels>()).First(l => l && l.name == level.ToString());
        // A button that is not interactable takes no press, so the Step around it prints no
        // change.
        if (button.btn.interactable)
            button.Play();
    }

    static void PrintLevels()
    {
        // First throws when no button has its CurrentLevel marker active.
        List<Levels> buttons = Engine.Objects.Select(g => g.GetComponent<Levels>()).Where(l => l).ToList();
        Console.WriteLine("  open: " + string.Join(" ", buttons.Where(l => l.btn.interactable).Select(l => l.name))
            + "; current: " + buttons.First(l => l.CurrentLevel.activeSelf).name);
    }

    // Parking events go on while each one hands the camera to another vehicle.
    static void PlayTruckLevel(int level)
    {
        Step("level " + level, () => Press(level));
        GamePlay play = Find<GamePlay>();
        Console.WriteLine("  following " + play.cam.playerCar.name);
        // At most four parking events per level; the loop stops early when an event leaves the
        // camera on the vehicle it already followed, so a camera that moves after events 1 and 2
        // but not 3 gives three events.
        for (int parked = 1; parked <= 4; parked++)
        {
            Transform followed = play.cam.playerCar;
            // Sets the static flag directly, where a parking zone would set it.
            Step("parked " + parked, () => GamePlay.isParked = true);
            Console.WriteLine("  following " + play.cam.playerCar.name);
            if (play.cam.playerCar == followed)
                break;
        }
        // 2.1 seconds, 21 frames, pass before NextLevel is pressed.
        Step("levelCompleted", () => GamePlay.levelCompleted = true, 2.1f);
        Step("NextLevel", play.NextLevel);
        PrintLevels();
    }

    static void PlayBusLevel(int level)
    {
        // Five seconds, 50 frames, pass before the bus scene's objects are looked up.
        Step("level " + level, () => Press(level), 5);
        GameController game = Find<GameController>();
        GameObject bus = Find<BsController>().gameObject;
        // AlignText is indexed by the level number itself; Scenes builds it with thirteen entries
        // for this.
        Console.WriteLine("  time " + game.timeText.text + ", hint: " + game.AlignText[level].text);
        Step("bus stop", () => Trigger(bus, GameObject.Find("ParkingZone")));
        foreach (GameObject passenger in game._Civillians)
        {
            // Each passenger is first sent to OutsideTarget and its Animator state printed, then
            // sent to InsideTarget; only the third, tagged LastCivilian, makes targetReached set
            // CivilianSit.
            Step(passenger.name + " at the door", () => Trigger(passenger, GameObject.Find("OutsideTarget")));
            Console.WriteLine("  animation " + passenger.GetComponent<Animator>().state);
            Step(passenger.name + " boards", () => Trigger(passenger, GameObject.Find("InsideTarget")));
        }
        Step("wall hit", () => Trigger(bus, GameObject.Find("Wall")));
        Step("drop stop", () => Trigger(bus, GameObject.Find("DropZone")), 3);
        DropChrecterController drops = Find<DropChrecterController>();
        Step("drop passenger at the target", () => Trigger(drops.dropChrecters[0], drops.firstTarget));
        Step("drop passenger at the target", () => Trigger(drops.dropChrecters[0], drops.firstTarget));
        // An empty act: it only lets 14.5 seconds, 145 frames, pass before the level-up score is
        // read.
        Step("level up", () => { }, 14.5f);
        Console.WriteLine("  level-up score " + game.lavelUpScore.text + ", saved " + PlayerPrefs.GetInt("TotalScore"));
    }
}
