/*
 * Search panel for methods. Each non-empty term spawns a SearchListItemMethods row under contents
 * and lets it search with this panel as owner. The row's searchResults then go to the
 * MethodTracker as a new tracker keyed by the term. SearchNow takes the term from the input field
 * and searchForString from its argument. ReSearch builds a fresh tracker for a row already listed,
 * and DeleteTrackers forwards removal by term.
 */
using UnityEngine;

using System;
using Newtonsoft.Json;

using UnityEngine.UI;
using UnityEngine.Networking;

using UnityEngine.Diagnostics;




using MicroscopeParser;
using CustomExtensions;

public class SearchClassMethods : MonoBehaviour
{
    public InputField searchTerms;
    public GameObject searchItem;
    public Transform contents;

    public ClassReconstructor CRX;
    public bool loaded;
    public MethodTracker resultTracker;


    public void DeleteTrackers(string whichVariables)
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

        SearchListItemMethods SLI = go.GetComponent<SearchListItemMethods>();

        SLI.Search(searchTerms.text, this);

        // searchResults is read only after Search returns. Unlike the variables panel, the input
        // field is not cleared here.
        resultTracker.CreateTrackerFor(searchTerms.text, 
                new Color(UnityEngine.Random.Range(0.0f,1.0f), 
                            UnityEngine.Random.Range(0.0f, 1.0f), 
                            UnityEngine.Random.Range(0.0f, 1.0f)), SLI.searchResults);

    }


    public void ReSearch(SearchListItemMethods item, string whatFor)
    {
        // Each call draws a new random colour, so a re-searched term gets a different one.
        resultTracker.CreateTrackerFor(whatFor,
                           new Color(UnityEngine.Random.Range(0.0f, 1.0f),
                                       UnityEngine.Random.Range(0.0f, 1.0f),
                                       UnityEngine.Random.Range(0.0f, 1.0f)), item.searchResults);
    }

    public void searchForString(string input)
    {
        if (input == "")
            return;

        GameObject go = Instantiate(searchItem);
        go.transform.SetParent(contents);

        SearchListItemMethods SLI = go.GetComponent<SearchListItemMethods>();

        SLI.Search(input, this);

        resultTracker.CreateTrackerFor(input,
                new Color(UnityEngine.Random.Range(0.0f, 1.0f),
                            UnityEngine.Random.Range(0.0f, 1.0f),
                            UnityEngine.Random.Range(0.0f, 1.0f)), SLI.searchResults);

    }
}
