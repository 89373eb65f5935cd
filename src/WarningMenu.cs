/*
 * Warning panel whose header, info and button texts are public fields for other code to fill. OK
 * runs the onOKButton callback if one is set, and pressing it does not close the panel by itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class WarningMenu : MonoBehaviour, MenuController.MenuInterface
{
	public Button OKButton;
	public Text OKButtonText;
	public Text infoText;
	public Text headerText;
	
	public delegate void VoidFunction();
	public VoidFunction onOKButton;
	
	public
	void editor_start()
	{
		OKButton = transform.FindChild("OKButton").GetComponent<Button>();
		OKButtonText = transform.FindChild("OKButton/Text").GetComponent<Text>();
		infoText = transform.FindChild("infoText").GetComponent<Text>();
		headerText = transform.FindChild("headerText").GetComponent<Text>();
	}
	
	public
	void updateValues(GameObject backMenu)
	{
	}
	
	void Start()
	{
		OKButton.onClick.AddListener(()=>{
			if (onOKButton != null)
			{
				onOKButton();
			}
		});
	}
}
