/*
 * Places Tracking markers over every "Node"-tagged object whose content contains a search string,
 * and removes them again by that string. allvars holds all live markers across searches, so a
 * string is tracked only once until DeleteTrackers drops it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MicroscopeParser;

public class MethodTracker : MonoBehaviour
{

    
	public string lookForThis = "test";

	public RectTransform canvasRectT; 
	public GameObject varPrefab;

	public ClassReconstructor talon;

	public GameObject[] nodeList;

	public List<Tracking> allvars;

	// Use this for initialization
	void Start () {
		allvars = new List<Tracking>();
	}

	public void DeleteTrackers(string whatToTrack)
	{
		// Walking from the end keeps removals from shifting entries that are still to be checked.
		for (var i = allvars.Count; i > 0; i--)
		{

			var oldTracker = allvars[i-1];
			if (oldTracker.whatToTrack == whatToTrack)
			{
				allvars.Remove(oldTracker);
				oldTracker.Detonate();
			}
		}
	}


	public void CreateTrackerFor(string whatToTrack, Color color, List<Tracking> itemTrackers)
	{

		nodeList = GameObject.FindGameObjectsWithTag("Node");
		if (nodeList.Length == 0)
		{
			print("no nodes found in CreateVariablesfor!");
		}
		print("looking for: " + whatToTrack);
        // A string that is already tracked returns before any marker is made, so repeated calls
        // add no duplicates.
        for (var i = allvars.Count; i > 0; i--)
        {
            if (allvars[i - 1].whatToTrack == whatToTrack)
            {
               return; // already tracking this variable
            }
        }

        for (var i = 0; i < nodeList.Length; i++)
		{

			

			// look inside of the node for this variable with "Contains"
			if (nodeList[i].GetComponent<Node>().cmo.contents.IContains(whatToTrack, StringComparison.CurrentCultureIgnoreCase))
			{
				var myVariable = Instantiate(varPrefab);
				var varScript = myVariable.GetComponent<Tracking>();
				myVariable.transform.SetParent(transform);
				allvars.Add(varScript);
				// Each marker goes both into allvars and into the caller's list, so the caller can
				// reach its own markers.
				itemTrackers.Add(varScript);
				varScript.smacktivate(whatToTrack, canvasRectT, nodeList[i].transform, color, false);

			}


		}
	}
}
