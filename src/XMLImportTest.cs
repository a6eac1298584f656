/*
 * Loads a JSON TextAsset named fileName from Resources and deserializes it into ClassMethodObject
 * entries. It instantiates one node per entry, labels it with the entry's contents and parents it
 * by parentID, then sends BalanceStart and buildLines to the first node.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System;
using UnityEngine;
using Newtonsoft.Json;

public class XMLImportTest : MonoBehaviour {
    public string fileName = "test";
	
	void Start () {
		loadNow();
	}
	
	public List<ClassMethodObject> methods;
	public List<ClassVariable> classVariables;
	public List<GameObject> nodes;
	public GameObject node;

	public void loadNow(){
		TextAsset jsonFile = Resources.Load(fileName) as TextAsset;
     
        methods=JsonConvert.DeserializeObject<List<ClassMethodObject>>(jsonFile.text);
        print("methods is... "+methods.Count);
        reconstructTree ();
	}

    void reconstructTree()
    {
		nodes = new List<GameObject>();
		for (int i = 0; i < methods.Count; i++) {
			ClassMethodObject cmo = methods [i];
			GameObject newNode = Instantiate (node);
			newNode.transform.GetChild (0).GetComponent<TextMesh> ().text = cmo.contents;
			nodes.Add (newNode);
			if (cmo.parentID >= 0) {
				// A parent must appear earlier in the list than its children, since nodes only
				// holds entries already made.
				newNode.transform.parent = nodes [cmo.parentID].transform;
			}
            if (cmo.parentID == 1 && cmo.childNodeIDs.Count == 0)
            {
                print("skipping variable: " + cmo.contents);
                newNode.SetActive(false);
            }
		}
		nodes [0].SendMessage ("BalanceStart");
		nodes [0].SendMessage ("buildLines");
    }
}
