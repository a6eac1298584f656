/*
 * Creates a tracker object for every scene object tagged "Node" whose ClassMethodObject contents
 * contain a given text, and removes trackers again by that text. Each tracker is parented to this
 * object, kept in allvars and started through smacktivate with the canvas, the node's transform
 * and a colour.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class VariableTracker : MonoBehaviour {
	public RectTransform canvasRectT;
	public GameObject varPrefab;
	public GameObject varSetterPrefab;
	public ClassReconstructor talon;
	public GameObject[] nodeList;
	public List<Tracking> allvars;
	public string lookForThis = "test";

	void Start () {
		allvars = new List<Tracking>();
	}

    public void DeleteTrackers(string whatToTrack)
    {
        // Runs backwards so removing an entry doesn't shift the ones still to be checked.
        for (int i = allvars.Count; i > 0; i--)
        {
            Tracking oldTracker = allvars[i - 1];
            if (oldTracker.whatToTrack == whatToTrack)
            {
                allvars.Remove(oldTracker);
                oldTracker.Detonate();
            }
        }
    }

    public void CreateVariablesFor(string whatToTrack, Color color) {
        
		nodeList = GameObject.FindGameObjectsWithTag("Node");
		if (nodeList.Length == 0) {
			print ("no nodes found in CreateVariablesfor!");
		} else {
			print ("results for "+whatToTrack+" length: "+nodeList.Length);
		}
		for (int i = 0; i < nodeList.Length; i++) {
			ClassMethodObject cmo = nodeList [i].GetComponent<Node> ().cmo;
			if (cmo.contents.Contains (whatToTrack)) { //is this integration or assignment?
				// The setter prefab is used when the text before the first '=' contains the
				// tracked name: for "a = b + 1", tracking a gives a setter and tracking b a plain
				// tracker.
				if (cmo.contents.Contains("=") && cmo.contents.Split('=')[0].Contains(whatToTrack) ){
                    GameObject newTracker = Instantiate(varSetterPrefab);
                    Tracking t = newTracker.GetComponent<Tracking>();
                    newTracker.transform.SetParent(this.transform);
                    allvars.Add(t);
                    t.smacktivate(whatToTrack, canvasRectT, nodeList[i].transform, color, false);
                } else {
                    GameObject newTracker = Instantiate(varPrefab);
                    Tracking t = newTracker.GetComponent<Tracking>();
                    newTracker.transform.SetParent(this.transform);
                    allvars.Add(t);
                    t.smacktivate(whatToTrack, canvasRectT, nodeList[i].transform, color, false);
                }
			}
		}
	}
}
