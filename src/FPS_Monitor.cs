/*
 * Measures frame rate while a level runs, shows it on screen, and lowers graphics quality when
 * performance falls short under automatic configuration. Update counts unscaled time and frames
 * only while the game is RUNNING and no side mirror camera is active. Averaging starts after 3
 * seconds, and getAverageFPS divides frames by the time elapsed since then. At level end the
 * average is logged and checked against a minimum chosen by quality level and night mode, relaxed
 * for short sessions. A shortfall sets a flag that Update acts on in the next run. Separately,
 * Update lowers quality mid-run if the average falls below alertFPS after 5 seconds.
 */
using DorteTor;
using UnityEngine;

public class FPS_Monitor : MonoBehaviour {
	/// <summary>
	/// Exponential moving average of unscaled frame time, weighting each new frame by 0.1, used
	/// only for the on-screen current FPS.
	/// </summary>
	private float deltaTime = 0.0f;

	public float totalTime { get; private set; }
	public int totalFrameCount { get; private set; }
	private float startTime = 0.0f;
	private int startFrameCount = 0;
	/// <summary>
	/// Set at level end and not cleared by reset_averageFPS, so it carries into the next run.
	/// </summary>
	private bool optimizationRecommended = false;

	public int minFPS_Ultra = 25;
	public int minFPS_Ultra_Night = 24;
	public int minFPS_High = 25;
	public int minFPS_High_Night = 24;
	public int minFPS_Normal_WithShadow = 25;
	public int minFPS_Normal_WithoutShadow = 24;
    public int alertFPS = 15;
	public bool showFPS = true;
    public float fontScale = 2f;

	/// <summary>
	/// In seconds of counted running time: averaging begins after 3, and results are trusted only
	/// after 5.
	/// </summary>
	private static float CALCULATE_START_TIME = 3f;
	private static float CALCULATE_END_TIME = 5f; // 3 + 2
	private static float FPS_CORRECT_CALCULATE_TIME = 10f;

    public float getAverageFPS()
    {
		// Returns -1 until the warm-up period has passed and a frame has been counted after it.
		if (startTime == 0 || totalTime == startTime)
			return -1;
		return (totalFrameCount - startFrameCount) / (totalTime - startTime);
	}

	private void reset_averageFPS()
    {
		totalTime = 0;
		totalFrameCount = 0;
		startTime = 0;
		startFrameCount = 0;
	}

	private void Start () 
	{
		reset_averageFPS ();
		// Each entry into RUNNING restarts the measurement from zero.
		GameSession.onGameStateChange_RUNNING += () => { reset_averageFPS (); };
		GameSession.onGameStateChange_END += () => 
		{
			float averageFPS = getAverageFPS();
			// Sessions of 5 seconds or less are neither logged nor judged.
			if(totalTime > CALCULATE_END_TIME)
				GameSession.analytics.Log("Average_FPS", GameSettings.getGraphicsConfigString(), LevelInfo.getLevelName(GameSession.currentLevel), Mathf.RoundToInt(averageFPS));

			// The first quality option is the floor that lowerGraphicsSettings clamps to, so
			// nothing is checked there.
			if(GameSettings.autoGraphicsConfig && totalTime > CALCULATE_END_TIME && GameSettings.graphicQuality != GameSettings.graphicQualityOptions[0]) 
			{
				bool nightMode = LevelInfo.l[GameSession.currentLevel].nightMode;
				int minFPS = 0;
                float calcTime = totalTime - CALCULATE_START_TIME;
                // E.g. totalTime 8 gives calcTime 5 and compensation 0.9, so on High with minFPS
                // 25 the threshold is 22.5; from 13 seconds on the factor is 1.0.
                float compensation = 0.8f + 0.2f * (Mathf.Min(calcTime, FPS_CORRECT_CALCULATE_TIME) / FPS_CORRECT_CALCULATE_TIME); // default = 0.8, max = 1.0
				switch (GameSettings.graphicQuality)
				{
					case GameSettings.GraphicsQuality.Normal:
						minFPS = GameSettings.shadowsEnabled && ! nightMode ? minFPS_Normal_WithShadow : minFPS_Normal_WithoutShadow;
						if (averageFPS < minFPS * compensation)
							optimizationRecommended = true;
						break;
					case GameSettings.GraphicsQuality.High:
						minFPS = nightMode ? minFPS_High_Night : minFPS_High;
						if (averageFPS < minFPS * compensation)
							optimizationRecommended = true;
						break;
					case GameSettings.GraphicsQuality.Ultra:
						minFPS = nightMode ? minFPS_Ultra_Night : minFPS_Ultra;
						if (averageFPS < minFPS * compensation)
							optimizationRecommended = true;
						break;
				}
				
				if (optimizationRecommended)
					GameSession.analytics.Log("Other", "FPS_Monitor.AutoLowerGraphics", "Level : " + LevelInfo.getLevelName(GameSession.currentLevel), Mathf.RoundToInt(GameSession.parkingTimer));
			}
		};

	}

