/*
 * Keeps the game's session state in static members and forwards most reads to a scene-side
 * GameSessionScript, which must be registered through __set_gameSessionObject before those
 * properties are touched. Assigning gameState is the central control path: it records the previous
 * state, then adjusts Time.timeScale, the input GUI, car control and sounds, fires the static
 * callbacks and logs level analytics chosen from the previous state, gameResult and nextLevel
 * versus currentLevel. loadLevel and loadBackgroundMap load a map through mapChanger, reinitialise
 * the session, apply graphics settings to lights and the player car, and reload the car's plate
 * and upgrades. The player car and parking lot are pushed in from outside through their __set
 * methods.
 */
using UnityEngine;

public sealed class GameSession
{
    /// <summary>
    /// Called from the gameState setter on entering RUNNING, LOAD_LEVEL or END; starting as empty
    /// lambdas lets the setter invoke them without null checks, and subscribers attach with +=.
    /// </summary>
    public static VoidFunction onGameStateChange_RUNNING = () => { };
    public static VoidFunction onGameStateChange_LOAD_LEVEL = () => { };
    public static VoidFunction onGameStateChange_END = () => { };


    //enumerations ==============================================
    public enum GameResut { WIN, CRASH, NULL }
    public enum GameState { RUNNING, PAUSE, LOAD_LEVEL, MENU, END ,RUNNING_MINIMAL}

    //delegates
    public delegate void VoidFunction();


    //game references============================================
    private static GameSessionScript gameSessionObject;
    /// <summary>
    /// Must run before any forwarding property or state change; until then each property that reads
    /// gameSessionObject throws NullReferenceException.
    /// </summary>
    public static void __set_gameSessionObject(GameSessionScript o) { gameSessionObject = o; }

    public static AdUtility adUtility { get { return gameSessionObject.adUtility; } }
    public static GaManager analytics { get { return gameSessionObject.analytics; } }
    public static DORVANEX_CarController_API playerCar { get; private set; }
    public static ParkingLot currentParkingLot { get; private set; }
    public static GameMapChanger mapChanger { get { return gameSessionObject.mapChanger; } }
    public static GameObject parkingInterface { get { return gameSessionObject.parkingInterface; } }
    public static MenuController menuController { get { return gameSessionObject.menuController; } }
    public static GooglePlayUtility googlePlayUtility { get { return gameSessionObject.googlePlayUtility; } }
    /// <summary>
    /// Fetched with GetComponent on every read rather than cached, so each use in
    /// updateDeveloperModeOptions repeats the lookup.
    /// </summary>
    public static CamManager camManager { get { return gameSessionObject.gameObject.GetComponent<CamManager>(); } }


    public static bool isMinimalMode { get { return gameSessionObject.minimalMode; } }


    //singleton =================================================
    private static readonly GameSession instance = new GameSession();
    private GameSession() { }
    /// <summary>
    /// The instance carries no state of its own; every other member is static.
    /// </summary>
    public static GameSession Instance { get { return instance; } }




    //game info=================================================
    public static float parkingTimer { get { return gameSessionObject.parkingTimer; } }
    /// <summary>
    /// Set from outside before entering END, where it picks crash or win analytics; the next
    /// LOAD_LEVEL after END reads it again and only then resets it to NULL.
    /// </summary>
    public static GameResut gameResult = GameResut.NULL;
    public static string gameCodeName { get { return gameSessionObject.gameCodeName; } }
    public static GameState gameState_old { get; private set; }

