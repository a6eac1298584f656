using System.Collections.Generic;
using UnityEngine;


public class TreeObject
{
    public int treeOffset = -1;               // starting number of the indent - generall 0 or -1

    public GameObject RootLevel;

    public List<ClassMethodObject> parts;

    public string filePath;
    public string cacheFilePath;
    public List<Transform> PhysicsList;
    public List<Transform> theList;
    public GameObject nodePrefab;

    public List<string> includes;

    private void GenerateList()
    {
        theList = new List<Transform>();
        // Takes a one-time snapshot of the active objects tagged "Node". Nodes created later are
        // not included.
        GameObject[] objectsInScene = GameObject.FindGameObjectsWithTag("Node");
        foreach (GameObject cube in objectsInScene)
        {
            theList.Add(cube.GetComponent<Transform>());
        }

    }

    void Start()
    {
        // theList is built only here, so this must be called before nUpdate.
        includes = new List<string>();
        GenerateList();
    }

    public void nUpdate()
    {
        if (Input.GetKey(KeyCode.X))
        {

            // While X is held, any pair closer than 1 unit is pushed apart by moving node y 10
            // units away from node i (along x when both share a place). The loop exits only after a
            // full pass with no close pair.
            float minDistance = 1;

            bool canWeBreak = false;
            while (!canWeBreak)
            {
                bool allBreak = true;
                for (var i = 0; i < theList.Count; i++)
                {
                    for (var y = 0; y < theList.Count; y++)
                    {
                        if (i == y)
                        {
                            continue;
                        }
                        var distance = Vector3.Distance(theList[y].position, theList[i].position);
                        if (distance < minDistance)
                        {
                            allBreak = false;
                            Vector3 myDistance = (theList[y].position - theList[i].position).normalized;
                            if (myDistance == Vector3.zero)
                            {
                                myDistance = Vector3.right;
                            }
                            theList[y].position = theList[y].position + myDistance * 10;
                        }
                    }
                }
                if (allBreak)
                {
                    canWeBreak = true;
                }
            }
        }
    }
}
