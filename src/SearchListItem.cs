/*
 * One row of the variable list. It shows the term, keeps the term and node ID, and toggles the
 * term's variables on and off through its SearchClassVariables, swapping the visible and hidden
 * buttons.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

using System;
using Newtonsoft.Json;

using UnityEngine.UI;
using UnityEngine.Networking;

using UnityEngine.Diagnostics;




using MicroscopeParser;
using CustomExtensions;

public class SearchListItem : MonoBehaviour
{
    public Text SearchTermDisplay;
    public string searchTerm;

    public SearchClassVariables searchEngine;
    public GameObject invisibleButton;
    public GameObject visibleButton;
    public Image searchColor;
    public List<GameObject> searchResults;

    public int CMOID; //class methods object ID the classReconstructor points to all these.

    void Start()
    {
        searchResults = new List<GameObject>();
    }

    public void Configure(string searchString, int whichID, SearchClassVariables newSearchEngine)
    {
        // The label holds at most 32 characters: a 40-character term shows its first 32, and a
        // 5-character one shows all five.
        SearchTermDisplay.text = searchString.Substring(0, Mathf.Min(32, searchString.Length));
        searchTerm = searchString;
        CMOID = whichID;
        searchEngine = newSearchEngine;
    }

    /// <summary>
    /// Looks up the ClassReconstructor on the camera tagged MainCamera, and logs and returns when
    /// the camera or its nodes are missing.
    /// </summary>
    public void Search(string searchString)
    {
        GameObject mainCamera = GameObject.FindWithTag("MainCamera");
        if (mainCamera == null)
        {
            print("Can't find main camera by tag");
            return;
        }

        ClassReconstructor CRX = mainCamera.GetComponent<ClassReconstructor>();

        if (CRX.nodes == null)
        {
            print("Nodes is empty.");
            return;
        }
    }

    public void showMe()
    {
        // Any hue, full saturation and brightness between 0.5 and 1, so the swatch is never grey
        // or very dark. The same colour is passed on for the variables.
        searchColor.color = UnityEngine.Random.ColorHSV(0.0f, 1.0f, 1.0f, 1.0f, 0.5f, 1.0f);
        searchEngine.showVariables(searchTerm, searchColor.color);
        invisibleButton.SetActive(false);
        visibleButton.SetActive(true);
    }

    public void hideMe()
    {
        searchEngine.hideVariables(searchTerm);
        invisibleButton.SetActive(true);
        visibleButton.SetActive(false);
    }
}
