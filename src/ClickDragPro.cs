/*
 * Camera controller for the object that carries the Camera. With Alt held, dragging orbits about
 * the point that a centre-screen ray hits. Horizontal motion turns the camera about world up, and
 * vertical motion tilts it about its right axis; the tilt is tried on scratchTransform first and
 * dropped if it leaves the allowed range. Without Alt, the scroll wheel sets the field of view
 * between minFOV and maxFOV, and dragging pans the camera. After each move scratchTransform is
 * copied from the camera, so either mode starts from the current pose.
 */
using UnityEngine;


public class ClickDragPro : MonoBehaviour
{

    public LayerMask mask = -1;
    public float maxFOV = 40;
    public float minFOV = 3;
    public float zoomSpeed = 10.0f;
    private Camera cam;

    private Vector3 startLoc = new Vector3(0, 0, 0);
    /// <summary>
    /// startLoc and clickLoc change meaning with the mode. When orbiting they are the pivot and the
    /// last screen mouse position; when panning they are the camera position and the world point
    /// first hit.
    /// </summary>
    private Vector3 clickLoc = Vector3.zero;
    private Vector3 finalLoc = Vector3.zero;
    private Vector3 uiClickLoc = Vector3.zero;
    private Vector3 uiFinalLoc = Vector3.zero;

    private Transform scratchTransform;

    void Start()
    {
        startLoc = transform.position;
        cam = gameObject.GetComponent<Camera>();
        GameObject scratchObject = new GameObject("temp_Transform");
        scratchTransform = scratchObject.transform;

        scratchTransform.position = transform.position;
        scratchTransform.rotation = transform.rotation;

    }
    void Update()
    {

        ////////// ON MOUSE DOWN ////////


        if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
        {
            // Pressing Alt during a pan starts the orbit from here, as a press would.
            if (Input.GetButtonDown("Fire1") || Input.GetKeyDown(KeyCode.LeftAlt) || Input.GetKeyDown(KeyCode.RightAlt))
            {

                // Make a raycast at the center of the screen
                RaycastHit centreHit;
                // Rays come from Camera.main, reach 1000 units and test only layers in mask. If
                // nothing is hit, the pivot from the previous orbit is kept.
                if (Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0f)), out centreHit, 1000, mask.value))
                {
                    startLoc = centreHit.point;
                    clickLoc = Input.mousePosition;
                    uiClickLoc = Input.mousePosition;
                    scratchTransform.position = transform.position;
                    scratchTransform.rotation = transform.rotation;
                }
            }

            if (Input.GetButton("Fire1"))
            {
                // Make a raycast at the center of the screen
                RaycastHit centreHit;
                if (Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0f)), out centreHit, 1000, mask.value))
                {
                    // Screen-pixel motion since the last frame is used directly as degrees: moving
                    // the mouse 5 pixels right turns the camera 5° about the pivot.
                    finalLoc = (Input.mousePosition - clickLoc);
                    transform.RotateAround(startLoc, Vector3.up, finalLoc.x);

                    scratchTransform.position = transform.position;
                    scratchTransform.rotation = transform.rotation;
                    // Vertical movement tilts about the camera's right axis, applied to scratchTransform
                    // only.
                    scratchTransform.RotateAround(startLoc, transform.right, -finalLoc.y);

                    Vector3 tiltAngles = scratchTransform.rotation.eulerAngles;

                    float angleUpDot = Vector3.Dot(scratchTransform.up, Vector3.up);
                    Debug.Log("anglr is " + tiltAngles);
                    // Rejects the tilt when pitch drops below 10° or passes 90°, when the camera
                    // turns upside down, or when roll exceeds 1°. Looking slightly upward gives a
                    // pitch such as 350°, which the > 90 test rejects. Copying the camera back
                    // discards only the tilt, so the yaw already applied stays.
                    if (tiltAngles.x < 10 || tiltAngles.x > 90 || angleUpDot < 0 || tiltAngles.z > 1)
                    {
                        scratchTransform.position = transform.position;
                        scratchTransform.rotation = transform.rotation;
                    }


                    transform.rotation = scratchTransform.rotation;
                    transform.position = scratchTransform.position;

                    clickLoc = Input.mousePosition;
                }
            }
        }
        else
        {
            float mouseScrollDir;
            float fov;

            if (Input.mouseScrollDelta != Vector2.zero)
            {
                mouseScrollDir = Input.mouseScrollDelta.y;
                // Scrolling up (positive y) narrows the view: a delta of 1 at zoomSpeed 10 and
                // 0.02 s per frame lowers it by 0.2°.
                fov = cam.fieldOfView + -mouseScrollDir * zoomSpeed * Time.deltaTime;
                cam.fieldOfView = Mathf.Clamp(fov, minFOV, maxFOV);
            }

            RaycastHit hit;
            // Releasing Alt during an orbit starts the pan from here, as a press would.
            if (Input.GetButtonDown("Fire1") || Input.GetKeyUp(KeyCode.LeftAlt) || Input.GetKeyUp(KeyCode.RightAlt))
            {
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000, mask.value))
                {

                    startLoc = transform.position;
                    clickLoc = hit.point;

                }
            }
            // If dragging the mouse, find the offset
            RaycastHit dragHit;
            if (Input.GetButton("Fire1"))
            {
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out dragHit, 1000, mask.value))
                {

                    Vector3 newClickLoc = dragHit.point;
                    // Moves the camera opposite to how far the hit point slid, then makes that
                    // position the new base, so each frame adds only the latest slide.
                    transform.position = startLoc + (clickLoc - newClickLoc);
                    startLoc = transform.position;

                    scratchTransform.position = transform.position;
                    scratchTransform.rotation = transform.rotation;
                }
            }
        }
    }

}
