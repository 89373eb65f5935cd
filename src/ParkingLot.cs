/*
 * Colours a parking space by how parking colliders overlap nine child trigger boxes: a hidden
 * centre box, four outer edge lines and four inner edge lines. Start finds the children by name
 * and wires each one's callback to parkinglot_changed with its index. That method sets or clears
 * one bit of parkingLot_status, picks a colour from the bit pattern, paints the boxes, and
 * registers or clears this lot as the session's current one. autoCreateParkingLot builds or
 * reshapes those children beforehand.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

public class ParkingLot : MonoBehaviour
{
    /// <summary>
    /// Array index is the bit number: Cube is bit 0, N1 to W1 are bits 1 to 4, and N2 to W2 are
    /// bits 5 to 8.
    /// </summary>
    private static readonly String[] IntersectionNames = { "Cube",
                                                         "N1",
                                                         "S1",
                                                         "E1",
                                                         "W1",
                                                         "N2",
                                                         "S2",
                                                         "E2",
                                                         "W2"};
    public int parkingLot_status { get; private set; }
    public void parkinglot_changed(int no, Collider collider)
    {
        // An enter passes the collider and counts only if its parent is the player car. An exit
        // passes null and clears the bit without that check.
        if (collider != null)
        {
            try{
                var car = collider.transform.parent.gameObject;
                if (!GameSession.playerCar.isThisCar(car)) return;
            }catch{
                LogManager.LogError("[ParkingLot] unknown car : "+collider.gameObject.getGameObjectPath());
                return;
            }
        }
        parkingLot_status = collider != null
            ? parkingLot_status | (1 << no)
            : parkingLot_status & ~(1 << no);
        // Only the centre (status 1) is correct. The centre plus inner lines alone, e.g. 33 (bits
        // 0 and 5), masks with 0x1f to 1 and is half correct. Any outer line or a missing centre,
        // e.g. 3 or 32, is wrong.
        if (parkingLot_status == (1 << 0))
            update_color(correctParkingColor);
        else if ((parkingLot_status & 0x1f) == (1 << 0))
            update_color(halfCorrectParkingColor);
        else if(parkingLot_status != 0)
            update_color(wrongParkingColor);
        else
            update_color(defaultColor);

        if (parkingLot_status == 0)
            GameSession.__setCurrentParkingLot(null);
        else
            GameSession.__setCurrentParkingLot(this);

    }
    private void update_color(Color c)
    {
        // In debug mode, boxes whose bit is set get debugModeColor instead of c.
        for (int i = 0; i < 9; i++)
        {
            if (debugMode)
            {
                intersections[i].GetComponent<Renderer>().material.color = (parkingLot_status >> i) % 2 == 0 ? c : debugModeColor;
            }
            else
            {
                intersections[i].GetComponent<Renderer>().material.color = c;
            }
        }
    }
    public bool showLinesOut = false;
    public bool showLinesIn = true;
    public float lineThickness = 0.1f;
    public float colliderHeight = 40f;
    public bool debugMode = false;

    public Color correctParkingColor = Color.green;
    public Color halfCorrectParkingColor = Color.yellow;
    public Color wrongParkingColor = Color.yellow;
    public Color defaultColor = Color.white;
    public Color debugModeColor = Color.red;

    private ParkingLot_Intersection[] intersections = null;
    void Start()
    {
        parkingLot_status = 0;
        intersections = new ParkingLot_Intersection[9];
        for (int i = 0; i < 9; i++)
        {
            // All nine named children must exist with a ParkingLot_Intersection, or this line
            // throws.
            intersections[i] = transform.FindChild(IntersectionNames[i]).GetComponent<ParkingLot_Intersection>();
            // The copy gives each lambda its own index. A C# for-loop variable is shared across
            // iterations, so capturing i would pass 9 to every callback.
            int closure_i = i;
            intersections[i].intersection_changed = (x) => parkinglot_changed(closure_i, x);
        }
    }
    void add_ParkingLot_Intersection(String name, bool meshEnabled, Vector3 localPosition, Vector3 localScale)
    {
        var t = transform.FindChild(name);
        GameObject go = null;
        if (t == null)
        {
            go = GameObject.CreatePrimitive(PrimitiveType.Cube);
            go.transform.SetParent(transform);
            go.transform.name=name;
        }
        else
        {
            go = t.gameObject;
        }
        go.transform.localPosition = localPosition;
        go.transform.localScale = localScale;
        if (go.GetComponent<ParkingLot_Intersection>() == null)
        {
            go.AddComponent<ParkingLot_Intersection>();
        }
        go.GetComponent<Collider>().isTrigger = true;
        go.GetComponent<MeshRenderer>().enabled = meshEnabled;
        // Edge lines are only lineThickness tall, so their box collider is stretched to
        // colliderHeight in local units.
        if(name!="Cube")
            go.GetComponent<BoxCollider>().size = new Vector3(1, colliderHeight, 1);
    }
    public void autoCreateParkingLot(){
        if (this.transform.rotation.eulerAngles != Vector3.zero)
        {
            LogManager.LogError("autoCreateParking sadece Rotation=(0,0,0) durumunda calisir");
            return;
        }
        // X and Z cancel the lot's non-uniform scale so lines are equally thick on both axes. With
        // scale x 2 and z 4, Z = 0.5 and X = 2, X is reset to 1, and both lines end up 2 ×
        // lineThickness wide in world units.
        float Z=Math.Abs( transform.localScale.x / transform.localScale.z );
        float X = Math.Abs( transform.localScale.z / transform.localScale.x );
        if (X > Z)
            X = 1;
        else
            Z = 1;
        add_ParkingLot_Intersection("Cube", false,
            new Vector3(0, 0, 0), new Vector3(1, colliderHeight/20f, 1));
        // Inner lines are centred one and a half thicknesses in from the edge and shortened by two
        // thicknesses. This leaves a one-thickness gap inside the outer lines, which are centred
        // half a thickness in.
        add_ParkingLot_Intersection("N2", showLinesIn,
            new Vector3(0,0,0.5f-lineThickness*1.5f*Z),new Vector3(1-lineThickness*2*X,lineThickness,lineThickness*Z));
        add_ParkingLot_Intersection("S2", showLinesIn,
            new Vector3(0, 0, -0.5f + lineThickness*1.5f*Z), new Vector3(1 - lineThickness * 2 * X, lineThickness, lineThickness*Z));
        add_ParkingLot_Intersection("W2", showLinesIn,
            new Vector3(-0.5f + lineThickness * 1.5f * X, 0, 0), new Vector3(lineThickness * X, lineThickness, 1 - lineThickness * 2*Z));
        add_ParkingLot_Intersection("E2", showLinesIn,
            new Vector3(0.5f - lineThickness * 1.5f * X, 0, 0), new Vector3(lineThickness * X, lineThickness, 1 - lineThickness * 2 * Z));
        add_ParkingLot_Intersection("N1", showLinesOut,
            new Vector3(0, 0, 0.5f-lineThickness*0.5f*Z), new Vector3(1, lineThickness, lineThickness*Z));
        add_ParkingLot_Intersection("S1", showLinesOut,
            new Vector3(0, 0,  -0.5f+lineThickness*0.5f*Z), new Vector3(1, lineThickness, lineThickness*Z));
        add_ParkingLot_Intersection("E1", showLinesOut,
            new Vector3(-0.5f+lineThickness*0.5f*X, 0, 0), new Vector3(lineThickness * X, lineThickness, 1));
        add_ParkingLot_Intersection("W1", showLinesOut,
            new Vector3(0.5f-lineThickness*0.5f*X, 0, 0), new Vector3(lineThickness * X, lineThickness, 1));

        foreach(var intersection in GetComponentsInChildren<ParkingLot_Intersection>())
            intersection.GetComponent<Renderer>().material.color=defaultColor;
    }

}
