// Builds the game's scene in code, as the engine's scene file would: the objects the scripts find by
// path or name, with the components and the inspector values they read (plain placeholders), and
// each editor_start called as the editor did, while its menu is active.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Creates or reuses objects by path and adds the components the scripts read; Build is the entry
/// point and the rest are helpers for it.
/// </summary>
internal static class Scene
{
    /// <summary>
    /// The root objects built here, by name (the host finds paths from them).
    /// </summary>
    internal static readonly Dictionary<string, GameObject> roots = new Dictionary<string, GameObject>();

    #region helpers
    /// <summary>
    /// The child at path ("A/B/C") under parent (a new root when parent is null); missing parts are created.
    /// </summary>
    internal static GameObject Child(GameObject parent, string path)
    {
        // t stays null while the next part is a root; roots are found only through the roots
        // dictionary, never by searching the scene, so a root made elsewhere with the same name is
        // not reused.
        Transform t = parent == null ? null : parent.transform;
        // Each part is looked up among the direct children of the one before; for "A/B" under
        // parent P, A is found or made under P, then B under A.
        foreach (string name in path.Split('/'))
        {
            // Find returns the first child with that name, so asking twice for the same path
            // returns the same object; two siblings need different paths, as the numbered level
            // slots have.
            Transform c = t == null ? (roots.ContainsKey(name) ? roots[name].transform : null) : t.Find(name);
            if (c == null)
            {
                // New objects get a plain Transform; only UI adds a RectTransform, and only to the
                // last part of the path.
                c = new GameObject(name).transform;
                // With false the new child keeps its default local position, rotation and scale
                // instead of being shifted to keep a world pose.
                if (t == null) roots[name] = c.gameObject;
                else c.SetParent(t, false);
            }
            t = c;
        }
        // The result is the deepest object; earlier parts, such as "Mirrors" in
        // "Mirrors/MirrorImage", exist only as grouping parents.
        return t.gameObject;
    }

    static GameObject UI(GameObject parent, string path)
    {
        GameObject o = Child(parent, path);
        // Adding a RectTransform replaces the plain Transform; the check skips objects that
        // already have one, so a second call on the same path leaves it as it is.
        if (o.GetComponent<RectTransform>() == null) o.AddComponent<RectTransform>();
        return o;
    }

    static Text Txt(GameObject parent, string path, string text)
    {
        // Each call adds a new Text, so every label gets its own child path, such as "Text" under
        // a button whose own object holds the Image.
        Text t = UI(parent, path).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Img(GameObject parent, string path)
    {
        return UI(parent, path).AddComponent<Image>();
    }

    static RawImage Raw(GameObject parent, string path, float width = 100, float height = 100)
    {
        RawImage r = UI(parent, path).AddComponent<RawImage>();
        // The size gives the mirror views their shape: 400 by 100 for the rear mirror and 200 by
        // 100 for each side one; other callers get 100 by 100.
        r.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        // A 1 by 1 texture gives each image a non-null texture before any script assigns its own.
        r.texture = new Texture2D(1, 1);
        return r;
    }

    static Button Btn(GameObject parent, string path, string label)
    {
        GameObject o = UI(parent, path);
        // The Image is added first so it can become the button's target graphic, the one the
        // button tints for its states.
        Image image = o.AddComponent<Image>();
        Button b = o.AddComponent<Button>();
        b.targetGraphic = image;
        // A null label leaves the button without a Text child, as for the level, star, mode and
        // colour buttons, whose look comes from other children or colours.
        if (label != null) Txt(o, "Text", label);
        return b;
    }

    static Slider Sld(GameObject parent, string path, float min, float max)
    {
        Slider s = UI(parent, path).AddComponent<Slider>();
        s.minValue = min;
        s.maxValue = max;
        // With whole numbers the slider steps by one, so a range of 0 to 3 gives four positions.
        s.wholeNumbers = true;
        return s;
    }

    static Toggle Tgl(GameObject parent, string path, string label)
    {
        GameObject o = UI(parent, path);
        Toggle t = o.AddComponent<Toggle>();
        // The Background image is the toggle's target graphic; Checkmark sits under it and Label
        // beside it, each in its own child because each is a separate Graphic.
        t.targetGraphic = Img(o, "Background");
        Img(o, "Background/Checkmark");
        Txt(o, "Label", label);
        return t;
    }

    static InputField Inp(GameObject parent, string path, string placeholder)
    {
        GameObject o = UI(parent, path);
        Image image = o.AddComponent<Image>();
        InputField i = o.AddComponent<InputField>();
        i.targetGraphic = image;
        Txt(o, "Placeholder", placeholder);
        // The child named "Text" becomes the field's text component, which shows what is typed;
        // the Placeholder child is only a label here.
        i.textComponent = Txt(o, "Text", "");
        return i;
    }

    static T Add<T>(GameObject parent, string path) where T : Component
    {
        // Add makes the object a UI object first, so every menu and panel built with it has a
        // RectTransform.
        return UI(parent, path).AddComponent<T>();
    }

    static GameObject[] Stars(GameObject parent, string path)
    {
        GameObject[] s = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // With an empty path the stars go straight under parent as Star1 to Star3; otherwise
            // they go under path, e.g. "StarPanel/Star1".
            s[i] = UI(parent, (path.Length == 0 ? "" : path + "/") + "Star" + (i + 1));
            s[i].AddComponent<RawImage>().texture = new Texture2D(1, 1);
        }
        return s;
    }
    #endregion

