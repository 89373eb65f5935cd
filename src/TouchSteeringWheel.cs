/*
 * Draws an on-screen steering wheel with IMGUI and turns pointer drags around it into a steering
 * angle. Update tracks the mouse, or when touches exist, the held finger or any live touch in the
 * wheel's radius, using GUI coordinates with y from the top. While the pointer is between the
 * activeAreaMin and activeAreaMax radii, its change in angle around the centre is added to the
 * steer angle, clamped to ±steeringWheelMaxSteerAngle. After release the angle eases back to 0.
 */
using UnityEngine;

public class TouchSteeringWheel : MonoBehaviour
{
    public bool active = true; // Enable/disable the controller at runtime
    public Vector2 steeringWheelPivotPos = Vector2.zero;
    public float steeringWheelMaxSteerAngle = 360; // Steering Wheel can be turned at max 360 degress, even more if you like
    public float steeringWheelGuiScale = 192;
    public float steeringWheelXOffset = 30;
    public float steeringWheelYOffset = 30;
    public float steeringWheelResetPosspeed = 200;
    public float activeAreaMin = 0.25f;
    public float activeAreaMax = 1.25f;
    public bool debugMode = false;

    public Texture2D steeringWheelTexture; // Steering Wheel display texture
    Rect steeringWheelTextureRect;
    float steeringWheelSteerAngle;
    float _steeringWheelGuiScale;

    private static Texture2D _staticRectTexture;
    private static GUIStyle _staticRectStyle;

    // these variables for detecting touches
    public int fingerId { get; private set; }
    bool inputDown = false;
    Vector2 inputPosition = new Vector2();
    Vector2 prevInputPosition = new Vector2();
    bool inputOnSteeringWheel = false;


    // Return a value from -1 to 1, depending on the Steering Wheel angle.
    // -1 means Steering Wheel is rotated completely counter-clockwise, 1 means it is rotated completely clockwise.
    public float steerInput
    {
        // The sign is flipped: with a maximum of 360, an angle of -180 reads as 0.5. The setter
        // applies the inverse.
        get { return -1 * steeringWheelSteerAngle / steeringWheelMaxSteerAngle; }
        set { steeringWheelSteerAngle = -1 * value * steeringWheelMaxSteerAngle; }
    }

    /// <summary>
    /// All calls share one static 1×1 texture and style; each call recolours the texture before
    /// drawing it stretched over position.
    /// </summary>
    public static void GUIDrawRect(Rect position, Color color)
    {
        if (_staticRectTexture == null)
        {
            _staticRectTexture = new Texture2D(1, 1);
        }

        if (_staticRectStyle == null)
        {
            _staticRectStyle = new GUIStyle();
        }

        _staticRectTexture.SetPixel(0, 0, color);
        _staticRectTexture.Apply();

        _staticRectStyle.normal.background = _staticRectTexture;

        GUI.Box(position, GUIContent.none, _staticRectStyle);
    }
    public static void GUIDrawPoint(float x, float y, float thickness, Color color)
    {
        GUIDrawRect(new Rect(x - thickness / 2f, y - thickness / 2f, thickness, thickness), color);
    }



    void Start()
    {
        DorteTor.Timer.start("TouchSteeringWheel.Start()");

        fingerId = -1;
        steeringWheelSteerAngle = 0;
        // Computed once here. At 1920 wide with guiScale 192, the size is 1920 / 2.7 × 0.75 ≈ 533
        // pixels. The rect sits bottom-left with its bottom edge steeringWheelYOffset above the
        // screen bottom.
        _steeringWheelGuiScale = Screen.width * 1.0f / 2.7f * (steeringWheelGuiScale / 256.0f);
        steeringWheelTextureRect = new Rect(steeringWheelXOffset + _steeringWheelGuiScale / Screen.width,
            -steeringWheelYOffset + (Screen.height - _steeringWheelGuiScale),
            _steeringWheelGuiScale, _steeringWheelGuiScale);
        LogManager.Log("[TouchSteeringWheel] center:"+steeringWheelTextureRect.center+" width:"+steeringWheelTextureRect.width);
    
        DorteTor.Timer.stop("TouchSteeringWheel.Start()", true, false);
    }

    void OnGUI()
    {
        Matrix4x4 svMat = GUI.matrix; // save current matrix
        // The angle is negated, and the pivot is the rect centre offset by steeringWheelPivotPos.
        GUIUtility.RotateAroundPivot(-steeringWheelSteerAngle, steeringWheelTextureRect.center + steeringWheelPivotPos);
        GUI.DrawTexture(steeringWheelTextureRect,steeringWheelTexture);
        GUI.matrix = svMat; // restore matrix
        if (debugMode)
        {
            GUIDrawPoint(prevInputPosition.x, prevInputPosition.y, 5f, Color.green);
        }
    }

