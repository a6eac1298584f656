/*
 * Builds the same tab-indented tree as TalonLite, but myBase is a NodeBase that is called directly
 * instead of through messages. Start reads the saved document id and launches GetData. With no
 * fileName, a one-second loadFromWeb poll builds from dataBucket once the download lands. After
 * building, configure runs, the root's descriptor text is styled and each child's
 * updateLocationsBase is called.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

// we can just look at a local file or hit the web.
// if we look out on the web, we want a pull down list document
// page, and  we want to show/plot what we find when we suck in
// a text file


public class TalonLiteClassView : MonoBehaviour
{
    public GameObject nodePrefab;
    public string listURL = "/micro/list.php";
    public string dataURL = "/micro/code.php";
    /// <summary>
    /// Filled by GetData and cleared by loadFromWeb after a build; non-empty marks a pending
    /// document.
    /// </summary>
    public string dataBucket = "";

    /// <summary>
    /// Must be assigned in the inspector; unlike TalonLite, nothing here derives it from myBaseT.
    /// </summary>
    public NodeBase myBase;
   
    public string fileName;
    public Transform myBaseT;

    public Text listTextbox;
    public Text dataTextbox;

    public GameObject fireButton;

    // Start is called before the first frame update
    void Start()
    {
        // The fallback applies when no id was saved under "dataURL"; the request below uses a
        // fixed prefix, not this field's initial value.
        dataURL = PlayerPrefs.GetString("dataURL", "5");
        StartCoroutine(GetData());

        if (fileName == "")
        {
            // The poll keeps running after a build but does nothing while dataBucket is empty.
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
        TextAsset binaryFile = Resources.Load(fileName) as TextAsset;
        // Throws if no TextAsset named fileName exists under Resources, since the cast then yields
        // null.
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
            // Only this assignment makes the waiting poll build the tree.
            dataBucket = www.downloadHandler.text;
            listTextbox.text = ("Loaded Document:" + dataURL);
        }
    }


    void SummonGreatness(string fileContents)
    {
        Transform deepestChild = myBaseT.transform;

        // Each kept line becomes one node, and its field count, which is its tab count plus one,
        // sets its depth.
        string[] lines = fileContents.Split('\n');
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
                // Lines whose last field is exactly "2" produce no node.
                continue;
            }
            // if its a using statement up in the teens here someplace skip it

            string firstWord = line.Split(' ')[0];
            if (firstWord == "using")
            {
                continue;
            }
            if (tabCounts < 2) {
                print("bailing on line " + index);
                continue;
            }

            string gameObjectName = fields[tabCounts - 2];





            // With levelCounter at 3, a 4-field line nests under deepestChild and a 3-field line
            // becomes its sibling. A 2-field line climbs one level first, and a 5-field line falls
            // through to the "no idea" print.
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
                for (int s = 0; s < stepsUp; s++)
                {
                    // After the climb, deepestChild sits at the new node's level, so the new node
                    // takes that node's parent.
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
        // configure runs here and again at the start of FireWhenReady.
        myBase.configure();
        FireWhenReady();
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
            // W re-runs the layout and label styling without rebuilding the tree.
            FireWhenReady();

        }
    }

    public void FireWhenReady()
    {
        fireButton.SetActive(false);
        myBase.configure();

        // The root's label is recoloured light grey, enlarged and moved to world position (0, 10,
        // 0) on every layout pass.
        myBase.descriptor.color = new Color(.9f, .9f, .9f);
        myBase.descriptor.fontSize = 30;
        myBase.descriptor.gameObject.transform.position = new Vector3(0, 10, 0);
        // A lone child gets no layout call.
        if (myBase.transform.childCount > 1)
        {

            for (int index = 0; index < myBase.transform.childCount; index++)
            {
                Transform child = myBase.transform.GetChild(index);
                if (child.gameObject.name == " ")
                {
                    // Children named a single space are left out of layout.
                    continue;
                }
                NodeBase nodeBase = child.GetComponent<NodeBase>();
                // Every other child must carry NodeBase; there is no NodeBase2 fallback as in
                // TalonLite.
                nodeBase.updateLocationsBase();
            }
        }       
    }

}