    /// <summary>
    /// Starts at MENU, so the first assignment records MENU as gameState_old.
    /// </summary>
    private static GameState _gameState = GameState.MENU;
	public static GameState gameState
	{
		get
		{
			return _gameState;
		}
		set
		{
			// The previous value is kept so the cases below can tell a resume from a fresh start;
			// for example PAUSE to RUNNING skips the input and camera reset and the start event.
			gameState_old = _gameState;
			_gameState = value;

            LogManager.Log("[GameSession] gameState : " + _gameState);

            switch (_gameState)
            {
                // Restores control like RUNNING but fires no callback, touches no music, does not
                // unmute the car and logs no analytics.
                case GameState.RUNNING_MINIMAL:
                    InputManager.reset();
                    InputManager.show_GUI(true);
                    gameSessionObject.reset_camera(true);
                    playerCar.gameObject.GetComponent<RCCCarControllerV2>().canControl = true;
                    Time.timeScale = 1;
                break;

                case GameState.RUNNING:
                    onGameStateChange_RUNNING();

                    if (menuController != null) menuController.stopMusic();

                    // Only an entry from a state other than PAUSE resets input and camera and logs
                    // a level start; returning from PAUSE keeps input and camera as they were.
                    if (gameState_old != GameState.PAUSE)
                    {
                        InputManager.reset();
                        gameSessionObject.reset_camera(true);
                        analytics_LevelStart();
                    }

					InputManager.show_GUI(true);
                    playerCar.muteAllSounds(false);
					playerCar.gameObject.GetComponent<RCCCarControllerV2>().canControl = true;	
                    Time.timeScale = 1;
                break;

                case GameState.PAUSE:
                    // Timescale 0 freezes scaled time until RUNNING, RUNNING_MINIMAL or MENU sets
                    // it back to 1.
                    Time.timeScale = 0;
                    playerCar.muteAllSounds(true);
                    InputManager.show_GUI(false);
                break;

                case GameState.LOAD_LEVEL:
                    Time.timeScale = 0;
                    onGameStateChange_LOAD_LEVEL();

                    // loadLevel assigns gameState before currentLevel, so these events are logged
                    // against the level being left while nextLevel already holds the target.
                    if (gameState_old == GameState.PAUSE)
                    {
                        analytics_Level_End();
                        analytics_Level_PauseRetry();
                    }
                    else if (gameState_old == GameState.END)
                    {
                        // Example: after a crash on level 4, loading 4 logs crash-retry and
                        // loading 5 logs crash-skipLevel; wrapping from the last level to 0
                        // matches neither equality, so nothing is logged for it.
                        if(gameResult == GameResut.CRASH && nextLevel == currentLevel)
                            analytics_LevelCrashRetry();

                        if (gameResult == GameResut.CRASH && nextLevel == currentLevel+1)
                            analytics_LevelCrashSkip();

                        if (gameResult == GameResut.WIN && nextLevel == currentLevel)
                            analytics_LevelWinRetry();

                        if (gameResult == GameResut.WIN && nextLevel == currentLevel + 1)
                            analytics_LevelWinNextLevel();

                        // Cleared only on this END path, so a result set before END survives until
                        // the next level load.
                        gameResult = GameResut.NULL;
                    }
                break;

                case GameState.END:
                    Time.timeScale = 0;
                    onGameStateChange_END();
                    // The end event is always logged, then crash or win adds a second event; a
                    // NULL result adds none.
                    analytics_Level_End();
                    if (gameResult == GameResut.CRASH)
                        analytics_Level_Crash();
                    else if (gameResult == GameResut.WIN)
                        analytics_Level_Win();

                    // Muting is deferred by 0.5 through InvokeRealTime, after timeScale was set to
                    // 0 above, instead of being applied at once.
                    InvokeRealTime.invoke(() =>
                    {
                        playerCar.muteAllSounds(true);
                    }, 0.5f);

                    InputManager.show_GUI(false);
                break;

                case GameState.MENU:
                    Time.timeScale = 1;
                    if (menuController!=null) menuController.startMusic();
                    InputManager.show_GUI(false);
                break;
			}
  		}
	}




    //methods===============================================================================================
    public static void __setPlayerCar(DORVANEX_CarController_API carAPI) { playerCar = carAPI; }
    public static void __setCurrentParkingLot(ParkingLot p) 
    { 
        // A new lot is taken only when none is set, when it is the same lot, or when clearing with
        // null; a different lot while one is held is ignored, so the current one must be cleared
        // first.
        if(currentParkingLot == null || currentParkingLot == p || p == null)
            currentParkingLot = p; 
    }//oyun basında playerın eriştiği park yeri buraya atanır


