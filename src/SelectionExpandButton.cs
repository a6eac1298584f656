/*
 * Passes a click to ExpandOneLevel on the selected node, if there is one.
 */
using UnityEngine;

public class SelectionExpandButton : MonoBehaviour
{       
    public Selection sel;

    public void xMouseDown()
    {
        if (sel.selectedNode == null) { return; }
        sel.selectedNode.ExpandOneLevel();
    }
}
