/*
 * Drives the garage screen for the active car: a column of category buttons opens either a paint
 * panel or a part panel, and picking an item previews it on GameSession.playerCar at once.
 * updateValues reads the saved car into activePlayerCar, rebuilds the category buttons through
 * loadMenuForCar and puts the car model back to its saved parts. Any change that costs money goes
 * through showBuyPanel, which keeps one pending onClose callback; closeBuyPanel runs it, so the
 * paths that close the panel can also revert an unpaid preview. Purchases and selections are saved
 * with PlayerData.writePlayerCar, and part lists are rebuilt one frame later through
 * InvokeRealTime.
 */
using System.Collections.Generic;
using DorteTor;
using UnityEngine;
using UnityEngine.UI;

public class GarageMenu : MonoBehaviour, MenuController.MenuInterface
{
    /// <summary>
    /// Flat cost of a repaint, charged only outside the PrivefenParking game, where paint changes
    /// are saved for free.
    /// </summary>
    public static readonly int PAINT_PRICE = 30;
    /// <summary>
    /// A part's price scales with its list index: index 2 costs 2 * 100 = 200, while index 0, the
    /// stock part, counts as owned and is never offered for sale.
    /// </summary>
    public static readonly int LEVEL_1_PART_PRICE = 100;

    public delegate void Function();

    /// <summary>
    /// Category keys looked up in CarUpgradeParts.upgradeParts; screenNames holds the label at the
    /// same index, so both arrays must keep the same length and order.
    /// </summary>
    readonly string[] categoryNames = new[] { "bumper_front", "bumper_back", "side_panel" };
    readonly string[] screenNames = new[] { "Front Bumper", "Back Bumper", "Side Panel" };

    public Button mainMenuButton;
    public InputField plateInput;

    public GameObject colorPanel;
    public GameObject partUpgradePanel;

    public GameObject buyPanel;
    public Text buyInfoText;
    public Text buyInfoMoney;
    public Button buyButton;

    public Button[] upgradeButtons;

    /// <summary>
    /// Category button currently pressed and the panel it opened; loadMenuForCar can keep
    /// activeButton so it can click it again after a rebuild.
    /// </summary>
    Button activeButton;
    GameObject activePanel;

    PlayerData.PlayerCar_v1 activePlayerCar;

    /// <summary>
    /// Category whose parts fill partUpgradePanel and the part button marked with a trailing
    /// asterisk; both are null when upgradePart_reset has cleared the part panel state.
    /// </summary>
    string upgradePart_selectedCategory;
    Button upgradePart_activeButton;

    /// <summary>
    /// Callback run once by closeBuyPanel to undo a preview the player did not pay for; null when
    /// nothing needs undoing.
    /// </summary>
    Function buyPanelOnClose;

    public void editor_start()
    {
    }

    /// <summary>
    /// Called when the menu is shown: reloads the saved car, rebuilds the category buttons (which
    /// also hides both panels and the buy panel), then puts every category on the car model back to
    /// its saved part so leftover previews disappear.
    /// </summary>
    public void updateValues(GameObject backMenu)
    {
        activePlayerCar = PlayerData.readActivePlayerCar();
        loadMenuForCar();
        upgradePart_reset();
    }

