using UnityEngine;

/// <summary>
/// Marks an object that GameMap.load created from a prefab; info tells which prefab.
/// </summary>
public class GameMapLoadedPrefab : MonoBehaviour {

	[System.Serializable]
	public class PrefabInfo {
		public string prefabPath;
	}

	public PrefabInfo info = new PrefabInfo();
}
