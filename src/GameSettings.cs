/*
 * Holds game-wide sound and graphics settings as static properties. Each setter applies its value
 * to Unity (AudioListener, QualitySettings) and saves it with PlayerPrefsExtended. init loads the
 * saved values with initRunning set, which turns off the side effects a player's change has:
 * picking a quality resets shadows and may flag a level reload, and turning auto config on forces
 * the default quality. Graphics use is timed in TimeAnalytics under the config string, and any
 * graphics setter logs an error if that timer is running. init also hooks GameSession events, so a
 * flagged reload happens when play next starts.
 */
using System;

using UnityEngine;


public sealed class GameSettings {
	private GameSettings() {}
	private static readonly GameSettings instance = new GameSettings();
	public static GameSettings Instance {
		get {
			return instance;
		}
	}

	#region Sound Settings
	public static float sound_engineVolume = 0.5f;
	public static float sound_environmentVolume = 0.7f;
	private static bool sound_mute_ = false;
	/// <summary>
	/// Outside init, the analytics timer for the old value is stopped before one starts under the
	/// new value; during init one is only started.
	/// </summary>
	public static bool sound_mute {
		get {
			return sound_mute_;
		}
		set {
			if(!initRunning) {
				DorteTor.TimeAnalytics.stopTimer("GameSettings.sound_mute", sound_mute_.ToString() );
			}
			
			sound_mute_ = value;
			AudioListener.pause = value;
			PlayerPrefsExtended.SetInt("GameSettings.sound_mute", value ? 1 : 0);
			
			DorteTor.TimeAnalytics.startTimer("GameSettings.sound_mute", sound_mute_.ToString() );
		}
	}
	#endregion
	
	#region Graphics Settings
	/// <summary>
	/// Set true by init and by any quality change that switches texture quality; cleared by the
	/// LOAD_LEVEL handler.
	/// </summary>
	public static bool reloadLevelRequired {
		get;
		private set;
	}
	
	public enum GraphicsQuality {
		Low = 10,
		Normal = 20,
		High = 30,
		Ultra = 40
	};


	private static GraphicsQuality autoGraphicsConfig_DefaultGraphicsQuality = GraphicsQuality.High;
	
	/// <summary>
	/// The G format gives the enum name, so High with auto and shadows gives "High Auto Shadow".
	/// </summary>
	public static string getGraphicsConfigString() {
		string gc = graphicQuality.ToString("G");
		if(autoGraphicsConfig) {
			gc += " Auto";
		}
		if(shadowsEnabled) {
			gc += " Shadow";
		}
		return gc;
	}
	
	public static void stopGraphicsTimeAnalytics() {
		DorteTor.TimeAnalytics.stopTimer("GameSettings.GraphicsConfig", getGraphicsConfigString() );
	}
	public static void startGraphicsTimeAnalytics() {
		DorteTor.TimeAnalytics.startTimer("GameSettings.GraphicsConfig", getGraphicsConfigString() );
	}
	public static bool isGraphicsTimeAnalyticsRunning() {
		return DorteTor.TimeAnalytics.isTimerRunning("GameSettings.GraphicsConfig", getGraphicsConfigString() );
	}
	
	
	
	private static bool autoGraphicsConfig_ = false;
	public static bool autoGraphicsConfig {
		get {
			return autoGraphicsConfig_;
		}
		set {
			if (isGraphicsTimeAnalyticsRunning()) {
				LogManager.LogError("[GameSettings] change graphics settings && time analytics running");
			}
			
			autoGraphicsConfig_ = value;
			
			// Only a change made outside init forces the default quality (High); a value loaded
			// during init keeps the saved quality.
			if(!initRunning) { // default auto value on first start
				if(autoGraphicsConfig_) {
					graphicQuality = autoGraphicsConfig_DefaultGraphicsQuality;
				}
			}
			
			PlayerPrefsExtended.SetBool("GameSettings.AutoGraphicsConfig", value);
		}
	}
	
	
	public static readonly GraphicsQuality[] graphicQualityOptions = new GraphicsQuality[]{
		GraphicsQuality.Low, 
		GraphicsQuality.Normal, 
		GraphicsQuality.High, 
		GraphicsQuality.Ultra
	};
	
	
	/// <summary>
	/// Indexed like graphicQualityOptions. Only Low uses low textures, so only a change to or from
	/// Low sets reloadLevelRequired.
	/// </summary>
	public static readonly string[] graphicQualityOptions_textureQuality = new string[]{
		"Low", 
		"Normal", 
		"Normal", 
		"Normal"
	};
	
	/// <summary>
	/// The position of the current quality in the options list; it is also the QualitySettings
	/// level given to Unity, and -1 when not found.
	/// </summary>
	public static int getQualityIndex () {
		return Array.IndexOf(graphicQualityOptions, graphicQuality );
	}
	
