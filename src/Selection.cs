/*
 * Maintains the selection cursor for the node graph: it holds the selected Node, or a SimpleNode
 * in 3D views, moves its own transform toward a target transform and fills the info texts and
 * buttons. Update reads keys: Alt+P for diagnostics, F to zoom, and Alt or Ctrl with the arrows to
 * go to the parent, the first child or a sibling. At the end of every frame that no branch returns
 * from, Update calls animateToTransform. The lockOn flag picks between snapping onto the target
 * each frame and lerping toward it. Node children are read from index 1, as index 0 is the line to
 * the parent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Selection : MonoBehaviour
{
    public Node selectedNode;
    public SimpleNode selectedNode3D;

    /// <summary>
    /// animationTime grows by deltaTime × animationSpeed, so 1 gives a lerp of about one second and
    /// 2 about half a second.
    /// </summary>
    public float animationSpeed = 1f;
    /// <summary>
    /// Lerp fraction from 0 to 1; starting at 1 means no lerp runs until a target is set with
    /// animateToTransform(whereTo).
    /// </summary>
    float animationTime = 1f;

    public SelectionInfo selInfo;
    public ClassReconstructor crm;

    /// <summary>
    /// Start point of a lerp, but startTrackingMouse also writes its drag offset here, so starting
    /// one overwrites the other's value.
    /// </summary>
    Vector3 startLoc;
    Transform targetTransform;

    /// <summary>
    /// True: the cursor is placed on the target every frame. False: it lerps from startLoc and
    /// stops moving once the fraction reaches 1.
    /// </summary>
    bool lockOn = false;


    public Text infoDisplay;
    public Text filePathDisplay;
    public Text dataTypeDisplay;


    string currentFilePath;

    public GameObject MicroscopeButton, FileOpenButton;


    public Transform someVisiblePart;
    /// <summary>
    /// Snaps at once and turns on lockOn, so later frames follow the target exactly instead of
    /// lerping.
    /// </summary>
    public void junpToTransform(Transform whereTo)
    {        
        lockOn = true;
        animationTime = 0f;
        startLoc = whereTo.position;
        targetTransform = whereTo;

        transform.position = whereTo.position;
    }


    /// <summary>
    /// When re-enabled while locked, the cursor jumps to the target rather than staying where it
    /// was disabled.
    /// </summary>
    public void OnEnable()
    {
        if (lockOn)
        {
            transform.position = targetTransform.position;
        }
    }

    /// <summary>
    /// Called with no argument every frame to advance the current move; with a transform it starts
    /// a new lerp from the current position and turns lockOn off.
    /// </summary>
    public void animateToTransform(Transform whereTo = null)
    {
        if (whereTo != null)
        {
            lockOn = false;
            animationTime = 0f;
            startLoc = transform.position;
            targetTransform = whereTo;
        }

        if (targetTransform == null)
        {
            return;
        }

        // Within 0.01 units nothing is done, which also leaves animationTime unchanged.
        if (Vector3.Distance(transform.position, targetTransform.position) < 0.01f)
        {
            return;
        }
        if (lockOn) {

            transform.position = targetTransform.position;
        }
        else {

            // Example at 60 fps with speed 1: each frame adds about 0.0167, so after 30 frames the
            // cursor is halfway. The lerp end is read each frame, so a moving target is tracked
            // until the fraction reaches 1.
            if (animationTime < 1f)
            {

                animationTime += Time.deltaTime * animationSpeed;

                transform.position = Vector3.Lerp(startLoc, targetTransform.position, animationTime);

                // Snaps the last few hundredths of a unit so the distance check above stops
                // further work.
                if (Vector3.Distance(transform.position, targetTransform.position) < 0.01f)
                {
                    transform.position = targetTransform.position;
                }


            }
        }
    }

    /// <summary>
    /// Consumed by focus: true makes it send ZoomSnap once and clear the flag; false makes it send
    /// ZoomIfVisible.
    /// </summary>
    public bool forceFocus = true;

    /// <summary>
    /// Changes only the target; lockOn and animationTime stay as they are, so callers that want an
    /// instant move also set the position.
    /// </summary>
    public void lockOntoObject(Transform trans)
    {
        targetTransform = trans;
    }


    public void expandObject()
    {
        if (selectedNode == null)
        {
            return;
        }
    }

    void Start()
    {
        // Only MicroscopeButton is checked, so FileOpenButton must be assigned whenever
        // MicroscopeButton is.
        if (MicroscopeButton)
        {
            MicroscopeButton.SetActive(false);
            FileOpenButton.SetActive(false);
        }
    }

    /// <summary>
    /// Clears the displays and the stored path but leaves selectedNode as it is; the empty path
    /// makes AutoLoad2D do nothing.
    /// </summary>
    public void DeselectAll()
    {
        MicroscopeButton.SetActive(false);
        FileOpenButton.SetActive(false);

        filePathDisplay.text = "";
        currentFilePath = "";


		infoDisplay.text = "<Nothing Selected>";
		dataTypeDisplay.text = "";
    }

    public void DeleteCurrentSelection()
    {
        // Returns while a UI element has focus, so key presses aimed at UI fields do not delete
        // nodes.
        if (EventSystem.current.currentSelectedGameObject != null)
        {
            print("<color=yellow>Unsafe</color>"); // Security
            return;
        }

        if (selectedNode != null) {

            
            // The ClassReconstructor is taken from the "Talon"-tagged object if there is one, else
            // from the main camera, as focus and FindFirstNode also do.
            GameObject goReference = GameObject.FindWithTag("Talon");
            if (goReference == null)
            {
                goReference = GameObject.FindWithTag("MainCamera");
            }

            if ( (goReference != null) && (goReference != null))
            {
                ClassReconstructor crm = goReference.GetComponent<ClassReconstructor>();


                // A node with no parent has no siblings to move to, so the selection is simply
                // cleared.
                if (selectedNode.gameObject.transform.parent == null)
                {
                    crm.RemoveNode(selectedNode);
                    selectedNode = null;
                    return;
                }

                // Two children means the parent holds only its line and this node, so the
                // selection falls back to the parent.
                if (selectedNode.gameObject.transform.parent.childCount == 2)
                {

                    Node parentNode = selectedNode.gameObject.transform.parent.GetComponent<Node>();
                    crm.RemoveNode(selectedNode);

                    selectedNode = parentNode;
                    lockOntoObject(selectedNode.transform);

                    transform.position = selectedNode.transform.position;

                    focus();
                    return;
                }

                // Picks the sibling after the deleted node, wrapping to index 1. Example: children
                // [line, A, B, C]; deleting C selects A, deleting A selects B.
                Transform locateTransform2 = selectedNode.gameObject.transform.parent.GetChild(1);

                // Find child that is just after this

                for (int i = 1; i < selectedNode.gameObject.transform.parent.childCount; i++)
                {
                    if (selectedNode.gameObject.transform.parent.GetChild(i) == selectedNode.gameObject.transform)
                    {
                        if (i < selectedNode.gameObject.transform.parent.childCount - 1)
                        {
                            locateTransform2 = selectedNode.gameObject.transform.parent.GetChild(i+1);
                        }
                        else
                        {
                            locateTransform2 = selectedNode.gameObject.transform.parent.GetChild(1);
                        }

                        break;
                    }

                }

                // The next node is chosen while the deleted node is still a child, so indices i+1
                // and 1 name its siblings as they stood; the cursor is then placed there before
                // the removal.
                lockOntoObject(locateTransform2);
                transform.position = locateTransform2.position;
                crm.RemoveNode(selectedNode);
                setSelection(locateTransform2.GetComponent<Node>());
            }
        }
    }

    public void zoomAndFocus()
    {
        if (selectedNode != null)
        {
            // Sets forceFocus so focus sends ZoomSnap rather than ZoomIfVisible.
            forceFocus = true;
            focus();
        }
    }


    public void startTrackingMouse()
    {
        // Stores the offset from the point cw.ClickedOnPoint returns to the node. Example: node at
        // (5,0,5), point (4,0,5), offset (1,0,0).
        startLoc = selectedNode.myTransform.position - cw.ClickedOnPoint(Camera.main, "Ground");
    }


    public void trackMouse()
    {
        // Adds the stored offset back, so with the offset above a point of (10,0,5) puts the node
        // at (11,0,5). The node keeps its distance from the drag point.
        selectedNode.myTransform.position = cw.ClickedOnPoint(Camera.main, "Ground") + startLoc;
        selectedNode.UpdateAfterMove();
    }


    public void DragSelection()
    {
    }


    void ExpandLater()
    {
        selectedNode.ExpandAll();
    }



    void Update()
	{
        if (Input.GetKeyDown(KeyCode.P) && (Input.GetKey(KeyCode.LeftAlt)))
        {
            // Returns while a UI element has focus, as every keyboard branch below does.
            if (EventSystem.current.currentSelectedGameObject != null)
            {
                print("<color=yellow>Unsafe</color>"); // Security
                return;
            }

            if (selectedNode != null) // If something selected
            {   
                // DontRequireReceiver means a node without a ShowDiagnostics handler is skipped
                // without an error.
                selectedNode.SendMessage("ShowDiagnostics", SendMessageOptions.DontRequireReceiver);
            }

        }

		if (Input.GetKeyDown(KeyCode.F) ) // Focus on thing
		{
            if (EventSystem.current.currentSelectedGameObject != null)
            {
                print("<color=yellow>Unsafe</color>"); // Security
                return;
            }

            if (selectedNode != null)
            {
                forceFocus = true;
				focus();
			}
		}
        else if (Input.GetKeyDown(KeyCode.LeftArrow)) // Select parent item
        {
            // Each arrow branch acts only while Alt or Ctrl is held; plain arrows are ignored
            // here.
            if (!( Input.GetKey(KeyCode.RightAlt) ||
                Input.GetKey(KeyCode.LeftAlt) ||
                Input.GetKey(KeyCode.RightControl) ||
                Input.GetKey(KeyCode.LeftControl)))
            {
                return;
            }

            if (EventSystem.current.currentSelectedGameObject != null)
            {
                print("<color=yellow>Unsafe</color>"); // Security
                return;
            }

            // With nothing selected, no parent or a hidden parent, the first node in the
            // reconstructor's list is picked instead.
            if (selectedNode == null)
            {
                FindFirstNode();
                return;
            }

            Transform locateTransform = selectedNode.gameObject.transform.parent;

            if (locateTransform == null)
            {
                FindFirstNode();
                return;
            }

            if (!selectedNode.gameObject.transform.parent.gameObject.activeInHierarchy)
            {
                FindFirstNode();
                return;
            }

            // Ctrl+Left collapses the whole subtree, keeps the same node selected, then reapplies
            // the slider's horizontal spacing.
            if (Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftControl))
            {
                if (EventSystem.current.currentSelectedGameObject != null)
                {
                    print("<color=yellow>Unsafe</color>"); // Security
                    return;
                }


                selectedNode.CollapseAllNew();
                crm.SetHorizontalDistanceFromSlider();
                focus();
                return;
            }

            // Alt+Left moves to the parent and selects it; selectedNode stays null if the parent
            // has no Node component.
            transform.position = locateTransform.position;
            lockOntoObject(locateTransform);
			selectedNode = locateTransform.GetComponent<Node>();
            focus();
		}
        else if (Input.GetKeyDown(KeyCode.RightArrow)) // Expand and select first child
        {
            if (!(Input.GetKey(KeyCode.RightAlt) || 
                Input.GetKey(KeyCode.LeftAlt) || 
                Input.GetKey(KeyCode.RightControl) || 
                Input.GetKey(KeyCode.LeftControl))) 
            {
                return;
            }

            if (EventSystem.current.currentSelectedGameObject != null)
            {
                print("<color=yellow>Unsafe</color>"); // Security
                return;
            }

            // Zero means no visible child has been found yet, since index 0 is never a child node.
            int firstSetTargetIndex = 0;

            if (selectedNode == null)
			{
				FindFirstNode();
				return;
			}


            Transform locateTransform2;

            if (selectedNode.gameObject.transform.childCount > 1) // More than 1 extra since the first child is the line to the parent node
            {
                // Finds the first visible child; if none is visible, the node is expanded one level
                // below and selection lands on its first child.
                for (int i = 1; i < selectedNode.gameObject.transform.childCount; i++)
                {
                    if (selectedNode.gameObject.transform.GetChild(i).gameObject.activeInHierarchy)
                    {
                        firstSetTargetIndex = i;
                        break;
                    }
                }
                
                print("Expndinig nsadfow...");

                // Ctrl+Right expands the full subtree and keeps the current node selected.
                if (Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftControl))
                {
                    if (EventSystem.current.currentSelectedGameObject != null)
                    {
                        print("<color=yellow>Unsafe</color>"); // Security
                        return;
                    }


                    print("Expndinig now...");
                    selectedNode.ExpandAllNow();
                    crm.SetHorizontalDistanceFromSlider();
                    focus();
                    return;
                }

                // Example: children [line, A hidden, B hidden] expands one level and selects A;
                // with only B visible, B is selected without expanding.
                if (firstSetTargetIndex == 0)
                {
                    selectedNode.ExpandOneLevel();
                    firstSetTargetIndex = 1;
                }

                focus();
            }
            else
            {
                return;
            }

            locateTransform2 = selectedNode.gameObject.transform.GetChild(firstSetTargetIndex);

            if (locateTransform2 == null)
            {
                return;
            }

            lockOntoObject(locateTransform2);
            transform.position = locateTransform2.position;

            selectedNode = locateTransform2.GetComponent<Node>();
            focus();
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow)) // Next sibling
        {
            if (!(Input.GetKey(KeyCode.RightAlt) ||
                Input.GetKey(KeyCode.LeftAlt) ||
                Input.GetKey(KeyCode.RightControl) ||
                Input.GetKey(KeyCode.LeftControl)))
            {
                return;
            }

            if (EventSystem.current.currentSelectedGameObject != null)
            {
                print("<color=yellow>Unsafe</color>"); // Security
                return;
            }

            if (selectedNode == null)
			{
				FindFirstNode();
				return;
			}

            // A root node has no siblings, so Up and Down do nothing for it.
            if (selectedNode.gameObject.transform.parent == null)
            {
                return;
            }


            Transform locateTransform2 = selectedNode.gameObject.transform.parent.GetChild(1);

            // The first loop finds the selected node's own index; the second loop searches forward
            // from it for a visible sibling.
            int currentIndex = 0;
            for (int i = 1; i < selectedNode.gameObject.transform.parent.childCount; i++)
            {
                Transform x = selectedNode.gameObject.transform.parent.GetChild(i);
                if (x == selectedNode.gameObject.transform)
                {
                    currentIndex = i;
                    locateTransform2 = x;
                    break;
                }
            }

            // If no later sibling is visible, locateTransform2 stays on the node itself, so Down
            // stops at the last sibling instead of wrapping. Example: [line, A, B hidden, C] on A
            // selects C.
            for (int i = currentIndex; i < selectedNode.gameObject.transform.parent.childCount; i++)
            {
                Transform x = selectedNode.gameObject.transform.parent.GetChild(i);
                if (x != selectedNode.gameObject.transform)
                {
                    if (x.gameObject.activeInHierarchy)
                    {
                        locateTransform2 = x;
                        break;
                    }
                }
            }

            lockOntoObject(locateTransform2);
            transform.position = locateTransform2.position;

            selectedNode = locateTransform2.GetComponent<Node>();
            focus();
        }
        else if (Input.GetKeyDown(KeyCode.UpArrow)) // Previous sibling
        {
            if (!(Input.GetKey(KeyCode.RightAlt) ||
                Input.GetKey(KeyCode.LeftAlt) ||
                Input.GetKey(KeyCode.RightControl) ||
                Input.GetKey(KeyCode.LeftControl)))
            {
                return;
            }
            if (EventSystem.current.currentSelectedGameObject != null)
            {
                print("<color=yellow>Unsafe</color>"); // Security
                return;
            }

            if (selectedNode == null)
            {
                FindFirstNode();
                return;
            }

            if(selectedNode.gameObject.transform.parent == null)
            {
                return;
            }

            Transform locateTransform2 = selectedNode.gameObject.transform.parent.GetChild(1);

            int currentIndex = 0;
            for (int i = 1; i < selectedNode.gameObject.transform.parent.childCount; i++)
            {
                Transform x = selectedNode.gameObject.transform.parent.GetChild(i);
                if (x == selectedNode.gameObject.transform)
                {
                    currentIndex = i;
                    locateTransform2 = x;
                    break;
                }
            }

            // Reads GetChild(i-1) down to index 1, so Up stops at the first sibling. Example:
            // [line, A, B hidden, C] on C skips B and selects A.
            for (int i = currentIndex; i > 1; i--)
            {
                Transform x = selectedNode.gameObject.transform.parent.GetChild(i-1);
                if (x != selectedNode.gameObject.transform)
                {
                    if (x.gameObject.activeInHierarchy)
                    {
                        locateTransform2 = x;
                        break;
                    }
                }
            }

            lockOntoObject(locateTransform2);
            transform.position = locateTransform2.position;

            selectedNode = locateTransform2.GetComponent<Node>();
            focus();
        }


        // Early returns above skip this call for the frame, so the cursor pauses one frame after
        // an ignored or refused key.
        animateToTransform();
	}


    /// <summary>
    /// Snaps to and selects the node without refreshing the info panel or zooming.
    /// </summary>
    public void initialLock(Transform trans)
    {
        lockOntoObject(trans);
        transform.position = trans.position;

        selectedNode = trans.GetComponent<Node>();
    }









    public void AutoLoad2D()
    {        
        if (currentFilePath != "") {
            // The path is handed over through the "AutoLoad" PlayerPrefs key before scene index 1
            // loads.
            PlayerPrefs.SetString("AutoLoad", currentFilePath);

            UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        }
    }






    /// <summary>
    /// Shows both buttons and the SimpleNode's contents; with no argument, animateToTransform keeps
    /// the current target.
    /// </summary>
    public void setSelection3D(SimpleNode aNode)
    {        
        selectedNode3D = aNode;

        filePathDisplay.text = aNode.filePath();
        currentFilePath = aNode.filePath();
        MicroscopeButton.SetActive(true);
        FileOpenButton.SetActive(true);

        infoDisplay.text = aNode.classMethodObject.contents;
        dataTypeDisplay.text = "Node in File:";

        animateToTransform();
    }



    public void UpdateInfoFolder3D(PositionDisplay pd)
    {
        MicroscopeButton.SetActive(false);
        FileOpenButton.SetActive(true);
        int Documents = 0;
        int Folders = 0;

        // Counts from index 2 and only by exact clone names. Example: children [x, y,
        // Directory(Clone), Document(Clone), Document(Clone)] gives 2 files and 1 subfolder.
        for (int i = 2; i < pd.transform.childCount; i++)
        {
            if (pd.transform.GetChild(i).name == "Directory(Clone)")
            {
                Folders++;
            }
            else if (pd.transform.GetChild(i).name == "Document(Clone)")
            {
                Documents++;
            }
        }
        infoDisplay.text = "Files: " + Documents + "\nSubfolders: " + Folders;
        filePathDisplay.text = pd.filePath;
        currentFilePath = pd.filePath;
        dataTypeDisplay.text = "Folder:";

        animateToTransform();
    }



    public void UpdateInfoFile3D(FileMasterObject fmo)
    {
        MicroscopeButton.SetActive(true);
        FileOpenButton.SetActive(true);
        int HeavyFunctions = 0;

        // Every child from index 2 counts: 5 children give 3, and 2 or fewer give 0.
        for (int i = 2; i < fmo.transform.childCount; i++)
        {
            HeavyFunctions++;
        }
        infoDisplay.text = "Heavy Functions: " + HeavyFunctions;
        filePathDisplay.text = fmo.filePath;
        dataTypeDisplay.text = "File:";
        currentFilePath = fmo.filePath;

        animateToTransform();
    }



    /// <summary>
    /// Leaves currentFilePath and the buttons as they are, unlike the other info setters.
    /// </summary>
    public void UpdateInfoDirect(string filePath, string infoString, string dataType)
    {
        infoDisplay.text = infoString;
        filePathDisplay.text = filePath;
        dataTypeDisplay.text = dataType;

        animateToTransform();
    }



    // Opens the selected path as a file URL
    public void OpenFileSelected()
    {

        string[] fileParts = currentFilePath.Split( System.IO.Path.DirectorySeparatorChar);
        string totalFilePath = "";
        for (int i = 0; i < fileParts.Length; i++)
        {
            string escapedPart;

            // Windows needs no escaping of strange characters
            if ((Application.platform == RuntimePlatform.WindowsPlayer) || (Application.platform == RuntimePlatform.WindowsEditor))
            {
                if (i == 0)
                {
                    totalFilePath += fileParts[i];
                }
                else
                {
                    totalFilePath += System.IO.Path.DirectorySeparatorChar + fileParts[i];
                }
            }
            else
            {
                escapedPart = System.Uri.EscapeDataString(fileParts[i]);
                totalFilePath += System.IO.Path.DirectorySeparatorChar + escapedPart;
            }                        
        }

        string fileURL = "file://" + totalFilePath;

        print(fileURL);

        UnityEngine.Application.OpenURL(fileURL );
    }



    /// <summary>
    /// Re-snaps to the current target with lockOn on, without touching selectedNode or the info
    /// texts.
    /// </summary>
    public void SetSelectionQuietly()
    {
        if (targetTransform == null)
        {
            return;
        }

        junpToTransform(targetTransform);
    }






    /// <summary>
    /// Does not change the target; callers such as FindMeNow and DeleteCurrentSelection lock onto
    /// it first.
    /// </summary>
    public void setSelection(Node aNode)
    {

        selectedNode = aNode;

        selInfo.UpdateInfo();


        animateToTransform();
    }


    void focus()
    {
        // ZoomSnap gets this cursor's transform and ZoomIfVisible gets someVisiblePart; the info
        // panel refreshes either way.
        GameObject goReference = GameObject.FindWithTag("Talon");
        ClassReconstructor crm;
        if (goReference != null)
        {
            crm = goReference.GetComponent<ClassReconstructor>();
        }
        else
        {
            goReference = GameObject.FindWithTag("MainCamera");        
            crm = goReference.GetComponent<ClassReconstructor>();
        }
        if (crm != null)
        {
            if (forceFocus)
            {
                forceFocus = false;
                crm.gameObject.SendMessage("ZoomSnap", transform);
            }
            else {
                crm.gameObject.SendMessage("ZoomIfVisible", someVisiblePart);
            }
        }
        
        selInfo.UpdateInfo();
    }

    /// <summary>
    /// May still return null when the reconstructor has no nodes.
    /// </summary>
    public Node GetCurrentSelectedNode()
    {
        if (selectedNode == null)
        {
            FindFirstNode();
        }
        return selectedNode;
    }

    /// <summary>
    /// Selects nodes[0] and turns on lockOn, but neither moves the cursor, sets a target nor
    /// refreshes the info panel.
    /// </summary>
    private void FindFirstNode()
    {
        GameObject goReference = GameObject.FindWithTag("Talon");
        ClassReconstructor crm;
        if (goReference != null)
        {
            crm = goReference.GetComponent<ClassReconstructor>();
        }
        else
        {
            goReference = GameObject.FindWithTag("MainCamera");
            crm = goReference.GetComponent<ClassReconstructor>();        
        }

        lockOn = true;
        if (crm.nodes.Count > 0)
        {
            selectedNode = crm.nodes[0].GetComponent<Node>();
        }
    }
}
