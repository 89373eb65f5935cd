using UnityEngine;

/// <summary>
/// Loads the maps: a level's map ("_" + gameCodeName + "/Levels/Level_" + level name) or a named
/// one, always as the single root object "/Map" with a GameMap on it.
/// </summary>
public class GameMapChanger : MonoBehaviour {

	public delegate void void_function();

	/// <summary>
	/// Set by GameSessionScript; run after a map is loaded by hand while debugging.
	/// </summary>
	public void_function after_debug_button;

	public string currentMapName { get; private set; }
	public GameMap gameMap { get; private set; }

	private string graphicQualityFolder = string.Empty;

	/// <summary>
	/// "LowQuality" or empty: the folder tried first for each prefab of the next loaded map.
	/// </summary>
	public void setGraphicQuality(string folder) {
		graphicQualityFolder = folder;
	}

	public void loadMap(int levelIndex) {
		loadMap("_" + GameSession.gameCodeName + "/Levels/Level_" + LevelInfo.getLevelName(levelIndex));
	}

	/// <summary>
	/// The old map is destroyed at once, so init right after sees only the new map's objects.
	/// </summary>
	public void loadMap(string name) {
		LogManager.Log("[GameMapChanger] loadMap : " + name);

		if (gameMap != null) {
			DestroyImmediate(gameMap.gameObject);
		}

		GameObject root = new GameObject("Map");
		gameMap = root.AddComponent<GameMap>();
		gameMap.graphicQualityFolder = graphicQualityFolder;
		gameMap.load(name);

		currentMapName = name;
	}
}
