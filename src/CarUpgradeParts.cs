using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds upgradeable part groups and paintable material slots of one car, looked up by category
/// name.
/// </summary>
public class CarUpgradeParts : MonoBehaviour {
	[System.Serializable]
	public class UpgradeParts {
		public string categoryName;
		public string defaultPart;
		public List<GameObject> list = new List<GameObject>();
	}

	[System.Serializable]
	public class PaintPart {
		public string subCategoryName;
		public GameObject gameObject;
		public List<int> materialIndexList = new List<int>();

        public PaintPart(GameObject gameObject, string subCategoryName = "")
        {
            this.subCategoryName = subCategoryName;
            this.gameObject = gameObject;
        }
    }

    [System.Serializable]
	public class PaintParts {
		public string categoryName;
		public List<PaintPart> list = new List<PaintPart>();
	}

	public List<UpgradeParts> upgradePartsList = new List<UpgradeParts>();
	public List<PaintParts> paintPartsList = new List<PaintParts>();

	private Dictionary<string, UpgradeParts> upgradeParts_;
	/// <summary>
	/// Built lazily from the list on first access; duplicate category names make Dictionary.Add
	/// throw.
	/// </summary>
	public Dictionary<string, UpgradeParts> upgradeParts {
		get {
			if (upgradeParts_ == null) {
				upgradeParts_ = new Dictionary<string, CarUpgradeParts.UpgradeParts>();
				foreach (UpgradeParts a in upgradePartsList) {
					upgradeParts.Add (a.categoryName, a);
				}
			}
			return upgradeParts_;
		}
	}

	private Dictionary<string, PaintParts> paintParts_;
	public Dictionary<string, PaintParts> paintParts {
		get {
			if (paintParts_ == null) {
				paintParts_ = new Dictionary<string, CarUpgradeParts.PaintParts>();
				foreach (PaintParts a in paintPartsList) {
					paintParts_.Add (a.categoryName, a);
				}
			}
			return paintParts_;
		}
	}

    private void Start()
    {
        // Clears any cached lookup so it is rebuilt from the list as it stands when the object
        // starts.
        paintParts_ = null;
        upgradeParts_ = null;
    }

    /// <summary>
    /// A null subCategoryName paints every part in the category; an unknown category throws
    /// KeyNotFoundException.
    /// </summary>
    public void setColor(string categoryName, string subCategoryName, Color color, bool changeSharedMaterial = false) 
	{
		foreach (PaintPart a in paintParts [categoryName].list) {
			if (subCategoryName != null && a.subCategoryName != subCategoryName) continue;
			Material[] paintMaterials;
            if (changeSharedMaterial)
            {
                // sharedMaterials changes the asset used by every renderer sharing it; materials
                // gives per-renderer instances.
                paintMaterials = a.gameObject.GetComponent<Renderer>().sharedMaterials;
            }
            else
            {
                paintMaterials = a.gameObject.GetComponent<Renderer>().materials;
            }
            foreach (int b in a.materialIndexList) 
			{
				// Each index must be within the renderer's material array.
				paintMaterials [b].color = color;
			}
		}
	}

	public void setColor(string categoryName, Color color, bool changeSharedMaterial = false) 
	{
		setColor (categoryName, null, color, changeSharedMaterial);
	}
}
