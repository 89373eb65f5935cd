/*
 * Stores inspector-filled lists of upgrade parts and paint parts, each grouped under a category
 * name, and recolours paint materials. The two dictionary properties build name-keyed lookups from
 * those lists on first access. Start clears both dictionaries so the next access rebuilds them
 * from the lists. setColor looks up a paint category, optionally keeps only one subcategory, and
 * sets the colour of each listed material slot on each part's Renderer, on either instance or
 * shared materials.
 */
using System.Collections.Generic;
using UnityEngine;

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
	public Dictionary<string, UpgradeParts> upgradeParts {
		get {
			if (upgradeParts_ == null) {
				upgradeParts_ = new Dictionary<string, CarUpgradeParts.UpgradeParts>();
				foreach (UpgradeParts parts in upgradePartsList) {
					// Adds through the property, which now returns the already created field, so
					// the same dictionary is filled; a repeated category name makes Add throw
					// ArgumentException.
					upgradeParts.Add (parts.categoryName, parts);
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
				foreach (PaintParts parts in paintPartsList) {
					// As with upgrade parts, two entries with the same category name make Add
					// throw.
					paintParts_.Add (parts.categoryName, parts);
				}
			}
			return paintParts_;
		}
	}

    private void Start()
    {
        paintParts_ = null;
        upgradeParts_ = null;
    }

    public void setColor(string categoryName, string subCategoryName, Color color, bool changeSharedMaterial = false) 
	{
		// An unknown categoryName throws KeyNotFoundException from the dictionary indexer.
		foreach (PaintPart part in paintParts [categoryName].list) {
			// A null subCategoryName matches every part, while an empty string matches only parts
			// whose subcategory is empty.
			if (subCategoryName != null && part.subCategoryName != subCategoryName) continue;
			Material[] paintMaterials;
            if (changeSharedMaterial)
            {
                // Shared materials affect every renderer using them; the materials property gives
                // this renderer its own instances.
                paintMaterials = part.gameObject.GetComponent<Renderer>().sharedMaterials;
            }
            else
            {
                paintMaterials = part.gameObject.GetComponent<Renderer>().materials;
            }
            foreach (int materialIndex in part.materialIndexList) 
			{
				// Each index must lie inside the renderer's material array, or an
				// IndexOutOfRangeException is thrown.
				paintMaterials [materialIndex].color = color;
			}
		}
	}

	public void setColor(string categoryName, Color color, bool changeSharedMaterial = false) 
	{
		setColor (categoryName, null, color, changeSharedMaterial);
	}
}
