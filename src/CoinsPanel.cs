/*
 * Shows the panel with the player's money, read fresh on each show call; hide only deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinsPanel : MonoBehaviour {

	public Text coinsText;

	public void show(){

		coinsText.text = PlayerData.getMoney().ToString();
		gameObject.SetActive (true);
	}

	public void hide(){
		gameObject.SetActive (false);
	}

}
