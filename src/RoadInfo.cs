/*
 * Tags a road piece as ROAD or SIDEWALK, defaulting to ROAD.
 */
using UnityEngine;

public class RoadInfo : MonoBehaviour {

    public enum Category {
        SIDEWALK,
        ROAD
    }

    public Category category = Category.ROAD;

	void Start () {
	
	}
}
