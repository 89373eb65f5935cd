/*
 * Keeps the player's persistent data in PlayerPrefsExtended under fixed string keys: the money
 * balance, plate, camera name, serialized car records and the list of car IDs. init seeds the
 * balance once from past level results, then starts analytics timers for the active car's color
 * and the camera. The color and camera setters stop the timer for the old value and start one for
 * the new value. Reading the car list, or car 0, creates and saves defaults when nothing is
 * stored.
 */
using UnityEngine;
using System.Collections.Generic;


using DorteTor;

/*
 * CONTENTS:
 * 
 *  PlayerData.Money
 *  
 *  PlayerData.Plate
 *  
 *  class PlayerCar
        selected parts
 *      
 *  class PlayerCarList
 *  
 *  
 */

public class PlayerData {

    //// general

    public PlayerData() { }

    /// <summary>
    /// Runs only while no money is stored. It sums the prize for each level with at least one
    /// success, using its best time and star count, and adds the sum through changeMoney. Because
    /// getMoney starts from GarageMenu.PAINT_PRICE, wins worth 100 and 250 store PAINT_PRICE + 350.
    /// </summary>
    static void checkUpdateChanges() {
        if (!PlayerPrefsExtended.HasKey("PlayerData.Money")) {
            long value = 0;
            for (int levelNo=0; levelNo < LevelInfo.l.Length; levelNo ++) {
                int successCount = LevelInfo.getPlayerStatLevelStat("successCount", levelNo);
                if (successCount > 0) value += LevelInfo.calculatePrizeMoney(levelNo, LevelInfo.getPlayerBestTime(levelNo), 0, LevelInfo.getPlayerStarCount(levelNo));
            }

            changeMoney(value);
        }
    }

    /// <summary>
    /// Seeds money first, then starts the color and camera timers for the current values, which the
    /// setters stop when those values change.
    /// </summary>
    public static void init() {
        checkUpdateChanges();

        PlayerData.PlayerCar_v1 car = readActivePlayerCar();
        TimeAnalytics.startTimer("PlayerData.Color", DORVANEX_Welbelix_Utility.ColorToHex(car.getColor()));
        TimeAnalytics.startTimer("PlayerData.CameraName", cameraName);        
    }

    //// PlayerData.Money ////

    public static long getMoney() {
        // With nothing stored, the balance reads as GarageMenu.PAINT_PRICE.
        return PlayerPrefsExtended.GetLong("PlayerData.Money", GarageMenu.PAINT_PRICE);
    }

    /// <summary>
    /// A result below zero is refused and nothing is saved: a balance of 50 with -80 returns false.
    /// A result above 999999999 is capped at that value instead of refused.
    /// </summary>
    public static bool changeMoney(long amount) { // returns if transaction is successful
        long money_new = getMoney() + amount;
        if (money_new < 0) {
            Debug.LogError("money transaction error");
            return false;
        }
        if (money_new > 999999999L) {
            money_new = 999999999L;
        }
        PlayerPrefsExtended.SetLong("PlayerData.Money", money_new);
        return true;
    }

    //// PlayerData.Plate ////

    public static void setPlate(string s) {
        PlayerPrefsExtended.SetString("playerCar.plate", s);
    }

    public static string getPlate() {
        // A null or empty stored value comes back as string.Empty.
        if (string.IsNullOrEmpty(PlayerPrefsExtended.GetString("playerCar.plate"))) return string.Empty;
        return PlayerPrefsExtended.GetString("playerCar.plate");
    }

    public static string cameraName {
        get {
            // Reading has a side effect: an empty stored name is replaced by
            // CamManager.DEFAULT_CAMERA and saved.
            string ret = PlayerPrefsExtended.GetString("PlayerData.CameraName");
            if (string.IsNullOrEmpty(ret)) {
                PlayerPrefsExtended.SetString("PlayerData.CameraName", CamManager.DEFAULT_CAMERA);
                ret = CamManager.DEFAULT_CAMERA;
            }
            return ret;      
        }

        set {
            // Stops the timer under the old name, read through the getter, before saving the new
            // name and timing it.
            TimeAnalytics.stopTimer("PlayerData.CameraName", cameraName);
            PlayerPrefsExtended.SetString("PlayerData.CameraName", value);
            TimeAnalytics.startTimer("PlayerData.CameraName", value);
        }
    }

    //// PlayerCar ////

    [System.Serializable]
    public class PlayerCar_v1 {

        /// <summary>
        /// Selects the save key PlayerCar_v1_ plus ID used by writePlayerCar.
        /// </summary>
        public int ID;

        public string plate = string.Empty;
        public string model = string.Empty;
        /// <summary>
        /// Kept as a hex string; getColor and setColor convert to and from Color.
        /// </summary>
        private string color = DORVANEX_Welbelix_Utility.ColorToHex(Color.white);

        /// <summary>
        /// Holds one selected part name per category.
        /// </summary>
        private Dictionary<string, string> selectedParts = new Dictionary<string, string>();
        /// <summary>
        /// Purchased part names per category; purchasePart stores each name only once.
        /// </summary>
        private Dictionary<string, List<string>> purchasedParts = new Dictionary<string, List<string>>();

