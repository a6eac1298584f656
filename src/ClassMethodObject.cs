/*
 * Serializable record for one parsed code line. Integer IDs link it to its parent, its children,
 * its file, its function and its callouts, with -1 meaning none for parentID and functionID. The
 * contents property reads the raw _contents text and drops a leading "def " prefix.
 */
using UnityEngine;
using System.Collections.Generic;
using CustomExtensions;
using Newtonsoft.Json;

[System.Serializable]
public class ClassMethodObject
{
    public int lineNumber = 0;
    public string lineage;
    public string argumentList;
    public List<int> childNodeIDs;
    public int nodeID;
    public int parentID;
    public int fileID;
    public int functionID;
    public string indentation ;
    public bool isCalled;

    public string branchTypeAsString ;

    /// <summary>
    /// Example: "def foo(x):" has length over 4 and FirstWord() returns "def", so Substring(4)
    /// yields "foo(x):". A bare "def" is returned unchanged.
    /// </summary>
    public string contents
    {
        get
        {
            if (_contents.Length > 4)
            {
                if (_contents.FirstWord() == "def")
                {
                    return _contents.Substring(4);
                }
            }

            return _contents;
        }
        set
        {
            _contents = value;
        }
    }

    public string filePath;
    public List<string> tags;
    public string _contents;
    public string simpleFunctionName;
    public List<int> calloutIDs;

    /// <summary>
    /// Creates empty lists so callers can add IDs and tags without null checks.
    /// </summary>
    public ClassMethodObject()
    {
        childNodeIDs = new List<int>() ;
        calloutIDs = new List<int>() ;        
        parentID = -1;
        isCalled = false;     
        functionID = -1;
        tags = new List<string>();
    }


    private int _number;

}
