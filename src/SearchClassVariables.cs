/*
 * Lists class variables from the ClassReconstructor on the camera tagged MainCamera and lets the
 * user add typed terms. The first enable fills the list with one SearchListItem for each
 * "classvar" node that has text, labelled by tools.VarName and carrying the node ID. List items
 * call back into showVariables and hideVariables, which forward to the VariableTracker.
 */
using System.Collections.Generic;
using UnityEngine;

using Newtonsoft.Json;

using UnityEngine.UI;
using UnityEngine.Networking;

using UnityEngine.Diagnostics;




using MicroscopeParser;
using CustomExtensions;

public class SearchClassVariables : MonoBehaviour
{
    public InputField searchTerms;
    public GameObject searchItem;
    public Transform contents;

    public ClassReconstructor CRX;
    public bool loaded;
    public VariableTracker resultTracker;

    /// <summary>
    /// loaded makes the fill happen once; reloadClassVariables clears it again when there is
    /// nothing to load yet.
    /// </summary>
    private void OnEnable()
    {
        if (!loaded)
        {
            loaded = true;
            reloadClassVariables();
        }
    }
    public void reloadClassVariables()
    {
        if(CRX == null)
        {
            GameObject mainCamera = GameObject.FindWithTag("MainCamera");
            if (mainCamera == null)
            {
                print("Can't find main camera by tag");
                return;
            }
            CRX = mainCamera.GetComponent<ClassReconstructor>();

            //we'll just grab it here.
        }
        List<ClassMethodObject> listOfParts = CRX.parts;
        // An empty parts list clears loaded, so the next OnEnable tries again. Rows already listed
        // are never removed here.
        if(CRX.parts.Count == 0)
        {
            loaded = false;
            return;
        }
            for (int i = 0; i < listOfParts.Count; i++)
            {
                ClassMethodObject part = listOfParts[i];
                if (part.branchTypeAsString == "classvar")
                {
                    if (part.contents == "")
                        continue;


                    GameObject go = Instantiate(searchItem);
                    go.transform.SetParent(contents);

                    SearchListItem SLI = go.GetComponent<SearchListItem>();
                    SLI.Configure(MicroscopeParser.tools.VarName(part.contents), part.nodeID, this);



                }
            }
    }

    public void showVariables(string whichVariables, Color color)
    {
        resultTracker.CreateVariablesFor(whichVariables, color);
        print(" which variables is " + whichVariables);
    }

    public void hideVariables(string whichVariables)
    {
        resultTracker.DeleteTrackers(whichVariables);
    }

    public void SearchNow()
    {
        print("Search terms: " + searchTerms.text);

        if (searchTerms.text == "")
            return;


       
            GameObject go = Instantiate(searchItem);
            go.transform.SetParent(contents);

            // A typed term carries -1 in place of a node ID. The field is then emptied for the
            // next entry.
            go.GetComponent<SearchListItem>().Configure(searchTerms.text, -1, this);

            searchTerms.text = "";
        
    }
}
