/*
 * Stores per-object graphics settings: a minimum quality tier from LOW to ULTRA, plus shadow
 * options.
 */
using UnityEngine;

public class GameObject_GraphicsQualityInfo : MonoBehaviour {

    public enum GraphicsQuality {
        LOW,
        NORMAL,
        HIGH,
        ULTRA
    }

    public GraphicsQuality minimumQuality;
    public bool activeIfShadowsEnabled;
    public GraphicsQuality shadows = GraphicsQuality.ULTRA;
}
