using UnityEngine;

public class SelectionCollapseAllButton : MonoBehaviour
{
    public Selection sel;

    public void xMouseDown()
    {
        // Throws if no node is selected, because selectedNode is used without a check.
        sel.selectedNode.CollapseOneLevelDown();
    }
}
