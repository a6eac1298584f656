/*
 * On Start, spawns a root Pod under this object and splits myText into tokens with
 * tools.PartsList. The same list is fed to Pod.Reduce and to a new Pip, and the Pip's call list is
 * logged.
 */
using System.Collections.Generic;
using UnityEngine;
using MicroscopeParser;

public class PotTest : MonoBehaviour
{
    public Pod myPod;

    public string myText = "int x";
    public GameObject prefab;

    void Start()
    {
        GameObject go = NewPod(transform);
        myPod = go.GetComponent<Pod>();
        List<string> partsList = tools.PartsList(myText);
        myPod.Reduce(partsList);
        Pip newPip = new Pip(partsList);
        print("Pip: " + newPip.functionList());
    }

    public GameObject NewPod(Transform parentTransform)
    {
        GameObject go = Instantiate(prefab, parentTransform);
        // Each spawned Pod gets this PotTest, which is how Reduce spawns its own children. The
        // prefab must carry a Pod.
        go.GetComponent<Pod>().potTest = this;
        return go;
    }
}
