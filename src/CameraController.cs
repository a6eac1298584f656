using UnityEngine;
using UnityEngine.EventSystems;


/// <summary>
/// Orthographic camera controls: keyboard and wheel zoom, left-drag pan, view presets and
/// two-finger pinch zoom.
/// </summary>
public class CameraController : MonoBehaviour {
	Vector3 startOffset = new Vector3(0,0,0);
	public float commaSpeed = 300;
	public float panSpeed = 1f;
	public float zoomSpeed = 900f;
	public float scrollSpeedMultiplier = 2f;

	Vector3 prevPosition;
	public NoteController nc;
	public bool canUse = false;
	public Camera myCamera;
	public float minSize = 200;
	public Vector3[] rotations;
	int currentRotation = 0;

	/// <summary>
	/// Cycles through the preset view rotations and wraps back to the first.
	/// </summary>
	public void SpinCamera() {
		currentRotation++;
		if(currentRotation > rotations.Length-1) {
			currentRotation =0;
		}
		transform.rotation = Quaternion.Euler(rotations[currentRotation]);
	}
	void Update () {
		Vector3 targetPos = new Vector3();
        
		// A second finger turns off mouse panning so that pinch zoom does not also pan.
		if(Input.touchCount > 1) {
			canUse = false;
		}
		if (Input.GetKey(KeyCode.Comma)) { // zoom out
			// Keys are ignored while a UI element has focus, so typing into fields does not zoom.
			if(EventSystem.current.currentSelectedGameObject != null) {
				return;
			}
			if (EventSystem.current.IsPointerOverGameObject()) { 
				return; // nope (we're using the UI silly)
			}
			float extra = commaSpeed;
			if(Input.GetKey(KeyCode.LeftShift)||Input.GetKey(KeyCode.RightShift)) {
				extra = commaSpeed*2;
			}

			myCamera.orthographicSize = Mathf.Max(myCamera.orthographicSize+(extra*Time.deltaTime),minSize);
			// Wheel zoom speed grows with the ortho size, so zooming feels the same at every
			// scale.
			zoomSpeed = myCamera.orthographicSize*scrollSpeedMultiplier;
		}

		if (Input.GetKey(KeyCode.Period)) { // zoom in
			if(EventSystem.current.currentSelectedGameObject != null) {
				return;
			}
			if (EventSystem.current.IsPointerOverGameObject()) { 
				return; // nope (we're using the UI silly)
			}
			float extra = commaSpeed;
			if(Input.GetKey(KeyCode.LeftShift)||Input.GetKey(KeyCode.RightShift)) {
				extra = commaSpeed*2;
			}

			myCamera.orthographicSize = Mathf.Max(myCamera.orthographicSize-(extra*Time.deltaTime),minSize);
			zoomSpeed = myCamera.orthographicSize*scrollSpeedMultiplier;
		}
		
		
		if(Input.GetButtonDown("Fire1")) {
			// see if we clicked ui or not
			if(EventSystem.current.IsPointerOverGameObject() == true) {
				canUse = false;	
			} else {	
				canUse = true;
			}
			
			if(nc.isDrawing) {
				canUse = false;
			}
            // Clicking a handle leaves the drag to the handle mover instead of panning the camera.
            if(cw.ClickedOnPoint(myCamera, "Handle") != Vector3.zero) {
                canUse = false;
            }
			// Scaling pan by size keeps the dragged world point under the cursor: size 400 gives 1
			// unit per pixel.
			panSpeed = myCamera.orthographicSize/400;
			startOffset = Input.mousePosition;
			prevPosition = transform.position;
			return;

		} else if(Input.GetKeyDown(KeyCode.F)) {
			if(EventSystem.current.currentSelectedGameObject != null) {
			print("<color=yellow>Unsafe</color>");
				return;
			}
			
			// see if we clicked ui or not
			if(EventSystem.current.IsPointerOverGameObject() == true) {
				canUse = false;	
			} else {	
				canUse = true;
			}
			zoomIn();
			return;
		}

		
		
		float zoomInput = Input.mouseScrollDelta.y * zoomSpeed;
		if(zoomInput != 0) { 
			if (EventSystem.current.IsPointerOverGameObject()) {
				return; // nope (we're using the UI silly)
			}
			myCamera.orthographicSize = Mathf.Max(myCamera.orthographicSize+(zoomInput*Time.deltaTime),minSize);
			zoomSpeed = myCamera.orthographicSize*scrollSpeedMultiplier;
		}

		if(!canUse) {

			return;	
		}

		if(Input.GetButton("Fire1")) {
			
			Vector3 dif = startOffset - Input.mousePosition;
			// For rotated presets the screen axes are swapped and flipped so the pan follows the
			// cursor.
			if(currentRotation == 1) {
				float newY = dif.x;
				float newX = -dif.y;
				dif = new Vector3(newX,newY,0);
			}
			if(currentRotation == 2) {
				float newY = -dif.x;
				float newX = dif.y;
				dif = new Vector3(newX,newY,0);
			}
			targetPos= prevPosition+(dif*panSpeed);
		}

		// A zero target means no drag this frame, so panning to the world origin itself is skipped
		// as well.
		if(targetPos == Vector3.zero) {
			return;
		}
		transform.position = targetPos;
	}

    void LateUpdate()
    {
	    
        if (EventSystem.current.IsPointerOverGameObject()) {
            return;
        }
        // If there are two touches on the device...
	    if (Input.touchCount < 2) {
		    return;
	    }
	    if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)) {
		    return;
	    }

	    if (Input.touchCount == 2) { // pinch
		    // Store both touches.
		    Touch touchZero = Input.GetTouch (0);
		    Touch touchOne = Input.GetTouch (1);

		    // Find the position in the previous frame of each touch.
		    Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
		    Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

		    // Find the magnitude of the vector (the distance) between the touches in each frame.
		    float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
		    float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

		    // Find the difference in the distances between each frame.
		    float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

		    // ... change the orthographic size based on the change in distance between the touches.
		    float zoomInput = zoomSpeed*(deltaMagnitudeDiff*Time.deltaTime);
		    if (zoomInput != 0) {
			    myCamera.orthographicSize = Mathf.Max(myCamera.orthographicSize + (zoomInput * Time.deltaTime), minSize);
		    }
	    }
    }

    void zoomIn() {
		myCamera.orthographicSize = 200;
	}



}
