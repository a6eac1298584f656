/*
 * Selects and drags file and folder icons. Each press first clears the previous selection, then
 * looks for a "FileNode,FolderNode" hit. Failing that, a "Disk" hit is redirected through
 * ClickMePickHimTho to its SimpleNode. While the button stays down, target follows the ground
 * point plus the offset taken at the press, at a fixed height of 1. Its whole root hierarchy is
 * then sent updateLines.
 */
using UnityEngine;

// detect mouse, project to ground and set position of mesh
public class ClickDragMoveFile : MonoBehaviour
{

    Vector3 offset;
    public Camera theCamera;

    public Selection selection;

    private GameObject target;
    private Vector3 ground_point;

    private Node selectedNode;
    private ClassReconstructor csr;
    void Start()
    {
        if (theCamera == null)
        {
            theCamera = Camera.main;
        }
        Application.targetFrameRate = 300;

        if (csr == null)
        {
            csr = gameObject.GetComponent<ClassReconstructor>();
        }
    }

    /// <summary>
    /// Walks up from childTransform and returns the first ancestor tagged "Tree". If the root is
    /// reached without one, childTransform itself is returned: for child→A→B with neither tagged,
    /// the result is child. Only a null argument reaches the final return, which gives null.
    /// </summary>
    Transform ParentTree(Transform childTransform)
    {
        Transform parent = childTransform;

        while (parent != null)
        {
            parent = parent.parent;
            if (parent == null) return childTransform;
            if (parent.tag == "Tree") return parent;
        }
        return parent;
    }

    
    /// <summary>
    /// Tints the icon's first child cyan, then hands the icon to selection as a file if it has a
    /// FileMasterObject, otherwise as a folder if it has a PositionDisplay. The file check comes
    /// first, so an object with both counts as a file.
    /// </summary>
    void SelectFile(GameObject fileIcon)
    {
        target = fileIcon;
        MeshRenderer meshRenderer = target.transform.GetChild(0).GetComponent<MeshRenderer>();
        if (meshRenderer != null)
        {
            meshRenderer.material.color = Color.cyan;
        }
        FileMasterObject FMO = target.GetComponent<FileMasterObject>();
        if (FMO != null)
        {
            print("Target has an FMO, it's " + FMO.filePath);
            selection.lockOntoObject(target.transform);
            selection.UpdateInfoFile3D(FMO);
            return;
        }
        PositionDisplay PD = target.GetComponent<PositionDisplay>();
        if (PD != null)
        {
            print("Target has a PD, it's " + PD.filePath);
            selection.lockOntoObject(target.transform);
            selection.UpdateInfoFolder3D(PD);
            return;
        }
        print("target has no PD or FMO ?!? " + target.name);

    }

    void DeselectFile()
    {
        if (target != null)
        {
            MeshRenderer meshRenderer = target.transform.GetChild(0).GetComponent<MeshRenderer>();
            if (meshRenderer != null)
            {
                meshRenderer.material.color = Color.gray;
            }
        }
        selection.DeselectAll();
    }

    void Update()
    {

        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) { return; }

        if (cw.mousedown())
        {
            GameObject targetNode = cw.ClickedOnObject(theCamera, "FileNode,FolderNode");
            // This has to run before target is reassigned, because DeselectFile greys out whatever
            // target still holds from the previous press.
            DeselectFile();

            ground_point = cw.ClickedOnPoint(theCamera, "Ground");

            if (targetNode == null)
            {
                
                target = cw.ClickedOnObject(theCamera, "Disk");
                if (target != null)
                {
                    ClickMePickHimTho cmphi = target.GetComponent<ClickMePickHimTho>();
                    SimpleNode whatSimple = cmphi.PickHimInstead;
                    target = whatSimple.gameObject;                
                    selection.lockOntoObject(target.transform);
                    selection.setSelection3D(whatSimple);
                    offset = target.transform.position - ground_point;
                }
                // Without a Control or Command key held, the disk's node stays selected but target
                // is cleared, so it is not dragged. A press that hits nothing ends here with
                // everything deselected.
                if (!Input.GetKey(KeyCode.LeftControl) &&
                    !Input.GetKey(KeyCode.RightControl) &&
                    !Input.GetKey(KeyCode.LeftCommand) &&
                    !Input.GetKey(KeyCode.RightCommand))
                {
                    target = null;
                }
                return;
            }

            SelectFile(targetNode);

            offset = target.transform.position - ground_point;

        }
        else
        {
            if (cw.mousestilldown())
            {
                if (target != null)
                {
                    ground_point = cw.ClickedOnPoint(theCamera, "Ground");
                    target.transform.position = new Vector3(ground_point.x + offset.x, 1f, ground_point.z + offset.z);
                    target.transform.root.BroadcastMessage("updateLines");
                }
            }
        }

    } // end of update


}
