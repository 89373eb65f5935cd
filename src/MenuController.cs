/*
 * Switches between menu panels. It holds one reference per panel and tracks one of them as
 * activeMenu. Each show method prepares its panel (background map, values, coins panel) and then
 * calls showMenu, which closes the current panel, adjusts the AdMob banner and activates the new
 * one. Start also makes every child button log its hierarchy path to analytics, and it records
 * each Text's original string so updateLanguage can rewrite the texts when the selected language
 * changes. Other scripts reach it through GameSession.menuController.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
	/// <summary>
	/// Each menu panel implements this. editor_start fills the panel's references from child paths,
	/// and updateValues refreshes its contents; SettingsMenu uses backMenu as the panel to return
	/// to.
	/// </summary>
	public interface MenuInterface
	{
		void editor_start();
		void updateValues(GameObject backMenu);
	};
	
	public Font defaultFont = null;
	public FontStyle defaultFontStyle = FontStyle.Normal;
	
	/// <summary>
	/// closeActiveMenu sets this to the panel that was just closed, and showMenu reads it to decide
	/// whether to show the banner.
	/// </summary>
	public GameObject activeMenu_old { get; private set; }
	public GameObject activeMenu { get; private set; }

	public MainMenu mainMenu;
	public LevelSelectMenu levelSelectMenu;
	public LevelStartMenu levelStartMenu;
	public LevelEndMenu levelEndMenu;
	public PauseMenu pauseMenu;
	public GameOverMenu gameOverMenu;
	public GarageMenu garageMenu;
	public SettingsMenu settingsMenu;
	public OfflineAdMenu offlineAdMenu;
	public WaitMenu waitMenu;
	public WarningMenu warningMenu;
	public AudioSource menuMusic;
	
	public DeveloperMenu developerMenu;
	public AppRateMenu appRateMenu;
	public GameObject loadingMenu;
	
	public Button developerButton;
	
	public CoinsPanel coinsPanel;
	
	
	public
	void editor_start()
	{
		LogManager.Log("MenuController.static_init");
		mainMenu = transform.Find("MainMenu").GetComponent<MainMenu>();
		levelSelectMenu = transform.Find("LevelSelectMenu").GetComponent<LevelSelectMenu>();
		levelStartMenu = transform.Find("LevelStartMenu").GetComponent<LevelStartMenu>();
		levelEndMenu= transform.Find("LevelEndMenu").GetComponent<LevelEndMenu>();
		pauseMenu= transform.Find("PauseMenu").GetComponent<PauseMenu>();
		gameOverMenu= transform.Find("GameOverMenu").GetComponent<GameOverMenu>();
		settingsMenu = transform.Find("SettingsMenu").GetComponent<SettingsMenu>();
		offlineAdMenu = transform.Find("OfflineAdMenu").GetComponent<OfflineAdMenu>();
		menuMusic = transform.Find("Music").GetComponent<AudioSource>();
		garageMenu = transform.Find("GarageMenu").GetComponent<GarageMenu>();
		waitMenu = transform.Find("WaitMenu").GetComponent<WaitMenu>();
		warningMenu = transform.Find("WarningMenu").GetComponent<WarningMenu>();
		developerMenu = transform.Find("DeveloperMenu").GetComponent<DeveloperMenu>();
		appRateMenu = transform.Find("AppRateMenu").GetComponent<AppRateMenu>();
		loadingMenu = transform.Find("LoadingMenu").gameObject;
		developerButton = transform.Find("DeveloperButton").GetComponent<Button>();
		// Find returns null when there is no CoinsPanel child, so GetComponent throws; the catch
		// leaves coinsPanel null, which showCoinsPanel and hideCoinsPanel check for.
		try
		{
			coinsPanel = transform.Find("CoinsPanel").GetComponent<CoinsPanel>();
		}
		catch
		{
			coinsPanel = null;
		}
	}
	

	/// <summary>
	/// The language the texts were last written for; startLanguage sets it to EN.
	/// </summary>
	private DorteTor.L.LanguageEnum menuLanguage;
	/// <summary>
	/// Keyed by a menu's instance ID; each inner map holds the original string of each Text, which
	/// updateLanguage passes as the second argument.
	/// </summary>
	private Dictionary<int, Dictionary<Text, string>> menuTexts;
	private GameObject[] menuList;
		
	public
	void button_onClick(string buttonPath)
	{
		LogManager.Log("[MenuController] button_onClick : " + buttonPath);
		GameSession.analytics.Log("Buttons", buttonPath);
		DorteTor.TimeAnalytics.update(false);
	}

	

	void Start()
	{
		DorteTor.Timer.start("MenuController.Start()");
		
		// The developer button is visible only in developer mode, and it opens the developer menu
		// with the current panel as its back menu.
		developerButton.gameObject.SetActive(GameDebug.developerMode);
		developerButton.onClick.AddListener(()=>{ showDeveloperMenu(activeMenu); });
		
		// The original strings are recorded now, and the first language pass is deferred to frame
		// 1 through InvokeRealTime.
		startLanguage();
		InvokeRealTime.invokeAtFrame(()=>{updateLanguage();}, 1);
		
		foreach (Button b in GetComponentsInChildren<Button>(true))
		{
			// Declared inside the loop so that each listener captures its own string: the button's
			// hierarchy path with "/MenuController" removed.
			string buttonPath = DORVANEX_Welbelix_Utility.getGameObjectPath(b.gameObject).Replace(@"/MenuController","");
			b.onClick.AddListener(()=>{
				button_onClick(buttonPath);
			});
		}
		
		
		DorteTor.Timer.stop("MenuController.Start()");
	}
	
	public
	void startGame_afterNextFrame()
	{
		// Closing the menu and setting the state to RUNNING are both deferred with a frame
		// argument of 2, so the panel stays visible until then.
		InvokeRealTime.invokeAtFrame(()=>{
			GameSession.menuController.closeActiveMenu();
			GameSession.gameState = GameSession.GameState.RUNNING;
		},2);
	}
	
	public
	void stopMusic()
	{
		if (menuMusic != null && menuMusic.isPlaying)
		{
			menuMusic.Stop();
		}
	}
	
	public
	void startMusic()
	{
		if (menuMusic != null && !menuMusic.isPlaying)
		{
			menuMusic.Play();
		}
	}
	
	public
	void closeActiveMenu()
	{
		if (activeMenu != null)
		{
			activeMenu.SetActive(false);
		}
		hideCoinsPanel();
		// Recorded before clearing, so activeMenu_old holds the panel just closed, or null if none
		// was open.
		activeMenu_old = activeMenu;
		activeMenu = null;
	}
	
	public
	void showMenu(GameObject menu, MenuInterface menuInterface = null, GameObject backMenu = null)
	{
		// Must run first, because it fills activeMenu_old, which the banner branch below compares
		// against.
		closeActiveMenu();
		
		// Showing the main, offline-ad or developer menu, or no menu at all, hides the banner.
		// Leaving one of those three for any other panel shows it. For example, going from the
		// main menu to level select shows the banner, while going from level select to pause
		// leaves it as it was.
		if (menu == mainMenu.gameObject || menu == offlineAdMenu.gameObject || menu == developerMenu.gameObject || menu == null)
		{	
			LogManager.Log("menu == mainMenu.gameObject");
			AdMob.hideBanner();
		}
		else if (activeMenu_old == mainMenu.gameObject || activeMenu_old == offlineAdMenu.gameObject || activeMenu_old == developerMenu.gameObject)
		{
			AdMob.showBanner();
		}
		
		// Values are refreshed before the panel is activated.
		if (menuInterface != null)
		{
			menuInterface.updateValues(backMenu);
		}
		
		// A null menu only closes the current one and leaves activeMenu null.
		if (menu != null)
		{
			activeMenu = menu;
			menu.SetActive(true);
		}
	}
	
	public
	bool isMenuActive(MonoBehaviour menu)
	{
		return menu.gameObject == activeMenu;
	}


	public
	void showLoadingMenu()
	{
		showMenu(loadingMenu);
	}
	
	public
	void showMainMenu(bool loadBackgroundMap = true)
	{
		string mapName_next = "MainMenu_1";
		if (loadBackgroundMap)
		{
			GameSession.loadBackgroundMap(mapName_next);
		}
		else
		{
			// With loadBackgroundMap false, null is passed instead of the map name.
			GameSession.loadBackgroundMap(null);
		}
		
		showMenu(mainMenu.gameObject);
		// Must come after showMenu, because showMenu's closeActiveMenu hides the coins panel.
		showCoinsPanel();
	}
	
	public
	void showLevelSelectMenu(bool loadBackgroundMap = true)
	{
		string mapName_next = "MainMenu_1";
		if (loadBackgroundMap)
		{
			GameSession.loadBackgroundMap(mapName_next);
		}
		else
		{
			GameSession.loadBackgroundMap(null);
		}
		
		// The level buttons are refreshed before the panel becomes visible.
		levelSelectMenu.updateButtons();
		showMenu(levelSelectMenu.gameObject);
	}
	
	public
	void showLevelStartMenu()
	{
		levelStartMenu.updateValues(null);
		showMenu(levelStartMenu.gameObject);
	}

	public
	void showLevelEndMenu(float enableTime = 0)
	{
		levelEndMenu.gameObject.SetActive(true);
		showMenu(levelEndMenu.gameObject);
		// Shown after showMenu for the same reason as in showMainMenu.
		showCoinsPanel();
	}
	
	public
	void showCoinsPanel()
	{
		if (coinsPanel != null)
		{
			coinsPanel.show();
		}
	}
	
	public
	void hideCoinsPanel()
	{
		if (coinsPanel != null)
		{
			coinsPanel.hide();
		}
	}
	
	public
	void showPauseMenu()
	{
		pauseMenu.setValues(GameSession.currentLevel);
		showMenu(pauseMenu.gameObject);
	}
	
	public
	void showGameOverMenu()
	{
		showMenu(gameOverMenu.gameObject);
	}
	
	public
	void showGarageMenu()
	{
		// The garage loads its own background map and passes itself as the interface, so
		// updateValues runs before activation. The banner is hidden through adUtility after
		// showMenu, which may have just shown it.
		GameSession.loadBackgroundMap("Garage");
		showMenu(garageMenu.gameObject, garageMenu);
		showCoinsPanel();
		GameSession.adUtility.hideBanner();
	}
	
	public
	void showSettingsMenu(GameObject backMenu = null)
	{
		string mapName_next = "MainMenu_1";
		
		// When a back menu is given, for example by the pause menu, the current background map is
		// kept; only the standalone settings screen loads "MainMenu_1".
		if (backMenu == null)
		{
			GameSession.loadBackgroundMap(mapName_next);
		}
		
		settingsMenu.updateValues(backMenu);
		showMenu(settingsMenu.gameObject);
	}
	
	public
	void showOfflineAdMenu()
	{
		showMenu(offlineAdMenu.gameObject);
	}
	
	public
	void showWaitMenu()
	{
		showMenu(waitMenu.gameObject);
	}
	public
	void showWarningMenu()
	{
		showMenu(warningMenu.gameObject);
	}
	
	
	public
	void hideActiveMenu(bool hide)
	{
		if (activeMenu != null)
		{
			// Hides or restores the current panel without changing activeMenu, and the developer
			// button's clicks and image follow the same flag.
			activeMenu.SetActive(!hide);
		}
		
		developerButton.interactable = developerButton.image.enabled = !hide;
	}
	
	public
	void showDeveloperMenu(GameObject backMenu)
	{
		// Outside developer mode this call does nothing.
		if (!GameDebug.developerMode)
		{
			return;
		}
		
		developerMenu.updateValues(backMenu);
		developerButton.gameObject.SetActive(false);
		InputManager.show_GUI(false);
		showMenu( developerMenu.gameObject);
	}
	
	public
	void showAppRateMenu()
	{
		appRateMenu.updateValues();
		// Activated directly rather than through showMenu, so activeMenu and the panel beneath it
		// stay as they are.
		appRateMenu.gameObject.SetActive(true);
	}
	
	
	
	private
	void startLanguage()
	{
		// The panels whose texts are recorded and rewritten; the developer menu and the loading
		// menu are not in this list.
		menuList = new GameObject[]
		{
			mainMenu.gameObject,
			levelSelectMenu.gameObject,
			levelStartMenu.gameObject,
			pauseMenu.gameObject,
			gameOverMenu.gameObject,
			levelEndMenu.gameObject,
			garageMenu.gameObject,
			settingsMenu.gameObject,
			offlineAdMenu.gameObject,
			waitMenu.gameObject,
			warningMenu.gameObject,
			appRateMenu.gameObject
		};

		menuTexts = new Dictionary<int, Dictionary<Text, string>>();
		
		foreach (GameObject menu in menuList)
		{
			Dictionary<Text, string> menuTexts_ = new Dictionary<Text, string>();
			// Gathers every Text under the whole controller, including inactive ones, so each
			// menu's map holds the originals of all panels' texts.
			foreach (Text txt in transform.GetComponentsInChildren<Text>(true))
			{
				menuTexts_.Add(txt, txt.text);
			}
			menuTexts.Add(menu.GetInstanceID(), menuTexts_);
		}
		
		menuLanguage = DorteTor.L.LanguageEnum.EN;
	}
		
	public
	void updateLanguage()
	{
		// Nothing is rewritten while the selected language equals the last one applied, so with EN
		// selected the first pass changes nothing.
		if (menuLanguage == DorteTor.L.selectedLanguage)
		{
			return;
		}
		
		foreach (GameObject menu in menuList)
		{
			Dictionary<Text, string> menuTexts_ = menuTexts[menu.GetInstanceID()];
			
			foreach (Text txt in menu.transform.GetComponentsInChildren<Text>(true))
			{
				// The key is "/MenuController/" plus the menu's name, for example
				// "/MenuController/PauseMenu". Each Text must have existed when startLanguage ran,
				// or the lookup of its original string throws.
				string key = "/MenuController/" + menu.name;
				txt.text = DorteTor.L.t(key, menuTexts_[txt]);
			}
		}

		menuLanguage = DorteTor.L.selectedLanguage;
	}
}
