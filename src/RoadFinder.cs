/*
 * Drives a probe along every road under /Map, using four child trigger sensors that report which
 * pieces of the current road they overlap. Pressing P starts a run, and FixedUpdate then advances
 * the State machine on every second physics step. START puts the probe on the next road, and the
 * two CHECK states only pass time before MOVE reads the sensors. MOVE either runs the
 * sideways-and-forward sweep in moveFSM or, once no sensor touches the road, turns around once at
 * the road's origin and later moves on. Keys also move and rotate the probe by hand.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadFinder : MonoBehaviour {
    
    enum State {
        IDLE,
        START,
        CHECK_STATUS_1,
        CHECK_STATUS_2,
        MOVE,
        END
    }

    /// <summary>
    /// SIDE steps sideways while that side's sensor touches the road, SIDE_END returns to the row
    /// start, and FRONT advances to the next row.
    /// </summary>
    enum MoveFSM_State {
        SIDE,
        SIDE_END,
        FRONT
    }

    enum Direction {
        FORWARD,
        BACK,
        LEFT,
        RIGHT
    }

    /// <summary>
    /// Yaw offsets in Direction order: FORWARD 0, BACK 180, LEFT -90, RIGHT 90.
    /// </summary>
    int[] directionAngles = { 0, 180, -90, 90 };
    /// <summary>
    /// Per-direction count of current-road pieces that the sensor overlaps; moveFSM reads these
    /// counts.
    /// </summary>
    int[] checkerCounts = new int[4] { 0, 0, 0, 0 };
    /// <summary>
    /// The same contacts keyed by instance ID, read by onCurrentRoad and the End-key log; enter
    /// adds to both structures and exit removes from both.
    /// </summary>
    Dictionary<int, GameObject>[] checkerCollisions = new Dictionary<int, GameObject>[4] { new Dictionary<int, GameObject>(), new Dictionary<int, GameObject>(), new Dictionary<int, GameObject>(), new Dictionary<int, GameObject>() };

    // main state

    bool running = false;

    // colliders

    GameObject checkerLeft;
    GameObject checkerRight;
    GameObject checkerFront;
    GameObject checkerBack;

    // state

    State state_old;
    State state = State.IDLE;
    GameObject currentRoad = null;
    /// <summary>
    /// Turnarounds made on the current road; one is allowed before moving on.
    /// </summary>
    int state_moveNo = 0;
    /// <summary>
    /// Built on the first findNextRoad call and kept for later runs.
    /// </summary>
    List<GameObject> roadList = null;
    // FSM stuff
    MoveFSM_State moveFSM_state = MoveFSM_State.SIDE;
    Direction moveFSM_direction = Direction.RIGHT;
    /// <summary>
    /// Start of the current row; SIDE_END returns here between the right and left sweeps.
    /// </summary>
    Vector3 moveFSM_prevPos = Vector3.zero;
    float moveFSM_sideDistance = 0;
    /// <summary>
    /// Index of the next road in roadList; pressing P from IDLE resets it to 0.
    /// </summary>
    int roadList_next = 0;

    Direction move_lastDirection = Direction.FORWARD;

    int fixedUpdateNo = 0;

    int updateNo = 0;

    /// <summary>
    /// Binds sensors by exact child names; each sensor gets its own callback, which tags its events
    /// with a direction.
    /// </summary>
    void Start() {

        foreach (RoadFinder_Collider s in gameObject.GetComponentsInChildren<RoadFinder_Collider>()) {
            if (s.gameObject.name == "checkerLeft") { checkerLeft = s.gameObject; s.collision_changed = checkerLeft_trigger; }
            if (s.gameObject.name == "checkerRight") { checkerRight = s.gameObject; s.collision_changed = checkerRight_trigger; }
            if (s.gameObject.name == "checkerFront") { checkerFront = s.gameObject; s.collision_changed = checkerFront_trigger; }
            if (s.gameObject.name == "checkerBack") { checkerBack = s.gameObject; s.collision_changed = checkerBack_trigger; }
        }
    }

    // //// sensor functions ////

    void checkerLeft_trigger(Collider collider, bool enter) {
        checker_trigger(Direction.LEFT, checkerLeft, collider, enter);
    }

    void checkerRight_trigger(Collider collider, bool enter) {
        checker_trigger(Direction.RIGHT, checkerRight, collider, enter);
    }

    void checkerFront_trigger(Collider collider, bool enter) {
        checker_trigger(Direction.FORWARD, checkerFront, collider, enter);
    }

    void checkerBack_trigger(Collider collider, bool enter) {
        checker_trigger(Direction.BACK, checkerBack, collider, enter);
    }

    void checker_trigger(Direction direction, GameObject checker, Collider collider, bool enter) {
        RoadInfo info = collider.gameObject.GetComponent<RoadInfo>();
        int dirInt = (int)direction;

        // Only ROAD pieces whose parent is currentRoad count, so no contact is recorded before
        // START picks a road.
        if (info == null || currentRoad == null) return;
        if (info.category != RoadInfo.Category.ROAD) return; // ignore sidewalk
        if (collider.transform.parent.gameObject.GetInstanceID() != currentRoad.GetInstanceID()) return; // not on the current road
        if (enter) {
            // the sensor entered to the road's object            

            checkerCounts[dirInt]++;
            checkerCollisions[dirInt].Add(collider.gameObject.GetInstanceID(), collider.gameObject);
        }
        else {
            // the sensor left the road's object

            checkerCollisions[dirInt].Remove(collider.gameObject.GetInstanceID());
            checkerCounts[dirInt]--;
        }

    }

    //// end of sensor functions ////

    void updateState() {        
        state_old = state;
        switch (state) {
            case State.IDLE: {
                    break;
                }
            case State.START: {
                    // When no roads remain, END and then IDLE finish the run on the following
                    // steps.
                    currentRoad = findNextRoad();
                    if (currentRoad == null) state = State.END;
                    else {
                        state = State.CHECK_STATUS_1;
                        // The probe takes the road's own position and rotation, so the sweep
                        // starts at its origin along its forward axis.
                        transform.position = currentRoad.transform.position;
                        transform.rotation = currentRoad.transform.rotation;
                        state_moveNo = 0;
                        moveFSM_Reset();
                    }
                    break;
                }
            // CHECK_STATUS_1 and CHECK_STATUS_2 only wait; because updateState runs every second
            // fixed step, MOVE reads the sensors six fixed steps after the previous move.
            case State.CHECK_STATUS_1: {
                    state = State.CHECK_STATUS_2;
                    break;
                }
            case State.CHECK_STATUS_2: {
                    state = State.MOVE;
                    break;
                }
            case State.MOVE: {
                    // Any sensor contact with the current road counts as still being on it.
                    if (onCurrentRoad()) {
                        // move algorithm
                        moveFSM();
                        state = State.CHECK_STATUS_1;
                    }
                    else {
                        // reverse direction
                        if (state_moveNo < 1) {
                            // The first time off the road, the probe returns to the road origin
                            // facing the other way and sweeps the opposite half.
                            state_moveNo++;
                            transform.position = currentRoad.transform.position;
                            Vector3 eulers = transform.eulerAngles;
                            eulers.y += 180;
                            transform.eulerAngles = eulers;
                            moveFSM_Reset();
                            state = State.CHECK_STATUS_1;
                        }
                        else {
                            // Off the road again after turning around, so this road is done.
                            state = State.START;
                        }
                    }
                                        
                    break;
                }
            case State.END: {
                    state = State.IDLE;
                    break;
                }
            default:
                state = State.IDLE;
                break;
        }
    }

    // //// state checkers ////

    bool onCurrentRoad() {
        // True when any of the four sensors has at least one contact.
        for (int i=0; i<4; i++) {
            if (checkerCollisions[i].Count > 0) return true;
        }
        return false;
    }

    //// state actions ////

    GameObject findNextRoad() {
        // Roads are the parents of RoadInfo objects; a road with several RoadInfo children is kept
        // once through the instance-ID set, in GetComponentsInChildren order.
        if (roadList == null) {
            roadList = new List<GameObject>();
            Dictionary<int, GameObject> dict = new Dictionary<int, GameObject>();
            GameObject map = GameObject.Find("/Map");
            foreach (RoadInfo info in map.GetComponentsInChildren<RoadInfo>()) {
                GameObject o = info.transform.parent.gameObject;
                if (!dict.ContainsKey(o.GetInstanceID())) {
                    dict.Add(o.GetInstanceID(), o);
                    roadList.Add(o);
                }
            }
        }
        // Null signals that the list is used up, which START turns into END.
        if (roadList_next == roadList.Count) return null;
        GameObject ret = roadList[roadList_next];
        roadList_next++;
        return ret;
    }

    /// <summary>
    /// Makes the current position the start of the row.
    /// </summary>
    void moveFSM_Reset() {
        moveFSM_prevPos = transform.position;
        moveFSM_sideDistance = 0;
    }

    void moveFSM() {
        switch (moveFSM_state) {
            case MoveFSM_State.SIDE: {
                    // Takes one 0.5-unit step per MOVE while the sensor on that side still touches
                    // the road; for example, four steps cover 2 units before SIDE_END.
                    if (checkerCounts[(int)moveFSM_direction] > 0) {
                        move(moveFSM_direction, 0.5f);
                        moveFSM_sideDistance += 0.5f;
                    }
                    else {
                        moveFSM_state = MoveFSM_State.SIDE_END;
                    }
                    break;
                }
            case MoveFSM_State.SIDE_END: {
                    // Returns to the row start, then sweeps left after right; once both sides are
                    // done, the probe advances.
                    transform.position = moveFSM_prevPos;
                    moveFSM_sideDistance = 0;

                    if (moveFSM_direction == Direction.LEFT) {
                        moveFSM_state = MoveFSM_State.FRONT;
                    }
                    else {
                        moveFSM_direction = Direction.LEFT;
                        moveFSM_state = MoveFSM_State.SIDE;
                    }
                    break;
                }
            case MoveFSM_State.FRONT: {
                    // Rows are 2 units apart; the new position becomes the next row start, and
                    // sweeping restarts to the right.
                    move(Direction.FORWARD, 2.0f);
                    moveFSM_prevPos = transform.position;
                    moveFSM_state = MoveFSM_State.SIDE;
                    moveFSM_direction = Direction.RIGHT;
                    break;
                }
        }
    }

    /// <summary>
    /// Moves in the ground plane relative to the current yaw; y never changes.
    /// </summary>
    void move(Direction direction, float distance) {
        Vector3 v = transform.position;
        // Example: yaw 90 with LEFT gives angle 0, so sin 0 and cos 1 move the probe +distance
        // along z.
        float angle = directionAngles[(int)direction] + transform.eulerAngles.y;
        v.x += distance * Mathf.Sin(Mathf.Deg2Rad * angle);
        v.z += distance * Mathf.Cos(Mathf.Deg2Rad * angle);
        transform.position = v;

        move_lastDirection = direction;
    }

    void FixedUpdate() {
        fixedUpdateNo ++;
        // The state machine advances only while running and only on every second physics step, so
        // P can pause it mid-run.
        if (running && fixedUpdateNo % 2 == 0) updateState();
    }    

    void Update() {
        updateNo++;

        // Manual moves are 0.2 units per frame, so their speed depends on frame rate, while
        // rotation uses deltaTime for 180 degrees per second.
        if (Input.GetKey(KeyCode.W)) { // move forward
            move(Direction.FORWARD, 0.2f);
        }
        if (Input.GetKey(KeyCode.S)) { // move backward
            move(Direction.BACK, 0.2f);
        }
        if (Input.GetKey(KeyCode.Z)) { // move left
            move(Direction.LEFT, 0.2f);
        }
        if (Input.GetKey(KeyCode.C)) { // move right
            move(Direction.RIGHT, 0.2f);
        }

        if (Input.GetKey(KeyCode.A)) { // rotate left
            Vector3 eulers = transform.eulerAngles;
            eulers.y -= 180 * Time.deltaTime;
            transform.eulerAngles = eulers;
        }
        if (Input.GetKey(KeyCode.D)) { // rotate right
            Vector3 eulers = transform.eulerAngles;
            eulers.y += 180 * Time.deltaTime;
            transform.eulerAngles = eulers;
        }

        if (Input.GetKeyDown(KeyCode.P)) {
            // From IDLE, P starts a new run at the first road; otherwise it pauses or resumes the
            // current run.
            if (state == State.IDLE) { state = State.START; roadList_next = 0; running = true; }
            else running = !running;
        }

        if (Input.GetKeyDown(KeyCode.PageUp)) {
            // Toggles the physics step between 0.02 s and 0.002 s, which runs the state machine
            // ten times as often; any other step is set to 0.02 s.
            if (Time.fixedDeltaTime == 0.02f) Time.fixedDeltaTime = 0.002f;
            else Time.fixedDeltaTime = 0.02f;
        }

        // Logs the names of the pieces the left and right sensors overlap at this moment.
        if (Input.GetKeyDown(KeyCode.End)) {
            string left = string.Empty;
            string right = string.Empty;
            foreach (GameObject o in checkerCollisions[(int)Direction.LEFT].Values) {
                left += o.name + " ";
            }
            foreach (GameObject o in checkerCollisions[(int)Direction.RIGHT].Values) {
                right += o.name + " ";
            }
            Debug.Log("left: " + left);
            Debug.Log("right: " + right);
        }
    }

    
}
