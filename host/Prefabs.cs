// The prefabs the maps (src/Resources/Maps) and the game's code load, built in code and registered
// with Resources; the engine would load them from the project's assets. Plain placeholders: each
// holds the parts, names, tags and components the game's scripts look for, and no art.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

internal static class Prefabs
{
    const string P = "Prefabs/_Parking/";

    /// <summary>
    /// Call once before the scene starts (and again after Engine.Reset()).
    /// </summary>
    internal static void RegisterAll()
    {
        // built under an inactive holder, so the prefabs' scripts never wake
        holder = new GameObject("PrefabHolder");
        holder.SetActive(false);
        Resources.Register(P + "Car", Car(false));         // the drivable car of the level maps
        Resources.Register(P + "PlayerCar", Car(true));    // the model car init swaps in (menus)
        Resources.Register(P + "CarSpot", CarSpot());
        Resources.Register(P + "ParkingLot", ParkingLot());
        Resources.Register(P + "Obstacle", Obstacle());
        Resources.Register(P + "DirectionalLight", DirectionalLight());
        Resources.Register(P + "Ground", Ground());
        Resources.Register(P + "SceneCamera", SceneCamera());
        Object.DestroyImmediate(holder);
    }

    static GameObject holder;

    #region helpers
    static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }

    static GameObject Root(string name)
    {
        GameObject o = new GameObject(name);
        o.transform.SetParent(holder.transform, false);
        return o;
    }

    static GameObject Child(GameObject parent, string path, Vector3 position, Vector3 euler)
    {
        GameObject o = Scene.Child(parent, path);
        o.transform.localPosition = position;
        o.transform.localEulerAngles = euler;
        return o;
    }

    static Material Mat(string name)
    {
        Material m = new Material(Shader.Find("Standard"));
        m.name = name;
        return m;
    }

    /// <summary>
    /// A visible part: a child with a MeshRenderer using a new material of that name.
    /// </summary>
    static GameObject Mesh(GameObject parent, string path, string material, Vector3 position, Vector3 scale)
    {
        GameObject o = Child(parent, path, position, Vector3.zero);
        o.transform.localScale = scale;
        o.AddComponent<MeshRenderer>().sharedMaterial = Mat(material);
        return o;
    }

    static BoxCollider Box(GameObject o, Vector3 size, bool trigger)
    {
        BoxCollider c = o.AddComponent<BoxCollider>();
        c.size = size;
        c.isTrigger = trigger;
        return c;
    }

    static CarCameraBase CarCam(GameObject car, string name, int order, Vector3 position, Vector3 euler)
    {
        GameObject o = Child(car, "Cameras/" + name, position, euler);
        o.tag = "MainCamera";       // reset_camera turns every MainCamera off before one is chosen
        o.AddComponent<Camera>();
        CarCameraBase c = o.AddComponent<CarCameraBase>();
        c.cameraName = name;        // CamManager finds a car camera by its object name too
        c.order = order;
        o.SetActive(false);         // CamManager.ChangeCamera switches it on
        return c;
    }

    static Camera MirrorCam(GameObject camera, string name, Vector3 position, Vector3 euler)
    {
        return Child(camera, name, position, euler).AddComponent<Camera>();
    }
    #endregion

    /// <summary>
    /// A car: body parts, plates, upgrade and paint parts, wheels, lights, the controller, parking
    /// mode, collision triggers, "ParkingCollider" and its cameras. The model car is the same car
    /// marked as a model spawn; GameSessionScript.init_PlayerCar_ModelOnly strips its driving parts.
    /// </summary>
    static GameObject Car(bool model)
    {
        GameObject car = Root(model ? "PlayerCar" : "Car");
        car.tag = "Player";

        // body (materials named "_Body" are painted by the body colour)
        List<GameObject> painted = new List<GameObject>();
        painted.Add(Mesh(car, "Chassis/Body", "Car_Body", V(0, 0.7f, 0), V(1.8f, 0.8f, 4.2f)));
        painted.Add(Mesh(car, "Chassis/Hood", "Car_Body", V(0, 1.1f, 1.4f), V(1.6f, 0.05f, 1.2f)));
        painted.Add(Mesh(car, "Chassis/Trunk", "Car_Body", V(0, 1.1f, -1.6f), V(1.6f, 0.05f, 0.9f)));
        painted.Add(Mesh(car, "Chassis/Door_L", "Car_Body", V(-0.9f, 0.8f, 0.3f), V(0.05f, 0.7f, 1.1f)));
        painted.Add(Mesh(car, "Chassis/Door_R", "Car_Body", V(0.9f, 0.8f, 0.3f), V(0.05f, 0.7f, 1.1f)));
        Mesh(car, "Chassis/Interior", "Modern_Dashboard", V(0, 1.0f, 0.8f), V(1.6f, 0.2f, 0.3f));

        // number plates
        foreach (string bumper in new string[] { "Bumper_F", "Bumper_B" })
        {
            float z = bumper == "Bumper_F" ? 2.15f : -2.15f;
            Mesh(car, "Chassis/" + bumper + "/Plate", "Plate", V(0, 0.5f, z), V(0.5f, 0.12f, 0.01f));
            Scene.Child(car, "Chassis/" + bumper + "/Plate/Text").AddComponent<Text>();
        }

        // upgrade parts: three per category, the first one fitted
        List<CarUpgradeParts.UpgradeParts> upgradeParts = new List<CarUpgradeParts.UpgradeParts>();
        string[,] categories = { { "bumper_front", "Chassis/Bumper_F/BumperFront_" }, { "bumper_back", "Chassis/Bumper_B/BumperBack_" }, { "side_panel", "Chassis/SidePanels/SidePanel_" } };
        float[] partZ = { 2.1f, -2.1f, 0f };
        for (int c = 0; c < categories.GetLength(0); c++)
        {
            CarUpgradeParts.UpgradeParts parts = new CarUpgradeParts.UpgradeParts();
            parts.categoryName = categories[c, 0];
            for (int i = 0; i < 3; i++)
            {
                GameObject part = Mesh(car, categories[c, 1] + i, "Car_Part", V(0, 0.4f, partZ[c]), V(1.8f, 0.3f, c == 2 ? 2.4f : 0.2f));
                part.SetActive(i == 0);
                parts.list.Add(part);
            }
            parts.defaultPart = parts.list[0].name;
            upgradeParts.Add(parts);
        }

        // wheels
        foreach (string dir in new string[] { "RR", "RL", "FR", "FL" })
        {
            Vector3 pos = V(dir[1] == 'R' ? 0.8f : -0.8f, 0.35f, dir[0] == 'F' ? 1.3f : -1.3f);
            Mesh(car, "Wheel Transforms/" + dir, "Wheel", pos, V(0.25f, 0.7f, 0.7f));
            Child(car, "Wheel Colliders/" + dir, pos, Vector3.zero).AddComponent<WheelCollider>().radius = 0.35f;
        }

        // lights: groups of a left and a right lamp, each a lit material and a Light
        foreach (string group in new string[] { "HeadLights", "RedLights" })
        {
            float z = group == "HeadLights" ? 2.1f : -2.1f;
            foreach (string side in new string[] { "L", "R" })
            {
                GameObject lamp = Mesh(car, "Lights/" + group + "/" + side, group, V(side == "L" ? -0.7f : 0.7f, 0.8f, z), V(0.3f, 0.15f, 0.05f));
                lamp.GetComponent<MeshRenderer>().enabled = false;
                Light light = lamp.AddComponent<Light>();
                light.enabled = false;
            }
        }

        // the body trigger reports crashes, "ParkingCollider" is what the parking lot parts see
        GameObject body = Child(car, "BodyTrigger", V(0, 0.7f, 0), Vector3.zero);
        Box(body, V(1.8f, 1.4f, 4.3f), true);
        body.AddComponent<DORVANEX_CarController_CollisionDetection>();
        Box(Child(car, "ParkingCollider", V(0, 0.5f, 0), Vector3.zero), V(1.7f, 1f, 4f), true);

        // car cameras; the hood camera has the mirrors and a mode button (side mirrors)
        List<CarCameraBase> cameraList = new List<CarCameraBase>();
        CarCameraBase hood = CarCam(car, "HoodCamera", 1, V(0, 1.3f, 0.5f), Vector3.zero);
        hood.mirrorCamera = MirrorCam(hood.gameObject, "MirrorCamera", V(0, 0, -0.2f), V(0, 180, 0));
        hood.mirrorLeftCamera = MirrorCam(hood.gameObject, "MirrorLeftCamera", V(-0.95f, -0.2f, 0.3f), V(0, 200, 0));
        hood.mirrorRightCamera = MirrorCam(hood.gameObject, "MirrorRightCamera", V(0.95f, -0.2f, 0.3f), V(0, 160, 0));
        Texture2D mirrorsIcon = new Texture2D(1, 1);
        mirrorsIcon.name = "SideMirrors";
        hood.modeImages.Add(mirrorsIcon);
        cameraList.Add(hood);
        cameraList.Add(CarCam(car, "RearCamera", 2, V(0, 1.0f, -2.2f), V(10, 180, 0)));
        cameraList.Add(CarCam(car, "TopCamera", 3, V(0, 12f, 0), V(90, 0, 0)));

        car.AddComponent<CameraList>().list = cameraList;

        car.AddComponent<Rigidbody>();
        car.AddComponent<DORVANEX_CarController_BodyParts>();
        car.AddComponent<DORVANEX_CarController_Lights>();
        CarUpgradeParts upgrade = car.AddComponent<CarUpgradeParts>();
        upgrade.upgradePartsList = upgradeParts;
        CarUpgradeParts.PaintParts paint = new CarUpgradeParts.PaintParts();
        paint.categoryName = "body";
        foreach (GameObject o in painted)
        {
            CarUpgradeParts.PaintPart part = new CarUpgradeParts.PaintPart(o);
            part.materialIndexList.Add(0);
            paint.list.Add(part);
        }
        upgrade.paintPartsList.Add(paint);

        car.AddComponent<Prefab_CarBody>();     // takes the body colour from the map's data
        car.AddComponent<DORVANEX_ParkingMode>();
        car.AddComponent<RCCCarControllerV2>();
        if (model)
        {
            car.AddComponent<PlayerCar_SpawnPoint>().playerCar = false;
            car.AddComponent<SpawnPointCalibration>();
        }
        return car;
    }

    /// <summary>
    /// The menu maps' car spot: a Player without body parts, swapped for the model car by init.
    /// </summary>
    static GameObject CarSpot()
    {
        GameObject o = Root("CarSpot");
        o.tag = "Player";
        return o;
    }

    /// <summary>
    /// Nine trigger parts with their lines (the layout ParkingLot.autoCreateParkingLot makes for a
    /// unit lot); the centre "Cube" is bit 0 and not drawn.
    /// </summary>
    static GameObject ParkingLot()
    {
        GameObject lot = Root("ParkingLot");
        object[,] parts = {
            { "Cube", V(0, 0, 0),       V(1, 2, 1) },
            { "N1",   V(0, 0, 0.45f),   V(1, 0.1f, 0.1f) },
            { "S1",   V(0, 0, -0.45f),  V(1, 0.1f, 0.1f) },
            { "E1",   V(-0.45f, 0, 0),  V(0.1f, 0.1f, 1) },
            { "W1",   V(0.45f, 0, 0),   V(0.1f, 0.1f, 1) },
            { "N2",   V(0, 0, 0.35f),   V(0.8f, 0.1f, 0.1f) },
            { "S2",   V(0, 0, -0.35f),  V(0.8f, 0.1f, 0.1f) },
            { "E2",   V(0.35f, 0, 0),   V(0.1f, 0.1f, 0.8f) },
            { "W2",   V(-0.35f, 0, 0),  V(0.1f, 0.1f, 0.8f) },
        };
        for (int i = 0; i < parts.GetLength(0); i++)
        {
            string name = (string)parts[i, 0];
            GameObject o = Mesh(lot, name, "ParkingLine", (Vector3)parts[i, 1], (Vector3)parts[i, 2]);
            o.GetComponent<MeshRenderer>().enabled = name != "Cube" && name.EndsWith("2");
            Box(o, name == "Cube" ? V(1, 1, 1) : V(1, 40, 1), true);
            o.AddComponent<ParkingLot_Intersection>();
        }
        lot.AddComponent<ParkingLot>();
        return lot;
    }

    static GameObject Obstacle()
    {
        GameObject o = Root("Obstacle");
        o.AddComponent<MeshRenderer>().sharedMaterial = Mat("Obstacle");
        Box(o, V(1, 1, 1), false);
        return o;
    }

    static GameObject DirectionalLight()
    {
        GameObject o = Root("DirectionalLight");
        o.tag = "DirectionalLight";
        o.AddComponent<Light>();
        GameObject_GraphicsQualityInfo q = o.AddComponent<GameObject_GraphicsQualityInfo>();
        q.minimumQuality = GameObject_GraphicsQualityInfo.GraphicsQuality.LOW;
        q.shadows = GameObject_GraphicsQualityInfo.GraphicsQuality.HIGH;
        return o;
    }

    static GameObject Ground()
    {
        GameObject o = Root("Ground");
        o.AddComponent<Terrain>();
        return o;
    }

    /// <summary>
    /// The map's own view, chosen by reset_camera over the car cameras (higher priority).
    /// </summary>
    static GameObject SceneCamera()
    {
        GameObject o = Root("SceneCamera");
        o.tag = "MainCamera";
        o.AddComponent<Camera>();
        o.AddComponent<DORVANEX_ObjectPriority>().priority = 1;
        return o;
    }
}
