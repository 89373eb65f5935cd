/*
 * Lays levels out as pages over a fixed set of buttons and maps each button to a level index from
 * the page number. editor_start collects the buttons named level, orders them by the number
 * printed on each and styles their stars. Start wires each button, the page arrows and the main
 * menu button, and updateButtons redraws the current page: locked levels are disabled and
 * starless, unlocked ones show the player's stars, and slots past the last level are hidden.
 */
using DorteTor;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectMenu : MonoBehaviour, MenuController.MenuInterface
{
    int levelCount { get { return LevelInfo.l.Length; } }
    /// <summary>
    /// Ceiling division: with 25 levels and 12 buttons, (25 - 1) / 12 + 1 = 3 pages.
    /// </summary>
    int pageCount { get { return (levelCount - 1) / levelButtons.Length + 1; } }

    public Texture2D levelButtonStarTexture;
    public Button mainMenuButton;

    public Button[] levelButtons;
    public Text[] levelButtons_levelNumText;
    public GameObject[] levelButtons_star1;
    public GameObject[] levelButtons_star2;
    public GameObject[] levelButtons_star3;
    public Button previousPageButton;
    public Button nextPageButton;

    /// <summary>
    /// Zero-based page on screen; updateButtons disables the arrow at either end, keeping it
    /// between 0 and pageCount - 1.
    /// </summary>
    public int currentPage;

    public void editor_start()
    {
        //! mainMenuButton
        mainMenuButton = transform.FindChild("mainMenuButton").GetComponent<Button>();

        // next previous button
        nextPageButton = transform.FindChild("nextPageButton").GetComponent<Button>();
        previousPageButton = transform.FindChild("previousPageButton").GetComponent<Button>();

        // levelButtonCount
        int levelButtonCount = 0;
        // Only active descendant buttons are gathered; the number named level sizes all five
        // arrays.
        Button[] buttons = transform.GetComponentsInChildren<Button>();
        foreach (Button button in buttons)
            if (button.name == "level")
                ++levelButtonCount;

        // initialize
        levelButtons = new Button[levelButtonCount];
        levelButtons_levelNumText = new Text[levelButtonCount];
        levelButtons_star1 = new GameObject[levelButtonCount];
        levelButtons_star2 = new GameObject[levelButtonCount];
        levelButtons_star3 = new GameObject[levelButtonCount];

        //! edit levelbuttons
        foreach (Button button in buttons)
        {
            if (button.name == "level")
            {
                // A button's slot is its LevelNum text minus one, so the labels must run 1 to N
                // without gaps or repeats, or slots stay null or the index falls out of range.
                int index = int.Parse(button.transform.FindChild("LevelNum").GetComponent<Text>().text) - 1;
                levelButtons[index] = button;
                levelButtons_levelNumText[index] = button.transform.FindChild("LevelNum").GetComponent<Text>();
                levelButtons_star1[index] = button.transform.FindChild("Star1").gameObject;
                levelButtons_star2[index] = button.transform.FindChild("Star2").gameObject;
                levelButtons_star3[index] = button.transform.FindChild("Star3").gameObject;

                RawImage starImage1 = button.transform.FindChild("Star1").GetComponent<RawImage>();
                RawImage starImage2 = button.transform.FindChild("Star2").GetComponent<RawImage>();
                RawImage starImage3 = button.transform.FindChild("Star3").GetComponent<RawImage>();

                // All three stars share one texture and a yellow tint.
                starImage3.texture = starImage2.texture = starImage1.texture = levelButtonStarTexture;
                starImage3.color = starImage2.color = starImage1.color = Color.yellow;
            }
        }
    }

    public void updateValues(GameObject backMenu)
    {
    }

    void Start()
    {
        Timer.start("LevelSelectMenu.Start()");
        LogManager.Log("LevelSelectMenu.Start");

        // level buttons onClick
        for (int i = 0; i < levelButtons.Length; i++)
        {
            // Copied so each listener keeps its own slot; the level is worked out at click time
            // from the current page, e.g. slot 3 on page 2 with 12 buttons is level index 3 + 24 =
            // 27.
            int iCopy = i;
            levelButtons[i].onClick.AddListener(delegate
            {
                int realLevelIndex = iCopy + currentPage * levelButtons.Length;
                LogManager.Log("[LevelSelectMenu] load level : " + (iCopy + 1));
                GameSession.loadLevel(realLevelIndex);
                GameSession.menuController.showLevelStartMenu();
            });
        }

        // back
        mainMenuButton.onClick.AddListener(delegate { GameSession.menuController.showMainMenu(true); });

        // next previous
        nextPageButton.onClick.AddListener(delegate
        {
            ++currentPage;
            updateButtons();
        });
        previousPageButton.onClick.AddListener(delegate
        {
            --currentPage;
            updateButtons();
        });

        updateButtons();

        Timer.stop("LevelSelectMenu.Start()", true, false);
    }

    public void updateButtons()
    {
        if (currentPage == 0)
        {
            previousPageButton.interactable = false;
        }
        else
        {
            previousPageButton.interactable = true;
        }

        int buttonCount;

        // On the last page only the remaining levels get buttons: 25 levels, 12 buttons, page 2
        // gives 25 - 24 = 1.
        if (currentPage == pageCount - 1)
        {
            nextPageButton.interactable = false;
            buttonCount = levelCount - currentPage * levelButtons.Length;
        }
        else
        {
            nextPageButton.interactable = true;
            buttonCount = levelButtons.Length;
        }

        for (int i = 0; i < buttonCount; ++i)
        {
            int realLevelIndex = i + currentPage * levelButtons.Length;

            levelButtons_levelNumText[i].text = "" + LevelInfo.getLevelName(realLevelIndex);
            levelButtons[i].gameObject.SetActive(true);

            // A locked level cannot be clicked and shows no stars, whatever LevelInfo holds for
            // it.
            if (LevelInfo.isLevelLocked(realLevelIndex))
            {
                levelButtons[i].GetComponent<Button>().interactable = false;
                levelButtons_star1[i].SetActive(false);
                levelButtons_star2[i].SetActive(false);
                levelButtons_star3[i].SetActive(false);
            }
            else
            {
                levelButtons[i].GetComponent<Button>().interactable = true;
                int playerStarCount = LevelInfo.getPlayerStarCount(realLevelIndex);
                levelButtons_star3[i].SetActive(playerStarCount == 3);
                levelButtons_star2[i].SetActive(playerStarCount >= 2);
                levelButtons_star1[i].SetActive(playerStarCount >= 1);
            }
        }


        // Unused slots are hidden; a later page that needs them shows them again.
        for (int i = buttonCount; i < levelButtons.Length; ++i)
        {
            levelButtons[i].gameObject.SetActive(false);
        }
    }

}
