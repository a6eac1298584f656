/*
 * Turns "Fire1" presses into messages for scene objects. Each frame Update finds the nearest
 * object under the pointer through this object's Camera. It then sends xMouseDown,
 * xMouseStillDown, xMouseUp or xMouseLeave to firstTapTarget, the object the press began on.
 * tapTarget is set to the frame's hit at the end of every processed frame, so the next frame can
 * tell whether the pointer has moved onto or off an object. Messages use DontRequireReceiver, so
 * targets without handlers are passed over.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class onMouseDown : MonoBehaviour {
    private enum mouse { zero, up, down, still }
    public GameObject firstTapTarget;
    public GameObject tapTarget;
    public GameObject newTapTarget;
    public AudioSource tapSound;
    private Vector3 startMouseLoc;
    private Vector3 startMouseDown;

    void Start()
    {
        // Asks for up to 300 frames per second, which sets how often the button is polled.
        Application.targetFrameRate = 300;
    }

    void Update()
    {
        int tapState = 0; //0 = no tap, 1 = let go, 2 = first tap, 3 = still held
        newTapTarget = null;
        // Clicks over UI are left to the UI and never reach scene objects. A press begun on a scene
        // object is still followed over UI, where nothing is hit, so its release is seen there.
        bool overUI = UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();
        if (overUI && firstTapTarget == null)
        {
            return;
        }
        if (Input.GetButtonDown("Fire1"))
        {
            tapState = (int)mouse.down;
        }
        else if (Input.GetButtonUp("Fire1"))
        {
            tapState = (int)mouse.up;
        }
        else if (Input.GetButton("Fire1"))
        {
            tapState = (int)mouse.still;
        }
        // No ray is cast over UI, so newTapTarget stays null there and a drag onto UI counts as
        // leaving the object.
        if (tapState > 0 && !overUI)
        {
            RaycastHit[] raycastAllHits = Physics.RaycastAll(this.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition));
            float closestDist = Mathf.Infinity;
            if (raycastAllHits.Length > 0)
            {
                for (int i = 0; i < raycastAllHits.Length; i++)
                {
                    if (raycastAllHits[i].distance < closestDist)
                    {
                        closestDist = raycastAllHits[i].distance;
                        newTapTarget = raycastAllHits[i].transform.gameObject;
                    }
                }
            }
        }
        if (tapState == (int)mouse.down)
        {
            this.startMouseDown = Input.mousePosition;
            this.playTapAudio();
            tapTarget = newTapTarget;
            firstTapTarget = newTapTarget;
            if(tapTarget != null)
            {
                this.startMouseLoc = Input.mousePosition;
                tapTarget.transform.gameObject.SendMessage("xMouseDown", SendMessageOptions.DontRequireReceiver);
            }


        }
        if (tapState == (int)mouse.up)
        {
            this.playTapAudio();
            // A release on the object the press began on sends xMouseUp, and a release anywhere
            // else sends xMouseLeave instead. Both targets are cleared afterwards.
            if (newTapTarget == firstTapTarget)
            {
                if (firstTapTarget)
                {
                    firstTapTarget.transform.gameObject.SendMessage("xMouseUp", SendMessageOptions.DontRequireReceiver);
                    // Moving less than 20 screen pixels since the press draws a red debug marker
                    // above the object for 4 seconds.
                    if (Vector3.Distance(this.startMouseDown, Input.mousePosition) < 20f)
                    {
                        Debug.DrawLine(firstTapTarget.transform.position,firstTapTarget.transform.position+Vector3.up, Color.red, 4);
                        firstTapTarget = null;
                    }
                }
            }
            else
            {
                if (firstTapTarget)
                {
                    firstTapTarget.transform.gameObject.SendMessage("xMouseLeave", SendMessageOptions.DontRequireReceiver);
                }
            }
            tapTarget = null;
            firstTapTarget = null;
        }
        if (tapState == (int)mouse.still)
        {
            if (newTapTarget == firstTapTarget)
            {
                // The pointer is back on the pressed object after being off it last frame, so
                // xMouseDown is sent again.
                if (firstTapTarget != tapTarget)
                {
                    tapTarget = newTapTarget;
                    if (firstTapTarget)
                    {
                        firstTapTarget.transform.gameObject.SendMessage("xMouseDown", SendMessageOptions.DontRequireReceiver);
                    }
                }
                else
                {
                    if (firstTapTarget)
                    {
                        // Sends the vertical pixel movement since the previous frame, e.g. 300 to
                        // 312 gives 12, then resets the reference point.
                        firstTapTarget.transform.gameObject.SendMessage("xMouseStillDown", (Input.mousePosition.y - this.startMouseLoc.y), SendMessageOptions.DontRequireReceiver);
                        this.startMouseLoc = Input.mousePosition;
                    }
                }
            }
            else
            {
                // xMouseLeave goes out only on frames where the hovered object changes, not on
                // every frame spent off the pressed object.
                if (newTapTarget != tapTarget)
                {
                    if (firstTapTarget)
                    {
                        firstTapTarget.transform.gameObject.SendMessage("xMouseLeave", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
        tapTarget = newTapTarget;
    }

    void playTapAudio()
    {
        if (tapSound)
        {
            tapSound.Play();
        }
    }

    /// <summary>
    /// Sends xMouseUp to the object last under the pointer, without the release checks done in
    /// Update.
    /// </summary>
    void fakeOnMouseUp()
    {
        if (tapTarget)
        {
            tapTarget.transform.gameObject.SendMessage("xMouseUp", SendMessageOptions.DontRequireReceiver);
        }
    }

}