    float calculate_angle(Vector2 center, Vector2 point)
    {
        var vct = point - center;
        // Shifts Atan2's -180..180 to 0..360; a point straight right of the centre gives 180.
        return 180f + Mathf.Atan2(vct.y, vct.x) * Mathf.Rad2Deg;
    }
    public bool isSteeringWheelInput(Vector2 pos)
    {
        // With a 533-pixel wheel and activeAreaMax 1.25, points up to about 333 pixels from the
        // centre count.
        return Vector2.Distance(pos, steeringWheelTextureRect.center) <= steeringWheelTextureRect.width / 2 * activeAreaMax;
    }
    void Update()
    {
        if (!active)
            return;
        // The mouse is read only while there are no touches; its y is flipped to match the rect's
        // top-left origin.
        bool isUsingMouse = Input.touchCount == 0;
        if (isUsingMouse)
        {
            if (Input.GetMouseButtonDown(0))
                inputDown = true;
            if (Input.GetMouseButtonUp(0))
                inputDown = false;

            if (inputDown)
            {
                inputPosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
                if (isSteeringWheelInput(inputPosition))
                {
                    fingerId = 0;
                }
            }
            else
            {
                fingerId = -1;
                inputPosition = Vector2.zero;
            }
        }
        else
        {
            // Determine if any touch is valid
            int touchIndex = -1;
            // Ended or cancelled touches never qualify. The tracked finger wins and stops the
            // search; otherwise the last qualifying touch is taken.
            for (int i = 0; i < Input.touches.Length; i++)
            {
                Touch t = Input.touches[i];
                if (isSteeringWheelInput(new Vector2(t.position.x, Screen.height - t.position.y)) || fingerId==t.fingerId)
                {
                    if (!(t.phase == TouchPhase.Canceled || t.phase == TouchPhase.Ended))
		            {
                        touchIndex = i;
			            if (fingerId == t.fingerId)
			            	break;
		            }
                }
            }
	        if(inputDown)
	        {
                if (touchIndex == -1)
                {
                    inputDown = false;
                    inputOnSteeringWheel = false;
                    fingerId = -1;
                    inputPosition = Vector2.zero;
                }
                else
                {
                    // Switching fingers clears inputOnSteeringWheel, so the previous position is
                    // re-seeded below and the wheel does not jump.
                    if (Input.touches[touchIndex].fingerId != fingerId)
                    {
                        inputOnSteeringWheel = false;
                        fingerId = Input.touches[touchIndex].fingerId;
                    }
                    inputPosition = new Vector2(Input.touches[touchIndex].position.x, Screen.height - Input.touches[touchIndex].position.y);
                }
            }
	        else
	        {
	            if(touchIndex != -1)
	            {
		            inputDown = true;
		            fingerId = Input.touches[touchIndex].fingerId;
		            inputPosition = new Vector2(Input.touches[touchIndex].position.x, Screen.height - Input.touches[touchIndex].position.y);
	            }
	        }
        }
        
	    bool inputOnSteeringWheel_old = this.inputOnSteeringWheel;
        
	    if(inputDown)
        {
            // The activeAreaMin radius is a dead zone around the centre, where small moves would
            // swing the angle widely.
            inputOnSteeringWheel = isSteeringWheelInput(inputPosition) && Vector2.Distance(inputPosition, steeringWheelTextureRect.center) > steeringWheelTextureRect.width/2 * activeAreaMin;
        } 
	    else
	    {
		    inputOnSteeringWheel = false;
	    }

	    // On entering the ring the previous position is reset, so that frame adds no rotation.
	    if(!inputOnSteeringWheel_old && inputOnSteeringWheel)
        {
            prevInputPosition = inputPosition;
        }
        
	    if (inputDown && inputOnSteeringWheel)
	    {
            float anglediff = calculate_angle(steeringWheelTextureRect.center,prevInputPosition) - calculate_angle(steeringWheelTextureRect.center,inputPosition);
            // Wraps the difference into -180..180 so crossing the 0/360 seam counts as a small
            // turn: 350 then 10 gives 340, which becomes -20.
            if (anglediff > 180)
                anglediff = anglediff - 360;
            if (anglediff < -180)
                anglediff = 360 + anglediff;
            steeringWheelSteerAngle = Mathf.Clamp(steeringWheelSteerAngle + anglediff,-steeringWheelMaxSteerAngle, steeringWheelMaxSteerAngle);
                
            prevInputPosition = inputPosition;
		
		
        }
	    if (!inputDown)
	    {
            // Release eases the angle twice over: Lerp removes a Time.deltaTime fraction, then a
            // fixed steeringWheelResetPosspeed step moves it toward 0. At 90 degrees, 0.02 s and
            // speed 200, Lerp gives 88.2 and the step of 4 leaves 84.2.
            steeringWheelSteerAngle = Mathf.Lerp(steeringWheelSteerAngle, 0, Time.deltaTime);
            if (!Mathf.Approximately(0f, steeringWheelSteerAngle))
            {
                float resetStep = steeringWheelResetPosspeed * Time.deltaTime;
                // A step larger than the remaining angle snaps it to 0 instead of overshooting.
                if (Mathf.Abs(resetStep) > Mathf.Abs(steeringWheelSteerAngle))
                {
                    steeringWheelSteerAngle = 0.0f;
                }
                else if (steeringWheelSteerAngle > 0)
                {
                    steeringWheelSteerAngle -= resetStep;
                }
                else
                {
                   steeringWheelSteerAngle += resetStep;
                }
            }

            
        }
        
    }
}
