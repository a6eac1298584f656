/*
 * Passes a click to ToggleOneLevel on the selected node, if there is one.
 */
using UnityEngine;

public class SelectionToggleOneLevelFromHere : MonoBehaviour
{
    public Selection sel;

	public void xMouseDown()
	{
        if (sel.selectedNode == null) { return; }
        sel.selectedNode.ToggleOneLevel();
	}

}
