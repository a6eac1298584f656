/*
 * One row of the DefinesDisplay list: it shows a define's name and swaps between its visible and
 * invisible buttons. showMe and hideMe set isVisible before calling
 * searchEngine.UpdateActiveDefines, which reads isVisible on every row. Configure must therefore
 * have run first, since it sets searchEngine.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DefinesListItem : MonoBehaviour
{
    public Text SearchTermDisplay;
    public string searchTerm;
    public DefinesDisplay searchEngine;
    public GameObject invisibleButton;
    public GameObject visibleButton;
    public bool isVisible;
    public Image searchColor;
    public List<GameObject> searchResults;
    public int CMOID;

    private void Start()
    {
        searchResults = new List<GameObject>();
    }

    /// <summary>
    /// DefinesDisplay calls this right after instantiating the row. It always leaves the row
    /// hidden, and the caller sets the buttons afterwards.
    /// </summary>
    public void Configure(string searchString, int whichID, DefinesDisplay newSearchEngine)
    {


        SearchTermDisplay.text = searchString;
        searchTerm = searchString;
        CMOID = whichID;
        searchEngine = newSearchEngine;

        isVisible = false;

    }


    public void Search(string searchString)
    {

        GameObject rigCam = GameObject.FindWithTag("MainCamera");
        if (rigCam == null)
        {
            print("Can't find main camera by tag");
            return;
        }

        if (rigCam.GetComponent<ClassReconstructor>().nodes == null)
        {
            print("Nodes is empty.");
            return;
        }

    }

    public void showMe()
    {
        invisibleButton.SetActive(false);
        visibleButton.SetActive(true);
        isVisible = true;
        searchEngine.UpdateActiveDefines();
    }
    public void hideMe()
    {
        invisibleButton.SetActive(true);
        visibleButton.SetActive(false);
        isVisible = false;
        searchEngine.UpdateActiveDefines();
    }
}
