/*
 * Base component for car cameras, holding a display name, order value, mirror cameras with their
 * RawImage outputs, and mode textures.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CarCameraBase : MonoBehaviour {
	public string cameraName;
	public int order;
	public Camera mirrorCamera;
	public RawImage mirrorOutput;

    public Camera mirrorLeftCamera;
    public RawImage mirrorLeftOutput;
    public Camera mirrorRightCamera;
    public RawImage mirrorRightOutput;

    public List<Texture> modeImages = new List<Texture>();
}