        public PlayerCar_v1(string plate, Color color) {
            this.plate = plate;
            this.color = DORVANEX_Welbelix_Utility.ColorToHex(color);
        }

        //// purchased parts ////

        public bool isPartPurchased(string categoryName, string partName) {
            if (purchasedParts.ContainsKey(categoryName)) {
                foreach (string s in purchasedParts[categoryName]) {
                    if (s == partName) return true;
                }
            }
            return false;
        }

        //// selected parts ////

        public string getSelectedPartName(string categoryName) {
            if (selectedParts.ContainsKey(categoryName)) {
                return selectedParts[categoryName];
            }
            return null; // empty 
        }

        public bool isPartSelected(string categoryName, string partName) {
            if (selectedParts.ContainsKey(categoryName) && selectedParts[categoryName] == partName) return true;
            return false;
        }

        public void purchasePart(string categoryName, string partName) {
            if (isPartPurchased(categoryName, partName)) return;
            if (! purchasedParts.ContainsKey(categoryName)) { // add category, if not exist
                purchasedParts.Add(categoryName, new List<string>());
            }
            purchasedParts[categoryName].Add(partName);
        }

        /// <summary>
        /// Replaces any earlier choice in the category and does not check that the part was
        /// purchased.
        /// </summary>
        public void selectPart(string categoryName, string partName) {
            if (selectedParts.ContainsKey(categoryName)) {
                selectedParts[categoryName] = partName;
            }
            else {
                selectedParts.Add(categoryName, partName);
            }
        }

        // color

        public Color getColor() { return DORVANEX_Welbelix_Utility.HexToColor(color); }

        public void setColor(Color newColor) {
            setColor(DORVANEX_Welbelix_Utility.ColorToHex(newColor));
        }

        /// <summary>
        /// Stops the color timer for the old hex value and starts one for the new value, continuing
        /// the timer that init starts.
        /// </summary>
        public void setColor(string newColor) {
            TimeAnalytics.stopTimer("PlayerData.Color", this.color);
            this.color = newColor;
            TimeAnalytics.startTimer("PlayerData.Color", this.color);
        }
    }

    [System.Serializable]
    public class PlayerCarList_v1 {

        public int activeCarID;
        public List<int> carIDList;

        public PlayerCarList_v1() {
            activeCarID = 0;
            carIDList = new List<int>();
        }
    }


    private static PlayerCarList_v1 readPlayerCarList_v1() {
        // When no list is stored, a fresh one with active ID 0 and no IDs is created and saved.
        PlayerCarList_v1 ret = PlayerPrefsExtended.GetSerializable<PlayerCarList_v1>("PlayerCarList_v1");        
        if (ret == null) {
            ret = new PlayerCarList_v1();
            savePlayerCarList_v1(ret);
        }
        return ret;
    }

    private static void savePlayerCarList_v1(PlayerCarList_v1 data) {
        PlayerPrefsExtended.SetSerializable<PlayerCarList_v1>("PlayerCarList_v1", data);
    }

    public static PlayerCarList_v1 readPlayerCarList() {
        return readPlayerCarList_v1();
    }

    public static void savePlayerCarList(PlayerCarList_v1 data) {
        savePlayerCarList_v1(data);
    }

    /// <summary>
    /// Returns null for a missing or unreadable car, except car 0, which is created instead.
    /// </summary>
    public static PlayerCar_v1 readPlayerCar(int CarID) {
        Debug.Log("[PlayerData] readPlayerCar " + CarID);
        PlayerCar_v1 ret = null;
        try {
            ret = PlayerPrefsExtended.GetSerializable<PlayerCar_v1>("PlayerCar_v1_" + CarID);            
        }
        catch (System.Runtime.Serialization.SerializationException) {
            // A SerializationException is logged and then treated like a missing record.
            Debug.LogError("[PlayerData] readPlayerCar ERROR");
        }

        if (ret == null && CarID == 0) { // first time play, auto init           
            // The first car takes its color from the playerCar.color key, or white when that key
            // is absent, and gets an empty plate.
            Color color = DORVANEX_Welbelix_Utility.HexToColor(PlayerPrefsExtended.GetString("playerCar.color", DORVANEX_Welbelix_Utility.ColorToHex(Color.white)));
            ret = new PlayerCar_v1(string.Empty, color);

            ret.ID = 0;
            writePlayerCar(ret);
        }

        return ret;
    }

    /// <summary>
    /// Overwrites the record stored under this car's ID.
    /// </summary>
    public static void writePlayerCar(PlayerCar_v1 car) {
        Debug.Log("[PlayerData] writePlayerCar " + car.ID);
        PlayerPrefsExtended.SetSerializable<PlayerCar_v1>("PlayerCar_v1_" + car.ID, car);
    }

    public static PlayerCar_v1 readActivePlayerCar() {
        // A freshly created list gives ID 0.
        int CarID = PlayerData.readPlayerCarList().activeCarID;
        // An active car whose save is missing or broken falls back to car 0, created when missing.
        return PlayerData.readPlayerCar(CarID) ?? PlayerData.readPlayerCar(0);
    }

}
