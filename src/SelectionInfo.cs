/*
 * Copies the Selection's current node into the info panel texts: UpdateInfo uses the 2D Node and
 * UpdateInfo3D uses the 3D SimpleNode. Both return early when no Selection is assigned or nothing
 * is selected, leaving the texts as they were. OnEnable refreshes the panel each time it is shown.
 */
using UnityEngine;
using UnityEngine.UI;


public class SelectionInfo : MonoBehaviour
{
	public Selection sel;
	public ClassReconstructor cre;

	public Text infoReadout;

	public Text lineageReadout;

	public Text debugReadout;

	public LaunchFile lifty;

    private void OnEnable()
    {
        UpdateInfo();
    }



	public void UpdateInfo()
	{
        if (sel == null)
        {
            print("<color=red>Selection object not assigned to the Selection Info window.</color>");
            return;
        }


        if (sel.selectedNode == null) {
			return;
		}

		string newCmoReadoutString = sel.selectedNode.cmo.contents + "\n";

		// The lineage line joins the reconstructor's filenamer with the node's line number, e.g.
		// "name, 42".
		lineageReadout.text = cre.filenamer + ", " + sel.selectedNode.cmo.lineNumber.ToString();

		debugReadout.text = "type:" + sel.selectedNode.cmo.branchTypeAsString;

		infoReadout.text = newCmoReadoutString;

	}


	

	public void UpdateInfo3D()
	{
        if (sel == null)
        {
            print("<color=red>3D Selection object not assigned to the Selection Info window.</color>");
            return;
        }


        if (sel.selectedNode3D == null)
        {
            return;
        }
        string newCmoReadoutString3D = sel.selectedNode3D.classMethodObject.contents + "\n";

        // Passes the file path to lifty before the texts change, so the launcher points at the
        // shown node.
        lifty.goHere = sel.selectedNode3D.filePath();

        lineageReadout.text = sel.selectedNode3D.filePath() + ", " + sel.selectedNode3D.classMethodObject.lineNumber.ToString();

        debugReadout.text = "type:" + sel.selectedNode3D.classMethodObject.branchTypeAsString;

        infoReadout.text = newCmoReadoutString3D;

    }


    /// <summary>
    /// Sets only infoReadout; the lineage and debug texts keep their old values.
    /// </summary>
    public void UpdateInfoFileFolder3D(FileMasterObject fmo)
    {
        infoReadout.text = fmo.filePath;
    }
}