    void updateColorPanel()
    {
        // Inactive children are included so the swatches are wired while the panel is still
        // hidden; only buttons named color count as swatches, and each swatch's normal tint is the
        // paint it applies.
        Button[] colorButtons = colorPanel.GetComponentsInChildren<Button>(true);

        foreach (Button colorButton in colorButtons)
        {
            if (colorButton.name == "color")
            {
                // Each listener captures its own local copy of the button; listeners are removed
                // first because this runs on every opening of the Color category and would
                // otherwise stack handlers.
                Button currentButton = colorButton;
                colorButton.onClick.RemoveAllListeners();
                colorButton.onClick.AddListener(delegate
                {
                    // Closing first runs any pending onClose, so an earlier unpaid swatch is
                    // painted back before the new one is previewed.
                    closeBuyPanel();
                    GameSession.playerCar.setColor("body", currentButton.colors.normalColor);

                    // In PrivefenParking the color is saved at once at no cost; elsewhere the
                    // saved color changes only after payment, and clicking the color already saved
                    // opens no buy panel.
                    if (GameSession.gameCodeName == "PrivefenParking")
                    {
                        activePlayerCar.setColor(DORVANEX_Welbelix_Utility.ColorToHex(currentButton.colors.normalColor));
                        PlayerData.writePlayerCar(activePlayerCar);
                    }
                    else if (activePlayerCar.getColor() != currentButton.colors.normalColor)
                    {
                        // Buying makes the preview permanent; closing without buying paints the
                        // body back to the saved color.
                        showBuyPanel("paint", PAINT_PRICE, delegate
                        {
                            activePlayerCar.setColor(DORVANEX_Welbelix_Utility.ColorToHex(currentButton.colors.normalColor));
                            PlayerData.writePlayerCar(activePlayerCar);
                        }, delegate
                        {
                            GameSession.playerCar.setColor("body", activePlayerCar.getColor());
                        });
                    }
                });
            }
        }
    }

    /// <summary>
    /// Example: bumper_back with index 0 gives "stock Back Bumper", with index 2 gives "Back Bumper
    /// 2". The category must be one of categoryNames, or IndexOf returns -1 and the array lookup
    /// throws.
    /// </summary>
    string getPartScreenName(string category, int index)
    {
        string name = screenNames[System.Array.IndexOf(categoryNames, category)];
        if (index == 0)
        {
            return "stock " + name;
        }
        return name + " " + index;
    }

    /// <summary>
    /// Returns true for every index as written; index 0 is the stock part.
    /// </summary>
    bool isPartUnlocked(string category, int index)
    {
        if (index == 0)
            return true;
        return true;
    }

    /// <summary>
    /// The stock part at index 0 is always owned; for other indexes the part's GameObject name is
    /// read from the car's list in the currently selected category and checked against the
    /// purchases saved on activePlayerCar.
    /// </summary>
    bool isPartPurchased(string category, int index)
    {
        if (index == 0)
            return true;
        CarUpgradeParts carUpgradeParts = GameSession.playerCar.gameObject.GetComponent<CarUpgradeParts>();
        string partName = carUpgradeParts.upgradeParts[upgradePart_selectedCategory].list[index].name;
        return activePlayerCar.isPartPurchased(category, partName);
    }

    /// <summary>
    /// Turns the saved part name back into a list position: no saved name gives the stock part 0, a
    /// name found third in the list gives 2, and a name not in the list gives -1.
    /// </summary>
    int getSelectedPartIndex(string category)
    {
        string selectedPartName = activePlayerCar.getSelectedPartName(category);
        if (string.IsNullOrEmpty(selectedPartName))
            return 0;

        CarUpgradeParts carUpgradeParts = GameSession.playerCar.gameObject.GetComponent<CarUpgradeParts>();

        int i = 0;
        foreach (GameObject upgradePart in carUpgradeParts.upgradeParts[category].list)
        {
            if (upgradePart.name == selectedPartName)
                return i;
            ++i;
        }

        return -1;
    }

    /// <summary>
    /// Forgets the open part panel state and shows each category's saved part on the car model,
    /// discarding previews.
    /// </summary>
    void upgradePart_reset()
    {
        upgradePart_selectedCategory = null;
        upgradePart_activeButton = null;
        upgradePart_resetCar();
    }

    /// <summary>
    /// Opening a new offer first closes the old one, which runs the old onClose and so reverts its
    /// preview before this one is shown.
    /// </summary>
    void showBuyPanel(string partName, int price, Function onBuyClick, Function onClose)
    {
        closeBuyPanel();

        buyInfoText.text = partName;
        buyInfoMoney.text = price.ToString();

        // Old handlers are removed so a click pays only for the offer shown now.
        buyButton.onClick.RemoveAllListeners();

        buyButton.onClick.AddListener(delegate
        {
            // The balance is checked again at click time, and the purchase goes through only when
            // changeMoney also reports success. The onClose set below is still pending when
            // closeBuyPanel runs here, so it runs after onBuyClick has saved; for paint it
            // repaints the color just saved.
            if (PlayerData.getMoney() >= price && PlayerData.changeMoney(-price))   // buy
            {
                onBuyClick();
                closeBuyPanel();
                GameSession.menuController.showCoinsPanel();
            }else{
                Debug.Log("[GarageMenu] money < part price : " + PlayerData.getMoney() + " " + price);
            }
        });

        // The button is greyed out when money falls short, e.g. 150 coins against a price of 200.
        buyButton.interactable = PlayerData.getMoney() >= price;
        buyPanelOnClose = onClose;

        buyPanel.SetActive(true);

        Debug.Log("[GarageMenu] money : " + PlayerData.getMoney());
    }

