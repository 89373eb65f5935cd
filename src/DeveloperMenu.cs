/*
 * Runs the developer menu in three steps: editor_start fills every field by looking up children by
 * name, updateValues records the menu to return to and copies the GameDebug flags into the
 * toggles, and Start adds the listeners. The toggles write their values straight back to
 * GameDebug, and the filter input and the performance test both refresh the log view. The back
 * button returns to the stored menu or, when there is none, closes the menu. Start uses the fields
 * that editor_start filled, so editor_start must run before it.
 */
using UnityEngine;
using UnityEngine.UI;
using DorteTor;

/// <summary>
/// Developer mode menu: GameDebug switches, mirror options, the developer log and the
/// performance test.
/// </summary>
public class DeveloperMenu : MonoBehaviour, MenuController.MenuInterface
{
	public Button backButton;
	public Button performanceTestButton;

	public InputField mirrorDistanceInput;
	public Toggle mirrorLeftActiveToggle;
	public Toggle mirrorRightActiveToggle;

	public Toggle levelLockDisabledToggle;
	public Toggle noLevelEndToggle;
	public Toggle noPauseToggle;
	public Toggle showFPSToggle;

	public InputField logFilterInput;
	public TextScroll logTextScroll;
	public TextScrollFilter logTextScrollFilter;

	/// <summary>
	/// Null means there is no menu to return to, and back then closes the menu instead.
	/// </summary>
	private GameObject backMenu = null;


	public
	void editor_start()
	{
		// FindChild returns null for a missing child and GetComponent on it then throws, so these
		// names must match the objects under the menu.
		backButton = transform.FindChild("backButton").GetComponent<Button>();
		performanceTestButton = transform.FindChild("performanceTestButton").GetComponent<Button>();

		mirrorDistanceInput = transform.FindChild("mirrorDistanceInput").GetComponent<InputField>();
		mirrorLeftActiveToggle = transform.FindChild("mirrorLeftActiveToggle").GetComponent<Toggle>();
		mirrorRightActiveToggle = transform.FindChild("mirrorRightActiveToggle").GetComponent<Toggle>();

		levelLockDisabledToggle = transform.FindChild("levelLockDisabledToggle").GetComponent<Toggle>();
		noLevelEndToggle = transform.FindChild("noLevelEndToggle").GetComponent<Toggle>();
		noPauseToggle = transform.FindChild("noPauseToggle").GetComponent<Toggle>();
		showFPSToggle = transform.FindChild("showFPSToggle").GetComponent<Toggle>();

		logFilterInput = transform.FindChild("logFilterInput").GetComponent<InputField>();
		logTextScroll = transform.FindChild("LogScroll").GetComponent<TextScroll>();
		logTextScroll._textScrollText = transform.FindChild("LogScroll/Text").GetComponent<Text>();
		logTextScroll._scrollBar = transform.FindChild("LogScroll/Scrollbar").GetComponent<Scrollbar>();
		logTextScrollFilter = transform.FindChild("LogScroll").GetComponent<TextScrollFilter>();
		logTextScrollFilter.lockToggle = transform.FindChild("LogScroll/lockToggle").GetComponent<Toggle>();
	}

	public
	void updateValues(GameObject backMenu)
	{
		this.backMenu = backMenu;

		// Setting isOn on a toggle whose value changes fires its onValueChanged listener, which
		// writes the same value back to GameDebug.
		levelLockDisabledToggle.isOn = GameDebug.levelLockDisabled;
		noLevelEndToggle.isOn = GameDebug.noLevelEnd;
		noPauseToggle.isOn = GameDebug.noPause;
		showFPSToggle.isOn = GameDebug.showFPS;
	}

	void Start()
	{
		backButton.onClick.AddListener(()=>
		{
			// The developer button is shown again whenever the menu is left, by either branch.
			GameSession.menuController.developerButton.gameObject.SetActive(true);
			if (backMenu != null)
			{
				GameSession.menuController.showMenu(backMenu);
			}
			else
			{
				// opened during a run: back to the driving screen
				GameSession.menuController.closeActiveMenu();
				// The driving controls are shown only when the state is RUNNING or
				// RUNNING_MINIMAL; in any other state they are hidden.
				InputManager.show_GUI(GameSession.gameState == GameSession.GameState.RUNNING || GameSession.gameState == GameSession.GameState.RUNNING_MINIMAL);
			}
		});

		mirrorDistanceInput.onEndEdit.AddListener((string s)=>
		{
			GameSession.updateDeveloperModeOptions();
		});

		levelLockDisabledToggle.onValueChanged.AddListener((bool b)=>{ GameDebug.levelLockDisabled = b; });
		noLevelEndToggle.onValueChanged.AddListener((bool b)=>{ GameDebug.noLevelEnd = b; });
		noPauseToggle.onValueChanged.AddListener((bool b)=>{ GameDebug.noPause = b; });
		showFPSToggle.onValueChanged.AddListener((bool b)=>{ GameDebug.showFPS = b; });

		// The filter gets a function rather than the text, so each update reads the log as it is
		// at that moment.
		logTextScrollFilter.input = ()=>{ return LogManager.developerLog; };
		logFilterInput.onEndEdit.AddListener((string s)=>
		{
			logTextScrollFilter.updateFilter(s, true);
		});

		// The result is written to the developer log, which the log scroll shows.
		performanceTestButton.onClick.AddListener(()=>
		{
			// Each click sets the end function anew before starting the test, replacing the one
			// set by an earlier click.
			PerformanceTest.endFunction = (string output)=>
			{
				LogManager.Log("[PerformanceTest]\n" + output);
				// Filtering again with the current filter text brings the new log entry into the
				// view.
				logTextScrollFilter.updateFilter(logFilterInput.text, true);
			};
			PerformanceTest.test();
		});
	}
}
