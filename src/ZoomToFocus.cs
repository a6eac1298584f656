/*
 * Moves this object toward a target point by per-frame linear interpolation. Arrow keys set
 * targets one step away, scaled by the camera's orthographic size, and ZoomSnap or ZoomIfVisible
 * target a given transform. Update calls animateToPoint every frame, passing the zero vector when
 * no arrow is held, so a movement already started keeps advancing. Every target puts z at
 * zoomDistance.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZoomToFocus : MonoBehaviour {
    public Transform rootObject;
    private Vector3 startLoc;
    private Vector3 destiLoc;
    public float animationSpeed = 1f;
    private float animationTime = 2f;
    public Camera myCamera;

    public Text debugSign;
    public float zoomDistance = -50f;
    public float speedModifier = .2f;

    private Transform visCheck;

    /// <summary>
    /// A non-zero whereTo restarts interpolation from the current position, while the zero vector
    /// only continues the current one, so a target of exactly (0,0,0) can't be set. Each call
    /// advances animationTime by deltaTime * animationSpeed, and movement stops once it reaches 1.
    /// </summary>
    public void animateToPoint(Vector3 whereTo){
        if (whereTo != Vector3.zero)
        {
            destiLoc = whereTo;
            animationTime = 0f;
            startLoc = this.transform.position;
        }
        if (animationTime < 1f)
        {

            animationTime += Time.deltaTime * animationSpeed;
            this.transform.position = Vector3.Lerp(startLoc, destiLoc, animationTime);
        }
    }

    void Update()
    {

        // Only one arrow is handled per frame, in the order right, left, up, down. Holding a key
        // sets a new target and restarts the interpolation every frame, so each frame moves a
        // small fraction of the step. With speedModifier 0.2, orthographicSize 10, animationSpeed
        // 1 and deltaTime 0.016, the target is 2 units away and the frame moves about 0.032.
        if (Input.GetKey(KeyCode.RightArrow))
        {
            // Arrow movement is ignored while the EventSystem has a selected object or while an
            // Alt or Control key is held.
            if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
            {
                return;
            }

            if (Input.GetKey(KeyCode.RightAlt) || Input.GetKey(KeyCode.LeftAlt))
            {
                return;
            }
            if (Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftControl))
            { // if using "drag" controls:
                return;
            }

            float stepScale = speedModifier;
            if (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift))
            {
                stepScale = speedModifier * 2;
            }

            animateToPoint(new Vector3(this.transform.position.x + (stepScale * myCamera.orthographicSize), this.transform.position.y, zoomDistance));
        }
        else if (Input.GetKey(KeyCode.LeftArrow))
        {

            if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
            {
                return;
            }

            if (Input.GetKey(KeyCode.RightAlt) || Input.GetKey(KeyCode.LeftAlt))
            {
                return;
            }
            if (Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftControl))
            { // if using "drag" controls:
                return;
            }

            float stepScale = speedModifier;
            if (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift))
            {
                stepScale = speedModifier * 2;
            }

            animateToPoint(new Vector3(this.transform.position.x - (stepScale * myCamera.orthographicSize), this.transform.position.y, zoomDistance));
        }
        else if (Input.GetKey(KeyCode.UpArrow))
        {

            if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
            {
                return;
            }

            if (Input.GetKey(KeyCode.RightAlt) || Input.GetKey(KeyCode.LeftAlt))
            {
                return;
            }
            if (Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftControl))
            { // if using "drag" controls:
                return;
            }

            float stepScale = speedModifier;
            if (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift))
            {
                stepScale = speedModifier * 2;
            }



            animateToPoint(new Vector3(this.transform.position.x, this.transform.position.y + (stepScale * myCamera.orthographicSize), zoomDistance));
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {

            if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
            {
                return;
            }

            if (Input.GetKey(KeyCode.RightAlt) || Input.GetKey(KeyCode.LeftAlt))
            {
                return;
            }
            if (Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftControl))
            { // if using "drag" controls:
                return;
            }

            float stepScale = speedModifier;
            if (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift))
            {
                stepScale = speedModifier * 2;
            }

            animateToPoint(new Vector3(this.transform.position.x, this.transform.position.y - (stepScale * myCamera.orthographicSize), zoomDistance));
        } else
        {
            animateToPoint(Vector3.zero);
        }
        
    }

    /// <summary>
    /// Returns the largest half-height (bounds.extents.y) among the renderers of node and all its
    /// descendants, at least 0; every node in the subtree needs a Renderer.
    /// </summary>
    private float findLargestY(Transform node)
    {
        float soFar = 0f;
        for (int i = 0; i < node.childCount; i++)
        {
            soFar = Mathf.Max(findLargestY(node.GetChild(i)), soFar);
        }
        Renderer rend;
        rend = node.gameObject.GetComponent<Renderer>();
        soFar = Mathf.Max(soFar, rend.bounds.extents.y);
        return soFar;
    }

    /// <summary>
    /// The visibility check runs 0.03 seconds later through Invoke and uses the target stored in
    /// visCheck, so a second call within that delay replaces the target.
    /// </summary>
    public void ZoomIfVisible(Transform target)
    {
        visCheck = target;
        Invoke("ZoomTest", 0.03f);
    }

    public void ZoomTest()
    {
        // Zooms only when the target's renderer is not visible to any camera.
        if (!visCheck.gameObject.GetComponent<Renderer>().isVisible)
        {
            print("Nope");
            ZoomSnap(visCheck);
        }
        print("Sure");
    }

    public void ZoomSnap(Transform newObject)
    {
        rootObject = newObject;
        var rendBounds = new Bounds();
        var rootFilter = rootObject.gameObject.GetComponent<MeshFilter>();
        if (rootFilter == null)
        {
            rendBounds = new Bounds(Vector3.zero, Vector3.zero);
        }
        else
        {
            rendBounds = rootFilter.sharedMesh.bounds;
        }

        foreach (var filter in rootObject.gameObject.GetComponentsInChildren<MeshFilter>())
        {
            var loc = filter.transform.position;
            var bounds = filter.sharedMesh.bounds;
            // Mesh bounds are in mesh space, so each is moved by its transform's world position
            // before being merged.
            bounds.center += loc;
            rendBounds.Encapsulate(bounds);
        }

        // The movement begins 0.01 seconds later: animateNow sets the target, and Update's
        // per-frame calls carry the movement on.
        Invoke("animateNow", 0.01f);
    }

    private void animateNow()
    {
        animateToPoint(new Vector3(rootObject.position.x, rootObject.position.y, zoomDistance));
        if (debugSign != null)
        {
            debugSign.text = "Go!" + Time.time;
        }
    }

}