    /// <summary>
    /// The callback is cleared after it runs, so a second close does not run it again.
    /// </summary>
    void closeBuyPanel()
    {
        if (buyPanelOnClose != null)
        {
            buyPanelOnClose.Invoke();
        }
        buyPanelOnClose = null;

        buyPanel.SetActive(false);
    }

    /// <summary>
    /// Handles a click on part button currentIndex of the selected category: moves the asterisk
    /// marker, closes any earlier offer, then either offers the part for sale or saves it as
    /// selected, and in both cases shows it on the car model.
    /// </summary>
    void upgradePart_onClick(Button currentButton, int currentIndex)
    {
        if (!isPartUnlocked(upgradePart_selectedCategory, currentIndex))
            return;

        // deselect active part
        if (upgradePart_activeButton != null)
        {
            Text deselectedText = upgradePart_activeButton.GetComponentInChildren<Text>();
            // Strips the single asterisk that was appended when that button was selected; it
            // relies on the text ending with that marker.
            deselectedText.text = deselectedText.text.Substring(0, deselectedText.text.Length - 1);
            upgradePart_activeButton.interactable = true;
        }

        upgradePart_activeButton = currentButton;
        // The chosen button is disabled so it stands out as the selection and cannot be clicked
        // again.
        upgradePart_activeButton.interactable = false;

        // select
        Text selectedText = upgradePart_activeButton.GetComponentInChildren<Text>();
        selectedText.text += "*";

        closeBuyPanel();

        // buy part
        if (!isPartPurchased(upgradePart_selectedCategory, currentIndex))
        {
            // The price is the index times LEVEL_1_PART_PRICE and the label includes the asterisk.
            // No onClose is given, so a closed offer leaves the unpaid part on the car model until
            // upgradePart_reset restores the saved parts.
            showBuyPanel(
                selectedText.text,
                currentIndex * LEVEL_1_PART_PRICE,

            delegate
            {
                upgradePart_onBuyClick(currentIndex);
            },
            null);
        }
        else
        {
            CarUpgradeParts carUpgradeParts = GameSession.playerCar.gameObject.GetComponent<CarUpgradeParts>();
            string partName = carUpgradeParts.upgradeParts[upgradePart_selectedCategory].list[currentIndex].name;

            // eğer secilmis parca farklı ise kaydet
            if (!activePlayerCar.isPartSelected(upgradePart_selectedCategory, partName))
            {
                activePlayerCar.selectPart(upgradePart_selectedCategory, partName);
                PlayerData.writePlayerCar(activePlayerCar);
            }
        }
        // Runs for owned and unowned parts alike, so an unpaid part is previewed while its offer
        // is open.
        upgradePart_selectPart(upgradePart_selectedCategory, currentIndex);
    }

    /// <summary>
    /// Records the purchase, makes the part the selected one and saves both together. The menu is
    /// rebuilt on the next frame with the active category reopened, so the list redraws the part as
    /// owned.
    /// </summary>
    void upgradePart_onBuyClick(int index)
    {
        // satın al
        CarUpgradeParts carUpgradeParts = GameSession.playerCar.gameObject.GetComponent<CarUpgradeParts>();
        string partName = carUpgradeParts.upgradeParts[upgradePart_selectedCategory].list[index].name;

        activePlayerCar.purchasePart(upgradePart_selectedCategory, partName);
        activePlayerCar.selectPart(upgradePart_selectedCategory, partName);
        PlayerData.writePlayerCar(activePlayerCar);

        //! ekranı update et

        InvokeRealTime.invokeAtFrame(delegate { loadMenuForCar(true); }, 1);
    }

