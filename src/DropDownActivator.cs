/*
 * Pops up a context dropdown at this object's screen position and runs the chosen tree action on
 * the selected node. xMouseUp activates and places the dropdown. Picking an entry fires
 * DropdownValueChanged, which hides the dropdown, dispatches by index and resets the value.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropDownActivator : MonoBehaviour
{
	public Selection mySelection;
	public SearchClassMethods mySCM;
	public Dropdown myDrop;
	public ClassReconstructor crm;
	// Start is called before the first frame update
	void Start()
    {
		myDrop.onValueChanged.AddListener (delegate {DropdownValueChanged (myDrop);});
		myDrop.gameObject.SetActive (false);
		// Index 4 has no action, so it serves as the resting value. Because the value rests there,
		// picking any actionable entry counts as a change and fires the listener.
		myDrop.SetValueWithoutNotify (4);

		
	}
	
	void SearchForThis()
	{
		Node myNode = mySelection.GetCurrentSelectedNode ();
		if(myNode == null)
		{
			return;
		}
		mySCM.gameObject.SetActive (true);
		if(myNode.cmo.branchTypeAsString == "function")
		{
			mySCM.searchForString(myNode.cmo.simpleFunctionName);
		}
		else
		{
			mySCM.searchForString(myNode.name);
		}
		print (myNode.name);
	}
	
	void DropdownValueChanged(Dropdown change)
	{
		myDrop.Hide ();
		myDrop.gameObject.SetActive(false);
		if(change.value == 0)
		{
			CollapseOne ();
		}
		if(change.value == 1)
		{
			CollapseAll ();
		}
		if(change.value == 2)
		{
			ShowOne ();
		}
		if(change.value == 3)
		{
			ShowAll ();
		}
		if(change.value == 5)
		{
			SearchForThis ();
		}
		if(change.value == 6)
		{
			crm.functions2DTreeSelection();
		}

		myDrop.SetValueWithoutNotify (4);
	}

	void CollapseAll()
	{
		print("collapse all");
		mySelection.selectedNode.CollapseAllNew();
		crm.SetHorizontalDistanceFromSlider();
	}
	
	void CollapseOne()
	{
		print("collapse 1");
		mySelection.selectedNode.CollapseOneLevelDown();
		crm.SetHorizontalDistanceFromSlider();
	}
	
	void ShowOne()
	{
		print("Show 1");
		mySelection.selectedNode.ExpandOneLevel();
		crm.SetHorizontalDistanceFromSlider();
	}

	void ShowAll()
	{
		print("Show all");
		mySelection.selectedNode.ExpandAll();
		crm.SetHorizontalDistanceFromSlider();
	}

	public void xMouseUp()
	{
		myDrop.gameObject.SetActive (true);
		
		Vector2 myPosition = gameObject.transform.position;
		// The viewport point runs 0 to 1 on each axis, so using it for both anchors pins the
		// dropdown to that spot of its parent rect; (0.5, 0.5) is the centre.
		Vector2 viewportPoint = Camera.main.WorldToViewportPoint (myPosition);
		RectTransform activeRect = myDrop.GetComponent<RectTransform> ();
		activeRect.anchorMin = viewportPoint;
		activeRect.anchorMax = viewportPoint;
		myDrop.Show ();
	}
}
