// The host: does the engine's part for the game's scripts. It builds the scene, runs the frame loop
// and passes on what a player does, one command a line from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main drives everything from standard input. Each command either prints state straight away or
/// runs frames. Commands that act on the interface hand their action to Run, which performs it
/// inside the first frame; the remaining frames let the game react and any menu change be reported.
/// </summary>
internal static class Program
{
    /// <summary>
    /// Printed as it stands by the help command. Its eighteen entries match the eighteen cases in
    /// Command, so a new case needs a line here too.
    /// </summary>
    const string Help =
@"commands (one a line; paths are scene paths like /MenuController/MainMenu/FooterMenu/Play):
  help                     this list
  show                     the screen: menu, its texts and buttons, coins, timer, state, ads
  tree PATH [DEPTH]        the objects under PATH (default depth 2; inactive ones marked)
  frames N                 run N frames (1/30 s each)
  fps N                    the device runs N frames a second from now on (default 30)
  wait SECONDS             run frames for that much time
  click PATH|NAME          click a button (by path, or by a name unique among active buttons)
  type PATH TEXT           type TEXT into an input field and end the edit
  slide PATH VALUE         set a slider's value
  toggle PATH [on|off]     flip a toggle, or set it
  key KEYCODE down|up      hold or release a key (e.g. key Escape down)
  mouse X Y down|up        move the mouse there, left button down or up
  touch PATH_A PATH_B [exit]  the two objects touch (trigger enter), or part (exit)
  speed VALUE              the player car's speed along its forward direction
  pause on|off             the app is paused / resumed (OnApplicationPause)
  focus on|off             the app gets / loses focus (OnApplicationFocus)
  closead                  close the interstitial ad on screen
  quit                     quit the app (OnApplicationQuit) and end";

    /// <summary>
    /// This is the menu text Run printed last, shared by every Run call, so a change is reported
    /// once even when it spans commands. It starts null, so frames with no menu print nothing until
    /// a menu first appears.
    /// </summary>
    static string lastMenu = null;

    static int Main(string[] args)
    {
        // With the invariant culture, the unformatted-culture ToString calls below (for example
        // "0.000" and "0.##") and any parsing in the scene's scripts use '.' as the decimal
        // separator whatever the machine's locale is.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        string prefs = "player.prefs";
        string minimal = null;
        // A flag that takes a value consumes the next argument through ++i. A value flag given
        // last with nothing after it, or any other word, falls through to the usage line and exit
        // code 2.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--developer") GameDebug.developerMode = true;
            else if (args[i] == "--minimal" && i + 1 < args.Length) minimal = args[++i];
            else if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
            else
            {
                Console.WriteLine("usage: Host [--developer] [--minimal MAP] [--prefs FILE]");
                return 2;
            }
        }
        // This is set before the prefabs and the scene are built, so anything read from prefs
        // during Scene.Build comes from this file.
        PlayerPrefs.FilePath = prefs;

        // The maps load their objects from Resources, so registration has to come before
        // Scene.Build.
        Prefabs.RegisterAll();
        Scene.Build(minimal);
        Console.WriteLine("[Host] scene built; type help for the commands");
        // Five frames run before the first command, so start-up scripts have run and the first
        // menu has been reported.
        Run(5);

