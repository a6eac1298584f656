/*
 * Passes a click to ToggleAllFromHere on the selected node, if there is one.
 */
using UnityEngine;

public class SelectionToggleAllFromHere : MonoBehaviour
{
    public Selection sel;

    public void xMouseDown()
    {
        if (sel.selectedNode == null) { return; }
        sel.selectedNode.ToggleAllFromHere();
    }
}
