// The start: plays the host's part that Unity would. It builds each level's objects in code, with
// the inspector values a scene would hold, loads "ads" first, then reads commands from standard
// input, one a line (see README.md), until Application.Quit or the end of its input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using ChartboostSDK;
using UnityStandardAssets.Cameras;
using UnityStandardAssets.Vehicles.Car;

// Load calls Engine.build to make each level's objects, so Build has to be in place before the
// first Load("ads").
Engine.build = Host.Build;
Engine.Load("ads");
string line;
// The loop ends when Application.Quit sets Engine.quit or when standard input runs out and
// ReadLine gives null.
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    // A bad line prints an error and the loop goes on; methods run through reflection wrap their
    // exceptions, so the inner exception's message is the useful one.
    try { Host.Run(line); }
    catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
}

public static class Host
{
    /// <summary>
    /// The length of every simulated frame in seconds; "wait 1" runs 50 frames of it and "key"
    /// takes two.
    /// </summary>
    public const float Frame = 0.02f;

    /// <summary>
    /// Engine.Load calls this while Engine.building is true, so components added here get Awake
    /// together only once the whole level exists; an unknown level name builds nothing.
    /// </summary>
    public static void Build(string level)
    {
        switch (level)
        {
            case "ads":
                // The Chartboost object is taken out of Engine.objects at once by Engine.Prefab,
                // so it is a template that gets no frame calls of its own.
                GameObject prefab = new GameObject("ChartboostPrefab", typeof(Chartboost));
                Engine.Prefab(prefab);
                AdsManager ads = new GameObject("AdsManager").AddComponent<AdsManager>();
                ads.UnityadsGameId = "1000001";
                ads.bundleVersion = "1.0";
                ads.AdcolonyAppId = "app-demo";
                ads.AdcolonyZone = "zone-demo";
                ads.adsInMainMenu = ads.adsInGarage = ads.adsInLoading = ads.adsAtPause = ads.adsAtMissionEnd = ads.adsAtQuit = true;
                ads.levelName = "menu";
                ads.chartboostPrefab = prefab;
                break;
            case "menu":
                // Components are added in the order of the types, each after the Transform that
                // the constructor makes.
                GameObject menu = new GameObject("Menu", typeof(MainMenuController), typeof(AdsRunAtStart), typeof(ExitByEscBtn));
                menu.GetComponent<MainMenuController>().bundleIdentifier = "com.example.shooter";
                menu.GetComponent<AdsRunAtStart>().loc = Location.MainMenu;
                break;
            case "loading":
                LoadingSceneController loading = new GameObject("Loading").AddComponent<LoadingSceneController>();
                loading.gameLevelName = "game";
                loading.waitForAds = 5;
                break;
            case "game":
                BuildGame();
                break;
        }
    }

    static void BuildGame()
    {
        // The "MAIN" tag lets FindGameObjectWithTag find this object while it is active.
        GameObject main = new GameObject("Main", typeof(GameController), typeof(GUIController));
        main.tag = "MAIN";
        GameController game = main.GetComponent<GameController>();
        GUIController gui = main.GetComponent<GUIController>();
        game.killReward = 10;

        // The HUD gets a RectTransform, so it is a UI root that the Ui objects below are parented
        // to.
        gui.hud = new GameObject("HUD", typeof(RectTransform)).transform;
        gui.inGameGUI = Ui("InGameGUI", gui.hud, true);
        gui.useBtn = Ui("UseBtn", gui.inGameGUI.transform, true);
        gui.carEnterBtn = Ui("CarEnterBtn", gui.inGameGUI.transform, false);
        gui.CarTiltControls = Ui("CarTiltControls", gui.hud, false);
        gui.pauseGUI = Ui("PauseGUI", gui.hud, false);
        gui.gameOverGUI = Ui("GameOverGUI", gui.hud, false);
        gui.restartBtn = Ui("RestartBtn", gui.gameOverGUI.transform, true);
        gui.messages = Ui("Messages", gui.hud, false, typeof(Text));
        // (0, 100, 0) is the resting spot of Messages; the tests check that it comes back there
        // after a message rises.
        gui.messages.transform.localPosition = new Vector3(0, 100, 0);
        // With no parent and turned into a prefab on the next line, only clones of this object
        // run; the tests find them as "FloatingMessage(Clone)" under HUD.
        gui.floatingMessages = Ui("FloatingMessage", null, true, typeof(Text), typeof(FloatingMessages));
        Engine.Prefab(gui.floatingMessages);
        game.money = Ui("Money", gui.hud, true, typeof(Text), typeof(PlayerMoney)).GetComponent<PlayerMoney>();

        GameObject player = new GameObject("Player", typeof(Collider));
        player.tag = "Player";
        GameObject weapons = Child(new GameObject("Weapons", typeof(PlayerWeapons)), player);
        Child(new GameObject("Pistol"), weapons);
        Child(new GameObject("Rifle"), weapons);
        // The player is moved only after its children are attached, so Weapons keeps local (0, 0,
        // 0) and follows to world (0, 1, 0).
        player.transform.position = new Vector3(0, 1, 0);
        game.firstPerson = player;
        game.firstPersonWeapons = weapons;
        game.firstPersonElements = new[] { player };

        // The car has two AudioSources and both start disabled; the tests expect them enabled only
        // while the car is driven.
        GameObject car = new GameObject("Car", typeof(CarUserControl), typeof(AudioSource), typeof(AudioSource));
        car.transform.position = new Vector3(10, 0, 10);
        car.GetComponent<CarUserControl>().speed = 5;
        foreach (AudioSource a in car.GetComponents<AudioSource>()) a.enabled = false;
        game.carDriver = car;
        // CarEntrance sits 2 units to the car's -x, at world (8, 0, 10); the tests see the player
        // leave the car at the car's x minus 2.
        game.carEntrance = Child(new GameObject("CarEntrance", typeof(CarEntrance), typeof(Collider)), car);
        game.carEntrance.transform.localPosition = new Vector3(-2, 0, 0);
        game.carCamera = new GameObject("CarCamera", typeof(AutoCam));
        game.carCamera.SetActive(false);

        GameObject map = new GameObject("MapCamera", typeof(SmoothFollowCSharp));
        map.transform.position = new Vector3(0, 20, -10);
        map.GetComponent<SmoothFollowCSharp>().target = player.transform;
        game.mapCamera = map.transform;

        GameObject enemies = new GameObject("Enemies", typeof(Enemies));
        // i runs from 1 to 4, so Enemy1 to Enemy3 start active and Enemy4 starts inactive.
        for (int i = 1; i <= 4; i++) Child(new GameObject("Enemy" + i), enemies).SetActive(i < 4);
    }