        string line;
        // The loop ends at the end of input, when Command returns false (quit), or when the engine
        // has quit. A failing command, such as "frames x" throwing FormatException, is printed and
        // reading goes on.
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with '#' are skipped without an echo, so a command
            // script can hold its own comments.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try
            {
                if (!Command(line) || Engine.HasQuit) break;
            }
            catch (Exception e)
            {
                Console.WriteLine("[Host] " + e.GetType().Name + ": " + e.Message);
            }
        }
        return 0;
    }

    /// <summary>
    /// Runs frames, telling when the menu on screen changes; the input is handled in the first.
    /// </summary>
    static void Run(int frames, Action input = null)
    {
        // Only frame 0 gets the input; the later frames get null. For a click run over 4 frames,
        // the button is pressed in frame 0 and frames 1 to 3 let its effects settle.
        for (int i = 0; i < frames && !Engine.HasQuit; i++)
        {
            Engine.Frame(i == 0 ? input : null);
            string menu = MenuName();
            if (menu != lastMenu)
            {
                Console.WriteLine("[Host] menu: " + (menu ?? "none"));
                lastMenu = menu;
            }
        }
    }

    static MenuController Menus()
    {
        GameObject o;
        // This returns null when there is no "MenuController" root, or when the root lacks the
        // component. MenuName and Show both treat null as "no menus".
        return Scene.roots.TryGetValue("MenuController", out o) ? o.GetComponent<MenuController>() : null;
    }

    /// <summary>
    /// The active menu and the dialogs shown over it (app rate, loading).
    /// </summary>
    static string MenuName()
    {
        MenuController mc = Menus();
        if (mc == null) return null;
        List<string> names = new List<string>();
        // The order is the active menu first, then loading, then the app rate dialog. A name
        // already listed is skipped, so a menu that is both the active menu and the loading menu
        // appears once. Two shown menus give "A + B"; none gives null, which Run prints as "none".
        if (mc.activeMenu != null && mc.activeMenu.activeInHierarchy) names.Add(mc.activeMenu.name);
        foreach (GameObject o in new GameObject[] { mc.loadingMenu, mc.appRateMenu == null ? null : mc.appRateMenu.gameObject })
            if (o != null && o.activeInHierarchy && !names.Contains(o.name)) names.Add(o.name);
        return names.Count == 0 ? null : string.Join(" + ", names);
    }

    /// <summary>
    /// An object by scene path ("/A/B/C", inactive ones too).
    /// </summary>
    static GameObject Path(string path)
    {
        // With the split limited to two pieces, "/A/B/C" becomes "A" and "B/C". The rest of the
        // path is then resolved below the root by Transform.Find.
        string[] parts = path.Trim('/').Split(new char[] { '/' }, 2);
        GameObject root = null;
        // Scene.roots is tried first. Otherwise the first parentless scene object with that name
        // is used.
        if (!Scene.roots.TryGetValue(parts[0], out root) || root == null)
            root = Engine.SceneObjects().FirstOrDefault(g => g.transform.parent == null && g.name == parts[0]);
        if (root == null) return null;
        if (parts.Length == 1) return root;
        Transform t = root.transform.Find(parts[1]);
        return t == null ? null : t.gameObject;
    }

    static GameObject Need(string path)
    {
        GameObject o = Path(path);
        // The ArgumentException reaches Main's loop, which prints "[Host] ArgumentException: no
        // object at …" and reads the next line.
        if (o == null) throw new ArgumentException("no object at " + path);
        return o;
    }

    static T NeedComponent<T>(string path) where T : Component
    {
        T c = Need(path).GetComponent<T>();
        if (c == null) throw new ArgumentException("no " + typeof(T).Name + " at " + path);
        return c;
    }

    static string PathOf(GameObject o)
    {
        return DORVANEX_Welbelix_Utility.getGameObjectPath(o);
    }

    static bool On(string word)
    {
        // Three word pairs share one parser, so "key X down", "pause on" and "toggle P true" all
        // work. Any other word throws before the command's frames run.
        if (word == "on" || word == "down" || word == "true") return true;
        if (word == "off" || word == "up" || word == "false") return false;
        throw new ArgumentException("expected on/off or down/up, got " + word);
    }

    static float Num(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static bool Command(string line)
    {
        // Empty entries are dropped, so repeated spaces between words are harmless. Only the
        // command word is lower-cased, while paths and names keep their case.
        string[] w = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        string cmd = w[0].ToLowerInvariant();
        switch (cmd)
        {
            case "help":
                Console.WriteLine(Help);
                break;
            case "show":
                Show();
                break;
            case "tree":
                Args(w, 2);
                // A depth of 2 prints the object and two levels below it.
                Tree(Need(w[1]).transform, "", w.Length > 2 ? int.Parse(w[2]) : 2);
                break;
            case "frames":
                Args(w, 2);
                Run(int.Parse(w[1]));
                Console.WriteLine("ran " + w[1] + " frames");
                break;
            case "fps":
                Args(w, 2);
                // For example, "fps 60" sets 1/60 and prints "0.017 s".
                Engine.FrameTime = 1f / Num(w[1]);
                Console.WriteLine("frames now take " + Engine.FrameTime.ToString("0.000") + " s");
                break;
            case "wait":
                Args(w, 2);
                Run(Engine.FramesFor(Num(w[1])));
                Console.WriteLine("waited " + w[1] + " s");
                break;
            case "click":
            {
                Args(w, 2);
                // The target is the whole rest of the line rather than w[1], so a button name with
                // spaces stays intact. The button is looked up now; the click itself happens in
                // the first of the 4 frames.
                Button button = FindButton(line.Substring(line.IndexOf(' ') + 1).Trim());
                Run(4, () => Click(button));
                break;
            }
            case "type":
            {
                Args(w, 2);
                InputField input = NeedComponent<InputField>(w[1]);
                // The text is everything after the path, spaces included. "type /A/Name John
                // Smith" types "John Smith", and with no text the field is set to "".
                string text = w.Length > 2 ? line.Substring(line.IndexOf(w[1]) + w[1].Length).Trim() : "";
                Run(4, () =>
                {
                    // The field is checked inside the frame, so its state at that moment decides.
                    // The text property and onEndEdit are both set, so listeners that read either
                    // one see the new value.
                    if (!Usable(input)) return;
                    input.text = text;
                    input.onEndEdit.Invoke(text);
                    Console.WriteLine("typed \"" + text + "\" into " + PathOf(input.gameObject));
                });
                break;
            }
            case "slide":
            {
                Args(w, 3);
                Slider slider = NeedComponent<Slider>(w[1]);
                float value = Num(w[2]);
                Run(6, () =>
                {
                    if (!Usable(slider)) return;
                    slider.value = value;
                    // The value printed is read back from the slider after the assignment, so it
                    // shows what the slider kept.
                    Console.WriteLine("slider " + PathOf(slider.gameObject) + " = " + slider.value);
                });
                break;
            }
            case "toggle":
            {
                Args(w, 2);
                Toggle toggle = NeedComponent<Toggle>(w[1]);
                // Null means flip: with no on/off word, the toggle is inverted as it stands when
                // the frame runs.
                bool? on = w.Length > 2 ? On(w[2]) : (bool?)null;
                Run(6, () =>
                {
                    if (!Usable(toggle)) return;
                    toggle.isOn = on ?? !toggle.isOn;
                    Console.WriteLine("toggle " + PathOf(toggle.gameObject) + " " + (toggle.isOn ? "on" : "off"));
                });
                break;
            }
            case "key":
            {
                Args(w, 3);
                // The key name is parsed ignoring case, so "escape" works. An unknown name throws
                // before the key is set.
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
                Input.SetKey(key, On(w[2]));
                Console.WriteLine("key " + key + " " + w[2]);
                Run(1);
                break;
            }
            case "mouse":
                Args(w, 4);
                Input.SetMouse(new Vector3(Num(w[1]), Num(w[2]), 0), On(w[3]));
                Console.WriteLine("mouse at " + w[1] + "," + w[2] + " " + w[3]);
                Run(1);
                break;
            case "touch":
            {
                Args(w, 3);
                GameObject a = Need(w[1]), b = Need(w[2]);
                // Only a fourth word of exactly "exit" parts the two objects. Anything else, or
                // nothing, makes them touch.
                bool enter = !(w.Length > 3 && w[3] == "exit");
                Engine.Touch(a, b, enter);
                Console.WriteLine((enter ? "touched " : "parted ") + PathOf(a) + " and " + PathOf(b));
                Run(4);
                break;
            }
            case "speed":
            {
                Args(w, 2);
                // Without a car, the command returns true with no frames run, so reading goes on.
                if (GameSession.playerCar == null || GameSession.playerCar.gameObject == null)
                {
                    Console.WriteLine("no player car");
                    return true;
                }
                GameObject car = GameSession.playerCar.gameObject;
                Rigidbody body = car.GetComponent<Rigidbody>();
                if (body == null)
                {
                    Console.WriteLine("the player car has no Rigidbody");
                    return true;
                }
                // The velocity is set along the car's forward axis, so a negative value drives
                // backwards. The printed magnitude is unsigned: "speed -3" prints 3.00.
                body.velocity = car.transform.forward * Num(w[1]);
                Console.WriteLine("car speed " + body.velocity.magnitude.ToString("0.00") + " (" + PathOf(car) + ")");
                Run(1);
                break;
            }
            case "pause":
                Args(w, 2);
                // The word is parsed twice, and both parses agree. An invalid word throws before
                // anything is sent.
                Engine.SendToAll("OnApplicationPause", On(w[1]));
                Console.WriteLine("app " + (On(w[1]) ? "paused" : "resumed"));
                Run(3);
                break;
            case "focus":
                Args(w, 2);
                Engine.SendToAll("OnApplicationFocus", On(w[1]));
                Console.WriteLine("app " + (On(w[1]) ? "got" : "lost") + " focus");
                Run(3);
                break;
            case "closead":
                // When no ad is up, the command stops here without running frames. Otherwise the
                // ad is closed inside the first of 3 frames.
                if (InterstitialAd.Shown == null)
                {
                    Console.WriteLine("no interstitial on screen");
                    return true;
                }
                Run(3, () =>
                {
                    InterstitialAd.Shown.Close();
                    Console.WriteLine("interstitial closed");
                });
                break;
            case "quit":
                // Returning false ends Main's loop straight away.
                Engine.Quit();
                Console.WriteLine("quit");
                return false;
            default:
                Console.WriteLine("unknown command: " + cmd + " (try help)");
                break;
        }
        return true;
    }

    static void Args(string[] w, int n)
    {
        // n counts the command word as well, so "slide PATH VALUE" needs 3.
        if (w.Length < n) throw new ArgumentException("too few arguments for " + w[0] + " (try help)");
    }

    static bool Usable(Selectable s)
    {
        // The ad check comes first, so every interface command is refused while an interstitial is
        // up. A refusal prints its reason, but the command's frames still run.
        if (InterstitialAd.Shown != null)
        {
            Console.WriteLine("refused: an interstitial ad covers the screen (closead closes it)");
            return false;
        }
        if (!s.gameObject.activeInHierarchy)
        {
            Console.WriteLine("refused: " + PathOf(s.gameObject) + " is not active");
            return false;
        }
        if (!s.interactable || !s.enabled)
        {
            Console.WriteLine("refused: " + PathOf(s.gameObject) + " is not interactable");
            return false;
        }
        return true;
    }

    /// <summary>
    /// A button by path, or by a name unique among the active buttons; null (and why) when there is none.
    /// </summary>
    static Button FindButton(string target)
    {
        // A path goes through NeedComponent and throws if nothing is found. A bare name instead
        // prints why and returns null, and Click then does nothing.
        if (target.StartsWith("/")) return NeedComponent<Button>(target);
        Button[] found = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.name == target).ToArray();
        if (found.Length == 1) return found[0];
        Console.WriteLine(found.Length == 0 ? "no active button named " + target
            : "several active buttons named " + target + ": " + string.Join(", ", found.Select(b => PathOf(b.gameObject))));
        return null;
    }

    // Inside a frame (Engine.Frame's input): an exception in a listener is logged and play goes on.
    static void Click(Button button)
    {
        // A null button has already had its reason printed by FindButton.
        if (button == null || !Usable(button)) return;
        Console.WriteLine("clicked " + PathOf(button.gameObject) + Label(button));
        button.onClick.Invoke();
    }

    static string Label(Button b)
    {
        Text t = b.GetComponentInChildren<Text>();
        // An empty or missing label adds nothing, so the line reads just "clicked PATH".
        return t == null || t.text.Length == 0 ? "" : " \"" + t.text + "\"";
    }

    static string Rgb(Color c)
    {
        // The "0.##" format drops trailing zeros: 1 prints "1", 0.5 prints "0.5" and 0.333 prints
        // "0.33". Alpha is left out.
        return c.r.ToString("0.##") + "," + c.g.ToString("0.##") + "," + c.b.ToString("0.##");
    }

    static void Tree(Transform t, string indent, int depth)
    {
        // Every component apart from the transform is listed by its type name.
        List<string> parts = t.gameObject.GetComponents<Component>()
            .Where(c => !(c is Transform || c is RectTransform)).Select(c => c.GetType().Name).ToList();
        Console.WriteLine(indent + (indent.Length == 0 ? PathOf(t.gameObject) : t.name)
            + (t.gameObject.activeSelf ? "" : " (inactive)")
            + (t.gameObject.tag != "Untagged" ? " tag=" + t.gameObject.tag : "")
            + (parts.Count > 0 ? " [" + string.Join(", ", parts) + "]" : "")
            + (t.GetComponent<Text>() != null ? " : \"" + t.GetComponent<Text>().text + "\"" : "")
            + (t.GetComponent<Light>() != null ? " light " + (t.GetComponent<Light>().enabled ? "on" : "off") + " intensity=" + t.GetComponent<Light>().intensity + " shadows=" + t.GetComponent<Light>().shadows : "")
            + (t.GetComponent<Renderer>() != null && t.GetComponent<Renderer>().material != null ? " colour=" + Rgb(t.GetComponent<Renderer>().material.color) : ""));
        // Depth counts the levels still to print below this one, so depth 0 prints only this
        // object.
        if (depth <= 0) return;
        foreach (Transform c in t)
            Tree(c, indent + "  ", depth - 1);
    }

    /// <summary>
    /// Prints what is on screen: the menus shown, their visible texts and active buttons, or the
    /// driving screen during a run; then coins, timer, state and ads.
    /// </summary>
    static void Show()
    {
        MenuController mc = Menus();
        List<GameObject> shown = new List<GameObject>();
        if (mc != null)
        {
            if (mc.activeMenu != null && mc.activeMenu.activeInHierarchy) shown.Add(mc.activeMenu);
            foreach (GameObject o in new GameObject[] { mc.loadingMenu, mc.appRateMenu.gameObject, mc.coinsPanel == null ? null : mc.coinsPanel.gameObject, mc.developerButton.gameObject })
                if (o != null && o.activeInHierarchy && !shown.Contains(o)) shown.Add(o);
        }
        GameObject drive = Path("/DORVANEX_ParkingInterface/ParkingInterface");
        // The driving screen is listed, first, only when no menu is active.
        if (drive != null && drive.activeInHierarchy && (mc == null || mc.activeMenu == null)) shown.Insert(0, drive);

        Console.WriteLine("menu: " + (MenuName() ?? "none"));
        foreach (GameObject o in shown)
        {
            // Texts inside a Selectable are skipped here because they are printed later as that
            // control's label. Newlines become " | " to keep each entry on one line.
            foreach (Text t in o.GetComponentsInChildren<Text>())
                if (t.enabled && t.text.Length > 0 && t.GetComponentInParent<Selectable>() == null)
                    Console.WriteLine("  text   " + PathOf(t.gameObject) + " : " + t.text.Replace("\n", " | "));
            foreach (Transform panel in o.GetComponentsInChildren<Transform>())
            {
                // A child named "Star1" that is not a Selectable marks a star panel. The count
                // covers direct children named Star* that are themselves active: Star1 and Star2
                // active with Star3 inactive gives 2.
                Transform first = panel.Find("Star1");
                if (first == null || first.GetComponent<Selectable>() != null || !panel.gameObject.activeInHierarchy) continue;
                int lit = panel.Cast<Transform>().Count(c => c.name.StartsWith("Star") && c.gameObject.activeSelf);
                Console.WriteLine("  stars  " + PathOf(panel.gameObject) + " : " + lit);
            }
            foreach (Selectable s in o.GetComponentsInChildren<Selectable>())
            {
                string kind = s is Button ? "button" : s is Toggle ? "toggle" : s is Slider ? "slider" : s is InputField ? "input" : "widget";
                string value = s is Toggle ? " " + (((Toggle)s).isOn ? "on" : "off")
                    : s is Slider ? " = " + ((Slider)s).value
                    : s is InputField ? " = \"" + ((InputField)s).text + "\"" : "";
                string label = "";
                Text lt = s.GetComponentInChildren<Text>();
                if (!(s is InputField) && lt != null && lt.text.Length > 0) label = " \"" + lt.text + "\"";
                // Child images named "On" or "Off" that are enabled are appended, which shows
                // which state icon the control displays.
                foreach (Image icon in s.GetComponentsInChildren<Image>())
                    if ((icon.name == "On" || icon.name == "Off") && icon.enabled) label += " [" + icon.name + "]";
                // For star buttons, the label is replaced: a black image reads as an unlit star,
                // and any other colour as a lit one.
                if (s.name.StartsWith("Star") && s.image != null) label = s.image.color == Color.black ? " (star off)" : " (star lit)";
                Console.WriteLine("  " + kind.PadRight(6) + " " + PathOf(s.gameObject) + label + value + (s.interactable ? "" : " (disabled)"));
            }
        }
        Console.WriteLine("coins: " + PlayerData.getMoney());
        GameObject timer = Path("/DORVANEX_ParkingInterface/ParkingInterface/DORVANEX_Canvas/Text_ParkingTimer");
        if (timer != null) Console.WriteLine("timer: " + timer.GetComponent<Text>().text);
        GameObject map = Path("/Map");
        if (map != null && map.GetComponent<GameMap>() != null) Console.WriteLine("map: " + map.GetComponent<GameMap>().saveName);
        CamManager cams = UnityEngine.Object.FindObjectOfType<CamManager>();
        if (cams != null && !string.IsNullOrEmpty(cams.currentCameraName) && (mc == null || mc.activeMenu == null))
            Console.WriteLine("camera: " + cams.currentCameraName);
        GameObject fps = Path("/FPS_Monitor");
        // The current rate comes from the last unscaled frame time: 1/0.0333 prints 30.
        if (fps != null && fps.GetComponent<FPS_Monitor>().showFPS)
            Console.WriteLine("fps: " + (1f / Time.unscaledDeltaTime).ToString("0") + " (average " + fps.GetComponent<FPS_Monitor>().getAverageFPS().ToString("0") + ")");
        Console.WriteLine("state: " + GameSession.gameState + (Time.timeScale == 0 ? " (time stopped)" : ""));
        // The level is printed only outside the menu and minimal states, and only when a player
        // car exists.
        if (GameSession.gameState != GameSession.GameState.MENU && GameSession.gameState != GameSession.GameState.RUNNING_MINIMAL && GameSession.playerCar != null && GameSession.playerCar.gameObject != null)
            Console.WriteLine("level: " + LevelInfo.getLevelName(GameSession.currentLevel));
        Console.WriteLine("ads: interstitial " + (InterstitialAd.Shown != null ? "up" : "not shown") + ", banner " + (BannerView.Visible ? "up" : "hidden"));
    }
}
