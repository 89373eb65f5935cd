/*
 * Settings panel for sound and graphics. updateValues stores the panel to return to, and updateGui
 * copies GameSettings into the controls. When a graphics control changes, the active panel is
 * hidden behind the loading panel, the new setting is applied on frame 2 and the controls are
 * refreshed, and the panels are restored on frame 3. A running flag for each control blocks
 * re-entry during that window.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour, MenuController.MenuInterface
{
	public Button mainMenuButton;
	public Button soundButton;

	public Image soundButton_on;
	public Image soundButton_off;

	public Slider graphicQualitySlider;
	public Text graphicQualitySelectedText;
	public Slider shadowsEnabledSlider;
	public Text shadowsEnabledSelectedText;

	public Slider shadowQualitySlider;
	public Slider antiAliasingSlider;
	public Slider lightSlider;

	public Toggle autoGraphicsConfigToggle;

	
	public
	void editor_start()
	{
		mainMenuButton = transform.FindChild("mainMenuButton").GetComponent<Button>();
		soundButton = transform.FindChild("soundButton").GetComponent<Button>();

		graphicQualitySlider = transform.FindChild("graphicQualitySlider").GetComponent<Slider>();
		graphicQualitySelectedText = transform.FindChild("graphicQualitySelectedText").GetComponent<Text>();
		shadowsEnabledSlider = transform.Find("shadowsEnabledSlider").GetComponent<Slider>();
		shadowsEnabledSelectedText = transform.FindChild("shadowsEnabledSelectedText").GetComponent<Text>();

		// These three sliders sit under a "Hidden" child and get no listeners in this class.
		shadowQualitySlider = transform.Find("Hidden/shadowQualitySlider").GetComponent<Slider>();
		antiAliasingSlider = transform.Find("Hidden/antiAliasingSlider").GetComponent<Slider>();
		lightSlider = transform.Find("Hidden/lightSlider").GetComponent<Slider>();


		autoGraphicsConfigToggle = transform.FindChild("autoGraphicsConfigToggle").GetComponent<Toggle>();
	}

	private
	void update_soundButton(bool mute)
	{
		// Exactly one icon is visible: the off image when muted, the on image otherwise.
		soundButton_off.enabled = mute;
		soundButton_on.enabled = !mute;
	}

	/// <summary>
	/// Null when opened without a back menu; otherwise the panel that the back button returns to.
	/// </summary>
	private GameObject backMenu = null;

	public
	void updateValues(GameObject backMenu = null)
	{
		this.backMenu = backMenu;
		updateGui();
	}
	
	private void updateGui()
	{
		int currentQuality_i = GameSettings.getQualityIndex();
		graphicQualitySlider.value  = currentQuality_i;
		// The manual quality and shadow controls are locked while automatic graphics configuration
		// is on.
		graphicQualitySlider.interactable = !GameSettings.autoGraphicsConfig;
		graphicQualitySelectedText.text = DorteTor.L.t("/MenuController/SettingsMenu", GameSettings.graphicQuality.ToString("G"));

		shadowsEnabledSlider.value = GameSettings.shadowsEnabled ? 1 :0;
		// Shadows can be toggled only when the current quality option has a shadow distance above
		// zero, so an option with distance 0 keeps the slider locked even with auto config off.
		shadowsEnabledSlider.interactable = !GameSettings.autoGraphicsConfig && GameSettings.graphicQualityOptions_shadowDistance[currentQuality_i] > 0;
		shadowsEnabledSelectedText.text = GameSettings.shadowsEnabled ? DorteTor.L.t("/MenuController/SettingsMenu", "Enabled"): DorteTor.L.t("/MenuController/SettingsMenu", "Disabled");

		autoGraphicsConfigToggle.isOn = GameSettings.autoGraphicsConfig;
	}


	/// <summary>
	/// Each flag stays true from a change until frame 3, and the matching listener ignores events
	/// in that time, including the one raised on frame 2 when updateGui sets the control's value.
	/// </summary>
	private bool graphicsQualtiyRunning = false;
	private bool shadowsEnabledRunning = false;
	private bool autoconfigRunning = false;
	private
	void Start()
	{
		mainMenuButton.onClick.AddListener(()=>
		{
			// A null backMenu goes to the main menu and loads its background map; otherwise the
			// stored panel, such as the pause menu, is shown directly.
			if (backMenu == null)
			{
				GameSession.menuController.showMainMenu();
			}
			else
			{
				GameSession.menuController.showMenu(backMenu);
			}
		});

		update_soundButton(GameSettings.sound_mute);
		soundButton.onClick.AddListener(()=>
		{
			bool mute = !GameSettings.sound_mute;
			GameSettings.sound_mute = mute;
			update_soundButton(mute);
		});

		graphicQualitySlider.onValueChanged.AddListener((float arg) =>
		{
			if (graphicsQualtiyRunning)
			{
				return;
			}
			
			graphicsQualtiyRunning = true;

			int index_current = GameSettings.getQualityIndex();

			// Rounded to an index into graphicQualityOptions; for example, 1.6 becomes index 2.
			int index_selected = Mathf.RoundToInt(arg);
			GameSettings.GraphicsQuality selectedQualty = GameSettings.graphicQualityOptions[index_selected];

			graphicQualitySelectedText.text = DorteTor.L.t("/MenuController/SettingsMenu", selectedQualty.ToString("G"));

			// The active panel is swapped for the loading panel at once, so the change is applied
			// while loading shows; activeMenu must not be null here or on frame 3.
			GameSession.menuController.activeMenu.SetActive(false);
			GameSession.menuController.loadingMenu.SetActive(true);
			InvokeRealTime.invokeAtFrame(() =>
			{
				// On frame 2 the quality changes between stopping and restarting graphics time
				// analytics, then scene objects and the player are updated and the controls
				// refreshed.
				GameSettings.stopGraphicsTimeAnalytics();
				GameSettings.graphicQuality = selectedQualty;
				GameSettings.startGraphicsTimeAnalytics();
				GameSession.updateObjectGraphicsQuality(true);
				GameSession.updatePlayerGraphicsQuality();


				updateGui();
			}, 2);

			InvokeRealTime.invokeAtFrame(() =>
			{
				// On frame 3 the guard is released and the loading panel is replaced by the active
				// panel again.
				graphicsQualtiyRunning = false;

				GameSession.menuController.loadingMenu.SetActive(false);
				GameSession.menuController.activeMenu.SetActive(true);
			}, 3);


		});



		shadowsEnabledSlider.onValueChanged.AddListener((float arg) =>
		{
			if (shadowsEnabledRunning)
			{
				return;
			}

			shadowsEnabledRunning = true;

			int value = Mathf.RoundToInt(arg);

			GameSession.menuController.activeMenu.SetActive(false);
			GameSession.menuController.loadingMenu.SetActive(true);
			InvokeRealTime.invokeAtFrame(() =>
			{
				GameSettings.stopGraphicsTimeAnalytics();
				// Any rounded value other than 1 counts as disabled.
				GameSettings.shadowsEnabled = value == 1;
				GameSettings.startGraphicsTimeAnalytics();
				GameSession.updateObjectGraphicsQuality(true);


				updateGui();
			}, 2);

			InvokeRealTime.invokeAtFrame(() =>
			{
				shadowsEnabledRunning = false;

				GameSession.menuController.loadingMenu.SetActive(false);
				GameSession.menuController.activeMenu.SetActive(true);
			}, 3);


		});




		autoGraphicsConfigToggle.onValueChanged.AddListener((bool selected) =>
		{
			if (autoconfigRunning)
			{
				return;
			}

			autoconfigRunning = true;

			GameSession.menuController.activeMenu.SetActive(false);
			GameSession.menuController.loadingMenu.SetActive(true);
			InvokeRealTime.invokeAtFrame(() =>
			{
				GameSettings.stopGraphicsTimeAnalytics();
				// Unlike the other two controls, this change does not call GameSession's graphics
				// update methods.
				GameSettings.autoGraphicsConfig = selected;
				GameSettings.startGraphicsTimeAnalytics();


				updateGui();
			}, 2);

			InvokeRealTime.invokeAtFrame(() =>
			{
				autoconfigRunning = false;

				GameSession.menuController.loadingMenu.SetActive(false);
				GameSession.menuController.activeMenu.SetActive(true);
			}, 3);


		});
	}
}
