/*
 * Shows the pre-level screen: setLevelInfo writes the level's name, best time and earned stars and
 * enables the previous and next arrows. The arrows change the loaded level through GameSession and
 * reopen this menu, the start button begins play, and updateValues loads the best scores panel for
 * GameSession.currentLevel.
 */
using UnityEngine;
using UnityEngine.UI;
using DorteTor;

public class LevelStartMenu : MonoBehaviour, MenuController.MenuInterface {

    public Button startButton;
    public Button mainMenuButton;
    public Button changeLevelButton;
    public Button nextLevelButton;
    public Button previousLevelButton;
    public Text levelNameText;
    public Text bestTimeText;
    public GameObject starPanel;
    public GameObject star1;
    public GameObject star2;
    public GameObject star3;
    public BestScoresPanel bestScoresPanel;
	
	// Use this for initialization
	void Start ()
    {
        startButton.onClick.AddListener(delegate
        {
            GameSession.menuController.startGame_afterNextFrame();
        });

        mainMenuButton.onClick.AddListener(delegate
        {
            GameSession.menuController.showMainMenu(true);
        });

        changeLevelButton.onClick.AddListener(delegate
        {
            GameSession.menuController.showLevelSelectMenu(true);
        });

        nextLevelButton.onClick.AddListener(delegate
        {
            GameSession.loadNextLevel();
            GameSession.menuController.showLevelStartMenu();
        });

        previousLevelButton.onClick.AddListener(delegate
        {
            GameSession.loadPrevLevel();
            GameSession.menuController.showLevelStartMenu();
        });
    }

    public void editor_start()
    {
    }

    public void updateValues(GameObject backMenu)
    {
        bestScoresPanel.loadWithQueue(GameSession.currentLevel);
    }

    public void setLevelInfo(int levelIndex)
    {
        string levelName = LevelInfo.getLevelName(levelIndex);
        int starCount = LevelInfo.getPlayerStarCount(levelIndex);
        // A best time of 0 is taken as no record, and the best-time line is then left blank.
        float bestTime = LevelInfo.getPlayerBestTime(levelIndex);

        // button next previous
        previousLevelButton.interactable = (levelIndex != 0);
        // Next is enabled only when the following level is unlocked; the first level, index 0, has
        // no previous.
        nextLevelButton.interactable = !LevelInfo.isLevelLocked(levelIndex+1);
        
        // level name
        LevelInfo levelInfo = LevelInfo.l[levelIndex];
        levelNameText.text = L.t("Level") + " : " + levelName;

        // best time
        if (bestTime == 0)
            bestTimeText.text = "";
        else
            bestTimeText.text = string.Format(L.t("Best") + " : {0:0.00}", bestTime);

        // star count
        star3.SetActive(starCount == 3);
        star2.SetActive(starCount >= 2);
        star1.SetActive(starCount >= 1);
        // The star panel is hidden entirely for a level with no stars; with 1 star only star1
        // shows inside it.
        starPanel.SetActive(starCount > 0);
    }
}
