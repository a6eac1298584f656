/*
 * Keeps a list of toggles for defines and remembers which ones are on. Whenever the object is
 * enabled, LoadDefines reads the active set saved under the PlayerPrefs key "ActiveDefines" and
 * adds any missing names to CRX.AllDefines. For every name it then either updates the matching
 * DefinesListItem or instantiates a new one under contents. Toggling a row calls
 * UpdateActiveDefines, which rebuilds the active set from the rows whose isVisible is true, passes
 * it to parser and saves it for the next load.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DefinesDisplay : MonoBehaviour
{
    public InputField searchTerms;
    public GameObject searchItem;
    public Transform contents;
    public ClassReconstructor CRX;
    public MicroscopeParserInternal parser;
    public bool loaded;

    public VariableTracker resultTracker;

    public List<DefinesListItem> definesListItems;

    public List<string> AllDefines;
    public List<string> ActiveDefines;

    private void OnEnable()
    {
        LoadDefines();
    }

    public void Start () {
        print("DefinesDisplay Start");
    }

    public void reload() {
        print ("Reload!");
    }



    public void UpdateActiveDefines() {
        print("Go time!" + definesListItems.Count);
        ActiveDefines = new List<string> { };
        string combined = "";
        foreach (DefinesListItem dli in definesListItems)
        {
            if (dli.isVisible == true)
            {
                print("Added " + dli.searchTerm);
                ActiveDefines.Add(dli.searchTerm);
                combined = combined + dli.searchTerm + "\n";
            }
        }
        // Names are joined one per line in row order, and Trim drops the final newline. With rows
        // A on, B off and C on, the result is "A\nC". With none on it is empty, which LoadDefines
        // treats as no active defines.
        combined = combined.Trim();

        parser.ActiveDefines = combined;        
        PlayerPrefs.SetString("ActiveDefines", combined);        
    }

  
    public void LoadDefines() {

        ActiveDefines = new List<string> { };

        string defineString = PlayerPrefs.GetString("ActiveDefines", "");
        if (defineString != "") {
            ActiveDefines = new List<string>(defineString.Split('\n'));
            print("Active defines found: " + ActiveDefines.Count);
        }

        if (definesListItems == null)
        {
            definesListItems = new List<DefinesListItem>();
        }

        for (int i = 0; i < ActiveDefines.Count; i++) {
            // Saved names that CRX.AllDefines lacks are appended to that shared list, so a define
            // that was active still gets a row.
            if (!CRX.AllDefines.Contains(ActiveDefines[i])) {
                CRX.AllDefines.Add(ActiveDefines[i]);
            }

        }

        print("CRX.AllDefines count is first " + CRX.AllDefines.Count);
        
        for (int i = 0; i < CRX.AllDefines.Count; i++) {
            string definition = CRX.AllDefines[i];
            bool recognized = false;
            bool active = false;
            if (ActiveDefines.Contains(definition)) {
                active = true;
                print(" this is active: " + definition);
            }

            print("definesListItems count is " + definesListItems.Count);
            for (int j = 0; j < definesListItems.Count; j++)
            {
                if (definition == definesListItems[j].searchTerm)
                {
                    recognized = true;
                    print("MATCH " + j + " which is " + definition);
                    if (active == true)
                    {
                        definesListItems[j].invisibleButton.SetActive(false);
                        definesListItems[j].visibleButton.SetActive(true);
                        definesListItems[j].isVisible = true;
                    } else
                    {
                        definesListItems[j].invisibleButton.SetActive(true);
                        definesListItems[j].visibleButton.SetActive(false);
                        definesListItems[j].isVisible = false;
                    }
                    break;
                }
            }
            // A row already matched by name is only updated, so enabling the object again creates
            // no duplicate rows. Only the first matching row is changed.
            if (recognized)
            {
                print("SKIPPING...");
                continue;
            }

            GameObject newDefines = Instantiate(searchItem);
            newDefines.transform.SetParent(contents);
            DefinesListItem newItem = newDefines.GetComponent<DefinesListItem>();
            // Configure stores the index within CRX.AllDefines as CMOID and sets isVisible to
            // false, which the lines below then override.
            newItem.Configure(definition, i, this);
            if (active == true)
            {
                newItem.invisibleButton.SetActive(false);
                newItem.visibleButton.SetActive(true);
                newItem.isVisible = true;
            }
            else
            {
                newItem.invisibleButton.SetActive(true);
                newItem.visibleButton.SetActive(false);
                newItem.isVisible = false;
            }
            definesListItems.Add(newItem);
        }
    }
}
