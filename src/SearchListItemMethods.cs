/*
 * Holds one saved search in a list of searches and steps the selection cursor through that
 * search's results. Search empties the results and resets the cursor, checks that the main camera
 * has node data, then shows the term cut to 32 characters. Nothing in this class adds to
 * searchResults; the list is public. FindNextMe and FindPrevMe move a wrapping cursor and call
 * FindMeNow, which locks the "SelectionCursor" Selection onto the current Tracking target.
 * ReSearch and DeleteMe both first ask the search engine to delete this term's trackers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SearchListItemMethods : MonoBehaviour
{
    public Text SearchTermDisplay;
    public string searchTerm;
    public List<Tracking> searchResults;


    public int CMOID;

    
    /// <summary>
    /// Index of the result last shown; Search resets it to 0 and the Find methods wrap it into
    /// 0..Count-1.
    /// </summary>
    private int currentRResult;

    // Start is called before the first frame update
    void Start()
    {
    }



    public void Search(string searchString, SearchClassMethods newSearchEngine)
    {
        // The result list and its cursor are reset before the early returns, so a failed lookup still
        // leaves an empty list and the Find methods do nothing.
        searchResults = new List<Tracking>();
        currentRResult = 0;

        GameObject mainCamera = GameObject.FindWithTag("MainCamera");
        if (mainCamera == null)
        {
            print("Can't find main camera by tag");
            return;
        }

        // Set only after the camera check, so a failed lookup keeps the previous engine.
        searchEngine = newSearchEngine;

        // The node list is only null-checked and logged here; nothing else in this class reads it.
        List<GameObject> nodes = mainCamera.GetComponent<ClassReconstructor>().nodes;

        if (nodes == null)
        {
            print("Nodes is empty.");
            return;
        }
        print("Nodes count is " + nodes.Count);

        // Mathf.Min keeps Substring in range: a 40-character term shows characters 0–31, a
        // 5-character term shows all 5, while searchTerm keeps the full string.
        SearchTermDisplay.text = searchString.Substring(0, Mathf.Min(32, searchString.Length));
        searchTerm = searchString;
    }


    public void ReSearch()
    {
        // Order matters: trackers under the old term go first, then this item is reset, then the
        // engine searches again with this item passed in.
        searchEngine.DeleteTrackers(searchTerm);
        Search(searchTerm, searchEngine);
        searchEngine.ReSearch(this, searchTerm);
    }





    public void FindMeNow()
    {
        if (searchResults.Count == 0)
        {
            return;
        }

        Tracking trk = searchResults[currentRResult];
        Node node = trk.objectToFollow.gameObject.GetComponent<Node>();

        print("currentRResult is " + currentRResult);

        // lockOntoObject only retargets the cursor; setSelection then refreshes the info panel and
        // continues the cursor's movement.
        Selection sel = GameObject.FindWithTag("SelectionCursor").GetComponent<Selection>();

        sel.lockOntoObject(trk.objectToFollow);
        sel.setSelection(node);

    }

    public void FindNextMe()
    {
        if (searchResults.Count == 0)
        {
            return;
        }

        currentRResult++;
        // Wraps forward, e.g. with 3 results, cursor 2 becomes 3, which resets to 0.
        if (currentRResult >= searchResults.Count)
        {
            currentRResult = 0;
        }

        FindMeNow();
       
    }

    public void FindPrevMe()
    {
        if (searchResults.Count == 0)
        {
            return;
        }

        currentRResult--;

        if (currentRResult < 0)
        {
            // Wraps backward, e.g. with 3 results, cursor 0 becomes -1, which resets to 2.
            currentRResult = searchResults.Count - 1;
        }

        FindMeNow();
       
    }




    public void DeleteMe()
    {
        // Trackers for this term are removed before the item's own GameObject is destroyed.
        searchEngine.DeleteTrackers(searchTerm);

        Destroy(gameObject);
    }


    public SearchClassMethods searchEngine;
    public GameObject invisibleButton, visibleButton;
    public Image searchColor;
}
