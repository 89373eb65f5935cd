/*
 * Switches the active view between the camera scripts on mainCamera, sorted by their order value,
 * and the cameras listed in the player car's CameraList, treating both as one numbered cycle.
 * ChangeCamera stops the mirror coroutine, disables every main camera script, activates the chosen
 * camera object and picks up its rear and side mirror cameras, then restarts mirrorCamera. The
 * coroutine gives each mirror camera a RenderTexture shown in a RawImage and renders the mirrors
 * by hand at mirrorFPS with their own LOD bias and fog, restoring the scene settings after each
 * pass. Start must run before ChangeCamera, which returns early while cameraOrder is null.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class CamManager : MonoBehaviour
{
	
	public static readonly string DEFAULT_CAMERA = "main";
	
	
	public CarCamera mainCamera;
	
	public bool useOrbitCamera;
	public bool useFixedCamera;
	
	private List<CarCameraBase> cameraOrder;
	public GameObject currentCamera;
	
	public RawImage mirrorImage;
    public RawImage mirrorLeftImage;
    public RawImage mirrorRightImage;
    /// <summary>
    /// Static, so the side-mirror toggle set from the hood camera is shared by every CamManager.
    /// </summary>
    private static bool sideMirrorEnabled;
    public Camera currentMirrorCamera;
    public Camera currentMirrorLeftCamera;
    public Camera currentMirrorRightCamera;
	public int mirrorFogStart;
    public int mirrorFogEnd;
	
    public float mirrorFPS;
    public bool mirrorHighQuality = false;
    public bool mirror24bit = false;
    public bool mirrorOC = false;
    public float mirrorLODBias = 0.3f;
    internal float dist = 10f;
    internal float height = 5f;
    public int mirrorResolutionDivider = 1;
    public int mirrorAA = 1;
    public bool mirrorOS = true;
    /// <summary>
    /// Render counts and summed seconds per mirror, reset each time the coroutine starts and logged
    /// as average milliseconds when the camera changes.
    /// </summary>
    private int mirrorRenderCount;
    private int mirrorLeftRenderCount;
    private int mirrorRightRenderCount;
    private float mirrorRenderTime;
    private float mirrorLeftRenderTime;
    private float mirrorRightRenderTime;

    public string currentCameraName { get; private set; }

    #region leftMirrorActive
    private bool mirrorLeftEnabled
    {
        get
        {
            // Outside developer mode, and in minimal mode, only the toggle decides; otherwise the
            // developer menu's checkbox must also be on.
            if (!GameDebug.developerMode)
                return sideMirrorEnabled;
            if (GameSession.isMinimalMode)
                return sideMirrorEnabled;

            return sideMirrorEnabled && GameSession.menuController.developerMenu.mirrorLeftActiveToggle.isOn;
        }
    }
    private bool mirrorRightEnabled
    {
        get
        {
            if (!GameDebug.developerMode)
                return sideMirrorEnabled;
            if (GameSession.isMinimalMode)
                return sideMirrorEnabled;

            return sideMirrorEnabled && GameSession.menuController.developerMenu.mirrorRightActiveToggle.isOn;
        }
    }
    #endregion

    /// <summary>
    /// Numbers the main camera scripts from 1 and continues through the car's CameraList, so with
    /// three main scripts the first car camera is 4; an unknown name gives 0.
    /// </summary>
    public static int getCameraNo(string cameraName)
    {
        int i = 1;
        foreach (CarCameraBase camera in GameSession.camManager.cameraOrder)
        {
            if (camera.cameraName == cameraName)
                return i;
            i++;
        }
        CameraList cameraList = GameSession.playerCar.gameObject.GetComponent<CameraList>();
        foreach (CarCameraBase camera in cameraList.list)
        {
            if (camera.cameraName == cameraName)
                return i;
            i++;
        }
        return 0;
    }
    public static string getNextCameraName(string cameraName)
    {
        try
        {
            // Main-camera names step to the next script, and the last one steps to the first entry
            // of the car's CameraList.
            CarCameraBase camera = GameSession.camManager.cameraOrder.Where(x => x.cameraName == cameraName).FirstOrDefault();
            if (camera != null)
            {
                int cameraIndex = GameSession.camManager.cameraOrder.IndexOf(camera);
                int nextIndex = cameraIndex + 1;
                if (nextIndex < GameSession.camManager.cameraOrder.Count)
                    return GameSession.camManager.cameraOrder[nextIndex].cameraName;
                else if (nextIndex == GameSession.camManager.cameraOrder.Count)
                    return GameSession.playerCar.gameObject.GetComponent<CameraList>().list[0].name;
            }
            CameraList cameraList = GameSession.playerCar.gameObject.GetComponent<CameraList>();
            // A name in neither list throws here, is caught below, and falls back to the first
            // main camera; the last car camera wraps to that camera too.
            int index = cameraList.nameToIndex[cameraName] + 1;
            if (index < cameraList.list.Count)
                return cameraList.list[index].name;
            return GameSession.camManager.cameraOrder[0].cameraName;
        }
        catch
        {
            LogManager.Log("[CamManager] unknown camera name : " + cameraName);
            return GameSession.camManager.cameraOrder[0].cameraName;
        }
    }


    void Start()
    {
        cameraOrder = new List<CarCameraBase>();
        foreach (CarCameraBase camera in mainCamera.GetComponents<CarCameraBase>())
            cameraOrder.Add(camera);
        // Sorting by order fixes the cycle and the numbering that getCameraNo shows.
        cameraOrder = cameraOrder.OrderBy(x => x.order).ToList();

        if (mainCamera.GetComponent<CameraOrbit>() == null)
            mainCamera.gameObject.AddComponent<CameraOrbit>();

        // Kept inactive until ChangeCamera picks one of its scripts.
        mainCamera.gameObject.SetActive(false);
    }

    public void updateMainCarCamera(CarCameraBase mainCameraScript)
    {
        Vector3 cameraRotation = mainCameraScript.transform.eulerAngles;
        // Only the yaw is copied from the car, keeping the camera's pitch and roll, and the camera
        // is placed 5 units above the car before the scripts take over.
        cameraRotation.y = GameSession.playerCar.gameObject.transform.eulerAngles.y;
        mainCameraScript.transform.eulerAngles = cameraRotation;
        mainCameraScript.transform.position = GameSession.playerCar.gameObject.transform.position + new Vector3(0, 5, 0);

        foreach (CarCamera script in mainCameraScript.GetComponents<CarCamera>())
            script.playerCar = GameSession.playerCar.gameObject.transform;

        foreach (CameraOrbit script in mainCameraScript.GetComponents<CameraOrbit>())
            script.target = GameSession.playerCar.gameObject.transform;
    }

    public void ChangeMode(int no)
    {
        // Mode 1 on the hood camera toggles the side mirrors; re-applying the same camera then
        // rebuilds the mirror set.
        if (currentCameraName == "HoodCamera" && no == 1)
        {
            sideMirrorEnabled = !sideMirrorEnabled;
        }
        ChangeCamera(currentCameraName);
    }

    
    public void ChangeCamera(string cameraName)
    {
        if (cameraOrder == null)
            return;

        Transform oldTransform = mainCamera.playerCar;
        GameObject newCamera = null;

        // Stopping by name works because the coroutine is started by name below, so no two mirror
        // loops run at once.
        StopCoroutine("mirrorCamera");
        if (mirrorRenderCount > 0)
        {
            LogManager.Log("[CamManager] render time"
                + " mirror:" + (1000f*mirrorRenderTime/mirrorRenderCount)
                + " leftMirror:" +  (1000f*mirrorLeftRenderTime/mirrorLeftRenderCount)
                + " rightMirror:" + (1000f*mirrorRightRenderTime/mirrorRightRenderCount));
        }


        mirrorImage.gameObject.SetActive(false);
        mirrorLeftImage.gameObject.SetActive(false);
        mirrorRightImage.gameObject.SetActive(false);


        // All main scripts are disabled first, so only the chosen one stays enabled when the main
        // camera object is active.
        foreach (CarCameraBase camera in cameraOrder)
            camera.enabled = false;

        CarCameraBase chosenCamera = cameraOrder.Where(x => x.cameraName == cameraName).FirstOrDefault();
        if (chosenCamera != null)
        {
            newCamera = mainCamera.gameObject;
            // Unparenting leaves the camera in world space, and updateMainCarCamera then places it
            // relative to the car.
            chosenCamera.enabled = true;

            chosenCamera.transform.parent = null;
            updateMainCarCamera(chosenCamera);
        }
        else
        {
            // Names not among the main scripts are looked up in the car's CameraList; a name
            // absent there too throws from the dictionary.
            CameraList cameraList = GameSession.playerCar.gameObject.GetComponent<CameraList>();
            int index = cameraList.nameToIndex[cameraName];
            newCamera = cameraList.list[index].gameObject;
        }


        if (newCamera != null)
        {
            // The old camera and its mirrors are switched off only once a new camera object
            // exists; otherwise only the error below is logged.
            if (currentCamera)
                currentCamera.SetActive(false);
            if (currentMirrorCamera)
                currentMirrorCamera.gameObject.SetActive(false);
            if (currentMirrorLeftCamera)
                currentMirrorLeftCamera.gameObject.SetActive(false);
            if (currentMirrorRightCamera)
                currentMirrorRightCamera.gameObject.SetActive(false);

            currentCameraName = cameraName;
            newCamera.SetActive(true);
            currentCamera = newCamera;

            InputManager.text_cameraNo.text = "" + getCameraNo(currentCameraName);
            if (newCamera.GetComponent<CarCameraBase>() != null)
            {
				
				InputManager.button_Camera_Mode1.gameObject.SetActive(false);
				// The UI has one mode button, so with several mode images the last texture in the
				// loop is the one shown.
				if (newCamera.GetComponent<CarCameraBase>().modeImages.Count > 1)
				{
					Debug.LogError("[CamManager] camera mode count > UI button count");
				}
				foreach (Texture texture in newCamera.GetComponent<CarCameraBase>().modeImages)
				{
					InputManager.button_Camera_Mode1.gameObject.SetActive(true);
					InputManager.button_Camera_Mode1.GetComponentInChildren<RawImage>(true).texture = texture;
				}

                currentMirrorCamera = newCamera.GetComponent<CarCameraBase>().mirrorCamera;
                if (currentMirrorCamera)
                {
                    currentMirrorCamera.gameObject.SetActive(true);
                    // Mirror cameras stay active but disabled so Unity does not render them each
                    // frame; mirrorCamera renders them with Render() at its own rate.
                    currentMirrorCamera.enabled = false;
                }

                // A side mirror is used when the toggle allows it or when the camera supplies its
                // own output image for that side.
                if (mirrorLeftEnabled || newCamera.GetComponent<CarCameraBase>().mirrorLeftOutput !=null)
                    currentMirrorLeftCamera = newCamera.GetComponent<CarCameraBase>().mirrorLeftCamera;
                else
                    currentMirrorLeftCamera = null;

                if ( currentMirrorLeftCamera)
                {
                    currentMirrorLeftCamera.gameObject.SetActive(true);
                    currentMirrorLeftCamera.enabled = false;
                }
                if (mirrorRightEnabled || newCamera.GetComponent<CarCameraBase>().mirrorRightOutput != null)
                    currentMirrorRightCamera = newCamera.GetComponent<CarCameraBase>().mirrorRightCamera;
                else
                    currentMirrorRightCamera = null;

                if ( currentMirrorRightCamera)
                {
                    currentMirrorRightCamera.gameObject.SetActive(true);
                    currentMirrorRightCamera.enabled = false;
                }

                StartCoroutine("mirrorCamera");
            }
        }
        else
            LogManager.LogError("[CamManager] selected camera null");
    }


    void initMirrorCamera(Camera cam, RawImage image)
    {
        if (mirrorHighQuality)
        {
            cam.renderingPath = RenderingPath.DeferredShading;
            cam.clearFlags = CameraClearFlags.Skybox;
        }
        else
        {
            cam.renderingPath = RenderingPath.Forward;
            cam.clearFlags = CameraClearFlags.SolidColor;
        }

        // Layer 30 is culled beyond 20 units; a zero entry, as for every other layer, uses the
        // camera's far clip plane.
        float[] distances = new float[32];
        distances[30] = 20.0f;
        cam.layerCullDistances = distances;

        if (mirrorOS)
            cam.opaqueSortMode = UnityEngine.Rendering.OpaqueSortMode.Default;
        else
            cam.opaqueSortMode = UnityEngine.Rendering.OpaqueSortMode.NoDistanceSort;

        cam.useOcclusionCulling = mirrorOC;

        // The texture of this camera's earlier set-up is destroyed, so a camera switch leaves none behind.
        if (cam.targetTexture != null)
            Destroy(cam.targetTexture);
        Rect rect = image.GetComponent<RectTransform>().rect;
        // The texture matches the target image's size divided by mirrorResolutionDivider, so a 400
        // by 200 image with divider 2 renders at 200 by 100, with a 24 or 16 bit depth buffer.
        RenderTexture tex = new RenderTexture(
            Mathf.RoundToInt(rect.width / mirrorResolutionDivider),
            Mathf.RoundToInt(rect.height / mirrorResolutionDivider),
            (mirror24bit) ? 24 : 16
        );
        tex.antiAliasing = mirrorAA;
        cam.targetTexture = tex;
        // ChangeCamera hid all three default images beforehand, so only images for mirrors in use
        // are switched back on here.
        image.texture = tex;
        image.gameObject.SetActive(true);
    }


    public IEnumerator mirrorCamera()
    {
        Debug.Log("[CamManager] mirrorCamera started" +
                  " : divider:" + mirrorResolutionDivider +
                  " fps:" + mirrorFPS +
                  " highQuality:" + mirrorHighQuality +
                  " 24bit:" + mirror24bit);

        // Counts how many mirror cameras were set up; with none, the render loop below never runs
        // and the coroutine ends.
        int count = 0;
        if (currentMirrorCamera)
        {
            RawImage image;
            // A camera's own output image takes precedence over the shared mirror image on the
            // canvas.
            if (currentCamera.GetComponent<CarCameraBase>().mirrorOutput != null)
                image = currentCamera.GetComponent<CarCameraBase>().mirrorOutput;
            else
                image = mirrorImage;
            initMirrorCamera(currentMirrorCamera, image);
            count++;
        }
        if (currentMirrorLeftCamera)
        {
            RawImage image;
            if (currentCamera.GetComponent<CarCameraBase>().mirrorLeftOutput != null)
                image = currentCamera.GetComponent<CarCameraBase>().mirrorLeftOutput;
            else
                image = mirrorLeftImage;
            initMirrorCamera(currentMirrorLeftCamera, image);
            count++;
        }
        if (currentMirrorRightCamera)
        {
            RawImage image;
            if (currentCamera.GetComponent<CarCameraBase>().mirrorRightOutput != null)
                image = currentCamera.GetComponent<CarCameraBase>().mirrorRightOutput;
            else
                image = mirrorRightImage;
            initMirrorCamera(currentMirrorRightCamera, image);
            count++;
        }

        mirrorRenderCount = mirrorLeftRenderCount = mirrorRightRenderCount = 0;
        mirrorRenderTime = mirrorLeftRenderTime = mirrorRightRenderTime = 0;

        while (count > 0)
        {
            // LOD bias and fog are swapped in just around the mirror renders and restored
            // afterwards, so the main view keeps the scene's own settings.
            float defaultLodBias = QualitySettings.lodBias;
            QualitySettings.lodBias = mirrorLODBias;
            bool defaultFog = RenderSettings.fog;
            Color defaultFogColor  = RenderSettings.fogColor;
            FogMode defaultFogMode = RenderSettings.fogMode;
            float defaultFogStartDistance = RenderSettings.fogStartDistance;
			float defaultFogEndDistance = RenderSettings.fogEndDistance;
			// Black linear fog between mirrorFogStart and mirrorFogEnd applies only when
			// mirrorFogEnd is positive.
			if (mirrorFogEnd > 0)
			{
				RenderSettings.fog = true;
                RenderSettings.fogColor = Color.black;
                RenderSettings.fogMode = FogMode.Linear;
				RenderSettings.fogStartDistance = mirrorFogStart;
                RenderSettings.fogEndDistance = mirrorFogEnd;
			}

            if (currentMirrorCamera != null)
            {
                mirrorRenderCount++;
                // Time spent in Render() is measured in real seconds for the averages logged by
                // ChangeCamera.
                float t = Time.realtimeSinceStartup;
                currentMirrorCamera.Render ();
                mirrorRenderTime += Time.realtimeSinceStartup - t;
            }
            if (currentMirrorLeftCamera != null)
            {
                mirrorLeftRenderCount++;
                float t = Time.realtimeSinceStartup;
                currentMirrorLeftCamera.Render ();
                mirrorLeftRenderTime += Time.realtimeSinceStartup - t;
            }
            if (currentMirrorRightCamera != null)
            {
                mirrorRightRenderCount++;
                float t = Time.realtimeSinceStartup;
                currentMirrorRightCamera.Render ();
                mirrorRightRenderTime += Time.realtimeSinceStartup - t;
            }

            QualitySettings.lodBias = defaultLodBias;
			if (mirrorFogEnd > 0)
			{
				RenderSettings.fog              = defaultFog;
                RenderSettings.fogColor         = defaultFogColor;
                RenderSettings.fogMode          = defaultFogMode;
				RenderSettings.fogStartDistance = defaultFogStartDistance;
                RenderSettings.fogEndDistance   = defaultFogEndDistance;
			}

            // A mirrorFPS of 0 renders about every frame, 20 waits 0.05 seconds between passes,
            // and a negative value stops after a single pass.
            if (mirrorFPS == 0)
                yield return new WaitForSeconds (0.001f);
            else if (mirrorFPS > 0)
                yield return new WaitForSeconds (1/mirrorFPS);
            else
                break;
        }
    }
}
