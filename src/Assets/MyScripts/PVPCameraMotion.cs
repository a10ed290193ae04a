/*
 * Moves an RTS-style camera rig and the camera under it from keyboard and mouse input, and ignores
 * all input while the chat field has focus. The rig (this transform) slides on W, A, S and D along
 * its own axes and turns about world up on Q and E. The scroll wheel shifts a target local
 * position for the child camera diagonally, and each frame the camera eases toward it; its height
 * also scales mouse panning. Middle-drag pans sideways, right-drag tilts the camera, and
 * MovingToSelection places the rig a set distance from a chosen object and faces it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PVPCameraMotion : MonoBehaviour 
{
    public Camera pvpCamera;
    private Transform cameraTrans;

    public Vector3 basePosition = new Vector3();
    private Vector3 cameraPosition;
    private Vector3 baseHorRot = Vector3.up;
    private Vector3 baseVertRot = -Vector3.left;
    
    public GameObject initialCameraPostion;
    public bool reverseVertMotion = false;

    public float moveSpeed = 2;
    public float horzRotSpeed = 2;
    public float vertRotSpeed = 2;
    public float vertLinearSpeed = 2;
    public float mouseXer = 2;

    public float maxHeight = 30;
    

    /// <summary>
    /// Minimum mouse movement, in pixels per frame, before a middle or right drag has any effect.
    /// </summary>
    public int panThreshold = 10;

    private Vector3 lastMousePosition;
    private float deltaMousePositionX;
    private float deltaMousePositionY;
    //for modifying the pan and rotate speed based on the height of the camera
    private float zoomFactor;

    public InputField ChatInput;

    
    public float moveToDist = 30;
    public float lerpTime = 10;

    public UI_CameraSpeed cameraPrefsScripts;
    
    


    void Start()
    {
        transform.position = initialCameraPostion.transform.position;
        transform.rotation = initialCameraPostion.transform.rotation;

        cameraTrans = pvpCamera.transform;

        basePosition = transform.position;
        cameraPosition = pvpCamera.transform.localPosition;
        // Height-based multiplier for mouse panning: a local y of 0 gives 1 and a y of 20 gives 5.
        zoomFactor = pvpCamera.transform.localPosition.y/5 +1;
        cameraPrefsScripts.SetCameraSetting();
    }

    // Update is called once per frame
    void Update()
    {
        //Camera Input only when focused on the game
        if (ChatInput.isFocused == false)
        {
            //getting inputs from keyboard
            if (Input.GetKey(KeyCode.W))
            {
                // Translating relative to the rig's own axes makes forward follow its current
                // heading.
                transform.Translate(Vector3.forward * Time.deltaTime * moveSpeed, transform);
            }
            if (Input.GetKey(KeyCode.S))
            {
                transform.Translate(Vector3.back * Time.deltaTime * moveSpeed, transform);
            }

            if (Input.GetKey(KeyCode.A))
            {
                transform.Translate(Vector3.left * Time.deltaTime * moveSpeed,transform);
            }
            if (Input.GetKey(KeyCode.D))
            {
                transform.Translate(Vector3.right * Time.deltaTime * moveSpeed,transform);
            }

            if (Input.GetKey(KeyCode.E))
            {
                // Rotating about world up in world space keeps the rig's turn purely horizontal.
                transform.Rotate(baseHorRot, Time.deltaTime * horzRotSpeed, Space.World);
            }
            if (Input.GetKey(KeyCode.Q))
            {
                transform.Rotate(baseHorRot, -Time.deltaTime * horzRotSpeed, Space.World);
            }

            //getting scrollwheel inputs 
            if (Input.GetAxis("Mouse ScrollWheel") < 0)
            {
                //checking to see if height is within specified constraints (set at 20 currently) 
                if (pvpCamera.transform.localPosition.y < 20 && !Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift))
                {
                    // Scrolling back raises the target and pulls it back by equal amounts, so a
                    // camera that starts with y equal to -z moves along a 45° line. The gate above
                    // tests the camera's actual height, while this clamp limits the target to
                    // maxHeight.
                    cameraPosition.z -= vertLinearSpeed;
                    cameraPosition.y += vertLinearSpeed;
                    if (cameraPosition.y > maxHeight)
                    {
                        // Setting z to -maxHeight keeps the clamped target on the same diagonal.
                        cameraPosition.y = maxHeight;
                        cameraPosition.z = -maxHeight;
                    }
                }
            }
            if (Input.GetAxis("Mouse ScrollWheel") > 0)
            {
                //checking to see if height is within specified constraints (set at 0 currently =D) 
                if (pvpCamera.transform.localPosition.y > 0 && !Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift))
                {
                    cameraPosition.z += vertLinearSpeed;
                    cameraPosition.y -= vertLinearSpeed;
                    if (cameraPosition.y < 0)
                    {
                        // Fully zoomed in, the target returns to the rig's local origin in height
                        // and depth.
                        cameraPosition.y = 0;
                        cameraPosition.z = 0;
                    }
                }
            }

            //updating height position
            pvpCamera.transform.localPosition = Vector3.Lerp(pvpCamera.transform.localPosition, cameraPosition, Time.deltaTime * 3);
            
            // Recomputed after the ease, so panning speed follows the camera's current height, not
            // its target height.
            zoomFactor = pvpCamera.transform.localPosition.y / 5 + 1;


            //middle maouse button pressed to allow for panning
            if (Input.GetMouseButtonDown(2))
            {
                // Recorded on the press frame so the first drag frame measures from here.
                lastMousePosition = Input.mousePosition;

            }
            //mouse pan
            if (Input.GetMouseButton(2))
            {
                // Positive when the mouse moves left, which moves the rig right. Only horizontal
                // movement pans, and only when it exceeds panThreshold pixels in one frame. Speed
                // is moveSpeed times mouseXer times zoomFactor, so at local height 20 panning runs
                // five times faster than at 0.
                deltaMousePositionX = lastMousePosition.x - Input.mousePosition.x;
                lastMousePosition = Input.mousePosition;
                //checking to see if mouse is within the thrhashold
                if (deltaMousePositionX > panThreshold || deltaMousePositionX < -panThreshold)
                {
                    if (deltaMousePositionX > 0)
                    {
                        transform.Translate(Vector3.right * Time.deltaTime * moveSpeed*mouseXer * zoomFactor, transform);
                    }
                    if (deltaMousePositionX < 0)
                    {
                        transform.Translate(Vector3.left * Time.deltaTime * moveSpeed*mouseXer * zoomFactor, transform);
                    }
                }
            }

            //rightclick to look 
            if (Input.GetMouseButtonDown(1))
            {
                lastMousePosition = Input.mousePosition;

            }
            if (Input.GetMouseButton(1))
            {

                deltaMousePositionX = lastMousePosition.x - Input.mousePosition.x;
                deltaMousePositionY = lastMousePosition.y - Input.mousePosition.y;

                lastMousePosition = Input.mousePosition;

                // Only vertical drag tilts the camera, about its own current left axis taken in
                // world space; revVert is 1 unless reverseVertMotion is set, which flips the
                // direction.
                if (deltaMousePositionY > panThreshold || deltaMousePositionY < -panThreshold)
                {
                    baseVertRot = -cameraTrans.right;
                    var revVert = -1;
                    if (reverseVertMotion == false)
                    {
                        revVert = 1;
                    }
                    if (deltaMousePositionY > 0)
                    {
                        cameraTrans.Rotate(baseVertRot, -Time.deltaTime * vertRotSpeed*mouseXer * revVert, Space.World);
                    }
                    if (deltaMousePositionY < 0)
                    {
                        cameraTrans.Rotate(baseVertRot, Time.deltaTime * vertRotSpeed*mouseXer * revVert, Space.World);
                    }
                }
            }
        }
        
    }
    //camera centers on object on mouse click UI
    public void MovingToSelection (GameObject GO)
    {
        if (GO != null)
        {
            // Direction from the object to the rig, so the rig is placed moveToDist along it and
            // keeps approaching from its current side. If both positions coincide, Normalize
            // yields zero and newPos is the object's own position.
            Vector3 v = transform.position - GO.transform.position;
            v = Vector3.Normalize(v);
            Vector3 newPos = GO.transform.position + v * moveToDist;
            MoveToLocation(newPos, GO.transform.position);
            
        }
        
    }
         //centering camera on object from mouse click UI
    private void MoveToLocation(Vector3 pos, Vector3 lookAtPos)
    {
	    // Flattened copies at the rig's current height, so LookAt gives a level view and the
	    // distance test ignores height.
	    Vector3 flatPos = new Vector3(pos.x, transform.position.y, pos.z);
	    Vector3 flatLookPos = new Vector3(lookAtPos.x,transform.position.y, lookAtPos.z);
        Vector3 camInt = pvpCamera.transform.localPosition;
        // Keeps the child camera's sideways offset but zeroes its height and depth; once this is
        // assigned to cameraPosition, Update eases the camera back to the fully zoomed-in spot.
        camInt = new Vector3(camInt.x, 0, 0);
	    // Lerps between two points that differ only in height, so x and z land exactly on pos. y
	    // moves a fraction Time.deltaTime*lerpTime of the way toward pos.y; for example, 20 toward
	    // 30 with a fraction of 0.1 gives 21.
	    transform.position = Vector3.Lerp(flatPos, pos, Time.deltaTime*lerpTime);
        cameraPosition = new Vector3(camInt.x, 0 ,0);
	
	    transform.LookAt(flatLookPos);
	
	    // A call from MovingToSelection passes a point exactly moveToDist from the target in 3D,
	    // so the horizontal gap is at most moveToDist and the test fails.
	    float dist = (flatPos-flatLookPos).magnitude;
	    if (dist > moveToDist + 0.01f) //allowing for float rounding, the same arguments would recurse forever
	    {
		    MoveToLocation(pos, lookAtPos);	
	    }
    }
    
}
