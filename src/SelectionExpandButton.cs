using UnityEngine;

public class SelectionExpandButton : MonoBehaviour
{       
    public Selection sel;

    public void xMouseDown()
    {
        // Throws if no node is selected, because selectedNode is used without a check.
        sel.selectedNode.ExpandOneLevel();
    }
}
