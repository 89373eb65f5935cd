/*
 * Applies stored body, interior and dashboard colors from a level's object data, found by this
 * object's path, to the car's DORVANEX_CarController_BodyParts component.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(DORVANEX_CarController_BodyParts))]
public class Prefab_CarBody : MonoBehaviour, GameMap.ObjectDataInterface {

    /* GameMap.ObjectDataInterface */

    public string[] GameMap_ObjectData_Keys() {
        // These three keys are the only ones that GameMap_ObjectData_OnLoad reads from the entry.
        return new string[] { "body_color", "interior_color", "dashboard_color" };
    }

    public void GameMap_ObjectData_OnLoad(GameMap.ObjectData levelObjectData, string selfPath) { // ObjectData for body_color
        Dictionary<string, string> data = levelObjectData.data[selfPath];
        DORVANEX_CarController_BodyParts controller = GetComponent<DORVANEX_CarController_BodyParts>();
        // A missing or empty value leaves the controller's current color as it is; only non-empty
        // hex strings are converted.
        if (data.ContainsKey("body_color") && data["body_color"] != string.Empty) {
            controller.body_color = DORVANEX_Welbelix_Utility.HexToColor(data["body_color"]);
        }
        if (data.ContainsKey("interior_color") && data["interior_color"] != string.Empty) {
            controller.interior_color = DORVANEX_Welbelix_Utility.HexToColor(data["interior_color"]);
        }
        if (data.ContainsKey("dashboard_color") && data["dashboard_color"] != string.Empty) {
            controller.dashboard_color = DORVANEX_Welbelix_Utility.HexToColor(data["dashboard_color"]);
        }
        // Runs once after all three fields are set, whichever of them changed.
        controller.updateColor_nonPlayerCar(false);
    }
}
