/*
 * Builds a tree of text nodes from a JSON list held in a Resources text asset named fileName.
 * Start calls loadNow, which deserializes the list into methods and passes control to
 * reconstructTree. That first flags every entry listed in another entry's childNodeIDs. It then
 * creates one copy of the node prefab per entry, in list order, and nests each copy under the copy
 * at index parentID. Once all copies exist, the first one is sent BalanceStart and then
 * buildLines.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ClassReconstructorSimple : MonoBehaviour
{
    public string fileName = "test";
    public List<ClassMethodObject> methods;
    public List<ClassVariable> classVariables;
    public List<GameObject> nodes;
    public GameObject node;
    // Start is called before the first frame update
    void Start()
    {
        loadNow();

    }


    public void loadNow()
    {

        TextAsset targetFile = Resources.Load(fileName) as TextAsset;
        methods = Newtonsoft.Json.JsonConvert.DeserializeObject <List<ClassMethodObject>> (targetFile.text);
        print("methods is... " + methods.Count);
        reconstructTree();
        
    }

    /// <summary>
    /// Sets isCalled on an entry when its nodeID appears in any entry's childNodeIDs, and gotcha
    /// ends the search at the first match. The flag is only ever set, never cleared, so a second
    /// call keeps earlier marks.
    /// </summary>
    void findNodesInUse()
    {
        for (int i = 0; i < methods.Count; i++)
        {
            ClassMethodObject method = methods[i];
            bool gotcha = false;
            foreach (ClassMethodObject target in methods)
            {
                if (gotcha) break;
                if (target.childNodeIDs.Count > 0)
                {
                    foreach (int kidnodeID in target.childNodeIDs)
                    {
                        if (kidnodeID == method.nodeID)
                        {
                            method.isCalled = true;
                            gotcha = true;
                            break;
                        }
                    }
                }
            }
        }
    }

    void reconstructTree()
    {
        findNodesInUse();

        nodes = new List<GameObject>();
        for (int i = 0; i < methods.Count; i++)
        {
            ClassMethodObject method = methods[i];
            GameObject newNode = Instantiate(node);
            newNode.transform.GetChild(0).GetComponent<TextMesh>().text = method.contents;
            nodes.Add(newNode);
            if (method.parentID >= 0)
            {
                // parentID indexes nodes, which holds only the copies built so far, so a parent
                // must come before its children in methods. A negative parentID leaves the copy at
                // the top level.
                newNode.transform.parent = nodes[method.parentID].transform;
            }
            if (method.parentID == 1 && method.childNodeIDs.Count == 0)
            {
                print("skipping variable: " + method.contents);
                newNode.SetActive(false);
                
            }
        }
        // nodes[0] requires at least one entry in methods, and BalanceStart is sent before
        // buildLines.
        nodes[0].SendMessage("BalanceStart");
        nodes[0].SendMessage("buildLines");

    }
}

[System.Serializable]
public class ClassVariable
{
    public string name;
    public string line;
    public string functions;
}
