/*
 * Wait panel whose cancel button runs the onCancel callback set by whoever opened it; if no
 * callback is set, pressing cancel does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaitMenu : MonoBehaviour, MenuController.MenuInterface
{
	public Button cancelButton;
	public Text infoText;
	
	
	public delegate void VoidFunction();
	public VoidFunction onCancel;
	
	
	public
	void editor_start()
	{
		cancelButton = transform.FindChild("cancelButton").GetComponent<Button>();
		infoText = transform.FindChild("infoText").GetComponent<Text>();
	}
	
	public
	void updateValues(GameObject backMenu)
	{
	}
	
	void Start()
	{
		cancelButton.onClick.AddListener(()=>{
			if (onCancel != null)
			{
				onCancel();
			}
		});
	}
}