    private bool optimizationEnabled()
    {
		// Measurement is reset and suspended while either side mirror camera is active.
		if (GameSession.camManager.currentMirrorLeftCamera || GameSession.camManager.currentMirrorRightCamera)
			return false;

		return true;
	}

    private static WarningMenu.VoidFunction tk;

	private void lowerGraphicsSettings()
	{
		// On Normal, turning shadows off is tried first before the quality level drops; the
		// average then starts again, as the state change after a quality change restarts it.
		if (GameSettings.graphicQuality == GameSettings.GraphicsQuality.Normal && GameSettings.shadowsEnabled)
		{
			GameSettings.shadowsEnabled = false;
			reset_averageFPS ();
			return;
		}

		int qualityIndex = GameSettings.getQualityIndex ();
		
		// Steps one option down, clamped at index 0.
		qualityIndex--;
		
		if (qualityIndex < 0) qualityIndex = 0;
		
		string texQualityNew = GameSettings.graphicQualityOptions_textureQuality [qualityIndex];
		// A texture quality change between the new option and the one above it requires reloading
		// the level.
		string texQualityOld = GameSettings.graphicQualityOptions_textureQuality [qualityIndex+1];

		bool requireStageRestart = texQualityNew != texQualityOld;
		
		if (requireStageRestart) 
		{
			GameSession.gameState = GameSession.GameState.PAUSE;
			GameSession.menuController.warningMenu.headerText.text = "Auto Graphics Configuration";
			GameSession.menuController.warningMenu.infoText.text = "Please wait...";
			GameSession.menuController.warningMenu.OKButton.gameObject.SetActive (false);
            GameSession.menuController.warningMenu.onOKButton = () =>
            {
                GameSession.loadLevel(GameSession.currentLevel);
                GameSession.menuController.startGame_afterNextFrame();
            };
            GameSession.menuController.showWarningMenu ();
			// The quality change is deferred through InvokeRealTime.invokeAtFrame after the dialog
			// is shown; afterwards the restored OK button reloads the level and starts the game.
			InvokeRealTime.invokeAtFrame(() => {
				GameSettings.graphicQuality = GameSettings.graphicQualityOptions[qualityIndex];
				GameSession.menuController.warningMenu.infoText.text = "Graphics quality: "+GameSettings.graphicQuality;

                GameSession.menuController.warningMenu.OKButtonText.text = "restart level";
                GameSession.menuController.warningMenu.OKButton.gameObject.SetActive (true);
			}, 1);
		} 
		else 
		{
			GameSession.gameState = GameSession.GameState.PAUSE;
			GameSettings.graphicQuality = GameSettings.graphicQualityOptions[qualityIndex];
			GameSession.gameState = GameSession.GameState.RUNNING;
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// Runs before the state check so the displayed FPS stays current while paused.
		deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;

		if (GameSession.gameState != GameSession.GameState.RUNNING)
			return;

		if (! optimizationEnabled()) 
		{
			reset_averageFPS ();
			return;
		}

		totalTime += Time.unscaledDeltaTime;
		totalFrameCount++;

		// startTime of 0 means the window has not begun; the first counted frame past 3 seconds
		// fixes its start.
		if (totalTime > CALCULATE_START_TIME && startTime == 0) 
		{
			startTime = totalTime;
			startFrameCount = totalFrameCount;
		}
		if (!GameSettings.autoGraphicsConfig)
			return;

		// The flag from the previous level end is acted on once more than 0.5 seconds have been
		// counted.
		if (totalTime > 0.5f && optimizationRecommended) 
		{
			optimizationRecommended = false;
			lowerGraphicsSettings ();
		} 
		else if (totalTime > CALCULATE_END_TIME && getAverageFPS () < alertFPS && GameSettings.graphicQuality != GameSettings.graphicQualityOptions [0]) 
		{
			// Mid-run fallback when the average drops below alertFPS, unless quality is already at
			// the first option.
			lowerGraphicsSettings ();
		}
	}

	void OnGUI()
	{
		if (! showFPS)
			return;
		
		int w = Screen.width, h = Screen.height;
		
		GUIStyle style = new GUIStyle();
		
		// A strip 2% of the screen height across the top, with the text right-aligned and the font
		// scaled by fontScale.
		Rect rect = new Rect(0, 0, w, h * 2 / 100);
		style.alignment = TextAnchor.UpperRight;
		style.fontSize = Mathf.RoundToInt (fontScale * h * 2 / 100);
		style.normal.textColor = new Color (0.5f, 1f, 1.0f, 1.0f);
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
        // Frame times above 100 seconds show as 0 fps.
        if (fps < 0.01f)
            fps = 0;
        // The average shows -1 until getAverageFPS has a valid window.
        string text = string.Format("({0:0.} fps - {1:0.} average)", fps, getAverageFPS());
		GUI.Label(rect, text, style);
	}
}
