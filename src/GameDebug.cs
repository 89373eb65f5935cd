/*
 * Singleton holder for developer switches, each stored through PlayerPrefsExtended under its own
 * key and defaulting to false. setDeveloperMode sets all four together. init writes each stored
 * value back through its own setter, so showFPS also reaches the FPS overlay, and shows the
 * developer button only when developerMode is true.
 */
using DorteTor;
using UnityEngine;

public sealed class GameDebug {

    private static readonly GameDebug instance = new GameDebug ();

    private GameDebug() {}

    public static GameDebug Instance {
        get {
            return instance;
        }
    }

    /// <summary>
    /// Kept in memory only, unlike the stored switches below.
    /// </summary>
    public static bool developerMode = false;


    public static bool levelLockDisabled {
        get { return PlayerPrefsExtended.GetBool ("GameDebug.levelLockDisabled", false); }
        set { PlayerPrefsExtended.SetBool ("GameDebug.levelLockDisabled", value); }
    }

    public static bool noLevelEnd {
        get { return PlayerPrefsExtended.GetBool ("GameDebug.nolevelEnd", false); }
        set { PlayerPrefsExtended.SetBool ("GameDebug.nolevelEnd", value); }
    }

    public static bool noPause {
        get { return PlayerPrefsExtended.GetBool ("GameDebug.noPause", false); }
        set { PlayerPrefsExtended.SetBool ("GameDebug.noPause", value); }
    }

    public static bool showFPS {
        get { return PlayerPrefsExtended.GetBool ("GameDebug.showFPS", false); }
        set { 
            PlayerPrefsExtended.SetBool ("GameDebug.showFPS", value);
            // Also sets the flag on the FPS_Monitor component of the root object with that name,
            // so the overlay changes at once.
            GameObject.Find ("/FPS_Monitor").GetComponent<FPS_Monitor> ().showFPS = value;
        }
    }

    public static void setDeveloperMode(bool value) {
        levelLockDisabled = value;
        noLevelEnd = value;
        noPause = value;
        showFPS = value;
    }

    public static void init()
    {
        levelLockDisabled = levelLockDisabled;
        noLevelEnd = noLevelEnd;
        noPause = noPause;
        showFPS = showFPS;
        GameSession.menuController.developerButton.gameObject.SetActive (developerMode);
    }
}
