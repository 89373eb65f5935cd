/*
 * Controls a car model's movable trunk, hood and two front doors, and its paint. Each setXOpenness
 * blends the part's local Euler angles between a closed and an open preset by a ratio. It stores
 * that ratio in the matching field, which the isXOpen and getXOpenness methods read back.
 * process_buttons, when called each frame, toggles a part on the key-down edge of keys 5 to 8.
 * updateColor_nonPlayerCar recolors materials by name, using fixed Sahin child paths when
 * Chassis/Sahin_Body exists and otherwise scanning every renderer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DorteTor;

public class DORVANEX_CarController_BodyParts : MonoBehaviour
{
	/// <summary>
	/// Written only by the setters: 0 is closed, 1 open, and any nonzero value counts as open.
	/// </summary>
	public float trunk_openness;
	public float hood_openness;
	public float door_l_openness;
	public float door_r_openness;

	public Vector3 default_trunk_close 	= new Vector3 (-90, 0, 0);
	public Vector3 default_trunk_open 	= new Vector3 (-20, 0, 0);
	public Vector3 default_hood_close 	= new Vector3 (-90, 0, 0);
	public Vector3 default_hood_open 	= new Vector3 (-20, 0, 0);
	public Vector3 default_door_l_close = new Vector3 (-90, 0, 0);
	/// <summary>
	/// Left and right doors use opposite y angles, so they swing in mirrored directions.
	/// </summary>
	public Vector3 default_door_l_open 	= new Vector3 (-90, 60, 0);
	public Vector3 default_door_r_close = new Vector3 (-90, 0, 0);
	public Vector3 default_door_r_open 	= new Vector3 (-90, -60, 0);

	public Color body_color = Color.white;
	public Color interior_color = Color.gray;
	public Color dashboard_color = Color.gray;
	bool[] buttons_state = new bool[]{ false, false, false, false }; //trunk, hood, door_r, door_l
	/// <summary>
	/// Key order matches buttons_state and process_buttons: trunk, hood, right door, left door.
	/// </summary>
	KeyCode[] buttons = new KeyCode[]{ KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8 };


	/// <summary>
	/// Only "Interior" yields a different color; "Hood" and every other name, including unknown
	/// ones, return body_color.
	/// </summary>
	public Color getColor( string partname ) {
		// mevcut Hood ve Interior harici hersey body_color
		if( partname == "Hood") return body_color;
		if( partname == "Interior") return interior_color;

		return body_color;
	}

	// Bu yonteme gerek kalmayabiiir. CarUpgradeParts.setColor() fonk'ind kullaniyoruz
	// action idleActions icin gerekli (Policeman actionCam)
	// http://forum.unity3d.com/threads/instantiating-prefabs-change-shared-material-color-get-back-to-original-color.82218/
	// changeSharedMaterial = true => recovery of sharedMaterials
	public void updateColor_nonPlayerCar( bool changeSharedMaterial = false )
	{
		// CarUpgradeParts yoktur
		//https://docs.unity3d.com/ScriptReference/Material-color.html

		bool isSahinCar = transform.Find ("Chassis/Sahin_Body") != null;
		if (isSahinCar) {
			Dictionary<string,string[]> paths = new Dictionary<string, string[]> ();
			paths.Add ("Body", new string[]{ "Chassis/Sahin_Body" } );
			paths.Add ("Door_LF", new string[]{ "Chassis/Door_LF/Sahin_Door_LF"});
			paths.Add ("Door_RF", new string[]{ "Chassis/Door_RF/Sahin_Door_RF"});
			paths.Add ("Door_LB", new string[]{ "Chassis/Door_LB/Sahin_Door_LB"});
			paths.Add ("Door_RB", new string[]{ "Chassis/Door_RB/Sahin_Door_RB"});
			paths.Add ("Trunk", new string[]{ "Chassis/Trunk/Sahin_Trunk"});
			paths.Add ("Hood", new string[]{ "Chassis/Hood/Sahin_Hood"});

			foreach (KeyValuePair<string, string[]> entry in paths)
			{
				foreach (string path in entry.Value) {
					// Paths missing on this model are skipped, so partial Sahin variants still get
					// the parts they have.
					Transform component = transform.FindChild (path);
					if (component == null) {
						continue;
					}

					Material[] materials;
					// Writing to sharedMaterials changes the asset every renderer using it sees,
					// while materials gives this renderer its own copies.
					if (changeSharedMaterial) {
						materials = component.GetComponent<Renderer> ().sharedMaterials; //not instantiate new materials
					} else {
						materials = component.GetComponent<Renderer> ().materials;
					}

					foreach (Material material in materials) {
						// Only materials whose names start with these prefixes are recolored; all
						// others keep their color.
						if (material.name.StartsWith ("Mat_copcarvg.") || material.name.StartsWith ("etiket") || material.name.StartsWith("New Material")) {
							material.color = getColor (entry.Key);
						}
					}
				}
			}
		}
		else {			
			// The true argument includes inactive children, so hidden parts are recolored as well.
			foreach (Renderer renderer in transform.GetComponentsInChildren<Renderer>(true))
			{
				Material[] materials;

				// to fix action car
				if (changeSharedMaterial) {
					materials = renderer.GetComponent<Renderer> ().sharedMaterials; //not instantiate new materials
				} else {
					materials = renderer.GetComponent<Renderer> ().materials;
				}

				// A name matching several checks gets each color in turn, so the last match wins.
				foreach (Material material in materials) {
					if (material.name.Contains ("_Body")) {
						material.color = body_color;
					}
					if (material.name.Contains ("Modern_Dashboard")) {
						material.color = interior_color;
					}
					if (material.name.Contains ("Classical_Dashboard")) {
						material.color = dashboard_color;
					}
				}
			}
		}
	}
	
	public void setPlate(string front, string back = null)
	{
		// With one argument, both plates show the same text.
		if (back == null) {
			back = front;
		}

		// black-list
		string black_back 	= "Chassis/Bumper_B/Plate/Text";
		string black_front = "Chassis/Bumper_F/Plate/Text";


		// Both plate Text objects must exist under these paths for this to succeed.
		transform.FindChild (black_back).GetComponent<Text> ().text = back;
		transform.FindChild (black_front).GetComponent<Text> ().text = front;
	}

	Transform find_door_l()
	{
		// Tries Door_L first, then Door_LF; returns null when neither exists.
		Transform t = transform.FindChild ("Chassis/Door_L"); // origin
		if (t == null) {
			t = transform.FindChild ("Chassis/Door_LF"); // sahin
		}
		return t;
	}
	Transform find_door_r()
	{
		Transform t = transform.FindChild ("Chassis/Door_R"); // origin
		if (t == null) {
			t = transform.FindChild ("Chassis/Door_RF"); // sahin
		}
		return t;
	}

	public void setTrunkOpenness(float ratio)
	{
		Transform trunk = transform.FindChild ("Chassis/Trunk");
		if (trunk == null) {
			LogManager.Log ("ERROR: DORVANEX_CarController_MovingParts.trunk_openness");
			// The field is not updated here, so the isTrunkOpen result stays as before.
			return;
		}
		// Blends linearly between closed and open Euler angles; ratio 0.5 gives (-55, 0, 0). This
		// sets local rotation, so the part turns with the car.
		trunk.localRotation = Quaternion.Euler (ratio * default_trunk_open 
			                            + (1-ratio) * default_trunk_close);
		// The ratio is stored as given, not clamped: 2 gives (50, 0, 0), beyond the open preset.
		trunk_openness = ratio;
	}
	
	public void setHoodOpenness(float ratio)
	{
		Transform hood = transform.FindChild ("Chassis/Hood");
		if (hood == null) {
			LogManager.Log ("ERROR: DORVANEX_CarController_MovingParts.hood");
			return;
		}
		hood.localRotation = Quaternion.Euler (ratio * default_hood_open 
			                            + (1-ratio) * default_hood_close);
		hood_openness = ratio;
	}
	
	public void setDoorROpenness(float ratio)
	{
		Transform door = find_door_r ();
		if (door == null) {
			LogManager.Log ("ERROR: DORVANEX_CarController_MovingParts.Door_R");
			return;
		}
		door.localRotation = Quaternion.Euler (ratio * default_door_r_open 
			                            + (1-ratio) * default_door_r_close);
		door_r_openness = ratio;
	}
	
	public void setDoorLOpenness(float ratio)
	{
		Transform door = find_door_l ();
		if (door == null) {
			LogManager.Log ("ERROR: DORVANEX_CarController_MovingParts.Door_L");
			return;
		}
		door.localRotation = Quaternion.Euler (ratio * default_door_l_open 
			                            + (1-ratio) * default_door_l_close);
		door_l_openness = ratio;
	}
	

	
	public bool isTrunkOpen()
	{
		// Exact comparison, so a ratio of 0.01 counts as open.
		return trunk_openness != 0;
	}
	
	public bool isHoodOpen()
	{
		return hood_openness != 0;
	}
	
	public bool isDoorLOpen()
	{
		return door_l_openness != 0;
	}
	
	public bool isDoorROpen()
	{
		return door_r_openness != 0;
	}
	
	public float getTrunkOpenness()
	{
		return trunk_openness;
	}

	public float getHoodOpenness()
	{
		return hood_openness;
	}
	
	public float getDoorROpenness()
	{
		return door_r_openness;
	}

	public float getDoorLOpenness()
	{
		return door_l_openness;
	}

	public void process_buttons() {
		// Acts only when the key is down now but was up on the last call, so holding it toggles
		// once. A half-open part closes to 0.
		if( !buttons_state[0] && Input.GetKey(buttons[0]) ) {
			if( isTrunkOpen() ) setTrunkOpenness(0);
			else setTrunkOpenness(1);
		}
		if( !buttons_state[1] && Input.GetKey(buttons[1]) ) {
			if( isHoodOpen() ) setHoodOpenness(0);
			else setHoodOpenness(1);
		}
		if( !buttons_state[2] && Input.GetKey(buttons[2]) ) {
			if( isDoorROpen() ) setDoorROpenness(0);
			else setDoorROpenness(1);
		}
		if( !buttons_state[3] && Input.GetKey(buttons[3]) ) {
			if( isDoorLOpen() ) setDoorLOpenness(0);
			else setDoorLOpenness(1);
		}

		// Refreshed after the checks, so the next call compares against this call's key states.
		for (int i = 0; i < buttons_state.Length; i++) {
			buttons_state [i] = Input.GetKey (buttons [i]);
		}
	}
}
