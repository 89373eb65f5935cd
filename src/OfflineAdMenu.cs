/*
 * Offline ad panel. The exit button tells the ad utility that the offline ad was closed and then
 * closes the active menu, while the ad button opens a Google Play store page with
 * Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;

public class OfflineAdMenu : MonoBehaviour, MenuController.MenuInterface
{
	public Button exitButton;
	public Button adButton;
	
	public
	void editor_start()
	{
		exitButton = transform.FindChild("exitButton").GetComponent<Button>();
		adButton = transform.FindChild("adButton").GetComponent<Button>();
	}
	
	public
	void updateValues(GameObject backMenu)
	{
	}
	
	void Start()
	{
		exitButton.onClick.AddListener(()=>
		{			
			GameSession.adUtility.oflineAdOnClose();
			GameSession.menuController.closeActiveMenu();
		});
		
		adButton.onClick.AddListener(()=>
		{
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.fenrolix.monstertruckarena");
		});
	}
}
