using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The root of a loaded map. load(name) reads "Resources/Maps/name" (text, one object a line:
/// prefabPath|name|tag|x,y,z|ex,ey,ez|sx,sy,sz|key=value;key=value; empty lines and lines
/// starting with '#' are skipped) and builds the objects under this object.
/// </summary>
public class GameMap : MonoBehaviour {

	/// <summary>
	/// Components of a loaded object that want its map data implement this.
	/// </summary>
	public interface ObjectDataInterface {
		string[] GameMap_ObjectData_Keys();
		void GameMap_ObjectData_OnLoad(GameMap.ObjectData levelObjectData, string selfPath);
	}

	/// <summary>
	/// Map data of the loaded objects: by object path ("/Map/Name"), then by the keys it asks for.
	/// </summary>
	public class ObjectData {
		public Dictionary<string, Dictionary<string, string>> data = new Dictionary<string, Dictionary<string, string>>();
	}

	public string saveName;

	/// <summary>
	/// Folder tried first for each prefab ("LowQuality" or empty), set by GameMapChanger.
	/// </summary>
	public string graphicQualityFolder = string.Empty;

	public void load(string name) {
		saveName = name;

		// the old objects go at once, so code running right after the load sees only the new ones
		for (int i = transform.childCount - 1; i >= 0; i--) {
			DestroyImmediate(transform.GetChild(i).gameObject);
		}

		TextAsset text = Resources.Load<TextAsset>("Maps/" + name);
		if (text == null) {
			LogManager.LogError("[GameMap] map not found : " + name);
			return;
		}

		ObjectData objectData = new ObjectData();
		List<GameObject> loaded = new List<GameObject>();

		foreach (string rawLine in text.text.Split('\n')) {
			string line = rawLine.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;

			string[] f = line.Split('|');
			GameObject prefab = loadPrefab(f[0]);
			if (prefab == null) {
				LogManager.LogError("[GameMap] prefab not found : " + f[0]);
				continue;
			}

			GameObject o = Instantiate(prefab) as GameObject;
			o.name = f[1];
			if (f[2] != string.Empty) o.tag = f[2];
			o.transform.SetParent(transform, false);
			o.transform.localPosition = parseVector3(f[3]);
			o.transform.localEulerAngles = parseVector3(f[4]);
			o.transform.localScale = parseVector3(f[5]);

			o.AddComponent<GameMapLoadedPrefab>().info.prefabPath = f[0];

			// keep the keys the object's components ask for
			Dictionary<string, string> values = parseValues(f.Length > 6 ? f[6] : string.Empty);
			Dictionary<string, string> asked = new Dictionary<string, string>();
			foreach (ObjectDataInterface c in dataComponents(o)) {
				foreach (string key in c.GameMap_ObjectData_Keys()) {
					if (values.ContainsKey(key)) asked[key] = values[key];
				}
			}
			objectData.data[o.getGameObjectPath()] = asked;
			loaded.Add(o);
		}

		// data is handed over once every object exists
		foreach (GameObject o in loaded) {
			foreach (ObjectDataInterface c in dataComponents(o)) {
				c.GameMap_ObjectData_OnLoad(objectData, o.getGameObjectPath());
			}
		}
	}

	/// <summary>
	/// The prefab from the quality folder when that folder holds one, else from its own path.
	/// </summary>
	GameObject loadPrefab(string prefabPath) {
		if (!string.IsNullOrEmpty(graphicQualityFolder)) {
			GameObject q = Resources.Load(graphicQualityFolder + "/" + prefabPath, typeof(GameObject)) as GameObject;
			if (q != null) return q;
		}
		return Resources.Load(prefabPath, typeof(GameObject)) as GameObject;
	}

	static List<ObjectDataInterface> dataComponents(GameObject o) {
		List<ObjectDataInterface> ret = new List<ObjectDataInterface>();
		foreach (MonoBehaviour m in o.GetComponents<MonoBehaviour>()) {
			if (m is ObjectDataInterface) ret.Add((ObjectDataInterface)m);
		}
		return ret;
	}

	static Vector3 parseVector3(string s) {
		string[] p = s.Split(',');
		return new Vector3(parseFloat(p[0]), parseFloat(p[1]), parseFloat(p[2]));
	}

	static float parseFloat(string s) {
		return float.Parse(s.Trim(), CultureInfo.InvariantCulture);
	}

	static Dictionary<string, string> parseValues(string s) {
		Dictionary<string, string> ret = new Dictionary<string, string>();
		foreach (string pair in s.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries)) {
			int eq = pair.IndexOf('=');
			if (eq < 0) continue;
			ret[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim();
		}
		return ret;
	}
}
