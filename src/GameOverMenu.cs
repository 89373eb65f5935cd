/*
 * Ties the game-over panel to the session: editor_start looks up its buttons and texts by child
 * name, Start attaches click handlers that reload the current level, record a skip and load the
 * next level, or open the level select or main menu through GameSession.menuController, and
 * setValues fills the texts for a given level. setValues writes through the fields, so they must
 * be assigned before it is called.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown when a run fails; shows the reason and the level and offers retry, skip level (after
/// enough failures), level select and main menu.
/// </summary>
public class GameOverMenu : MonoBehaviour, MenuController.MenuInterface
{
	public Button retryButton;
	public Button skipLevelButton;
	public Button levelSelectButton;
	public Button mainMenuButton;
	
	public Text reasonText;
	public Text levelNoText;
	
	
	public
	void editor_start()
	{
		// FindChild gives null for a missing name, so a renamed child makes the GetComponent call
		// throw a NullReferenceException.
		retryButton = transform.FindChild("retryButton").GetComponent<Button>();
		skipLevelButton = transform.FindChild("skipLevelButton").GetComponent<Button>();
		levelSelectButton = transform.FindChild("levelSelectButton").GetComponent<Button>();
		mainMenuButton = transform.FindChild("mainMenuButton").GetComponent<Button>();

		reasonText = transform.FindChild("reasonText").GetComponent<Text>();
		levelNoText = transform.FindChild("levelNoText").GetComponent<Text>();
	}
	
	public
	void updateValues(GameObject backMenu)
	{
	}
	
	void Start()
	{
		retryButton.onClick.AddListener(()=>
		{
			GameSession.loadLevel(GameSession.currentLevel);
			
			GameSession.menuController.startGame_afterNextFrame();
		});
		
		skipLevelButton.onClick.AddListener(()=>
		{
			// The "skip" stat unlocks the next level (LevelInfo.isLevelLocked).
			LevelInfo.increasePlayerLevelStat("skip", GameSession.currentLevel);
			GameSession.loadNextLevel();
			GameSession.menuController.showLevelStartMenu();
		});
		
		levelSelectButton.onClick.AddListener(()=>
		{
			GameSession.menuController.showLevelSelectMenu(true);
		});
		
		mainMenuButton.onClick.AddListener(()=>
		{
			GameSession.menuController.showMainMenu(true);
		});
	}
	
	public
	void setValues(int levelIndex, string text)
	{
		reasonText.text = text;
		levelNoText.text = LevelInfo.getLevelName(levelIndex);
		// The skip button is hidden unless LevelInfo.isSkipAvailable allows it for this level
		// index.
		skipLevelButton.gameObject.SetActive(LevelInfo.isSkipAvailable(levelIndex));
	}
}
