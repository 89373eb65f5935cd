/*
 * Shows the result screen after a level: setValues fills in the best and new times, the level name
 * and up to three stars, and startAnimation passes a star count to the StarSystem on StarPanel.
 * Its buttons go on to the next level, replay the current one, or return to level select or the
 * main menu through GameSession.
 */
using UnityEngine;
using UnityEngine.UI;
using DorteTor;

public class LevelEndMenu : MonoBehaviour, MenuController.MenuInterface {

    public Button nextLevelButton;
    public Button retryButton;
    public Button levelSelectButton;
    public Button mainMenuButton;
    public Text TimeText_best;
    public Text TimeText_new;
    public Text levelNoText;
    public GameObject star1;
    public GameObject star2;
    public GameObject star3;
    public StarSystem starSystem;
    public BestScoresPanel bestScoresPanel;

    public void editor_start()
    {
        // Each reference is found by child name; if a child is renamed, FindChild returns null and
        // the GetComponent call on it throws.
        nextLevelButton = transform.FindChild("nextLevelButton").GetComponent<Button>();
        retryButton = transform.FindChild("retryButton").GetComponent<Button>();
        levelSelectButton = transform.FindChild("levelSelectButton").GetComponent<Button>();
        mainMenuButton = transform.FindChild("mainMenuButton").GetComponent<Button>();
        TimeText_best = transform.FindChild("TimeText_best").GetComponent<Text>();
        TimeText_new = transform.FindChild("TimeText_new").GetComponent<Text>();
        levelNoText = transform.FindChild("levelNoText").GetComponent<Text>();
        star1 = transform.FindChild("StarPanel/Star1").gameObject;
        star2 = transform.FindChild("StarPanel/Star2").gameObject;
        star3 = transform.FindChild("StarPanel/Star3").gameObject;
        starSystem = transform.FindChild("StarPanel").GetComponent<StarSystem>();
        bestScoresPanel = transform.FindChild("BestScoresPanel").GetComponent<BestScoresPanel>();
    }

    public void updateValues(GameObject backMenu)
    {
    }

    void Start()
    {
        nextLevelButton.onClick.AddListener(delegate
        {
            GameSession.loadNextLevel();
            GameSession.menuController.showLevelStartMenu();
        });
        retryButton.onClick.AddListener(delegate
        {
            // Reloads the same level and starts play directly instead of going through the level
            // start menu.
            GameSession.loadLevel(GameSession.currentLevel);

            GameSession.menuController.startGame_afterNextFrame();
        });
        levelSelectButton.onClick.AddListener(delegate { GameSession.menuController.showLevelSelectMenu(true); });
        mainMenuButton.onClick.AddListener(delegate
        {
            GameSession.menuController.showMainMenu(true);
        });
    }

    public void setValues(int levelIndex, int starCount, float time)
    {
        starSystem.reset();

        // Times are shown with two decimals, e.g. 12.3456 as 12.35; the best time is read from
        // LevelInfo, not taken from the time passed in.
        TimeText_best.text = string.Format(L.t("Best") + " : {0:0.00}", LevelInfo.getPlayerBestTime(levelIndex));
        TimeText_new.text = string.Format(L.t("NewScore", "New") + " : {0:0.00}", time);
        // Stars light up in order: a starCount of 2 shows star1 and star2, and star3 shows only at
        // exactly 3.
        star1.SetActive(starCount >= 1);
        star2.SetActive(starCount >= 2);
        star3.SetActive(starCount == 3);
        levelNoText.text = LevelInfo.getLevelName(levelIndex);
    }

    public void startAnimation(int starCount)
    {
        // The StarSystem is fetched from StarPanel at call time and given the count to animate.
        StarSystem starSystem = transform.FindChild("StarPanel").GetComponent<StarSystem>();
        starSystem.startAnimation(starCount);
    }

    public void disableAnimation()
    {
        starSystem.disableAnimation();
    }
}