    /// <summary>
    /// Only lights carrying GameObject_GraphicsQualityInfo are changed; the current quality index
    /// is compared with that component's thresholds cast to int. Example: index 2 with shadows
    /// enabled, q.shadows 1 and minimumQuality 3 gives hard shadows but leaves the light inactive.
    /// </summary>
    public static void updateObjectGraphicsQuality(bool carShadowOptimization = true)
    {
        int quality = GameSettings.getQualityIndex();
        bool shadowEnabled = GameSettings.shadowsEnabled;
        {//lights and shadows
            foreach (Light l in GameObject.FindObjectsOfType<Light>())
            {
                GameObject_GraphicsQualityInfo q = l.GetComponent<GameObject_GraphicsQualityInfo>();

                if(q != null)
                {
                    if (quality >= (int)q.shadows && shadowEnabled)
                        l.shadows = LightShadows.Hard;
                    else
                        l.shadows = LightShadows.None;


                    bool activeStatus = false;

                    if (quality >= (int)q.minimumQuality)
                        activeStatus = true;

                    // This flag overrides the quality check: such a light stays off whenever
                    // shadows are disabled, whatever the quality.
                    if (q.activeIfShadowsEnabled && !shadowEnabled)
                        activeStatus = false;

                    l.gameObject.SetActive(activeStatus);
                }
            }
        }
        {//player car shadow
            // loadBackgroundMap passes false, so menu maps leave the car renderers' shadow
            // reception as it was.
            if (carShadowOptimization && playerCar != null)
            {
                foreach (var item in playerCar.gameObject.transform.GetComponentsInChildren<MeshRenderer>())
                {
                    // Shadows are received only at Ultra with shadows enabled; any other quality
                    // turns them off.
                    item.receiveShadows = GameSettings.graphicQuality == GameSettings.GraphicsQuality.Ultra && shadowEnabled;
                }
            }
        }
    }

    public static void updatePlayerGraphicsQuality()
    {
        // Reads the night flag of the entry at currentLevel, also when called from
        // loadBackgroundMap.
        if (LevelInfo.l[currentLevel].nightMode)
        {
            // The static flags are the negations of these comparisons on the enum's order, so
            // raising quality past Normal, then past Ultra, makes the reverse light and then the
            // red and brake lights non-static.
            bool redLight = GameSettings.graphicQuality > GameSettings.GraphicsQuality.Ultra;
            bool reverseLight = GameSettings.graphicQuality > GameSettings.GraphicsQuality.Normal;
            playerCar.lights.staticRedLight = redLight == false;
            playerCar.lights.staticBrakeLight = redLight == false;
            playerCar.lights.staticReverseLight = reverseLight == false;
            playerCar.lights.enableHeadLights(1);
            playerCar.lights.enableRedLights(true);
        }
        else
        {
            playerCar.lights.staticRedLight = true;
            playerCar.lights.staticBrakeLight = true;
            playerCar.lights.staticReverseLight = true;
            playerCar.lights.enableHeadLights(0);
            playerCar.lights.enableRedLights(false);
        }
    }

    /// <summary>
    /// An empty input leaves the clip planes unchanged; text that int.Parse rejects gives a
    /// distance of 0. Cameras are updated only while running, minimal running or paused.
    /// </summary>
    public static void updateDeveloperModeOptions()
    {
        //update mirror distance
        if(!string.IsNullOrEmpty(GameSession.menuController.developerMenu.mirrorDistanceInput.text))
        {
            int mirrorDistance;
            try
            {
                mirrorDistance = int.Parse(GameSession.menuController.developerMenu.mirrorDistanceInput.text);
            }
            catch
            {
                mirrorDistance = 0;
            }

            if (gameState == GameState.RUNNING || gameState == GameState.RUNNING_MINIMAL || gameState == GameState.PAUSE)
            {
                Debug.Log("[GameSession] mirror distance changed");
                // Unity's bool conversion skips mirror cameras that are null or destroyed.
                if (camManager.currentMirrorCamera)
                    camManager.currentMirrorCamera.farClipPlane = mirrorDistance;
                        
                if (camManager.currentMirrorLeftCamera)
                    camManager.currentMirrorLeftCamera.farClipPlane = mirrorDistance;

                if (camManager.currentMirrorRightCamera)
                    camManager.currentMirrorRightCamera.farClipPlane = mirrorDistance;
            }
        }
    }

