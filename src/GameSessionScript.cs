/*
 * Drives one play session of a parking game from a single scene object. Start registers it with
 * GameSession, loads the language and settings over the next two frames, and in minimal mode sets
 * up the map and player car directly. Each frame, Update advances deferred calls and input, counts
 * the parking timer while the state allows, and ends the run on a timeout or when the car stops in
 * the current lot; the car's collision callback ends it on a crash. gameOver and levelEnd record
 * results, may show an interstitial ad, then open the matching menu. Pause and focus events share
 * a stack of saved time scales, so each resume restores the scale that was pushed last.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;

using UnityEngine.UI;

public class GameSessionScript : MonoBehaviour {
	
	/// <summary>
	/// Names the Resources folder "Prefabs/_&lt;gameCodeName&gt;/PlayerCar" that
	/// init_PlayerCar_ModelOnly loads; Start also logs it.
	/// </summary>
	public string gameCodeName;
	
	public GameMapChanger mapChanger;
	
	
	public GameObject parkingInterface;
	public MenuController menuController;
	public AdUtility adUtility;
	public GaManager analytics;
	public GooglePlayUtility googlePlayUtility;
	
	public Text text_ParkingTimer;
	
	public bool minimalMode = true; // for standalone map playing testing
	/// <summary>
	/// Read only when minimalMode is true; when false, the scene's own Player objects are used
	/// instead of reloading the maps.
	/// </summary>
	public bool minimalMode_reloadMap = true; // load map and add car to spawn point
	
	/// <summary>
	/// Each on_pause pushes the current Time.timeScale and each delayed on_resume pops one, so
	/// nested pauses unwind in reverse order; a count of zero marks the outermost pause, the only
	/// one reported to TimeAnalytics.
	/// </summary>
	private Stack<float> timeScale_pauseStack = new Stack<float>(); // for permanent pause support


	/// <summary>
	/// Picks the scene camera with the highest DORVANEX_ObjectPriority (missing component counts as
	/// 0), skipping the two interface/main cameras; on equal priority the first found wins.
	/// </summary>
	public void reset_camera(bool forceCarCamera = false) {
		
		GameObject[] camList = GameObject.FindGameObjectsWithTag("MainCamera");
		GameObject sceneCam = null;
		int maxCamPriority = int.MinValue;
		
		foreach(GameObject cam in camList) {
			string path = DORVANEX_Welbelix_Utility.getGameObjectPath(cam, null);
			if(path == "/DORVANEX_ParkingInterface/MainCamera" || path == "/MainCamera") {
				continue;
			}
			
			int priority = (cam.GetComponent<DORVANEX_ObjectPriority>() != null ) ? cam.GetComponent<DORVANEX_ObjectPriority>().priority : 0;
			if(priority > maxCamPriority) {
				sceneCam = cam;
				maxCamPriority = priority;
			}
		}
		
		// Every tagged camera is switched off here, including the two skipped above, so at most
		// the chosen scene camera is active afterwards.
		foreach(GameObject cam in camList) {
			cam.gameObject.SetActive(false);
		}
		
		// With forceCarCamera, or when no scene camera qualifies, all tagged cameras stay off.
		if(!forceCarCamera && sceneCam != null) {
			sceneCam.SetActive(true);
			LogManager.Log("[GameSessionScript] selected scene camera: " + DORVANEX_Welbelix_Utility.getGameObjectPath(sceneCam, null) );
		}
		
		// In both running states the player's saved camera is applied through camManager; in other
		// states only the scene camera is left on.
		if(GameSession.gameState == GameSession.GameState.RUNNING || GameSession.gameState == GameSession.GameState.RUNNING_MINIMAL) {
			GameSession.camManager.ChangeCamera(PlayerData.cameraName);
		}
	}
	
	#region Init
	/// <summary>
	/// Takes the first Player-tagged object as the session car. Every RCC controller loses control,
	/// and the object is wrapped with playerCarCollision as its collision callback. When it has no
	/// body parts, it is swapped for the code-named prefab, and the lights are set (headlights
	/// called with 0, red lights off) before the car is registered with GameSession. The camera is
	/// reset in both branches.
	/// </summary>
	public void init() { // called from minimal mode on map load
		DorteTor.Timer.start("GameSessionScript.init()");
		
		GameObject[] cars = GameObject.FindGameObjectsWithTag("Player");
		if(cars.Length == 0) {
			LogManager.Log("[GameSessionScript] player car not found!");
			reset_camera(false);
		} else {
			// disable all driving script
			RCCCarControllerV2[] carControllers = FindObjectsOfType<RCCCarControllerV2>();
			foreach (RCCCarControllerV2 carController in carControllers) {
				carController.GetComponent<RCCCarControllerV2>().canControl = false;
			}
			
			
			DORVANEX_CarController_API gameSession_car = new DORVANEX_CarController_API(	cars[0].gameObject, playerCarCollision);
			
			if(!gameSession_car.hasBodyParts()) {
				
				// init_PlayerCar_ModelOnly destroys the original object, so only the new wrapper
				// is used from here on.
				gameSession_car = new DORVANEX_CarController_API(init_PlayerCar_ModelOnly( gameSession_car.gameObject ), playerCarCollision);
				
				gameSession_car.lights.enableHeadLights(0f);
				gameSession_car.lights.enableRedLights(false);
			}
			
			
			GameSession.__setPlayerCar( gameSession_car );
			
			reset_camera(false);
		}
		
		DorteTor.Timer.stop("GameSessionScript.init()", true, true);
	}
	/// <summary>
	/// Finds scene objects by fixed hierarchy paths and uses the results at once, so those objects
	/// must exist. The interface and timer text are needed in every mode; the menu, ad, analytics
	/// and Google Play references are only looked up outside minimal mode.
	/// </summary>
	public void editor_start() { // called from Start
		
		parkingInterface = GameObject.Find("/DORVANEX_ParkingInterface/ParkingInterface").gameObject;
		text_ParkingTimer = parkingInterface.transform.FindChild("DORVANEX_Canvas/Text_ParkingTimer").GetComponent<Text>();
		if(!minimalMode) {
			menuController = GameObject.Find("/MenuController").GetComponent<MenuController>();
			adUtility = GameObject.Find("/Plugins/AdUtility").GetComponent<AdUtility>();
			analytics = GameObject.Find("/Plugins/GAv4").GetComponent<GaManager>();
			googlePlayUtility = GameObject.Find("/Plugins/GooglePlayUtility").GetComponent<GooglePlayUtility>();
		}
	}
	/// <summary>
	/// The object registers itself with GameSession before any deferred work. The init and menu
	/// steps are scheduled for frames 1 and 2 through InvokeRealTime, which this object's Update
	/// drives.
	/// </summary>
	public void Start() {

		DorteTor.Timer.start("GameSessionScript.Start()");

		LogManager.Log("[GameSession] Start");
		LogManager.Log("GameCodeName : " + gameCodeName);
		
		editor_start();

		GameSession.__set_gameSessionObject(this);

		if (Application.systemLanguage == SystemLanguage.Turkish) {
			DorteTor.L.load_TR(); // set default language
		} else {
			DorteTor.L.load_EN(); // set default language
		}
		
		DorteTor.Timer.init();
		
		if(mapChanger != null) {
			// Using the map changer's debug button closes any open menu and sets the full RUNNING
			// state, even in minimal mode.
			mapChanger.after_debug_button = () => {
				if(GameSession.menuController != null) {
					GameSession.menuController.closeActiveMenu();
				}
				GameSession.gameState = GameSession.GameState.RUNNING;
			};
		}
		
		if(minimalMode) {
			// Every Player object is disabled and only the first one found is re-enabled; with no
			// Player object none is.
			if(!minimalMode_reloadMap) {
				GameObject player_car_first = null;
				GameObject[] playing_cars = GameObject.FindGameObjectsWithTag("Player");
				foreach (GameObject o in playing_cars) {
					o.SetActive(false);
					if(player_car_first == null) player_car_first = o;
				}
				if(player_car_first != null) player_car_first.SetActive(true);
			} else {
				// Each GameMap in the scene reloads from its own saveName.
				foreach (GameMap gameMap in FindObjectsOfType<GameMap>()) {
					gameMap.load(gameMap.saveName);
				}
			}
			// One frame later, input is set up first, then init finds and wraps the car, and the
			// state becomes RUNNING_MINIMAL before settings and player data are initialised.
			InvokeRealTime.invokeAtFrame( () => {

				InputManager.init();
				init();

				GameSession.gameState = GameSession.GameState.RUNNING_MINIMAL;
				
				GameSettings.init();
				PlayerData.init();
				GameSession.updateObjectGraphicsQuality(true);
				

			}, 1);
		} else {
			InvokeRealTime.invokeAtFrame( () => {

				GameDebug.init();
				GameSettings.init();
				InputManager.init();
				PlayerData.init();
				
				

				// GameSettings.init above has already set AudioListener.pause from the saved mute.
				// It is forced off for this frame and set back from GameSettings.sound_mute one
				// frame later.
				AudioListener.pause = false;

				GameSession.gameState = GameSession.GameState.MENU;
				GameSession.menuController.showLoadingMenu();
			}, 1);
			InvokeRealTime.invokeAtFrame( () => {
				
				AudioListener.pause = GameSettings.sound_mute;
				
				GameSession.menuController.showMainMenu(true);
			}, 2);
			
			DorteTor.Timer.stop("GameSessionScript.Start()", true, false);
		}
	}
	#endregion
	
	
	#region on gameOver levelEnd
	/// <summary>
	/// In minimal mode, or with GameDebug.noLevelEnd, the text is only logged and the state is
	/// unchanged, so play goes on. Otherwise the result becomes CRASH, failCount rises for the
	/// current level, and the END state stops Update's timer and checks.
	/// </summary>
	private void gameOver(string text) {
		
		if(minimalMode || GameDebug.noLevelEnd) {
			LogManager.Log(text);
			return;
		}
		
		GameSession.gameResult = GameSession.GameResut.CRASH;
		LevelInfo.increasePlayerLevelStat("failCount", GameSession.currentLevel);
		
		GameSession.gameState = GameSession.GameState.END;
		
		// When an ad is shown, the menu is shown when it closes; else it is shown below.
		bool adShown = false;
		if(!LevelInfo.l[GameSession.currentLevel].skipAd) {
			GameSession.adUtility.fullScreenAdOnClose = () => {
				gameOver_afterAd(text);
			};
			adShown = GameSession.adUtility.ShowInterstitial(false);
		}
		
		if(!adShown) {
			gameOver_afterAd(text);
		}
		
	}
	private void gameOver_afterAd(string text) {
		GameSession.menuController.gameOverMenu.setValues(GameSession.currentLevel, text);
		GameSession.menuController.showGameOverMenu();
	}
	
	/// <summary>
	/// Reached from Update when the car stands still in a lot with DEFAULT status. oldStars is read
	/// before the best time is updated, and newStars after, so newStars already includes this run.
	/// </summary>
	private void levelEnd() {
		
		if(minimalMode || GameDebug.noLevelEnd) {
			LogManager.Log("Level End");
			return;
		}
		
		if(GameSession.menuController != null) {
			
			
			GameSession.gameResult = GameSession.GameResut.WIN;
			
			GameSession.gameState = GameSession.GameState.END;
			
			
			int oldStars = LevelInfo.getPlayerStarCount(GameSession.currentLevel);
			
			
			LevelInfo.updatePlayerBestTime(GameSession.currentLevel, parkingTimer);
			// The stars this run alone earns; it is used only to gate the app-rate prompt, which
			// needs more than one.
			int roundTime_newStar = LevelInfo.calculateStarCount(GameSession.currentLevel, parkingTimer);
			int newStars = LevelInfo.getPlayerStarCount(GameSession.currentLevel);
			
			
			// The score is the timer in milliseconds, so 12.3456 s sends 12346; developer mode
			// adds 60000.
			googlePlayUtility.PushScore( 
				(GameDebug.developerMode ? 60000 : 0) // boost score for debug
				+ (Mathf.RoundToInt(parkingTimer * 1000)), 
				LevelInfo.l[GameSession.currentLevel].leaderboardId);
			
			
			int prizeMoney = LevelInfo.calculatePrizeMoney(GameSession.currentLevel, parkingTimer, oldStars, newStars);
			// counted after the prize, which pays the first clear of a level
			LevelInfo.increasePlayerLevelStat("successCount", GameSession.currentLevel);
			LogManager.Log("[GameSessionScript] prizeMoney : " + prizeMoney);
			PlayerData.changeMoney( prizeMoney );
			LogManager.Log("[GameSessionScript] money : " + PlayerData.getMoney());
			
			GameSession.menuController.levelEndMenu.setValues(GameSession.currentLevel, newStars, parkingTimer);
			GameSession.menuController.levelEndMenu.bestScoresPanel.loadNow(GameSession.currentLevel, 0.2f);
			
			// The star fill animation plays only when the stored count rose, for example from 1 to
			// 2.
			bool play_fill = (newStars > oldStars);
			
			
			bool showAppRate = false;
			if( ! AppRateMenu.submitted && roundTime_newStar > 1) {

				// Levels 5 to 18 share one prompt and levels 19 and up share another. Each flag is
				// set when its prompt is chosen, so each prompt shows at most once while the flag
				// holds. For example, level 7 with a 2-star run shows the first prompt.
				if( GameSession.currentLevel >= 5 && GameSession.currentLevel < 19 && ! AppRateMenu.level6_shown  ) {

					AppRateMenu.level6_shown = true;

					showAppRate = true;

				} else if( GameSession.currentLevel >= 19 && ! AppRateMenu.level20_shown ) {
					
					AppRateMenu.level20_shown = true;

					showAppRate = true;

				}
			}

			bool adShown = false;
			// Choosing the app-rate prompt skips the ad. The ad's close callback can pass false
			// because the ad path is only taken when no prompt was chosen.
			if(!showAppRate && !LevelInfo.l[GameSession.currentLevel].skipAd) {
				GameSession.adUtility.fullScreenAdOnClose = () => {
					levelEnd_afterAd(play_fill, newStars, false); // always false
				};
				adShown = GameSession.adUtility.ShowInterstitial(false);
		}
			
			if(!adShown) {
				levelEnd_afterAd(play_fill, newStars, showAppRate);
			}
			
			
			
		} else {
			LogManager.LogError("menuController not found");
		}
		
		
		
	}
	
	/// <summary>
	/// Passes 3 to showLevelEndMenu when the app-rate menu follows and 0 otherwise. The star
	/// animation either runs with starCount or is disabled.
	/// </summary>
	private void levelEnd_afterAd(bool showAnimation, int starCount, bool showAppRate) {
		
		GameSession.menuController.showLevelEndMenu(showAppRate ? 3f : 0f);

		if(showAnimation) {
			GameSession.menuController.levelEndMenu.startAnimation(starCount);
		} else {
			GameSession.menuController.levelEndMenu.disableAnimation();
		}
		
		if (showAppRate) {
			GameSession.menuController.showAppRateMenu();
		}
	}
	
	
	#endregion
	
	#region Clock
	/// <summary>
	/// Seconds of scaled time since the last reset; it changes only through the two methods below.
	/// </summary>
	public float parkingTimer {
		get;
		private set;
	}

	/// <summary>
	/// Shown with one decimal, so 12.34 reads "12.3". Update passes Time.deltaTime, which is 0
	/// while on_pause holds the time scale at 0.
	/// </summary>
	public void updateParkingTimer(float deltaTime) {
		parkingTimer += deltaTime;
		
		text_ParkingTimer.text = "" + parkingTimer.ToString("0.0");
	}

	/// <summary>
	/// The color changer needs exactly three thresholds: 0, then the level's 3-star time, then its
	/// 2-star time. Any other count logs an error and leaves the changer as it was, though the
	/// timer is already zeroed.
	/// </summary>
	public void resetParkingTimer () {
		
		parkingTimer = 0.0f;
		
		ParkingTimerColorChanger parkingTimerColorChanger = text_ParkingTimer.GetComponent<ParkingTimerColorChanger>();
		if(parkingTimerColorChanger != null) {
			if(parkingTimerColorChanger.times.Count != 3) {
				LogManager.LogError("colorChanger.times.Count != 3");
				return;
			}
			parkingTimerColorChanger.times[0] = 0.0f;
			parkingTimerColorChanger.times[1] = LevelInfo.l[GameSession.currentLevel].star_3_time;
			parkingTimerColorChanger.times[2] = LevelInfo.l[GameSession.currentLevel].star_2_time;
			
			parkingTimerColorChanger.reset();
		}
	}
	#endregion
	
	#region Player Car Section
	/// <summary>
	/// Acts only while RUNNING. Touching anything without a ParkingLot_Intersection component ends
	/// the run as a crash; lot intersection colliders are allowed. In RUNNING_MINIMAL, collisions
	/// are ignored.
	/// </summary>
	void playerCarCollision(Collider other) {
		
		
		if(GameSession.gameState == GameSession.GameState.RUNNING) {
			if(other != null) {
				if(other.GetComponent<ParkingLot_Intersection>() == null) {
					
					LogManager.Log("[GameSessionScript] collision : " + DORVANEX_Welbelix_Utility.getGameObjectPath(other.gameObject, null));
					
					gameOver(DorteTor.L.t("Crashed !!!"));
				}
			}
		}
	}
	#endregion
	
	#region Update
	/// <summary>
	/// InvokeRealTime and input update every frame in every state, with the input flag true outside
	/// the two running states. Outside minimal mode the rest runs only while RUNNING; in minimal
	/// mode the timer always counts and there is no timeout.
	/// </summary>
	void Update() {
		
		InvokeRealTime.update();
		
		InputManager.update( !(GameSession.gameState == GameSession.GameState.RUNNING || GameSession.gameState == GameSession.GameState.RUNNING_MINIMAL));
		
		if(!minimalMode) {
			if(GameSession.gameState != GameSession.GameState.RUNNING) {
				return;
			}
		}
		
		updateParkingTimer(Time.deltaTime);
		
		// Passing the level's 1-star time ends the run as a timeout. For example, with star_1_time
		// at 60, the run fails on the first frame past 60 s.
		if(!minimalMode && parkingTimer > LevelInfo.l[GameSession.currentLevel].star_1_time) {
			gameOver(DorteTor.L.t("Timeout !!!"));
		} else {
			
			// Only when the car is slower than 0.5 in the current lot; only DEFAULT status
			// finishes the level.
			if(GameSession.currentParkingLot != null && GameSession.playerCar.getSpeed() < 0.5f) {
				
				switch(GameSession.currentParkingLot.parkingLot_status) {
					case ParkingLotScript.ParkingLotStatus.DEFAULT: // finished on middle
						levelEnd();
						break;
					case ParkingLotScript.ParkingLotStatus.START:
						break;
					case ParkingLotScript.ParkingLotStatus.END:
						break;
				}
			}


		}
	}
	#endregion
	
	
	/// <summary>
	/// Replaces o with a new instance of the code-named PlayerCar prefab. A model car loses its
	/// driving components and becomes kinematic. The new car takes o's parent, rotation, scale,
	/// local position and name, is shifted by any SpawnPointCalibration, and o is destroyed. If the
	/// prefab fails to load, the application quits and null is returned.
	/// </summary>
	public GameObject init_PlayerCar_ModelOnly(GameObject o) {
		
		string playerCarPrefabName = "Prefabs/_" + gameCodeName + "/PlayerCar";
		
		UnityEngine.Object playerCarPrefab = Resources.Load(playerCarPrefabName, typeof(GameObject));
		if(playerCarPrefab == null) {
			Debug.LogError("[GameSessionScript] playerCarPrefab not found : " + playerCarPrefabName + ".prefab");
			Application.Quit();
			return null;
		}
		GameObject playerCar = Instantiate(playerCarPrefab) as GameObject;
		
		bool model_car = true;
		// A prefab without PlayerCar_SpawnPoint throws here and is treated as a model car.
		try {
			model_car = ! playerCar.GetComponent<PlayerCar_SpawnPoint>().playerCar;
		} catch {
		}
		if(!model_car) {
			Debug.LogError("real car in init_PlayerCar_ModelOnly not supported at this version");
		}
		if(model_car) { // remove driving features
			Destroy(playerCar.GetComponent<DORVANEX_ParkingMode>());
			Destroy(playerCar.GetComponent<RCCCarControllerV2>());
			
			playerCar.GetComponent<Rigidbody>().isKinematic = true;
		}
		o.SetActive(false);
		
		
		// inherit transform from replacement
		playerCar.transform.parent = o.transform.parent;
		// Rotation is copied in world space and position in local space; both are taken relative
		// to the parent set just above.
		playerCar.transform.eulerAngles = o.transform.eulerAngles;
		playerCar.transform.localScale = o.transform.localScale;
		playerCar.transform.localPosition = o.transform.localPosition;
		playerCar.name = o.name;
		
		SpawnPointCalibration calibration = playerCar.GetComponent<SpawnPointCalibration>();
		if(calibration != null) {
			// Calibration offsets are added after the copy, so a local position of (0,0,2) plus an
			// offset of (0,0.1,0) gives (0,0.1,2).
			playerCar.transform.localPosition += calibration.localPosition;
			playerCar.transform.localEulerAngles += calibration.localEulerAngles;
		}
		
		
		Destroy(o);
		
		return playerCar;
	}
	
	#region Application State Funcs
	
	void OnApplicationQuit () {
		
		DorteTor.TimeAnalytics.sendAll();
		
		LogManager.Log("Application ending after " + Time.unscaledTime + " seconds");
		LogManager.Log("inGameTime : " + DorteTor.Timer.inGameTime);
	}
	
	/// <summary>
	/// Each focus loss pushes one stack entry and each focus gain pops one after a frame, just as
	/// the pause events below do.
	/// </summary>
	void OnApplicationFocus (bool focus)
	{
		LogManager.Log("OnApplicationFocus : " + focus);
		if (!focus)
		{
			on_pause();
		}
		else
		{
			on_resume();
		}
	}
	
	void OnApplicationPause (bool paused)
	{
		LogManager.Log("OnApplicationPause : " + paused);
		
		if (paused)
		{
			on_pause();
		}
		else
		{
			on_resume();
		}
	}
	
	/// <summary>
	/// Only a RUNNING game switches to PAUSE and shows the pause menu. The timer pause and the
	/// time-scale push happen in every state, so each later resume still finds an entry to pop.
	/// </summary>
	void on_pause() {
		if(GameDebug.noPause) {
			return;
		}
		
		if(GameSession.gameState == GameSession.GameState.RUNNING) {
			GameSession.gameState = GameSession.GameState.PAUSE;
			
			GameSession.menuController.showPauseMenu();
		}

		if (timeScale_pauseStack.Count == 0) {
			DorteTor.TimeAnalytics.update(true);
		}
		
		DorteTor.Timer.pause();
		
		timeScale_pauseStack.Push(Time.timeScale);
		Time.timeScale = 0.0f;
	}
	
	void on_resume() {
		if(GameDebug.noPause) {
			return;
		}

		// Resuming is deferred one frame. The time scale comes back from the latest push, an empty
		// stack leaves it as it is, and the game state is not changed here.
		InvokeRealTime.invokeAtFrame( () => {
			DorteTor.Timer.resume();

			if(timeScale_pauseStack.Count > 0) {
				Time.timeScale = timeScale_pauseStack.Pop();
			}
		}, 1);
	}
	#endregion
}
