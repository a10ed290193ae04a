/*
 * Flies an RTS camera rig over terrain once the game has started and while the application has
 * focus. Each frame it measures height above a terrain layer and probes along its direction of
 * travel for obstacles. It then sums a world-space translation from bound movement keys, optional
 * scroll zoom and screen-edge panning; a probe hit replaces all of that with a straight climb.
 * Holding movement keys ramps speed from minPanSpeed toward maxPanSpeed, middle-drag turns the
 * rig, and the child camera's pitch follows a UI slider unless free rotation is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class RTS_Camera_1 : MonoBehaviour
{
    public float minPanSpeed = 50;
    public float maxPanSpeed = 250;
    public float panTimeConstant = 10f;
    public float rotateSpeed = 10f;
    public float zoomSpeed = 2f;

    public float minHeight = 25;
    public float maxHeight = 100;
    public bool useMSW = false;
    
    /// <summary>
    /// Height above the terrain layer; it keeps its last value on frames where the downward ray
    /// hits nothing.
    /// </summary>
    private float absHeight;
    private Vector3 lastDir = Vector3.zero;
    public float avoidRange = 40;
    public LayerMask terrainLayer;
    private Ray ray;
    private bool seeObstacle = false;
    private float obstalceDist;
    private Vector3 lastPos;

    private float panT;
    private float panSpeed = 5;
    private Vector3 panTranslation;

    private bool qKeyDown;
    private bool wKeyDown;
    private bool eKeyDown;
    private bool aKeyDown;
    private bool sKeyDown;
    private bool dKeyDown;
    private bool lShiftDown;
    private bool rShiftDown;

    private Vector3 lastMousePosition;

    public bool useScreenPan = true;
    /// <summary>
    /// Width in pixels of the screen-edge bands that trigger panning.
    /// </summary>
    private int scrollBoundary = 10;

    private Camera _camera;
    public GameObject cameraGO;

    private int screenWidth;
    private int screenHeight;

    public InputField chatInput;

    /// <summary>
    /// Tracks OnApplicationFocus; Update does nothing while this is false.
    /// </summary>
    private bool _isFocused = true;

    /// <summary>
    /// Set by the UI hover event; while true, scroll zoom is blocked.
    /// </summary>
    public bool hover = false;

    void Start()
    {
        screenHeight = Screen.height;
        screenWidth = Screen.width;
        useScreenPan = true;
    }
    #region OnEnable & OnDisable
    void OnEnable()
    {
        // Subscribed while enabled and removed on disable, so the static event never calls into a
        // disabled or destroyed camera.
        UI_HoverEvent.Hovering += CheckForHover;
    }
    void OnDisable()
    {
        UI_HoverEvent.Hovering -= CheckForHover;
    }
    #endregion


    void Update()
    {

        if (!NotificationsManager.singleton.gameStart)
        {
            return;
        }

        if (_isFocused == false)
        {
            return;
        }

        #region Raycast to get ABS Height
        ray = new Ray(transform.position, -Vector3.up);
        RaycastHit hit = new RaycastHit();
        //Using raycast to calc distance between terrain and camera
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, terrainLayer))
        {
            // Distance from the rig down to the terrain point below it; only colliders on
            // terrainLayer count.
            absHeight = transform.position.y - hit.point.y;
        }
        #endregion
        #region Avoid Raycast
        // Probes avoidRange units along the direction of recent motion, against every layer.
        // GetDirectionMotion reads seeObstacle before this line updates it, so it sees the
        // previous frame's result.
        if (Physics.Raycast(transform.position, GetDirectionMotion(), out hit, avoidRange))
        {
            seeObstacle = true;
            obstalceDist = (transform.position - hit.transform.position).magnitude;
        }
        else
        {
            seeObstacle = false;
        }
        #endregion

        #region inputs
        // The binding named up is read into qKeyDown and down into eKeyDown. Below, the up binding
        // moves along -transform.up, and only while more than minHeight above terrain; the down
        // binding moves along +transform.up.
        qKeyDown = KeyBindingManager.GetKey(keyType.up);
        wKeyDown = KeyBindingManager.GetKey(keyType.forward);
        eKeyDown = KeyBindingManager.GetKey(keyType.down);

        aKeyDown = KeyBindingManager.GetKey(keyType.left);
        sKeyDown = KeyBindingManager.GetKey(keyType.backward);
        dKeyDown = KeyBindingManager.GetKey(keyType.right);
        #endregion
        //Resetting panTranslation
        panTranslation = Vector3.zero;
        // Movement keys are ignored while typing in chat; the scroll zoom and edge panning further
        // down are not.
        if (chatInput.isFocused == false)
        {
            //Move Right
            if (dKeyDown && !aKeyDown)
            {
                // Opposite keys cancel: holding both D and A adds nothing on that axis, and the
                // same holds for W/S and the up/down pair.
                panTranslation += transform.right * Time.deltaTime * panSpeed;
            }
            //Move Left   
            else if (aKeyDown && !dKeyDown)
            {
                panTranslation += -transform.right * Time.deltaTime * panSpeed;
            }
            //Move forward
            if (wKeyDown && !sKeyDown)
            {
                panTranslation += transform.forward * Time.deltaTime * panSpeed;
            }
            //Move backward
            else if (sKeyDown && !wKeyDown)
            {
                panTranslation += -transform.forward * Time.deltaTime * panSpeed;
            }
            //Move UP
            if (qKeyDown && !eKeyDown && absHeight > minHeight)
            {
                panTranslation += -transform.up * Time.deltaTime * panSpeed;
            }
            //Move Down
            else if (eKeyDown && !qKeyDown)
            {
                panTranslation += transform.up * Time.deltaTime * panSpeed;
            }
        }   
       
        if (useMSW)
        {
            //zooming in and out
            if (!hover)
            {
                if (!Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift))
                {
                    // Not scaled by Time.deltaTime, so each scroll notch moves a fixed zoomSpeed
                    // distance; scrolling forward (positive delta) moves the rig down its own up
                    // axis.
                    panTranslation += -transform.up * Input.mouseScrollDelta.y * zoomSpeed;
                }
            }
        }
        if (useScreenPan)
        {
            //increasing pantranslation to mimic panning left and right
            if (Input.mousePosition.x > Screen.width - scrollBoundary)
            {
                // A mouse within scrollBoundary pixels of an edge pans toward that edge; in a
                // corner it pans on both axes.
                panTranslation += transform.right * Time.deltaTime * panSpeed;
            }
            if (Input.mousePosition.x < 0 + scrollBoundary)
            {
                panTranslation -= transform.right * Time.deltaTime * panSpeed;
            }
            //increasing pantranslation to mimic panning forward and backward
            if (Input.mousePosition.y > Screen.height - scrollBoundary)
            {
                panTranslation += transform.forward * Time.deltaTime * panSpeed;
            }
            if (Input.mousePosition.y < 0 + scrollBoundary)
            {
                panTranslation -= transform.forward * Time.deltaTime * panSpeed;
            }
        }
        // Drops the downward part of the motion below minHeight. An absHeight of exactly 0, which
        // is also its value before any terrain hit, skips this guard.
        if (absHeight < minHeight && absHeight != 0 && panTranslation.y < 0)
        {
            panTranslation = new Vector3(panTranslation.x, 0, panTranslation.z);
        }
        //avoidance collider code
        if (seeObstacle)
        {
            // An obstacle replaces all input with a straight world-up climb at the current pan
            // speed and returns early, so the speed ramp, rotation and lastMousePosition update
            // below are skipped this frame.
            float avoidHeightMotion = Time.deltaTime * panSpeed;
            panTranslation = new Vector3(0, avoidHeightMotion, 0);
            transform.Translate(panTranslation, Space.World);
            return;
        }
        transform.Translate(panTranslation, Space.World);
        //checks to see if any panning has occured to re initial the panning speed
        if (wKeyDown || aKeyDown || sKeyDown || dKeyDown || qKeyDown || eKeyDown)
        {
            // panT grows by 1 every panTimeConstant seconds of held keys, and speed follows its
            // square. With the defaults, 5 s gives panT 0.5 and speed 50 + 0.25*200 = 100, and 10
            // s reaches 250; Mathf.Lerp clamps anything past that. Edge panning and scrolling
            // don't count as held keys.
            panT += Time.deltaTime / panTimeConstant;
            panSpeed = Mathf.Lerp(minPanSpeed, maxPanSpeed, panT * panT);
        }
        else
        {
            // Any frame without a movement key resets the speed to the minimum.
            panT = 0;
            panSpeed = minPanSpeed;
        }

        #region camera rotation
        //keep the X remaining axis to restrict rotation on the other axis
        if (UI_CameraSpeed.singleton.freeCamRot.isOn == false)
        {
            // With free rotation off, the camera object's pitch is forced to the slider angle and
            // its roll to 0 every frame, while its yaw is kept.
            Vector3 camI = cameraGO.transform.rotation.eulerAngles;
            camI.z = 0;
            camI.x = UI_CameraSpeed.singleton.camRotAngle.value;
            
            cameraGO.transform.rotation = Quaternion.Euler(camI);
        }
        //moddle mouse button to control rotating
        if (Input.GetMouseButton(2))
        {
            Vector3 delta;
            // A last position outside the screen gives a zero delta instead of a jump.
            if (lastMousePosition.x >= 0 &&
                lastMousePosition.y >= 0 &&
                lastMousePosition.x <= Screen.width &&
                lastMousePosition.y <= Screen.height)
            {
                delta = Input.mousePosition - lastMousePosition;
            }
            else
            {
                delta = Vector3.zero;
            }
            // Horizontal mouse movement yaws the rig; vertical movement pitches it only in
            // free-rotation mode.
            Vector3 rotation = Vector3.up * Time.deltaTime * rotateSpeed * delta.x;
            if (UI_CameraSpeed.singleton.freeCamRot.isOn == true)
            {
                rotation += Vector3.left * Time.deltaTime * rotateSpeed * delta.y;
            }

            transform.Rotate(rotation, Space.Self);
            //reseting the rotation on the parent container to avoid changing the perspective of the zoom
            rotation = transform.rotation.eulerAngles;
            rotation.z = 0;
            transform.rotation = Quaternion.Euler(rotation);
        }
        #endregion
        
        // Stored each frame that reaches this line, so the middle-drag delta is the mouse movement
        // since that frame.
        lastMousePosition = Input.mousePosition;
    }

    private void CheckForHover(bool isHover)
    {
        hover = isHover;
    }

    /// <summary>
    /// Returns the unit direction the rig moved since the last call, or its forward axis if it
    /// hasn't moved. While an obstacle was seen, the previous direction is reused, so the probe
    /// keeps looking along the approach path rather than up along the avoidance climb.
    /// </summary>
    private Vector3 GetDirectionMotion()
    {
        Vector3 motionDir;
        if (seeObstacle && lastDir != Vector3.zero)
        {
            motionDir = lastDir;
            lastPos = transform.position;
            return motionDir;
        }
        
        if (lastPos == transform.position)
        {
            lastDir = transform.forward;
            lastPos = transform.position;
            return transform.forward;
        }
        
        motionDir = transform.position - lastPos;
        motionDir = motionDir.normalized;
        lastDir = motionDir;
        lastPos = transform.position;
        return motionDir;
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        _isFocused = focusStatus;
    }
}
