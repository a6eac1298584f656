/*
 * Moves, zooms and orbits the camera each frame from keyboard, mouse and scroll input. GoHere sets
 * targetLoc to a point pulled back from a focus along the camera's forward axis by cameraDistance,
 * and Update eases the camera toward it with Lerp. lastTargetLoc is the shared focus point: it
 * drives the bracket zoom keys, the F key, distance-scaled panning and the orbit pivot, and clicks
 * and ground raycasts keep updating it. A Fire1 press over UI or on a FileNode, FolderNode or Disk
 * object clears canUse, and Update then returns early until Fire1 is released. A press on a Handle
 * object instead drags that handle's parent across the groundLayer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CameraMover2D : MonoBehaviour {
    
    /// <summary>
    /// Scroll multiplier: each unit of wheel delta moves the camera this many units along its local
    /// z axis.
    /// </summary>
    public float speed = 10.0f;
    public float mousePanSpeed = 1.0f;
    public float modifier = 0.1f;
    /// <summary>
    /// Camera position being eased toward; Vector3.zero means no move is pending.
    /// </summary>
    public Vector3 targetLoc = Vector3.zero;
    /// <summary>
    /// Focus point that the camera looks toward, used as the pan-scale reference and the orbit
    /// pivot.
    /// </summary>
    public Vector3 lastTargetLoc = Vector3.zero;
    /// <summary>
    /// Lerp factor per second; at 20 and a 0.016 s frame, about 32% of the remaining gap closes
    /// each frame.
    /// </summary>
    public float panSpeed = 20.0f;
    /// <summary>
    /// Orbit rate in degrees per second per unit of the Horizontal or Vertical axis.
    /// </summary>
    public float orbitSpeed = 120.0f;
    public float mouseOrbitSpeed = 120.0f;
    /// <summary>
    /// Negative so that forward * cameraDistance places the camera behind the focus; at -20 it sits
    /// 20 units back.
    /// </summary>
    public float cameraDistance = -20.0f;
    private float zoomDistance = 60.0f;

    private Vector3 buttonDownLoc;
    private bool dragging = false;
    private Vector3 startingLoc;
    public Camera cameraMain;
    public ClassReconstructor talon;
    private float nextKeyTime;
    /// <summary>
    /// Negated mouse axis values from the previous frame, used to difference mouse motion between
    /// frames.
    /// </summary>
    private float startX;
    private float startY;

    /// <summary>
    /// Falls back to the component on the object named "Main Camera" when talon is unassigned,
    /// because setNewTarget and setNewTargetDontGo do nothing while talon is null.
    /// </summary>
    void Start () {
        if(talon == null){
            GameObject mainCamera = GameObject.Find("Main Camera");
            if(mainCamera != null){
                talon = mainCamera.GetComponent<ClassReconstructor>();
            }
        }
        cameraMain = GetComponent<Camera>();
    }

    /// <summary>
    /// The identity rotation makes forward +z, so the target becomes (0,0,-5.5) + (0,0,1) * -20 =
    /// (0,0,-25.5).
    /// </summary>
    public void reset(){
        transform.rotation = Quaternion.identity;
        GoHere(new Vector3(0, 0, -5.5f));

    }

    /// <summary>
    /// Records a focus without moving, so a later F press or bracket key goes there.
    /// </summary>
    public void DontGoHere(Vector3 focusPoint){
        lastTargetLoc = focusPoint;
    }
    
    /// <summary>
    /// Example: focus (0,0,0), forward (0,0,1) and cameraDistance -20 give targetLoc (0,0,-20),
    /// while lastTargetLoc keeps the focus itself.
    /// </summary>
    public void GoHere(Vector3 focusPoint){
        targetLoc = focusPoint;
        lastTargetLoc = targetLoc;
        targetLoc += transform.forward * cameraDistance;                
    }

    /// <summary>
    /// Acts only when talon is set and the object has a Node component.
    /// </summary>
    public void setNewTargetDontGo(Transform xtransform){
        if(talon == null){
            return;
        }
        Node myNode = xtransform.gameObject.GetComponent<Node>();
        if(myNode != null){
            DontGoHere(myNode.transform.position);
        }
    }
    
    public void setNewTarget(Transform xtransform){
        if(talon == null){
            return;
        }
        Node myNode = xtransform.gameObject.GetComponent<Node>();
        if(myNode != null){
            GoHere(xtransform.position);
        }
    }

    /// <summary>
    /// Handle-tagged object hit on the last press; its parent is what gets dragged.
    /// </summary>
    private GameObject handle;
    /// <summary>
    /// Offset from the grab point to the parent's position, so the parent doesn't jump to the
    /// cursor.
    /// </summary>
    private Vector3 handleOffset;
    /// <summary>
    /// Layers that the drag and orbit-pivot raycasts can hit.
    /// </summary>
    public LayerMask groundLayer;

    /// <summary>
    /// Gate for all input below the early return; cleared when a press lands on UI or on a blocking
    /// tag.
    /// </summary>
    private bool canUse = false;

    void Update () {

        RaycastHit hit;
        float h;
        float v;
        
        // Runs before the canUse gate. ] moves the distance from -20 to -40 (farther back) and
        // re-aims at the current focus; [ does the reverse.
        if(Input.GetKeyDown(KeyCode.RightBracket)){            
            cameraDistance -= 20f;
            GoHere(lastTargetLoc);
        }
        if(Input.GetKeyDown(KeyCode.LeftBracket)){            
            cameraDistance += 20f;
            GoHere(lastTargetLoc);
        }
        // Handled before the gate so that release always restores input and drops any dragged
        // handle.
        if(Input.GetButtonUp("Fire1")){
            canUse = true;
            handle = null;
        }
        if(Input.GetButtonDown("Fire1")){
            if(!EventSystem.current.IsPointerOverGameObject()){
                canUse = true;
            }else{
                canUse = false;
            }
            if (canUse && Input.GetButtonDown("Fire1"))
            {
                // Hits are visited in array order, and lastTargetLoc takes each hit's point until
                // a tagged hit ends the loop.
                var objectHits = Physics.RaycastAll(Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0.0f)), Mathf.Infinity);
                if(objectHits.Length > 0){
                    for (int i = 0; i < objectHits.Length; i++)
                    {
                        hit = objectHits[i];
                        lastTargetLoc = hit.point;                         
                        // Grabbing a handle returns at once, skipping panning and easing this
                        // frame.
                        if(hit.collider.gameObject.tag == "Handle"){
                            handle = hit.collider.gameObject;
                            handleOffset = handle.transform.parent.transform.position - hit.point;
                            return;
                        }else
                        if(hit.collider.gameObject.tag == "FileNode" || hit.collider.gameObject.tag == "FolderNode"){
                            canUse = false;
                            return;
                        }else
                        if(hit.collider.gameObject.tag == "Disk"){
                            canUse = false;
                            return; 
                        }    
                    }
                }
            }
        }
        if (!canUse)
        {
            return;
        }

        // Ignored while any UI object holds selection, so the key doesn't move the camera during
        // UI focus.
        if(Input.GetKeyUp(KeyCode.F)){
            if(EventSystem.current.currentSelectedGameObject != null){
                print("<color=yellow>Unsafe</color>");
                return;
            }
            GoHere(lastTargetLoc);
        }
        
        // This flag is true while Alt is held and switches the mouse and axes from panning to
        // orbiting.
        bool altDown = 
            Input.GetKey(KeyCode.LeftAlt) ||
            Input.GetKey(KeyCode.RightAlt);


        // Holding Fire1 without Alt over ground moves the focus to the cursor's ground point, and
        // drags the handle's parent if one is held.
        if(Input.GetButton("Fire1") 
            && !altDown
            && Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0.0f)), out hit, Mathf.Infinity, groundLayer)
            )
        {
            lastTargetLoc = hit.point;                         
            if(handle != null){
                handle.transform.parent.transform.position = hit.point + handleOffset;

                return;
            }
        }
        
        if(Input.GetButtonUp("Fire1") && handle != null){
            handle = null;
            return;
        }

   
        // Eases toward the target and clears it once within 0.01 units, which stops further Lerp
        // calls.
        if(targetLoc != Vector3.zero){
            transform.position = Vector3.Lerp(transform.position, targetLoc, panSpeed * Time.deltaTime);
            if(Vector3.Distance(transform.position, targetLoc) < 0.01f){
                targetLoc = Vector3.zero;
            }
        }

        v = Input.GetAxis("Vertical");
        h = Input.GetAxis("Horizontal");
        
        var wheelDelta = Input.mouseScrollDelta.y * speed;
        
        // Scrolling over UI is left to the UI and doesn't zoom.
        if(EventSystem.current.IsPointerOverGameObject() && wheelDelta != 0)
        {
            wheelDelta = 0;
        }

        if(wheelDelta != 0)
        {
            transform.Translate(new Vector3(0, 0, wheelDelta));
        }
        

        bool controling = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
        bool commanding = Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand);

        if(!altDown)
        {
            // The press frame returns early, so panning starts on the next frame.
            if(Input.GetButtonDown("Fire1")){
                dragging = true;
                buttonDownLoc = Input.mousePosition;
                startingLoc = transform.position;
                return;
            }else
            if (Input.GetMouseButtonDown(0))
            {
                startX = Input.GetAxis("Mouse X");
                startY = Input.GetAxis("Mouse Y");
            } else if (Input.GetMouseButton(0))
            {
                // Trace: previous axis 0.2 is stored as startX = -0.2, and current axis 0.3 gives
                // diffX = -0.5, so the camera moves against the mouse and the scene follows the
                // cursor.
                var diffX = startX - Input.GetAxis("Mouse X");
                var diffY = startY - Input.GetAxis("Mouse Y");

                startX = -Input.GetAxis("Mouse X");
                startY = -Input.GetAxis("Mouse Y");   
                // Pan speed grows with the distance to the focus point, so moves feel the same
                // at any zoom; half the distance in units per second per unit of axis.
                var distanceFactor = 0.5f * Vector3.Distance(lastTargetLoc, transform.position);


                transform.Translate(diffX * distanceFactor * Time.deltaTime, diffY * distanceFactor * Time.deltaTime, 0);
            }   

            if (Input.GetAxis("Horizontal") != 0)
            {
                var distanceFactor = 0.5f * Vector3.Distance(lastTargetLoc, transform.position);
                transform.Translate(Vector3.right * distanceFactor * Time.deltaTime * Input.GetAxis("Horizontal"));
            }

            // Moves along forward but restores y, so vertical input changes ground position
            // without changing height.
            if (Input.GetAxis("Vertical") != 0)
            {
                var distanceFactor = 0.5f * Vector3.Distance(lastTargetLoc, transform.position);
                var newPosition = transform.position + (transform.forward * distanceFactor * Time.deltaTime * Input.GetAxis("Vertical"));
                newPosition.y = transform.position.y;
                transform.position = newPosition;
            }
        }else
        {

            // Alt mode: the pivot is first re-picked as the ground point at screen center, then
            // the camera rotates around world up through it.
            if (Input.GetAxis("Horizontal") != 0)
            {
                if (Physics.Raycast(cameraMain.ScreenPointToRay(new Vector3(Screen.width / 2f, Screen.height / 2f, 0.0f)), out hit, Mathf.Infinity, groundLayer))
                {
                    lastTargetLoc = hit.point;
                }

                transform.RotateAround(lastTargetLoc, Vector3.up, orbitSpeed * Time.deltaTime * Input.GetAxis("Horizontal"));
            }

            if (Input.GetAxis("Vertical") != 0)
            {
                if (Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0.0f)), out hit, Mathf.Infinity, groundLayer))
                {
                    lastTargetLoc = hit.point;
                }

                // Pitch turns around the camera's own right axis through the pivot.
                transform.RotateAround(lastTargetLoc, transform.right, orbitSpeed * Time.deltaTime * -Input.GetAxis("Vertical"));
            }

            // Records the starting axes and returns, so orbiting begins on the next frame.
            if(Input.GetMouseButtonDown(0))
            {
                startX = Input.GetAxis("Mouse X");
                startY = Input.GetAxis("Mouse Y");
                return;
            }else if (Input.GetMouseButton(0))
            {
                if (Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0.0f)), out hit, Mathf.Infinity, groundLayer))
                {
                    lastTargetLoc = hit.point;
                }

                var diffX = Input.GetAxis("Mouse X") - startX;
                var diffY = startY - Input.GetAxis("Mouse Y");

                startX = -Input.GetAxis("Mouse X");
                startY = -Input.GetAxis("Mouse Y");   

                var orbitRotation = Quaternion.Euler(diffY, diffX, 0);

                // Yaw turns around world up, and pitch around the camera's right axis after that
                // yaw.
                transform.RotateAround(lastTargetLoc, Vector3.up, diffX * mouseOrbitSpeed * Time.deltaTime);
                transform.RotateAround(lastTargetLoc, transform.right, diffY * mouseOrbitSpeed * Time.deltaTime);

            }
        }
    }
}
