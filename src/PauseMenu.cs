/*
 * Pause panel. MenuController.showPauseMenu calls setValues with the current level before showing
 * it, so the header shows that level's name. Continue resumes play after the deferred menu close,
 * retry reloads the current level and then resumes, exit goes to the main menu, and settings opens
 * the settings panel with this panel as its back menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour, MenuController.MenuInterface
{
	public Button continueButton;
	public Button exitToMainMenuButton;
	public Button retryButton;
	public Button settingsButton;
	
	public Text levelNoText;
	
	
	public
	void editor_start()
	{
		continueButton = transform.FindChild("continueButton").GetComponent<Button>();
		exitToMainMenuButton = transform.FindChild("exitToMainMenuButton").GetComponent<Button>();
		retryButton = transform.FindChild("retryButton").GetComponent<Button>();
		settingsButton = transform.FindChild("settingsButton").GetComponent<Button>();

		levelNoText = transform.FindChild("levelNoText").GetComponent<Text>();
	}
	
	public
	void updateValues(GameObject backMenu)
	{
	}
	
	void Start()
	{
		continueButton.onClick.AddListener(()=>
		{
			GameSession.menuController.startGame_afterNextFrame();
		});
		
		exitToMainMenuButton.onClick.AddListener(()=>
		{
			GameSession.menuController.showMainMenu(true);
		});
		
		retryButton.onClick.AddListener(()=>
		{
			GameSession.loadLevel(GameSession.currentLevel);
			
			GameSession.menuController.startGame_afterNextFrame();
		});
		
		settingsButton.onClick.AddListener(()=>
		{
			// Passing this object makes the settings back button return here and keeps the level's
			// background map loaded.
			GameSession.menuController.showSettingsMenu(gameObject);
		});
	}
	
	public
	void setValues(int levelIndex)
	{
		levelNoText.text = LevelInfo.getLevelName(levelIndex);
	}
}