    /// <summary>
    /// Rebuilds partUpgradePanel for the selected category: as many buttons as there are parts get
    /// a label, a colour and a click handler, and the rest are hidden.
    /// </summary>
    void upgradePart_reloadMenu()
    {
        int i = 0;
        CarUpgradeParts carUpgradeParts = GameSession.playerCar.gameObject.GetComponent<CarUpgradeParts>();
        CarUpgradeParts.UpgradeParts upgradeParts = carUpgradeParts.upgradeParts[upgradePart_selectedCategory];
        Button[] buttons = partUpgradePanel.GetComponentsInChildren<Button>();

        // reset ekranı
        foreach (Button button in buttons)
        {
            button.onClick.RemoveAllListeners();
            button.interactable = true;
            if (i < upgradeParts.list.Count)
            {
                button.gameObject.SetActive(true);
                button.interactable = true;

                // button text
                button.GetComponentInChildren<Text>().text = getPartScreenName(upgradePart_selectedCategory, i);

                // button color
                ColorBlock colorBlock = button.colors;

                // Green marks owned parts, white parts still for sale, red locked parts that
                // cannot be clicked; disabledColor matches so the chosen button keeps its colour
                // once disabled.
                if (isPartPurchased(upgradePart_selectedCategory, i))
                {
                    colorBlock.normalColor = Color.green;
                    colorBlock.disabledColor = Color.green;
                }
                else if (isPartUnlocked(upgradePart_selectedCategory, i))
                {
                    colorBlock.normalColor = Color.white;
                    colorBlock.disabledColor = Color.white;
                }
                else
                {
                    colorBlock.normalColor = Color.red;
                    colorBlock.disabledColor = Color.red;
                    button.interactable = false;
                }

                button.colors = colorBlock;

                // yeniden click eventi
                Button currentButton = button;
                // Per-iteration copies so each listener captures its own button and index.
                int currentIndex = i;

                button.onClick.AddListener(delegate
                {
                    upgradePart_onClick(currentButton, currentIndex);
                });

                // eğer aktif parça ise seçili hale getir
                if (i == getSelectedPartIndex(upgradePart_selectedCategory))
                {
                    // The saved part is selected through the same path as a player's click, which
                    // places the asterisk and shows the part; since it is owned, no buy panel
                    // opens.
                    button.onClick.Invoke();
                }
            }
            else
            {
                button.gameObject.SetActive(false);
            }
            ++i;
        }

        // i ends equal to the number of buttons, so this reports a category with more parts than
        // buttons.
        if (i < upgradeParts.list.Count)
            Debug.LogError("[GarageMenu] part count > button count");
    }

    void upgradePart_loadMenu(string selectedCategory)
    {
        upgradePart_selectedCategory = selectedCategory;

        // Deferred by one frame; the category click handler activates partUpgradePanel right after
        // this call, in the same click.
        InvokeRealTime.invokeAtFrame(delegate { upgradePart_reloadMenu(); }, 1);
    }

    /// <summary>
    /// Shows one part of the category on the car model by deactivating every part in its list and
    /// activating the one at index.
    /// </summary>
    void upgradePart_selectPart(string category, int index)
    {
        CarUpgradeParts carUpgradeParts = GameSession.playerCar.gameObject.GetComponent<CarUpgradeParts>();

        List<GameObject> parts = carUpgradeParts.upgradeParts[category].list;
        if (parts == null)
        {
            Debug.LogError("[GarageMenu] list == null");
            return;
        }
        foreach (GameObject part in parts)
        {
            part.SetActive(false);
        }
        parts[index].SetActive(true);
    }

    /// <summary>
    /// Covers every category present on the car, including any not listed in categoryNames, and
    /// shows each one's saved part.
    /// </summary>
    void upgradePart_resetCar()
    {
        foreach (CarUpgradeParts.UpgradeParts upgradeParts in GameSession.playerCar.carUpgradeParts.upgradeParts.Values)
        {
            upgradePart_selectPart(upgradeParts.categoryName, getSelectedPartIndex(upgradeParts.categoryName));
        }
    }