    /// <summary>
    /// Builds the scene; with a minimal map name, minimal mode plays that map (a GameMap in the
    /// scene) without menus.
    /// </summary>
    internal static void Build(string minimalMap)
    {
        // Clearing only forgets earlier roots without destroying them, so a second Build makes new
        // objects instead of reusing the old ones.
        roots.Clear();
        BuildCameras();
        // The driving screen is built early because the camera manager's references below are
        // taken from it.
        GameObject parkingInterface = BuildParkingInterface();
        // minimal mode is a map scene without menus and ads: the session script finds neither then
        bool minimal = minimalMap != null;
        // Any non-null map name, even an empty one, selects minimal mode; then the ad object is
        // not built, and all other plugin objects are.
        BuildPlugins(minimal);
        Child(null, "WebRequestManager").AddComponent<WebRequestManager>();
        Child(null, "FPS_Monitor").AddComponent<FPS_Monitor>();
        // In minimal mode no menus exist, menuController stays null, and its editor_start is
        // skipped at the end.
        MenuController menuController = minimal ? null : BuildMenus();

        if (minimal)
        {
            // The map object carries the name to play; in full mode no Map object is built here.
            GameMap map = Child(null, "Map").AddComponent<GameMap>();
            map.saveName = minimalMap;
        }

        // the game session object: the session script, the camera manager and the map changer
        GameObject session = Child(null, "GameSession");
        // All three components share the one GameSession object; the map changer is also handed to
        // the script directly.
        GameSessionScript script = session.AddComponent<GameSessionScript>();
        CamManager camManager = session.AddComponent<CamManager>();
        GameMapChanger mapChanger = session.AddComponent<GameMapChanger>();
        script.gameCodeName = "Parking";
        script.minimalMode = minimal;
        script.minimalMode_reloadMap = true;
        script.mapChanger = mapChanger;

        // The path passes through the plain ParkingInterface object under the
        // DORVANEX_ParkingInterface root, as BuildParkingInterface made it.
        GameObject canvas = parkingInterface.transform.Find("ParkingInterface/DORVANEX_Canvas").gameObject;
        // This is the MainCamera under the driving screen, the one with CarCamera, not the root
        // MainCamera from BuildCameras, which has no CarCamera.
        camManager.mainCamera = parkingInterface.transform.Find("MainCamera").GetComponent<CarCamera>();
        // The mirror images are made here so they can be assigned to the camera manager at once;
        // all three go under one "Mirrors" parent on the canvas.
        camManager.mirrorImage = Raw(canvas, "Mirrors/MirrorImage", 400, 100);
        camManager.mirrorLeftImage = Raw(canvas, "Mirrors/MirrorLeftImage", 200, 100);
        camManager.mirrorRightImage = Raw(canvas, "Mirrors/MirrorRightImage", 200, 100);
        camManager.mirrorFPS = 15;
        camManager.mirrorImage.gameObject.SetActive(false);
        camManager.mirrorLeftImage.gameObject.SetActive(false);
        camManager.mirrorRightImage.gameObject.SetActive(false);

        // as the editor did: the session's references, then the menus'
        script.editor_start();
        // The session's editor_start runs first and the menus' after it, only when menus were
        // built.
        if (menuController != null) menuController.editor_start();
    }