    /// <summary>
    /// SetParent keeps the child's world position, so a child made at the origin keeps world (0, 0,
    /// 0) until it or its parent is moved.
    /// </summary>
    static GameObject Child(GameObject child, GameObject parent)
    {
        child.transform.SetParent(parent.transform);
        return child;
    }

    static GameObject Ui(string name, Transform parent, bool active, params Type[] types)
    {
        // RectTransform is added to the types, so the GameObject constructor uses it as the
        // transform; a null parent leaves the object at the root.
        GameObject ui = new GameObject(name, types.Append(typeof(RectTransform)).ToArray());
        ui.transform.SetParent(parent);
        ui.SetActive(active);
        return ui;
    }

    /// <summary>
    /// Only live objects are searched, so prefabs and removed objects are not found; a missing name
    /// gives null, and set or a method call on it throws, which the loop reports.
    /// </summary>
    public static GameObject Find(string name) { return Engine.objects.FirstOrDefault(g => g.name == name); }

    /// <summary>Runs one command: OBJECT METHOD [ARG…], set OBJECT FIELD VALUE, key KEYCODE, wait SECONDS, show.</summary>
    public static void Run(string line)
    {
        // Words are split on single spaces, so two spaces in a row leave an empty word in between.
        string[] w = line.Trim().Split(' ');
        switch (w[0])
        {
            case "":
                break;
            case "wait":
                // Seconds are rounded to whole frames: "wait 0.1" runs 5 frames and "wait 5.1"
                // runs 255. The loop stops early once the game quits.
                for (int i = (int)Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) / Frame); i > 0 && !Engine.quit; i--) Engine.Step(Frame);
                break;
            case "key":
                // The key is down for one frame and up for the next, so 0.04 s of game time
                // passes.
                Engine.Key(Enum.Parse<KeyCode>(w[1]), Frame);
                break;
            case "show":
                foreach (GameObject g in Engine.objects)
                {
                    // A UI Text is shown first, then a GUIText; objects with neither are printed
                    // without quotes.
                    string text = g.GetComponent<Text>()?.text ?? g.GetComponent<GUIText>()?.text;
                    Console.WriteLine(g.name + (g.activeSelf ? " on " : " off ") + g.transform.position + (text == null ? "" : " \"" + text + "\""));
                }
                break;
            case "set":
                // Every component with a public field of that name gets the value. The value is
                // all the words after the field, joined again; with no words left it is the empty
                // string.
                foreach (Component c in Find(w[1]).GetComponents<Component>())
                {
                    FieldInfo f = c.GetType().GetField(w[2]);
                    if (f != null) f.SetValue(c, Arg(string.Join(" ", w.Skip(3)), f.FieldType));
                }
                break;
            default:
                // Each MonoBehaviour that has the method, public or private, is called. Each
                // parameter takes one word from w[2] on, so too few words throws.
                foreach (MonoBehaviour b in Find(w[0]).GetComponents<MonoBehaviour>())
                {
                    MethodInfo m = Engine.Method(b, w[1]);
                    if (m != null) m.Invoke(b, m.GetParameters().Select((p, i) => Arg(w[2 + i], p.ParameterType)).ToArray());
                }
                break;
        }
    }

    /// <summary>An argument converted to its parameter's type; an object's name for a component.</summary>
    static object Arg(string s, Type t)
    {
        // For example "Garage" becomes Location.Garage, "Player" for a Collider parameter becomes
        // the Player object's Collider, and "5" or "true" go through Convert to int or bool.
        if (t == typeof(string)) return s;
        if (t.IsEnum) return Enum.Parse(t, s);
        if (typeof(Component).IsAssignableFrom(t)) return Find(s)?.GetComponent(t);
        return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }
}