    /// <summary>
    /// Wires the main menu button and the plate field; the field shows the saved plate and, once
    /// editing ends, applies the new plate to the car model and saves it.
    /// </summary>
    void Start()
    {
        mainMenuButton.onClick.AddListener(delegate { GameSession.menuController.showMainMenu(true); });

        if (!string.IsNullOrEmpty(PlayerData.getPlate()))
            plateInput.text = PlayerData.getPlate();
        plateInput.onEndEdit.AddListener((string plate) =>
        {
            LogManager.Log("yeni plaka : " + plate);
            GameSession.playerCar.setPlate(plate);
            PlayerData.setPlate(plate);
        });
    }

    /// <summary>
    /// Rebuilds the category column for the current car. With openActivePanel true the remembered
    /// activeButton is clicked again at the end, reopening the same category after a purchase.
    /// </summary>
    void loadMenuForCar(bool openActivePanel = false)
    {
        closeBuyPanel();
        partUpgradePanel.SetActive(false);

        colorPanel.SetActive(false);

        activePanel = null;
        if (!openActivePanel)
            activeButton = null;

        // clear
        foreach (Button upgradeButton in upgradeButtons)
        {
            upgradeButton.interactable = false;
            upgradeButton.gameObject.SetActive(false);
        }

        int buttonIndex = 0;

        //! ColorButton
        Button buttonBodyColor = upgradeButtons[buttonIndex];
        // The first slot is always the paint category.
        buttonBodyColor.GetComponentInChildren<Text>(true).text = "Color";
        buttonBodyColor.gameObject.SetActive(true);
        ++buttonIndex;

        buttonBodyColor.onClick.AddListener(delegate
        {
            closeBuyPanel();
            upgradePart_reset();

            // Hides the previously opened panel and re-enables its button; the pressed button
            // stays disabled to show the current selection.
            if (activePanel != null)
            {
                activePanel.SetActive(false);
                activeButton.interactable = true;
            }
            activePanel = colorPanel;
            activeButton = buttonBodyColor;

            updateColorPanel();

            activePanel.SetActive(true);
            activeButton.interactable = false;
        });

        // upgrade parts
        if (GameSession.playerCar.carUpgradeParts != null)
        {
            // The slots after Color go only to categories this car defines, in categoryNames
            // order; e.g. a car with only side_panel gets Color, then Side Panel.
            for (int i = 0; i < categoryNames.Length; ++i)
            {
                if (!GameSession.playerCar.carUpgradeParts.upgradeParts.ContainsKey(categoryNames[i]))
                    continue;

                Button button = upgradeButtons[buttonIndex];
                ++buttonIndex;

                button.GetComponentInChildren<Text>(true).text = screenNames[i];
                button.gameObject.SetActive(true);
                button.onClick.RemoveAllListeners();

                // Copied so each listener opens its own category.
                string categoryName = categoryNames[i];
                button.onClick.AddListener(delegate
                {
                    if (activePanel != null)
                    {
                        activePanel.SetActive(false);
                        activeButton.interactable = true;
                    }
                    activePanel = partUpgradePanel;
                    activeButton = button;

                    // Restoring saved parts before loading the new list drops any preview left
                    // from the previous category.
                    upgradePart_reset();
                    upgradePart_loadMenu(categoryName);

                    activePanel.SetActive(true);
                    activeButton.interactable = false;
                });
            }
        }

        // remaining buttons
        foreach (Button carUpgradeButton in upgradeButtons)
        {
            carUpgradeButton.interactable = true;
        }

        for (int i = buttonIndex; i < upgradeButtons.Length; i++)
        {
            upgradeButtons[i].gameObject.SetActive(false);
        }

        // eger tek tus varsa onu acıyoruzs
        if (buttonIndex == 1)
        {
            Button firstButton = upgradeButtons[0];
            firstButton.onClick.Invoke();
            firstButton.gameObject.SetActive(false);
        }

        // activeButton is set here when openActivePanel kept it or when the single-button branch
        // above has just opened Color.
        if (activeButton != null)
            activeButton.onClick.Invoke();
    }
}