    public static int currentLevel { get; private set; }
    public static int nextLevel { get; private set; }
    public static void loadLevel(int levelIndex) // 0 den baslar
    {
        DorteTor.Timer.start("GameSession.loadLevel(" + levelIndex + ")");
        // nextLevel is set before the state change so LOAD_LEVEL analytics can compare the target
        // with the old currentLevel, which is overwritten right after.
        nextLevel = levelIndex;
        gameState = GameState.LOAD_LEVEL;
        currentLevel = levelIndex;        
        
        // The first entry of graphicQualityOptions selects the "LowQuality" map variant; any other
        // quality passes string.Empty.
        if (GameSettings.graphicQuality == GameSettings.graphicQualityOptions[0])
            mapChanger.setGraphicQuality("LowQuality");
        else
            mapChanger.setGraphicQuality(string.Empty);

            mapChanger.loadMap(levelIndex);

        // Night levels lower ambient intensity to 0.8 and disable every light tagged
        // DirectionalLight; day levels set ambient intensity to 1.
        if (LevelInfo.l[levelIndex].nightMode)
        {
            RenderSettings.ambientIntensity = 0.8f;
            foreach (GameObject g in GameObject.FindGameObjectsWithTag("DirectionalLight"))
            {
                g.GetComponent<Light>().enabled = false;
            }
        }
        else
        {
            RenderSettings.ambientIntensity = 1;
        }

        // After the map is loaded, the session script is reinitialised, then graphics, developer
        // options, timer and level-start UI follow in that order.
        restart();
        updateObjectGraphicsQuality();
        updatePlayerGraphicsQuality();

        if(GameDebug.developerMode)
            updateDeveloperModeOptions();

        gameSessionObject.resetParkingTimer();
        
        menuController.levelStartMenu.setLevelInfo(levelIndex);
        loadPlayerData();
        DorteTor.Timer.stop("GameSession.loadLevel(" + levelIndex + ")", true, true);
    }

    public static void loadNextLevel()
    {
        // Wraps past the last level; with 10 levels, level 9 leads to 0.
        loadLevel((currentLevel + 1) % LevelInfo.l.Length);
    }

    public static void loadPrevLevel()
    {
        // Adding Length keeps the operand non-negative; with 10 levels, (0 - 1 + 10) % 10 gives 9.
        loadLevel((currentLevel - 1 + LevelInfo.l.Length) % LevelInfo.l.Length);
    }

    public static void loadBackgroundMap(string mapName)
    {
        DorteTor.Timer.start("GameSession.loadBackgroundMap(" + mapName + ")");
        // A null name skips loading entirely but still switches the state to MENU below.
        if (mapName != null)
        {
            //change mapChanger folder
            if (GameSettings.graphicQuality == GameSettings.graphicQualityOptions[0])
                mapChanger.setGraphicQuality("LowQuality");
            else
                mapChanger.setGraphicQuality(string.Empty);


            // Menu maps are addressed as "_" + gameCodeName + "/Menu/" + mapName; a path equal to
            // the current map skips the reload and reinitialisation.
            string mapPath = "_" + gameCodeName + "/Menu/" + mapName;
            //load if map is different
            if (mapChanger.currentMapName != mapPath)
            {
                mapChanger.loadMap(mapPath);
                restart();
                updateObjectGraphicsQuality(false);
                updatePlayerGraphicsQuality();
                loadPlayerData();
            }
            else
                LogManager.Log("skip load background map");
        }

        // MENU is always entered, restoring timeScale 1 and starting menu music when a menu
        // controller exists.
        gameState = GameState.MENU;
        DorteTor.Timer.stop("GameSession.loadBackgroundMap(" + mapName + ")", true, true);
    }


    //helpers=============================================
    private static void loadPlayerData()
    {
        playerCar.loadCarUpgradeParts();
        playerCar.setPlate(PlayerData.getPlate());
    }

