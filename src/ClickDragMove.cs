/*
 * Drags this object while a mouse press that began on a "Handle" object is held, ignoring presses
 * over UI. On press it stores the offset from the ground point to this transform. On each held
 * frame it moves to the new ground point plus that offset, and updateLinks copies the position
 * onto the Node that selection reports, or onto the handle when nothing is selected. Releasing the
 * button drops the handle.
 */
using UnityEngine;

// detect mouse, project to ground and set position of mesh
public class ClickDragMove : MonoBehaviour
{

    Vector3 offset;
    public Camera theCamera;

    public Selection selection;

    private GameObject target;
    private Vector3 ground_point;

    private Node selectedNode;
    private Vector3 startPosition;

    void Start()
    {
        if (theCamera == null)
        {
            theCamera = Camera.main;
        }
        Application.targetFrameRate = 300;
    }

    void Update()
    {

        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) { return; }

        if (cw.mousedown())
        {

            target = cw.ClickedOnObject(theCamera, "Handle");
            ground_point = cw.ClickedOnPoint(theCamera, "Ground");

            offset = transform.position - ground_point;
            startPosition = ground_point;

        }
        else
        {
            if (cw.mousestilldown())
            {
                if (target != null)
                {
                    selectedNode = selection.GetCurrentSelectedNode();
                    if (selectedNode != null)
                    {
                        // ground_point still holds the previous frame's value here. Once it lies
                        // more than 100 units from the press point, the node is marked as placed
                        // by hand, and nothing here clears that flag.
                        if (Vector3.Distance(ground_point, startPosition) > 100.0f)
                        {
                            selectedNode.hasCustomLocation = true;
                        }

                    }
                    else print("nothing is selected");

                    ground_point = cw.ClickedOnPoint(theCamera, "Ground");
                    // z is pinned to -10, so the drag stays in the x-y plane and offset.z is
                    // ignored.
                    transform.position = new Vector3(ground_point.x + offset.x, ground_point.y + offset.y, -10f);
                    updateLinks();
                }
            }
            else
            {
                if (target != null)
                {
                    target = null;
                    ground_point = new Vector3(0, 0, 0);
                }
            }
        }

    } // end of update

    public void updateLinks()
    {
        if (selectedNode == null)
        {
            target.transform.position = transform.position;
            return;
        }
        
            selectedNode.myTransform.position = transform.position;
            selectedNode.UpdateAfterMove();
    }
}