	private static GraphicsQuality graphicQuality_ = GraphicsQuality.Low;
	public static GraphicsQuality graphicQuality {
		get {
			return graphicQuality_;
		}
		// A value not in graphicQualityOptions gives index -1 and the array lookups below throw;
		// init keeps such a saved value out and falls back to the default.
		set {
			if(isGraphicsTimeAnalyticsRunning()) {
				LogManager.LogError("[GameSettings] change graphics settings && time analytics running");
			}
			
			int qualitySettingsIndex = Array.IndexOf(graphicQualityOptions, value);
			
			// For example, Normal to Ultra keeps "Normal" textures and needs no reload, while Low
			// to High does.
			if(!initRunning) {
				string oldTextureQuality = graphicQualityOptions_textureQuality[getQualityIndex()];
				string newTextureQuality = graphicQualityOptions_textureQuality[qualitySettingsIndex];
				if(oldTextureQuality != newTextureQuality) {
					reloadLevelRequired = true;
				}
			}
			
			graphicQuality_ = value;
			
			PlayerPrefsExtended.SetInt("GameSettings.GraphicQuality", (int)graphicQuality_);
			QualitySettings.SetQualityLevel( getQualityIndex() );
			
			if(!initRunning) {
				// Outside init, a quality change turns shadows on wherever the distance is above
				// 0, which is every option but Low.
				shadowsEnabled = graphicQualityOptions_shadowDistance[qualitySettingsIndex] > 0;
			}
			
		}
	}
	
	public static readonly int[] graphicQualityOptions_shadowDistance = new int[] {
		0,
		20,
		30,
		40
	};
	
	private static bool shadowsEnabled_ = false;
	public static bool shadowsEnabled {
		get {
			return shadowsEnabled_;
		}
		set {
			if(isGraphicsTimeAnalyticsRunning()) {
				LogManager.LogError("[GameSettings] change graphics settings && time analytics running");
			}
			
			shadowsEnabled_ = value;
			
			PlayerPrefsExtended.SetBool("GameSettings.ShadowsEnabled", value);
			
			// Uses the current quality's index, which is why the quality setter stores
			// graphicQuality_ before it sets shadows.
			int qualitySettingsIndex = getQualityIndex();
			
			if(value) {
				QualitySettings.shadowDistance = graphicQualityOptions_shadowDistance[qualitySettingsIndex];
			} else {
				QualitySettings.shadowDistance = 0;
			}
			
			
			
			
			
			
			
			
		}
	}
	
	#endregion
	
	private static bool initRunning = false;

	
	/// <summary>
	/// Setting reloadLevelRequired makes the next move to RUNNING, if no level load clears the flag
	/// first, reload the current level. The state goes to PAUSE, the level loads, and RUNNING is
	/// set again one frame later.
	/// </summary>
	public static void init() {
		initRunning = true;
		
		reloadLevelRequired = true;
		GameSession.onGameStateChange_LOAD_LEVEL += () => {
			reloadLevelRequired = false;
		};
		GameSession.onGameStateChange_RUNNING += () => {
			if(reloadLevelRequired) {
			
				GameSession.gameState = GameSession.GameState.PAUSE;
				GameSession.loadLevel(GameSession.currentLevel);
				
				InvokeRealTime.invokeAtFrame( () => {
					GameSession.gameState = GameSession.GameState.RUNNING;
				}, 1);
			}
		};

		
		sound_mute = PlayerPrefsExtended.GetBool("GameSettings.sound_mute", false );

		
		try {
			GraphicsQuality savedGraphicQuality = (GraphicsQuality) PlayerPrefsExtended.GetInt("GameSettings.GraphicQuality", (int) autoGraphicsConfig_DefaultGraphicsQuality );
			// A saved value that is not one of the options falls back to the default, as an
			// unreadable one does.
			graphicQuality = Array.IndexOf(graphicQualityOptions, savedGraphicQuality) < 0 ? autoGraphicsConfig_DefaultGraphicsQuality : savedGraphicQuality;
		}
		catch (Exception) {
			graphicQuality = autoGraphicsConfig_DefaultGraphicsQuality;
		}
		
		// Both shadows and auto config default to on when never saved; assigning auto during init
		// leaves the saved quality in place.
		shadowsEnabled = PlayerPrefsExtended.GetBool("GameSettings.ShadowsEnabled", true );
		
		autoGraphicsConfig = PlayerPrefsExtended.GetBool("GameSettings.AutoGraphicsConfig", true );
		
		
		// Started only after all graphics values are set, so none of the setters above finds the
		// timer running.
		startGraphicsTimeAnalytics();
		
		initRunning = false; // end init
	}
	
	
}