    private static void analytics_Level_Win()
    {
        // Each level event uses category "Level", the level name, an action and the parking timer
        // rounded to an int, so 12.6 seconds is logged as 13.
        analytics.Log("Level", LevelInfo.getLevelName(currentLevel), "win", Mathf.RoundToInt(gameSessionObject.parkingTimer));
        // The star count is derived by LevelInfo from the level and the unrounded timer, then sent
        // as a second event.
        int starCount = LevelInfo.calculateStarCount(currentLevel, gameSessionObject.parkingTimer);
        analytics.Log("Level", LevelInfo.getLevelName(currentLevel), "win_starcount", starCount);
    }
    private static void analytics_Level_Crash()
    {
        analytics.Log("Level", LevelInfo.getLevelName(currentLevel), "crash", Mathf.RoundToInt(gameSessionObject.parkingTimer));
    }
    private static void analytics_Level_End()
    {
        analytics.Log("Level", LevelInfo.getLevelName(currentLevel), "end", Mathf.RoundToInt(gameSessionObject.parkingTimer));
    }
    private static void analytics_LevelStart()
    {
        // The start event always carries 0 since no time has been counted yet.
        analytics.Log("Level", LevelInfo.getLevelName(currentLevel), "start", 0);
    }

    private static void analytics_Level_PauseRetry()
    {
        analytics.Log("Level", LevelInfo.getLevelName(currentLevel), "pause-retry", Mathf.RoundToInt(gameSessionObject.parkingTimer));
    }

    private static void analytics_LevelCrashRetry()
    {
        analytics.Log("Level", LevelInfo.getLevelName(currentLevel), "crash-retry", Mathf.RoundToInt(gameSessionObject.parkingTimer));
    }

    private static void analytics_LevelCrashSkip()
    {
        // Unlike the other events, the value here is the player's failCount stat for the level,
        // not the timer.
        int failCount = LevelInfo.getPlayerStatLevelStat("failCount",currentLevel);
        analytics.Log("Level", LevelInfo.getLevelName(currentLevel), "crash-skipLevel", failCount);
    }

    private static void analytics_LevelWinRetry()
    {
        analytics.Log("Level", LevelInfo.getLevelName(currentLevel), "win-retry", Mathf.RoundToInt(gameSessionObject.parkingTimer));
    }

    private static void analytics_LevelWinNextLevel()
    {
        analytics.Log("Level", LevelInfo.getLevelName(currentLevel), "win-startNextLevel", Mathf.RoundToInt(gameSessionObject.parkingTimer));
    }

    public static void restart()
    {
        LogManager.Log("[GameSession] restart");
        // Reinitialisation is delegated entirely to the scene script's init.
        gameSessionObject.init();
    }

    public static void resetCamera()
    {
        gameSessionObject.reset_camera();
    }

    /// <summary>
    /// Checks _gameState against allowed predecessors and logs an error otherwise: RUNNING from
    /// LOAD_LEVEL or PAUSE, PAUSE from RUNNING, LOAD_LEVEL from PAUSE, MENU or END, END from
    /// RUNNING; RUNNING_MINIMAL and MENU accept any.
    /// </summary>
    private static void gameStateDebug(GameState oldGameState)
    {
        switch (_gameState)
        {
            case GameState.RUNNING_MINIMAL:
                break;
            case GameState.RUNNING:
                if (oldGameState == GameState.LOAD_LEVEL || oldGameState == GameState.PAUSE)
                {
                }
                else
                    LogManager.LogError("[GameSession] gameState bug " + oldGameState + " => " + _gameState);
            break;

            case GameState.PAUSE:
                if (oldGameState == GameState.RUNNING)
                {
                }
                else
                    LogManager.LogError("[GameSession] gameState bug " + oldGameState + " => " + _gameState);
            break;

            case GameState.LOAD_LEVEL:
                if (oldGameState == GameState.PAUSE || oldGameState == GameState.MENU || oldGameState == GameState.END)
                {
                }
                else
                    LogManager.LogError("[GameSession] gameState bug " + oldGameState + " => " + _gameState);
            break;

            case GameState.MENU:
                break;

            case GameState.END:
                if (oldGameState == GameState.RUNNING)
                {
                }
                else
                    LogManager.LogError("[GameSession] gameState bug " + oldGameState + " => " + _gameState);
            break;
        }
    }
}
