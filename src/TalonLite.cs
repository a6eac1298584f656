/*
 * Builds a tree of nodePrefab clones under myBaseT from tab-indented text, read either from a
 * Resources TextAsset or from a document fetched over HTTP. Start reads the saved document id and
 * launches GetData. With no fileName, a one-second loadFromWeb poll waits for GetData to fill
 * dataBucket and hands the text to SummonGreatness. SummonGreatness nests clones by each line's
 * field count, then calls configure, FireWhenReady and updateInfo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

// we can just look at a local file or hit the web.
// if we look out on the web, we want a pull down list document
// page, and  we want to show/plot what we find when we suck in
// a text file


public class TalonLite : MonoBehaviour
{
    public GameObject nodePrefab;
    public string listURL = "/micro/list.php";
    public string dataURL = "/micro/code.php";
    public string fileName;
    public Transform myBaseT;
    private GameObject myBase;
    public Text listTextbox;
    public Text dataTextbox;
    /// <summary>
    /// Non-empty means a downloaded document is waiting to be built; loadFromWeb empties it after
    /// building, so each download builds only once.
    /// </summary>
    public string dataBucket = "";
    public GameObject fireButton;

    public string humanReadablefileName = "Unknown";
    

    // Start is called before the first frame update
    void Start()
    {
        myBase = myBaseT.gameObject;
        // Replaces the inspector value with the id saved under "dataURL", or with the fallback
        // when none is saved; GetData appends this id to its own fixed prefix.
        dataURL = PlayerPrefs.GetString("dataURL", "5");
        humanReadablefileName = PlayerPrefs.GetString("humanReadablefileName", "Unknown File Name");
        // The download starts in every case, but its result is only built when the web path below
        // is taken.
        StartCoroutine(GetData());

        if (fileName == "")
        {
            InvokeRepeating("loadFromWeb", 1f, 1f);
        }
        else
        {
            loadNow();
        }
    }

    public void loadFromWeb()
    {
        if (dataBucket != "")
        {
            SummonGreatness(dataBucket);
            dataBucket = "";
        }
    }

    public void loadNow()
    {
        // Needs a TextAsset named fileName in a Resources folder; if none loads, the cast yields
        // null and reading text throws.
        TextAsset binaryFile = Resources.Load(fileName) as TextAsset;
        SummonGreatness(binaryFile.text);
    }

    IEnumerator GetList()
    {
        UnityWebRequest www = UnityWebRequest.Get(listURL);
        yield return www.Send();

        if (www.isNetworkError || www.isHttpError)
        {
            listTextbox.text = (www.error);
        }
        else
        {
            listTextbox.text = (www.downloadHandler.text);
        }
    }

    IEnumerator GetData()
    {
        string theRealUrl = "/micro/code.php?document=" + dataURL;
        UnityWebRequest www = UnityWebRequest.Get(theRealUrl);
        yield return www.Send();

        if (www.isNetworkError || www.isHttpError)
        {
            dataTextbox.text = (www.error);
        }
        else
        {
            dataTextbox.text = ("Code Characters: " + www.downloadHandler.text.Length);
            dataBucket = www.downloadHandler.text;
            listTextbox.text = ("Loaded Document:" + dataURL);
        }
    }


    void SummonGreatness(string fileContents)
    {
        Transform deepestChild = myBaseT.transform;

        // A trailing newline leaves an empty last line, which the fewer-than-two-fields check
        // drops.
        string[] lines = fileContents.Split('\n');
        // levelCounter is the field count that a sibling of deepestChild, the latest clone, would
        // have. Take lines named A, B, C and D with 2, 3, 3 and 2 fields. A has one more than 1,
        // so it goes under the base and the level becomes 2. B nests under A and the level becomes
        // 3. C matches 3 and joins B under A. D has fewer, so deepestChild climbs from C to A and
        // D goes under A's parent, the base.
        int levelCounter = 1;
        deepestChild = myBaseT;
        print(" there are " + lines.Length + " lines in this file.");
        for (int index = 0; index < lines.Length; index++)
        {

            string line = lines[index];

            string[] fields = line.Split('\t');

            int tabCounts = fields.Length;

            // for some reason, if its not the last element 
            // and its a 2, that means its a period that seemed to rise
            // up?
            if ((fields[tabCounts - 1] == "2"))
            {
                continue;
            }
            // if its a using statement up in the teens here someplace skip it

            string firstWord = line.Split(' ')[0];
            // Indented lines start with a tab, which becomes part of the first word, so only
            // unindented lines whose first word is "using" are dropped.
            if (firstWord == "using")
            {
                continue;
            }
            if (tabCounts < 2) {
                print("bailing on line " + index);
                continue;
            }

            // The name is the second-to-last field; the last field only feeds the "2" check above.
            string gameObjectName = fields[tabCounts - 2];





            // Lines more than one level deeper than levelCounter match no branch and get no node.
            if (tabCounts == levelCounter + 1)
            {
                // new child
                print("Child: " + line + " and " + tabCounts);
                GameObject myClone = Instantiate(nodePrefab, myBaseT.position, myBaseT.rotation);
                myClone.transform.parent = deepestChild;
                myClone.gameObject.name = gameObjectName;
                deepestChild = myClone.transform;
                levelCounter++;
            }
            else if (tabCounts < levelCounter)
            {
                // s/b below as a sibling
                GameObject myClone = Instantiate(nodePrefab, myBaseT.position, myBaseT.rotation);
                // look up tabcounts
                int stepsUp = levelCounter - tabCounts;
                // Each step undoes one nesting level; the clone then goes under the parent of the
                // node reached, as that node's sibling.
                for (int s = 0; s < stepsUp; s++)
                {
                    deepestChild = deepestChild.parent;
                }
                myClone.transform.parent = deepestChild.parent;
                myClone.gameObject.name = gameObjectName;
                deepestChild = myClone.transform;
                levelCounter = tabCounts;
            }
            else if (tabCounts == levelCounter)
            {
                // sibling
                print("Sibling: " + line);
                GameObject myClone = Instantiate(nodePrefab, myBaseT.position, myBaseT.rotation);
                myClone.transform.parent = deepestChild.parent;
                myClone.gameObject.name = gameObjectName;

                deepestChild = myClone.transform;
            }
            else
            {
                print("no idea: (" + line + ")");
            }
        }

        myBase.gameObject.name = "namespace cylemex";
        // Without options, SendMessage logs an error when no script on the base has a configure
        // method.
        myBase.SendMessage("configure");
        FireWhenReady();
        updateInfo();
    }

    void OpenNow()
    {
        System.Diagnostics.ProcessStartInfo theProcess = new System.Diagnostics.ProcessStartInfo();
        theProcess.FileName = @"/Applications/Utilities/Terminal.app/Contents/MacOS/Terminal";
        System.Diagnostics.Process.Start(theProcess);
        print("tried to start");
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            OpenNow();

        }
        if (Input.GetKeyDown(KeyCode.W))
        {
            FireWhenReady();

        }
    }

    public Vector3 massExtents()
    {
        Vector3 maxExtent = new Vector3(0, 0, 0);
        GameObject[] all = GameObject.FindGameObjectsWithTag("Node");
        Vector3 myExtent = new Vector3(0, 0, 0);
        for (int index = 0; index < myBase.transform.childCount; index++)
        {

            Transform child = myBase.transform.GetChild(index);
            if (child.GetComponent<Collider>() != null)
            {

                // The value per axis is position plus full bounds size, so a child at x = 3 with a
                // 2-wide collider gives 5; the zero start keeps every axis at or above zero.
                maxExtent.x = Mathf.Max(maxExtent.x, child.position.x + child.GetComponent<Collider>().bounds.size.x);
                maxExtent.y = Mathf.Max(maxExtent.y, child.position.y + child.GetComponent<Collider>().bounds.size.y);
                maxExtent.z = Mathf.Max(maxExtent.z, child.position.z + child.GetComponent<Collider>().bounds.size.z);
            }
        }
        return maxExtent;
    }

    public void updateInfo() 
    {
        listTextbox.text = "Name: " + fileName + "\n";
        listTextbox.text += "Nodes: " + myBase.transform.childCount;
        dataTextbox.text = ("Loaded Document:" + humanReadablefileName);
    }

    public void FireWhenReady()
    {
        fireButton.SetActive(false);
        myBase.SendMessage("configure");
        myBase.SendMessage("hideDescriptor", SendMessageOptions.DontRequireReceiver);
        // GetChild(0) throws when the base has no children, so a built tree is required before
        // this runs.
        myBase.transform.GetChild(0).gameObject.SendMessage("hideDescriptor", SendMessageOptions.DontRequireReceiver);
        if (myBase.transform.childCount > 1)
        {
            for (int index = 0; index < myBase.transform.childCount; index++)
            {

                Transform child = myBase.transform.GetChild(index);
                if (child.gameObject.name == " ")
                {
                    continue;
                }
                NodeBase nodeBase = child.GetComponent<NodeBase>();
                if (nodeBase != null)
                {
                    nodeBase.updateLocationsBase();
                }
                else
                {
                    // Each laid-out child is expected to carry NodeBase or NodeBase2.
                    child.GetComponent<NodeBase2>().updateLocationsBase();
                }
            }
        }

        // is there a mass extents
        print("extents are: " + massExtents());
    }

}
