/*
 * Wires the main menu's buttons to navigation. Play opens level select and loads the background
 * map, garage and settings open their panels through the shared menu controller, quit exits the
 * application, and the Facebook and Twitter buttons open web pages. The button references come
 * from the inspector or from editor_start, and they must be set before Start adds the listeners.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour, MenuController.MenuInterface
{
	public Button startButton;
	public Button garageButton;
	public Button settingsButton;
	public Button quitButton;
	public Button facebookButton;
	public Button twitterButton;
	
	
	
	public
	void editor_start()
	{
		// Paths are relative to this object; if a child is missing, Find returns null and
		// GetComponent throws.
		startButton = transform.Find("FooterMenu/Play").GetComponent<Button>();
		garageButton = transform.Find("FooterMenu/Garage").GetComponent<Button>();
		settingsButton = transform.Find("FooterMenu/Settings").GetComponent<Button>();
		quitButton = transform.Find("FooterMenu/Quit").GetComponent<Button>();
		facebookButton = transform.Find("Facebook").GetComponent<Button>();
		twitterButton = transform.Find("Twitter").GetComponent<Button>();
	}
	
	public
	void updateValues(GameObject backMenu)
	{
	}

	void Start()
	{
		startButton.onClick.AddListener(()=>
		{
			GameSession.menuController.showLevelSelectMenu(true);
		});
		
		garageButton.onClick.AddListener(()=>
		{
			GameSession.menuController.showGarageMenu();
		});
		
		settingsButton.onClick.AddListener(()=>
		{
			GameSession.menuController.showSettingsMenu();
		});
		
		quitButton.onClick.AddListener(()=>
		{
			Application.Quit();
		});
		facebookButton.onClick.AddListener(()=>
		{
			Application.OpenURL("https://www.facebook.com/dortetor");
		});
		
		twitterButton.onClick.AddListener(()=>
		{
			Application.OpenURL("https://www.twitter.com/zallalingaming");
		});
	}
}
