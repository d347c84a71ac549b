/*
 * Runs the game as a console loop: Main registers a builder for each of the four scenes, loads
 * Loading, then handles one command per input line and prints the screen after each, so the output
 * falls into one block per command. Click and Touch act once and then run a single frame, while
 * wait runs whole frames of 1/30 s through Run. The builders create objects with Make, Panel and
 * Label and set fields and button handlers directly, and Engine.LoadScene clears the previous
 * scene's unkept root objects before calling them. Show and Find see only active objects, so
 * anything hidden, or under a hidden parent, drops out.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// Does the Unity player's part: builds the scenes with the references the inspector would set, then
// turns typed commands into clicks, touches and frames and prints what the screen shows.
public static class Program
{
    /// <summary>
    /// At 1/30 s a frame, wait 6 runs 180 frames.
    /// </summary>
    const float frameLength = 1 / 30f;

    public static void Main()
    {
        // Invariant culture makes wait read "0.2" with a dot and makes Show print the volume as
        // 0.4 whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.scenes["Loading"] = LoadingScene;
        Engine.scenes["Menu"] = MenuScene;
        Engine.scenes["Level"] = LevelScene;
        Engine.scenes["MainGame"] = MainGameScene;
        Application.bundleIdentifier = "com.samplestudio.racing";
        Engine.LoadScene("Loading");
        Show();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            // Splits at the first space only, so the whole rest is the argument; an empty line or
            // an unknown word falls through to the usage line, and the screen is still shown.
            var words = line.Trim().Split(' ', 2);
            var arg = words.Length > 1 ? words[1].Trim() : "";
            if (words[0] == "click") Click(arg);
            else if (words[0] == "touch") Touch();
            else if (words[0] == "wait" && float.TryParse(arg, out float seconds)) Run(seconds);
            else Console.WriteLine("commands: click NAME, touch, wait SECONDS");
            Show();
        }
    }

    // A scene loaded in the last frame gets one more, so that its Start has run before it is shown.
    static void Run(float seconds)
    {
        // Rounds to whole frames: 0.2 s gives 6, 4.9 s gives 147, and anything under 1/60 s gives
        // 0.
        var frames = (int)Math.Round(seconds / frameLength);
        // scene is read before each frame, so once the count runs out, a frame that changed the
        // scene name (such as a load from Level to Loading) is followed by one more, and so on
        // until the name holds still.
        for (var scene = Application.loadedLevelName; frames-- > 0 || scene != Application.loadedLevelName; Engine.Frame(frameLength))
            scene = Application.loadedLevelName;
    }

    static void Click(string name)
    {
        // Find takes the first active object of that name in creation order, so in MainGame the
        // Replay that answers is the one in whichever panel is showing.
        var button = GameObject.Find(name)?.GetComponent<Button>();
        if (button == null) Console.WriteLine("no button " + name + " on screen");
        else button.onClick.Invoke();
        Run(frameLength);
    }

    // The vehicle, while it is driving, runs into the first coin that is out.
    static void Touch()
    {
        // Only active objects are found, so the vehicle is the active car and the coin is the
        // first active one in creation order.
        var vehicle = Object.FindObjectOfType<BikeControl>();
        var coin = Object.FindObjectOfType<Coin_Rotator>();
        if (vehicle != null && vehicle.activeControl && coin != null)
            coin.gameObject.SendMessage("OnTriggerEnter", vehicle.GetComponent<Collider>());
        else Console.WriteLine("no vehicle driving into a coin");
        Run(frameLength);
    }

    static void Show()
    {
        // Needs an active Globals with an AudioSource in every scene; only LoadingScene makes one,
        // so it must survive scene loads or this line throws.
        Console.WriteLine("scene " + Application.loadedLevelName + ", music " + GameObject.Find("Globals").GetComponent<AudioSource>().volume);
        Console.WriteLine("texts: " + string.Join(" | ", Object.FindObjectsOfType<Text>().Select(t => t.text)));
        Console.WriteLine("shown: " + string.Join(" ", Object.FindObjectsOfType<Image>()
            .Select(i => i.gameObject.name + (i.sprite == null ? "" : "[" + i.sprite.name + "]"))));
        var showroom = Object.FindObjectOfType<Car_Rotator>();
        if (showroom != null) Console.WriteLine("vehicle: " + showroom.gameObject.name);
        var bike = Object.FindObjectOfType<BikeControl>();
        var camera = Object.FindObjectOfType<BikeCamera>();
        if (bike != null)
            Console.WriteLine($"vehicle: {bike.gameObject.name}, {bike.controlMode} control, {(bike.activeControl ? "driving" : "stopped")}"
                + $"{(GameObject.Find("PoliceSiren") != null ? ", siren on" : "")}; camera on {camera.target.gameObject.name} and {camera.BikerMan.gameObject.name}");
    }

    /// <summary>
    /// A new object starts active, so components added to one made inactive get no Awake:
    /// AddComponent sends it only to objects active in the hierarchy.
    /// </summary>
    static GameObject Make(string name, bool active = true, Transform parent = null)
    {
        var g = new GameObject(name);
        g.transform.parent = parent;
        g.SetActive(active);
        return g;
    }

    // A UI object with an Image; with a handler it is a button of that name.
    static GameObject Panel(string name, bool active = true, Action onClick = null, Transform parent = null)
    {
        var g = Make(name, active, parent);
        g.AddComponent<Image>();
        if (onClick != null) g.AddComponent<Button>().onClick.AddListener(onClick);
        return g;
    }

    static Text Label(string name, Transform parent = null) => Make(name, true, parent).AddComponent<Text>();

    static void ClickSound()
    {
        var sounds = Make("ClickSound");
        sounds.AddComponent<AudioSource>();
        sounds.AddComponent<SoundManager>();
    }

    static void LoadingScene()
    {
        var globals = Make("Globals");
        globals.AddComponent<AudioSource>();
        globals.AddComponent<Globals>();
        Make("Loading").AddComponent<Loading>();
    }

    static void MenuScene()
    {
        ClickSound();
        var menu = Make("MenuManager").AddComponent<MainMenuUIManager>();
        menu.menuCanvas = Panel("MenuCanvas");
        menu.selectBikeCanvas = Panel("SelectBikeCanvas", false);
        menu.logo = Panel("Logo");
        menu.startButtonImage = new Sprite { name = "StartSprite" };
        menu.nextButtonImage = new Sprite { name = "NextSprite" };
        menu.startButton = Panel("Start", true, menu.startButtonClicked);
        menu.startButton.GetComponent<Image>().sprite = menu.startButtonImage;
        menu.backButton = Panel("Back", false, menu.backButtonPressed);
        menu.previousCar = Panel("PreviousCar", false, menu.previousCarPressed);
        menu.nextCar = Panel("NextCar", false, menu.nextCarPressed);
        menu.moreGamesButton = Panel("MoreGames", true, menu.moreGamesButtonClicked);
        menu.rateUsButton = Panel("RateUs", true, menu.rateUsButtonClicked);
        Panel("RestorePurchase", true, menu.restorePurchaseButtonClicked, menu.menuCanvas.transform);
        Panel("RemoveAds", true, menu.removeAdsClicked, menu.menuCanvas.transform);
        menu.cars = Enumerable.Range(1, 3).Select(i => Make("Car" + i, false)).ToArray();
        foreach (var car in menu.cars) car.AddComponent<Car_Rotator>();
    }

    static void LevelScene()
    {
        ClickSound();
        var levels = Make("LevelManager").AddComponent<LevelMenuUIManager>();
        // The inner Panel runs first, so Level1 is created before its child Level1Lock and the
        // lock is listed after its button; each lambda keeps its own level, 1 to 18, with
        // levelLocks[0] for level 1.
        levels.levelLocks = Enumerable.Range(1, 18).Select(level =>
            Panel("Level" + level + "Lock", false, null, Panel("Level" + level, true, () => levels.levelButtonClicked(level)).transform)).ToArray();
    }

    static void MainGameScene()
    {
        ClickSound();
        Make("CoinSound").AddComponent<AudioSource>();
        var game = Make("GameManager").AddComponent<GameManager>();
        game.levelsContainer = Make("Levels");
        game.cars = Enumerable.Range(1, 3).Select(i => Make("Car" + i, false)).ToArray();
        game.pelvis = game.cars.Select(car => Make(car.name + "Rider", true, car.transform)).ToArray();
        foreach (var car in game.cars)
        {
            car.AddComponent<BikeControl>();
            car.AddComponent<Collider>();
        }
        game.policeSiren = Make("PoliceSiren", false, game.cars[2].transform);
        Make("Camera").AddComponent<BikeCamera>();
        game.coinsContainer = Make("Coins");
        // 142 coins, Coin1 to Coin142, enough for the level 18 target of 142 that the tests
        // collect.
        for (int i = 1; i <= 142; i++) Make("Coin" + i, true, game.coinsContainer.transform).AddComponent<Coin_Rotator>();
        game.coinsCollectedText = Label("CoinsText");
        game.timerText = Label("TimerText");
        game.timeLimit = 60;
        Panel("Pause", true, game.pauseClicked);
        Panel("MainMenu", true, game.mainMenuClicked);
        game.objectiveContainer = Panel("Objective", false);
        game.objectiveText = Label("ObjectiveText", game.objectiveContainer.transform);
        Panel("Continue", true, game.objectiveContinueButtonPressed, game.objectiveContainer.transform);
        game.pause = Panel("PausePanel", false);
        Panel("Resume", true, game.resumeClicked, game.pause.transform);
        game.levelComplete = Panel("CompletePanel", false);
        Panel("NextLevel", true, game.nextLevelClicked, game.levelComplete.transform);
        game.levelFail = Panel("FailPanel", false);
        // Each end panel gets its own Replay and MainMenu; the top-level MainMenu is created first
        // and stays active, so "click MainMenu" reaches that one, which calls the same handler.
        foreach (var panel in new[] { game.pause, game.levelComplete, game.levelFail })
        {
            Panel("Replay", true, game.replayClicked, panel.transform);
            Panel("MainMenu", true, game.mainMenuClicked, panel.transform);
        }
    }
}
