/*
 * Moves a camera from mouse, keyboard and scroll input. It can focus on a point, zoom along its
 * view axis, pan, orbit around a ground point while Alt is held, and drag objects tagged Handle
 * across the ground layer. Update first sorts each mouse press with a raycast that sets canUse,
 * handle and lastTargetLoc; a press over UI or on a node or disk skips the rest of Update until
 * release. GoHere sets targetLoc, which later frames approach by Lerp. lastTargetLoc is the shared
 * focus point for F, the bracket keys, pan speed and orbits.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class CameraMover : MonoBehaviour {

	public float speed =10;
	public float mousePanSpeed = 1;
	public float modifier = .1f;
	public Vector3 targetLoc = Vector3.zero;
	public Vector3 lastTargetLoc = Vector3.zero;
	public float panSpeed = 20;
	public float orbitSpeed = 120f;
	public float mouseOrbitSpeed = 120f;
	/// <summary>
	/// Negative, so GoHere places the camera behind the focus along its forward axis; the bracket
	/// keys change it by 20.
	/// </summary>
	public float cameraDistance =-20; 
	private float zoomDistance =60;
    Vector3 buttonDownLoc;
    bool dragging = false;
    Vector3 startingLoc;
	public Camera cameraMain;

    public ClassReconstructor talon;

    float nextKeyTime;
    float startX;
    float startY;
    public LayerMask groundLayer;
    GameObject handle;
    Vector3 handleOffset;
    bool canUse;
    /// <summary>
    /// Falls back to the ClassReconstructor on the object named Main Camera; without one, the
    /// setNewTarget methods do nothing.
    /// </summary>
    void Start() {
        if(talon == null) {
            GameObject g = GameObject.Find("Main Camera");
            if(g != null) {
                talon = g.GetComponent<ClassReconstructor>();
            }
        }
		cameraMain = GetComponent<Camera>();
    }
    /// <summary>
    /// With identity rotation forward is +Z, so at the default distance the camera heads for
    /// (0,0,−25.5).
    /// </summary>
    public void reset() {
	    transform.rotation = Quaternion.identity;
	    GoHere(new Vector3(0,0,-5.5f));
    }
	public void DontGoHere(Vector3 focusPoint) {
		lastTargetLoc = focusPoint;
	}
	public void GoHereNow() {
		GoHere(lastTargetLoc);
	}
	/// <summary>
	/// Remembers the focus, then shifts the destination by cameraDistance along the current
	/// forward. Example: focus (0,0,0), forward (0,0,1) and distance −20 give targetLoc (0,0,−20).
	/// </summary>
	public void GoHere(Vector3 focusPoint) {
		this.targetLoc = focusPoint;
		lastTargetLoc = targetLoc;
		targetLoc+= transform.forward * cameraDistance;
	}
	public void setNewTargetDontGo(Transform xtransform) {
		if(talon == null) {
			return;
		}
		
		Node node = xtransform.gameObject.GetComponent<Node>();
		if(node != null) {
			DontGoHere(node.transform.position);

		}
	}
	public void setNewTarget(Transform xtransform) {
		if(talon == null) {
			return;
		}
		
		if(xtransform.gameObject.GetComponent<Node>() != null) {
			GoHere(xtransform.position);

		}
	}
    void Update () {


        if(Input.GetKeyDown(KeyCode.RightBracket)) {
            cameraDistance-=20;
            GoHere(lastTargetLoc);
        }
        if(Input.GetKeyDown(KeyCode.LeftBracket)) {
            cameraDistance+=20;
            GoHere(lastTargetLoc);
        }
	    // Release turns input back on before the canUse check below, so the release frame itself
	    // still runs.
	    if (Input.GetButtonUp("Fire1")) {
		    canUse = true;
		    handle = null;
	    }
		if(Input.GetButtonDown("Fire1")) {
		
			if(EventSystem.current.IsPointerOverGameObject() == true) {
				canUse = false;	
			} else {	
				canUse = true;
			}


			if(canUse ) {
            
				if(Input.GetButtonDown("Fire1")) {
					RaycastHit hit;

					// Hits are checked in array order; each hit checked updates lastTargetLoc, and
					// the first Handle, node or Disk hit decides what the press does.
					RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x,Input.mousePosition.y,0)), Mathf.Infinity);

					if(hits.Length > 0) {
						for(int i = 0; i <hits.Length; i++) {
							hit = hits[i];
							lastTargetLoc = hit.point;
							if(hit.collider.gameObject.tag == "Handle") {
								handle = hit.collider.gameObject;
								// Keeps the gap between the handle's parent and the grab point, so
								// dragging does not snap the parent onto the cursor.
								handleOffset = handle.transform.parent.transform.position-hit.point;
								return;
							} else if(hit.collider.gameObject.tag == "FileNode" || hit.collider.gameObject.tag == "FolderNode") {
								canUse = false;	
								return;
							} else if(hit.collider.gameObject.tag == "Disk") {
								canUse = false;	
								return;
							}
						}

					}
				}
			}
		}
		if(!canUse) {
			return;	
		}
		if(Input.GetKeyUp(KeyCode.F)) {
			if(EventSystem.current.currentSelectedGameObject != null) {
				print("<color=yellow>Unsafe</color>");
				return;
			}
			GoHere(lastTargetLoc);
		}
		bool altDown = Input.GetKey(KeyCode.LeftAlt)||Input.GetKey(KeyCode.RightAlt);

		RaycastHit hitter;

		// While a handle is held, its parent follows the ground point under the cursor plus the
		// grab offset, and the rest of Update is skipped.
		if(Input.GetButton("Fire1")&& !altDown) {
			if(Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x,Input.mousePosition.y,0)), out hitter, Mathf.Infinity,groundLayer)) {
				lastTargetLoc = hitter.point;
				if(handle != null) {
					handle.transform.parent.transform.position = hitter.point+handleOffset;
					return;
				}
			}
		}
		if(Input.GetButtonUp("Fire1")) {
			if(handle != null) {
				handle = null;
				return;
			}
		}
		// Vector3.zero means no pending move, so a destination exactly at the origin is not
		// travelled to. Each frame the Lerp covers panSpeed*deltaTime of the remaining gap, for
		// example 20*0.016 = 0.32, and the move stops within 0.01.
		if(targetLoc != Vector3.zero) {
			transform.position = Vector3.Lerp(transform.position, targetLoc, panSpeed*Time.deltaTime);
			if(Vector3.Distance(transform.position, targetLoc) < .01) {
				targetLoc = Vector3.zero;
			}
		}
        // Scrolling moves the camera along its own Z axis and is ignored while the pointer is over
        // UI.
        float zoomInput = Input.mouseScrollDelta.y * speed;
        if (EventSystem.current.IsPointerOverGameObject() == true 
        && zoomInput != 0) { // we're using the UI yo
            zoomInput=0;
        }
        if(zoomInput != 0) {
            transform.Translate(new Vector3(0, 0, zoomInput));	
        }

		if(!altDown) {

			if(Input.GetButtonDown("Fire1")) {

				dragging = true;
				buttonDownLoc = Input.mousePosition;
				startingLoc = transform.position;
			} else {
				if( Input.GetMouseButtonDown(0)) {
					startX = Input.GetAxis("Mouse X");
					startY = Input.GetAxis("Mouse Y");
				} else if( Input.GetMouseButton(0)) {
					float diffsX = startX-Input.GetAxis("Mouse X");
					float diffY = startY-Input.GetAxis("Mouse Y");
					startX = -Input.GetAxis("Mouse X");
					startY= -Input.GetAxis("Mouse Y");
					// Pan speed scales with distance to the focus point.
					float magicMod = ((.5f)*Vector3.Distance(lastTargetLoc,transform.position));

					// At 40 units from lastTargetLoc the factor is 20, so distant views pan
					// faster.
					transform.Translate(diffsX*magicMod*(Time.deltaTime),(diffY*magicMod*(Time.deltaTime)),0);
				}

                if(Input.GetAxis("Horizontal") != 0) {
                    float magicMod = ((.5f)*Vector3.Distance(lastTargetLoc,transform.position));
                    transform.Translate(Vector3.right*magicMod*(Time.deltaTime)*Input.GetAxis("Horizontal"));
                }
                if(Input.GetAxis("Vertical") != 0) {
                    float magicMod = ((.5f)*Vector3.Distance(lastTargetLoc,transform.position));
                    
                    // Keyboard forward movement keeps the camera's height, so the camera slides
                    // horizontally.
                    Vector3 p = transform.position+ transform.forward*magicMod*(Time.deltaTime)*Input.GetAxis("Vertical");
                    p.y = transform.position.y;
                    transform.position = p;
                }
			}
		} else {

			RaycastHit hit;
			if(Input.GetAxis("Horizontal") != 0) {
                // With Alt held, the orbit pivots on the ground point at the screen centre when
                // the ray hits it; otherwise it pivots on the previous lastTargetLoc.
                if(Physics.Raycast(cameraMain.ScreenPointToRay(new Vector3(Screen.width/2f, Screen.height/2f,0)), out hit, Mathf.Infinity,groundLayer)) {
					lastTargetLoc = hit.point;
                    
				}
                transform.RotateAround(lastTargetLoc, Vector3.up, orbitSpeed * Time.deltaTime * Input.GetAxis("Horizontal"));
            }
            if(Input.GetAxis("Vertical") != 0) {
                if(Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(Screen.width/2, Screen.height/2,0)), out hit, Mathf.Infinity,groundLayer)) {
					lastTargetLoc = hit.point;
                    
				}
                // Vertical input tilts the camera around its own right axis, and horizontal input
                // turns it around world up.
                transform.RotateAround(lastTargetLoc, transform.right, orbitSpeed * Time.deltaTime * -Input.GetAxis("Vertical"));
            }
			if(Input.GetMouseButtonDown(0)) {
				startX = Input.GetAxis("Mouse X");
				startY = Input.GetAxis("Mouse Y");
			} else if( Input.GetMouseButton(0)) {
				if(Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(Screen.width/2, Screen.height/2,0)), out hit, Mathf.Infinity,groundLayer)) {
					lastTargetLoc = hit.point;
                    
				}
				// The mouse orbit uses the same pivots, driven by the Mouse X and Y axes and
				// scaled by mouseOrbitSpeed.
				float diffsX = Input.GetAxis("Mouse X")-startX;
				float diffY = startY-Input.GetAxis("Mouse Y");
				startX = -Input.GetAxis("Mouse X");
				startY= -Input.GetAxis("Mouse Y");
                transform.RotateAround(lastTargetLoc, Vector3.up, diffsX * mouseOrbitSpeed * Time.deltaTime);
                transform.RotateAround(lastTargetLoc, transform.right, diffY * mouseOrbitSpeed * Time.deltaTime);
			}
		}


	}
}