    static void BuildCameras()
    {
        // This camera sits at the root and is tagged MainCamera like the driving camera, but
        // carries only a Camera.
        GameObject menuCamera = Child(null, "MainCamera");
        menuCamera.tag = "MainCamera";
        menuCamera.AddComponent<Camera>();
    }

    /// <summary>
    /// The driving screen: its camera (the main cameras the camera button cycles) and, on its
    /// canvas, the parking timer and the driving controls.
    /// </summary>
    static GameObject BuildParkingInterface()
    {
        GameObject root = Child(null, "DORVANEX_ParkingInterface");

        GameObject cam = Child(root, "MainCamera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        // Both camera scripts share this object and its one Camera; they are told apart by
        // cameraName and order, 0 for the chase camera and 1 for the orbit one.
        CarCamera chase = cam.AddComponent<CarCamera>();
        chase.cameraName = CamManager.DEFAULT_CAMERA;
        chase.order = 0;
        CameraOrbit orbit = cam.AddComponent<CameraOrbit>();
        orbit.cameraName = "orbit";
        orbit.order = 1;

        // The canvas path runs through a plain ParkingInterface object, which Build relies on when
        // it finds the canvas again.
        GameObject canvas = UI(root, "ParkingInterface/DORVANEX_Canvas");
        Text timer = Txt(canvas, "Text_ParkingTimer", "0.0");
        ParkingTimerColorChanger colors = timer.gameObject.AddComponent<ParkingTimerColorChanger>();
        // times and colors are paired by index, three of each, with every time set to zero here.
        colors.times = new List<float> { 0f, 0f, 0f };
        colors.colors = new List<Color> { Color.green, Color.yellow, Color.red };

        DrivingControls(canvas);
        return root;
    }

    /// <summary>
    /// The controls InputManager.init finds under the canvas.
    /// </summary>
    static void DrivingControls(GameObject canvas)
    {
        // Every driving control is a direct child of DrivingControls.
        GameObject controls = UI(canvas, "DrivingControls");
        TouchSteeringWheel wheel = Add<TouchSteeringWheel>(controls, "SteeringWheel");
        wheel.steeringWheelTexture = new Texture2D(1, 1);
        Btn(controls, "Button_Camera", "Camera");
        Txt(controls, "Text_CameraNo", "1");
        // The mode button has no label; its Icon raw image is its only content.
        Button mode = Btn(controls, "Button_Camera_Mode1", null);
        Raw(mode.gameObject, "Icon");
    }

    static void BuildPlugins(bool minimal)
    {
        if (!minimal)
        {
            AdUtility ads = Child(null, "Plugins/AdUtility").AddComponent<AdUtility>();
            ads.admobAdUnitId = "interstitial-unit";
            ads.admobRewardedUnitId = "rewarded-unit";
            ads.admobBannerUnitId = "banner-unit";
        }

        // All plugin objects share the Plugins root, which Child creates on its first call and
        // reuses after; these two components share the GAv4 object.
        GameObject ga = Child(null, "Plugins/GAv4");
        ga.AddComponent<GoogleAnalyticsV4>();
        ga.AddComponent<GaManager>();

        Child(null, "Plugins/GooglePlayUtility").AddComponent<GooglePlayUtility>();

        OneSignalUtility push = Child(null, "Plugins/OneSignal").AddComponent<OneSignalUtility>();
        push.appID = "push-app-id";
        push.googleProjectNumber = "0";
    }

    static MenuController BuildMenus()
    {
        GameObject mc = Child(null, "MenuController");
        MenuController menuController = mc.AddComponent<MenuController>();
        // Each menu script is collected here so the loop at the end can call editor_start on it.
        List<MenuController.MenuInterface> menus = new List<MenuController.MenuInterface>();

        // main menu
        MainMenu main = Add<MainMenu>(mc, "MainMenu");
        // The four main buttons group under FooterMenu; the last two buttons sit directly on the
        // menu.
        Txt(main.gameObject, "Title", "Parking");
        Btn(main.gameObject, "FooterMenu/Play", "Play");
        Btn(main.gameObject, "FooterMenu/Garage", "Garage");
        Btn(main.gameObject, "FooterMenu/Settings", "Settings");
        Btn(main.gameObject, "FooterMenu/Quit", "Quit");
        Btn(main.gameObject, "Facebook", "Facebook");
        Btn(main.gameObject, "Twitter", "Twitter");
        menus.Add(main);

        // level select: 12 level buttons, each in its own slot so its path is unique
        LevelSelectMenu select = Add<LevelSelectMenu>(mc, "LevelSelectMenu");
        select.levelButtonStarTexture = new Texture2D(1, 1);
        Txt(select.gameObject, "Title", "Select Level");
        Btn(select.gameObject, "mainMenuButton", "Main Menu");
        Btn(select.gameObject, "previousPageButton", "<");
        Btn(select.gameObject, "nextPageButton", ">");
        // Twelve levels, 1 to 12; every button is named "level", but its path Levels/i/level keeps
        // each one apart through its numbered slot.
        for (int i = 1; i <= 12; i++)
        {
            Button b = Btn(select.gameObject, "Levels/" + i + "/level", null);
            // "" + i turns the number into its label, e.g. "7".
            Txt(b.gameObject, "LevelNum", "" + i);
            // Each level button gets its own three stars directly under it.
            Stars(b.gameObject, "");
        }
        menus.Add(select);

        // level start
        LevelStartMenu start = Add<LevelStartMenu>(mc, "LevelStartMenu");
        GameObject s = start.gameObject;
        start.levelNameText = Txt(s, "levelNameText", "Level");
        start.bestTimeText = Txt(s, "bestTimeText", "");
        start.starPanel = UI(s, "StarPanel");
        // The stars go under the StarPanel object just made by UI; Stars reaches it again through
        // Child.
        GameObject[] stars = Stars(s, "StarPanel");
        start.star1 = stars[0]; start.star2 = stars[1]; start.star3 = stars[2];
        start.previousLevelButton = Btn(s, "previousLevelButton", "<");
        start.nextLevelButton = Btn(s, "nextLevelButton", ">");
        start.changeLevelButton = Btn(s, "changeLevelButton", "Change Level");
        start.mainMenuButton = Btn(s, "mainMenuButton", "Main Menu");
        start.startButton = Btn(s, "startButton", "Start");
        // The panel returned here is stored on the start menu; the end menu's panel, built the
        // same way below, is not stored.
        start.bestScoresPanel = BestScores(s);
        menus.Add(start);

        // level end
        LevelEndMenu end = Add<LevelEndMenu>(mc, "LevelEndMenu");
        GameObject e = end.gameObject;
        Txt(e, "Title", "Parked !");
        Txt(e, "levelNoText", "");
        Txt(e, "TimeText_best", "");
        Txt(e, "TimeText_new", "");
        // StarSystem sits on the StarPanel object itself, and Stars then puts the star objects
        // under that same object; it keeps their transforms.
        StarSystem starSystem = Add<StarSystem>(e, "StarPanel");
        stars = Stars(e, "StarPanel");
        starSystem.star1 = stars[0].transform; starSystem.star2 = stars[1].transform; starSystem.star3 = stars[2].transform;
        Btn(e, "nextLevelButton", "Next Level");
        Btn(e, "retryButton", "Retry");
        Btn(e, "levelSelectButton", "Level Select");
        Btn(e, "mainMenuButton", "Main Menu");
        BestScores(e);
        menus.Add(end);

        // pause
        PauseMenu pause = Add<PauseMenu>(mc, "PauseMenu");
        Txt(pause.gameObject, "Title", "Paused");
        Txt(pause.gameObject, "levelNoText", "");
        Btn(pause.gameObject, "continueButton", "Continue");
        Btn(pause.gameObject, "retryButton", "Retry");
        Btn(pause.gameObject, "settingsButton", "Settings");
        Btn(pause.gameObject, "exitToMainMenuButton", "Main Menu");
        menus.Add(pause);

        // GameOver, Developer and Garage return their menu as the interface so each can go
        // straight into the list.
        menus.Add(GameOver(mc));

        // settings
        SettingsMenu settings = Add<SettingsMenu>(mc, "SettingsMenu");
        GameObject st = settings.gameObject;
        Txt(st, "Title", "Settings");
        Btn(st, "mainMenuButton", "Back");
        Button sound = Btn(st, "soundButton", "Sound");
        // The On and Off images are children of the sound button, so the button holds the images
        // of both states.
        settings.soundButton_on = Img(sound.gameObject, "On");
        settings.soundButton_off = Img(sound.gameObject, "Off");
        Txt(st, "graphicQualityLabel", "Graphics Quality");
        // The maximum is the last index of the quality options, e.g. three options give positions
        // 0 to 2.
        Sld(st, "graphicQualitySlider", 0, GameSettings.graphicQualityOptions.Length - 1);
        Txt(st, "graphicQualitySelectedText", "");
        Txt(st, "shadowsEnabledLabel", "Shadows");
        // A range of 0 to 1 gives two positions for the shadows switch.
        Sld(st, "shadowsEnabledSlider", 0, 1);
        Txt(st, "shadowsEnabledSelectedText", "");
        Sld(st, "Hidden/shadowQualitySlider", 0, 3);
        Sld(st, "Hidden/antiAliasingSlider", 0, 3);
        Sld(st, "Hidden/lightSlider", 0, 3);
        // The Hidden group is deactivated after its sliders are built, so they exist for lookups
        // but are not shown.
        Child(st, "Hidden").SetActive(false);
        Toggle auto = Tgl(st, "autoGraphicsConfigToggle", "Automatic Graphics");
        // A second script on the same toggle object holds the toggle and the image shown when it
        // is off.
        Toogle.Toggle autoImage = auto.gameObject.AddComponent<Toogle.Toggle>();
        autoImage.toggle = auto;
        autoImage.falseImage = Img(auto.gameObject, "Off");
        menus.Add(settings);

        // offline ad, wait, warning
        OfflineAdMenu offline = Add<OfflineAdMenu>(mc, "OfflineAdMenu");
        Txt(offline.gameObject, "infoText", "Try our other game");
        Btn(offline.gameObject, "adButton", "Open");
        Btn(offline.gameObject, "exitButton", "Close");
        menus.Add(offline);

        WaitMenu wait = Add<WaitMenu>(mc, "WaitMenu");
        Txt(wait.gameObject, "infoText", "Please wait...");
        Btn(wait.gameObject, "cancelButton", "Cancel");
        menus.Add(wait);

        WarningMenu warning = Add<WarningMenu>(mc, "WarningMenu");
        Txt(warning.gameObject, "headerText", "Warning");
        Txt(warning.gameObject, "infoText", "");
        Btn(warning.gameObject, "OKButton", "OK");
        menus.Add(warning);

        menus.Add(Developer(mc));

        // app rate: five star buttons (their images are the stars), rate and close
        AppRateMenu rate = Add<AppRateMenu>(mc, "AppRateMenu");
        Txt(rate.gameObject, "Title", "Rate the game");
        // Five star buttons, Star1 to Star5 under Stars; each button's own Image, added by Btn,
        // serves as its star image.
        for (int i = 1; i <= 5; i++)
        {
            Button b = Btn(rate.gameObject, "Stars/Star" + i, null);
            rate.starButtons.Add(b);
            rate.starImages.Add(b.image);
        }
        // AppRateMenu gets its references set here directly and is not added to menus, so the loop
        // below calls no editor_start on it.
        rate.rateButton = Btn(rate.gameObject, "rateButton", "Rate");
        rate.exitButton = Btn(rate.gameObject, "exitButton", "Close");

        menus.Add(Garage(mc));

        // LoadingMenu has no menu script, only a Text; it is still deactivated below with the
        // menus.
        Txt(UI(mc, "LoadingMenu"), "Text", "Loading...");
        Child(mc, "Music").AddComponent<AudioSource>();
        // Music and DeveloperButton are not in the deactivation list, so they stay active.
        Btn(mc, "DeveloperButton", "Developer");
        CoinsPanel coins = Add<CoinsPanel>(mc, "CoinsPanel");
        Img(coins.gameObject, "CoinIcon");
        coins.coinsText = Txt(coins.gameObject, "coinsText", "0");

        // as the editor did: each menu's editor_start while it is active, then the menus start inactive
        foreach (MenuController.MenuInterface menu in menus)
            menu.editor_start();
        // Deactivating after editor_start means each menu's lookups ran while it was active; each
        // name must match an object built above, since Find returns null for a missing one and
        // SetActive on it then throws.
        foreach (string name in new string[] { "MainMenu", "LevelSelectMenu", "LevelStartMenu", "LevelEndMenu", "PauseMenu",
            "GameOverMenu", "SettingsMenu", "OfflineAdMenu", "WaitMenu", "WarningMenu", "DeveloperMenu", "AppRateMenu",
            "GarageMenu", "LoadingMenu", "CoinsPanel" })
            mc.transform.Find(name).gameObject.SetActive(false);
        return menuController;
    }

    /// <summary>
    /// The best scores panel of the level start and level end menus: one group of objects per state.
    /// </summary>
    static BestScoresPanel BestScores(GameObject menu)
    {
        // The panel holds four state groups; Loading stays active and the other three start
        // inactive, so a new panel shows the loading state.
        BestScoresPanel p = Add<BestScoresPanel>(menu, "BestScoresPanel");
        GameObject o = p.gameObject;
        Txt(o, "Title", "Best Scores");
        p.loadingObjects = UI(o, "Loading");
        Txt(p.loadingObjects, "Text", "Loading...");
        p.successObjects = UI(o, "Success");
        p.bestScoresValueText = Txt(p.successObjects, "bestScoresValueText", "");
        p.bestScoresNameText = Txt(p.successObjects, "bestScoresNameText", "");
        p.playerRankText = Txt(p.successObjects, "playerRankText", "");
        p.failLoginObjects = UI(o, "FailLogin");
        Txt(p.failLoginObjects, "Text", "Sign in to see the best scores");
        // The sign-in button lives in the FailLogin group, so it is shown only with that group.
        p.loginPlayGamesButton = Btn(p.failLoginObjects, "loginPlayGamesButton", "Sign In");
        p.failNetworkObjects = UI(o, "FailNetwork");
        Txt(p.failNetworkObjects, "Text", "No connection");
        p.successObjects.SetActive(false);
        p.failLoginObjects.SetActive(false);
        p.failNetworkObjects.SetActive(false);
        return p;
    }

    static MenuController.MenuInterface GameOver(GameObject mc)
    {
        GameOverMenu over = Add<GameOverMenu>(mc, "GameOverMenu");
        GameObject o = over.gameObject;
        Txt(o, "Title", "Game Over");
        Txt(o, "reasonText", "");
        Txt(o, "levelNoText", "");
        Btn(o, "retryButton", "Retry");
        Btn(o, "skipLevelButton", "Skip Level");
        Btn(o, "levelSelectButton", "Level Select");
        Btn(o, "mainMenuButton", "Main Menu");
        return over;
    }

    /// <summary>
    /// The developer menu: back, the GameDebug switches, mirror options, the log with its filter
    /// and the performance test.
    /// </summary>
    static MenuController.MenuInterface Developer(GameObject mc)
    {
        // These children match by name the ones DeveloperMenu.editor_start looks up: the buttons,
        // input fields and toggles directly under the menu, and Text, Scrollbar and lockToggle
        // under LogScroll.
        DeveloperMenu dev = Add<DeveloperMenu>(mc, "DeveloperMenu");
        GameObject o = dev.gameObject;
        Txt(o, "Title", "Developer");
        Btn(o, "backButton", "Back");
        Btn(o, "performanceTestButton", "Performance Test");
        Inp(o, "mirrorDistanceInput", "Mirror Distance");
        Tgl(o, "mirrorLeftActiveToggle", "Left Mirror");
        Tgl(o, "mirrorRightActiveToggle", "Right Mirror");
        Tgl(o, "levelLockDisabledToggle", "Level Lock Disabled");
        Tgl(o, "noLevelEndToggle", "No Level End");
        Tgl(o, "noPauseToggle", "No Pause");
        Tgl(o, "showFPSToggle", "Show FPS");
        Inp(o, "logFilterInput", "Filter");
        GameObject log = UI(o, "LogScroll");
        // Both log scripts sit on LogScroll, where the developer menu finds them.
        log.AddComponent<DorteTor.TextScroll>();
        log.AddComponent<DorteTor.TextScrollFilter>();
        Txt(log, "Text", "");
        Add<Scrollbar>(log, "Scrollbar");
        Tgl(log, "lockToggle", "Lock");
        return dev;
    }

    /// <summary>
    /// The garage: category buttons, the colour panel (each colour a "color" button in its own
    /// slot), the part panel, the buy panel and the plate input.
    /// </summary>
    static MenuController.MenuInterface Garage(GameObject mc)
    {
        GarageMenu garage = Add<GarageMenu>(mc, "GarageMenu");
        GameObject g = garage.gameObject;
        Txt(g, "Title", "Garage");
        garage.mainMenuButton = Btn(g, "mainMenuButton", "Main Menu");
        garage.plateInput = Inp(g, "plateInput", "Plate");
        // Four upgrade buttons with empty labels, stored in order, at UpgradeButtons/Button1 to
        // Button4.
        garage.upgradeButtons = new Button[4];
        for (int i = 0; i < garage.upgradeButtons.Length; i++)
            garage.upgradeButtons[i] = Btn(g, "UpgradeButtons/Button" + (i + 1), "");

        garage.colorPanel = UI(g, "ColorPanel");
        // names and colors are paired by index and must keep the same length; each colour's button
        // is at name/color, e.g. "Red/color".
        string[] names = { "White", "Black", "Red", "Blue", "Green", "Yellow" };
        Color[] colors = { Color.white, Color.black, Color.red, Color.blue, Color.green, Color.yellow };
        for (int i = 0; i < names.Length; i++)
        {
            Button b = Btn(garage.colorPanel, names[i] + "/color", null);
            // ColorBlock is a struct, so it is copied, changed and assigned back; setting
            // b.colors.normalColor directly would not compile.
            ColorBlock block = b.colors;
            block.normalColor = colors[i];
            b.colors = block;
        }

        garage.partUpgradePanel = UI(g, "PartUpgradePanel");
        // Part1 to Part4 under the part panel are not stored on the garage.
        for (int i = 1; i <= 4; i++)
            Btn(garage.partUpgradePanel, "Part" + i, "");

        garage.buyPanel = UI(g, "BuyPanel");
        garage.buyInfoText = Txt(garage.buyPanel, "buyInfoText", "");
        garage.buyInfoMoney = Txt(garage.buyPanel, "buyInfoMoney", "");
        garage.buyButton = Btn(garage.buyPanel, "buyButton", "Buy");

        // The three panels start hidden, leaving the title, buttons and plate input visible.
        garage.colorPanel.SetActive(false);
        garage.partUpgradePanel.SetActive(false);
        garage.buyPanel.SetActive(false);
        return garage;
    }
}
