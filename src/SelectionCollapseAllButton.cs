/*
 * Passes a click to CollapseOneLevelDown on the selected node, if there is one.
 */
using UnityEngine;

public class SelectionCollapseAllButton : MonoBehaviour
{
    public Selection sel;

    public void xMouseDown()
    {
        if (sel.selectedNode == null) { return; }
        sel.selectedNode.CollapseOneLevelDown();
    }
}
