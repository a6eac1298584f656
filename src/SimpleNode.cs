/*
 * Turns parsed code parts into a Unity hierarchy of nodes, then lays that hierarchy out.
 * StartConstruct labels a node from its part. It then spawns one child node per child part, or,
 * for a leaf line, has Zipper split the text into tokens and hang nodes for the methods that line
 * calls. Calls are resolved through variable types and function parts held in CRX.trees. A node
 * built from a resolved call takes another part, possibly from another tree, so expansion follows
 * calls across files, and AmIRecursive stops it at a repeated ancestor. Once the hierarchy exists,
 * construct places children on weighted rings with disks, signs and ropes, and the heat, color and
 * recursion walks mostly read children from index 1 as nodes.
 */
using System.Collections.Generic;
using UnityEngine;
using CustomExtensions;

/// <summary>
/// Each instance stands for one part of one parsed tree, identified by treeOffset and
/// classMethodObject; its child transforms from index 1 on are read as further SimpleNodes by the
/// layout and heat walks.
/// </summary>
public class SimpleNode : MonoBehaviour
{
    /// <summary>
    /// -1 means the node belongs to no tree, and SetColorForFile then paints it white; otherwise it
    /// indexes CRX.trees and CRX.treeColors.
    /// </summary>
    public int treeOffset = -1;
    public ClassReconstructor CRX;
    public int nodesListOffset;
    /// <summary>
    /// The parsed part this node draws; its contents, childNodeIDs and branch type drive both
    /// building and the loop checks.
    /// </summary>
    public ClassMethodObject classMethodObject;
    public CWRope rope;
    /// <summary>
    /// Rope points, filled only by construct: own position first, then for nodes with children a
    /// second copy of it and the ring points; buildLineToParent and buildLineToParentFile read it,
    /// so construct must have run first.
    /// </summary>
    List<Vector3> PointList;
    /// <summary>
    /// Own transform first, then every node spawned under this one; StartConstruct and construct
    /// each start it fresh.
    /// </summary>
    List<Transform> TransformList;
    public TextMesh mySign;
    public TextMesh myFlatSign;
    public DiskBuilder diskBuilder;
    public GameObject loopCircle;
    public bool isDeprecated;
    public GameObject feather, exploit, performance;
    /// <summary>
    /// Loop heat: GetMaxHeat sets it bottom-up, SendHeat sets it top-down, and showHeatColor turns
    /// it into a color.
    /// </summary>
    public float myHeat;
    /// <summary>
    /// Set by UpdateLocalBounds to the subtree's renderer bounds, with the center stored relative
    /// to this transform; it sizes the BoxCollider.
    /// </summary>
    public Bounds fullBounds;
    /// <summary>
    /// Ancestor node whose part this node's line calls again, as found by AmIRecursive in Zipper;
    /// showRecursion draws recursionRope to it.
    /// </summary>
    public Transform recursionTransform;
    public CWRope recursionRope;
    public CWRope fileConnectionRope;
    /// <summary>
    /// When true, StartConstruct stops before each child and before zipping, and
    /// SearchForLocalObjectType returns "".
    /// </summary>
    public bool masterBreak;
    /// <summary>
    /// Chooses the construct branch that does not add ring points to PointList.
    /// </summary>
    bool buildDisks;

    /// <summary>
    /// Builds this node's subtree depth-first. It sets the label and loop circle, then either
    /// spawns and builds one node per child part or, for a part with no children, parses its text
    /// in Zipper to hang called methods under it. CRX.allItemsInUse and the trees' PhysicsList are
    /// appended to here, never cleared.
    /// </summary>
    public void StartConstruct()
    {
        if (CRX.debugShutdown)
        {
            return;
        }

        // Reset to a zero-size box at the current position; UpdateLocalBounds grows it later.
        fullBounds = new Bounds(transform.position, Vector3.zero);
        TransformList = new List<Transform>();
        TransformList.Add(transform);

        string signText = "";

        // Function parts are labelled with the name MicroscopeParser extracts; other parts show
        // their raw text.
        if (classMethodObject.branchTypeAsString == "function")
        {
            signText = MicroscopeParser.tools.functionName(classMethodObject.contents);
        }
        else
        {
            signText = classMethodObject.contents;
        }


        // check for loops, add loop circle

        bool hasLoop = false;
        // Any of the three words found by ContainsWord turns the loop circle on; the same test is
        // repeated in SendHeat and, with "regex" added, in GetMaxHeat.
        if (classMethodObject.contents.ContainsWord("foreach"))
        {
            hasLoop = true;
        }
        if (classMethodObject.contents.ContainsWord("while"))
        {
            hasLoop = true;
        }
        if (classMethodObject.contents.ContainsWord("for"))
        {
            hasLoop = true;
        }

        if (!hasLoop)
        {
            loopCircle.SetActive(false);
        }
        else
        {
            loopCircle.SetActive(true);
        }

        // The label keeps at most 16 characters, but "..." is added only past 32: a 20-character
        // text shows 16 characters bare, a 40-character text shows 16 plus "...", and empty text
        // shows "---".
        int len = signText.Length;
        bool hasMore = false;

        if (len > 32)
        {
            hasMore = true;
        }

        len = Mathf.Min(16, len);
        if (len > 0)
        {
            mySign.text = signText.Substring(0, len);
            if (hasMore)
            {
                mySign.text = mySign.text + "...";
            }
        }
        else
        {
            mySign.text = "---";
        }

        string myName = transform.name;
        int maximumChildren = Mathf.Max(10, classMethodObject.childNodeIDs.Count);

        // Parts with children get one node per child; parts without children go to Zipper.
        if (classMethodObject.childNodeIDs.Count > 0)
        {
            for (int i = 0; i < classMethodObject.childNodeIDs.Count; i++)
            {
                // Checked before each child, so a break set while an earlier child was building
                // stops the remaining siblings.
                if (masterBreak)
                {
                    return;
                }

                int childID = classMethodObject.childNodeIDs[i];

                // childNodeIDs are used directly as indexes into this tree's parts list.
                ClassMethodObject thisPart = CRX.trees[treeOffset].parts[childID];

                // Only the logic branch changes the flow, by skipping the node for that part.
                // Every other branch type, listed or not, at most logs and then gets a node below.
                if (thisPart.branchTypeAsString == "line")
                {
                    print("Embed Line Zip: " + classMethodObject.contents);
                }
                else if (thisPart.branchTypeAsString == "function")
                {

                }
                else if (thisPart.branchTypeAsString == "class")
                {

                }
                else if (thisPart.branchTypeAsString == "namespace")
                {

                }
                else if (thisPart.branchTypeAsString == "filepath")
                {

                }
                else if (thisPart.branchTypeAsString == "logic")
                {
                    continue;
                }
                else if (thisPart.branchTypeAsString == "classvar")
                {
                    print("WHAT HTE HECKS");
                }
                else if (thisPart.branchTypeAsString == "loop")
                {

                }
                else
                {
                    print("Skipped: " + thisPart.branchTypeAsString);
                }

                int myNodeID = thisPart.nodeID;
                int myParentID = thisPart.parentID;

                // The new node is named after the part's branch type and parented here before it
                // builds, so its ancestor climb and AmIRecursive see this chain.
                SimpleNode childNode = CRX.NewSimpleNode();
                childNode.name = thisPart.branchTypeAsString;

                TransformList.Add(childNode.transform);
                childNode.transform.SetParent(transform);

                // Counts the new node's ancestors, up to 20. At 20 or more, for example a child
                // whose parent chain is 25 deep, this node returns and builds none of its
                // remaining children.
                Transform monkeyTransform = childNode.transform;
                int levels = 20;
                int monkeyClimb = 0;
                for (int monkey = 0; monkey < levels; monkey++)
                {
                    if (monkeyTransform.parent == null)
                    {
                        break;
                    }
                    else
                    {
                        monkeyTransform = monkeyTransform.parent;
                        monkeyClimb++;
                    }
                }
                if (monkeyClimb >= levels)
                {
                    return;
                }

                // Keyed as "tree,part", for example "2,14".
                CRX.allItemsInUse.Add(treeOffset + "," + childID);

                childNode.treeOffset = treeOffset;
                childNode.classMethodObject = thisPart;

                // The transform is registered in the PhysicsList of this node's tree.
                CRX.trees[treeOffset].PhysicsList.Add(childNode.transform);
                // Recurses at once, so each child's whole subtree is built before the next sibling
                // is spawned.
                childNode.StartConstruct();
            }
        }
        else
        {
            if (masterBreak)
            {
                return;
            }
            // Leaf parts are parsed for calls, which may add nodes under this one.
            Zipper(classMethodObject.nodeID, treeOffset);
        }
    }

    /// <summary>
    /// Measures the renderers of the whole subtree and fits this object's BoxCollider to them.
    /// Rotation is zeroed during the measure because Renderer.bounds is axis-aligned in world
    /// space, so the box follows this node's own axes rather than its current tilt; the rotation is
    /// then restored. A BoxCollider must be present on this object, and the object is tagged
    /// "Tree".
    /// </summary>
    void UpdateLocalBounds()
    {
        Quaternion thisRotation = transform.rotation;
        transform.rotation = Quaternion.Euler(0f, 0f, 0f);

        fullBounds = new Bounds(transform.position, Vector3.zero);
        Renderer[] allRenderers = GetComponentsInChildren<Renderer>();
        foreach (Renderer rends in allRenderers)
        {
            fullBounds.Encapsulate(rends.bounds);
        }
        Vector3 offset = fullBounds.center - transform.position;
        fullBounds.center = offset;

        Debug.Log("The local bounds of this model is " + fullBounds);

        transform.rotation = thisRotation;

        BoxCollider box = gameObject.GetComponent<BoxCollider>();

        box.center = fullBounds.center;
        box.extents = fullBounds.extents;
        gameObject.tag = "Tree";
    }

    /// <summary>
    /// Label-only setup, used for calls that resolved to no method: no loop circle, no children, no
    /// parsing.
    /// </summary>
    public void StartConstructLight(string name)
    {
        loopCircle.SetActive(false);
        mySign.text = name;
    }

    /// <summary>
    /// Reads the file path from part 0 of this node's tree.
    /// </summary>
    public string filePath()
    {
        return CRX.trees[treeOffset].parts[0].filePath;
    }

    /// <summary>
    /// Splits one leaf line into tokens and decides what it is by where the first "=", "(" and "."
    /// fall. A call that resolves to a function part gets a full node built from that function, so
    /// the called body is expanded below this node; a call that cannot be found gets a label-only
    /// node. Declarations and unclear lines are only logged. A call back into an ancestor's part is
    /// recorded in recursionTransform instead of being expanded.
    /// </summary>
    public void Zipper(int nodeID, int treeOffset)
    {
        // The treeOffset parameter hides the field; StartConstruct passes the field's value.
        // nodeID is used as an index into parts.
        TreeObject thisTree = CRX.trees[treeOffset];
        List<ClassMethodObject> thisClassParts = thisTree.parts;

        ClassMethodObject thisPart = thisClassParts[nodeID];
        int parentNodeID = thisClassParts[thisPart.parentID].nodeID;

        List<string> thisList = MicroscopeParser.tools.PartsList(thisPart.contents);
        List<string> zipList = new List<string>();

        // find dots at start
        for (int i = 0; i < thisList.Count; i++)
        {
            // A "this" followed by "." is dropped together with the dot, so the tokens this . Run
            // ( ) become Run ( ) and the line is then read as a plain local call; a "this" with no
            // dot after it is kept.
            if (thisList[i] == "this")
            {
                if (i < thisList.Count - 1)
                {
                    if (thisList[i + 1] == ".")
                    {
                        i++;
                        continue;
                    }
                }
            }
            zipList.Add(thisList[i]);
        }

        // Each holds the first index of its token, or -1 if the token is absent.
        int hasDot = -1;
        int hasEquals = -1;
        int hasfunctionCall = -1;

        // Lines with fewer than two tokens are logged and not analysed.
        if (zipList.Count == 0)
        {
            print("<color='white'>Empty??</color>" + thisPart.contents);
            return;
        }

        if (zipList.Count == 1)
        {
            print("<color='white'>only one part?</color>" + thisPart.contents);
            return;
        }

        string checker = "";
        int maxParen = 0, minParen = 0;
        // checker is only a colour-tagged listing of the tokens for the logs; the loop's real work
        // is recording the first positions.
        for (int i = 0; i < zipList.Count; i++)
        {
            checker += "=|<color='yellow'>" + zipList[i] + "</color>|-";

            if (zipList[i] == "=")
            {
                if (hasEquals == -1)
                {
                    hasEquals = i;
                }
            }
            else if (zipList[i] == "(")
            {
                if (hasfunctionCall == -1)
                {
                    hasfunctionCall = i;
                }
            }
            else if (zipList[i] == ".")
            {
                if (hasDot == -1)
                {
                    hasDot = i;
                }
            }
        }

        // No "(" means no call, and a "(" as the very first token is also left alone.
        if (hasfunctionCall == -1)
        {
            print("<color='white'>Variable Declaration: </color>" + checker);
            return;
        }
        if (hasfunctionCall == 0)
        {
            print("<color='white'>Weird thingie: </color>" + checker);
            return;
        }
        if (hasfunctionCall > 0)
        {
            // When an "=" is present, every call on the line is taken from Pip's list rather than
            // from the token positions.
            if (hasEquals != -1)
            {
                // A "(" before the "=" reads as a parameter list with a default, as in void Run (
                // int a = 1 ).
                if (hasfunctionCall < hasEquals)
                {
                    print("<color='white'>Function declaration with default value: </color>" + checker);
                    return;
                }

                // An "=" at index 2 or later means a type and a name come before it: int x = Get (
                // ) puts "=" at 2, while x = Get ( ) puts it at 1 and is not tagged.
                // SearchForLocalObjectType later searches for this "variable" tag.
                if (hasEquals > 1)
                {
                    print("<color='white'>Variable declaration</color>" + checker);
                    thisPart.tags.Add("variable");
                }

                print("<color='white'>Function call, maybe with variable declaration: </color>" + checker);

                for (int i = 0; i < zipList.Count; i++)
                {

                }

                // Pip receives the filtered token list. Its functionList text is trimmed and split
                // into lines, each line taken as one call candidate; "" means there are none.
                Pip myPip = new Pip(zipList);

                print("pip is " + myPip.contents);

                string possibleFunctionsFound = myPip.functionList();

                print("<color='white'>Pip: </color>" + myPip.functionList());

                if (possibleFunctionsFound != "")
                {
                    foreach (string candidate in possibleFunctionsFound.Trim().Split('\n'))
                    {
                        // A dotted candidate is resolved through the object's declared type; an
                        // undotted one is looked up as a function in this node's own tree.
                        if (candidate.Contains("."))
                        {
                            // Only the first two dot-separated pieces are used: for a.b.c(), the
                            // object is the last word of "a" and the method is "b", cut at its "("
                            // and trimmed.
                            string[] pipDot = candidate.Split('.');
                            string objectName = pipDot[0].LastWord();
                            string methodName = pipDot[1].Split('(')[0].Trim();

                            print("<color='cyan'>looking for... </color>" + objectName + " dot " + methodName);
                            // Local declarations tagged "variable" in enclosing scopes are tried
                            // first, then class variables anywhere in the tree.
                            string foundObjectType = SearchForLocalObjectType(thisTree, thisPart.nodeID, objectName);
                            if (foundObjectType != "")
                            {
                                print("<color='white'>Found local object type: </color>" + foundObjectType);
                            }

                            if (foundObjectType == "")
                            {
                                foundObjectType = SearchForClassObjectType(thisTree, objectName);
                                if (foundObjectType != "")
                                {
                                    print("<color='white'>Found class object type!!</color>" + objectName);

                                }
                            }

                            if (foundObjectType != "")
                            {
                                print("<color='white'>searching for : </color>" + methodName);
                                // Returns "tree,part" or ""; the type's class is taken from the
                                // first tree that declares it.
                                string pickASubTreeAndPartID = SearchForObjectMethod(foundObjectType, methodName);
                                // A resolved dotted candidate is built in full from the target
                                // tree, as in the branch without "=".
                                if (pickASubTreeAndPartID != "")
                                {
                                    string[] fullArray = pickASubTreeAndPartID.Split(',');
                                    int foundTree = int.Parse(fullArray[0]);
                                    int foundPart = int.Parse(fullArray[1]);

                                    // A match with an ancestor ends the whole method, so later
                                    // candidates on this line are not handled.
                                    recursionTransform = AmIRecursive(foundTree, foundPart);
                                    if (recursionTransform != null)
                                    {
                                        print("<color='green'>Recursions!!:</color> \n" + foundTree + "," + foundPart);
                                        return;
                                    }

                                    // The new node takes the found tree and part, so its
                                    // StartConstruct walks that method's body, while its transform
                                    // is registered in the PhysicsList of this node's tree.
                                    SimpleNode monkeyRoper = CRX.NewSimpleNode();
                                    monkeyRoper.name = methodName;
                                    TransformList.Add(monkeyRoper.transform);
                                    monkeyRoper.transform.SetParent(transform);

                                    CRX.allItemsInUse.Add(foundTree + "," + foundPart);
                                    monkeyRoper.treeOffset = foundTree;
                                    monkeyRoper.classMethodObject = CRX.trees[foundTree].parts[foundPart];

                                    CRX.trees[treeOffset].PhysicsList.Add(monkeyRoper.transform);
                                    monkeyRoper.StartConstruct();
                                }
                            }
                        }
                        else
                        {
                            // The text before the first "(" is the name; it is trimmed in the
                            // lookup call.
                            string foundFunction = candidate.Split('(')[0];

                            print("<color='cyan'>looking for local method... </color>" + foundFunction);
                            string lookingForLocalMethod = SearchForLocalMethod(treeOffset, foundFunction.Trim());

                            if (lookingForLocalMethod != "")
                            {
                                string[] localFunctionArgs = lookingForLocalMethod.Split(',');
                                print("<color='white'>haaaaarrgh: </color>" + lookingForLocalMethod);
                                int foundTree = int.Parse(localFunctionArgs[0]);
                                int foundPart = int.Parse(localFunctionArgs[1]);

                                recursionTransform = AmIRecursive(foundTree, foundPart);
                                if (recursionTransform != null)
                                {
                                    print("<color='green'>Recursions!!:</color> \n" + foundTree + "," + foundPart);
                                    return;
                                }

                                SimpleNode monkeyRoper = CRX.NewSimpleNode();
                                // Named after the line's first token rather than after the
                                // candidate.
                                monkeyRoper.name = zipList[0];

                                // x,y
                                TransformList.Add(monkeyRoper.transform);
                                monkeyRoper.transform.SetParent(transform);

                                TreeObject foundTreeObject = CRX.trees[foundTree];
                                CRX.allItemsInUse.Add(foundTree + "," + foundPart);

                                ClassMethodObject foundPartObject = foundTreeObject.parts[foundPart];

                                monkeyRoper.treeOffset = foundTree;
                                monkeyRoper.classMethodObject = foundPartObject; 

                                CRX.trees[treeOffset].PhysicsList.Add(monkeyRoper.transform);
                                monkeyRoper.StartConstruct();
                            }
                            else
                            {
                                // An unresolved call still gets a node, labelled with the whole
                                // candidate text. That node holds this node's own part and is not
                                // added to allItemsInUse.
                                SimpleNode monkeyRoper = CRX.NewSimpleNode();
                                monkeyRoper.name = zipList[0];

                                // x,y
                                TransformList.Add(monkeyRoper.transform);
                                monkeyRoper.transform.SetParent(transform);
                                TreeObject currentTree = CRX.trees[treeOffset];
                                
                                monkeyRoper.treeOffset = treeOffset;
                                monkeyRoper.classMethodObject = thisPart;

                                CRX.trees[treeOffset].PhysicsList.Add(monkeyRoper.transform);
                                monkeyRoper.StartConstructLight(candidate);
                            }
                        }
                    }
                }

                return;
            }
            else if (hasDot > 0)
            {
                // Without "=", a dot before the first "(" marks an object call: in enemy . Hit (
                // ), the tokens beside the first dot give enemy as the object and Hit as the
                // method. A dot after the paren is only logged.
                if (hasDot < hasfunctionCall)
                {
                    string leftHandOfDot = zipList[hasDot - 1];
                    string rightHandOfDot = zipList[hasDot + 1];

                    print("<color='white'>Object function call: </color>" + leftHandOfDot + " does " + rightHandOfDot + " in " + checker);
                    string objectType = "";

                    if (leftHandOfDot == "this")
                    {
                        objectType = "classthing";
                        print("<color='white'>***THIS***</color>" + leftHandOfDot);
                        return;
                    }
                    else
                    {
                        // Same lookup order as the dotted candidates above: declarations in
                        // enclosing scopes first, then class variables.
                        objectType = SearchForLocalObjectType(thisTree, thisPart.nodeID, leftHandOfDot);
                        if (objectType != "")
                        {
                            print("<color='white'>Found local object type: </color>" + objectType);
                        }
                    }

                    if (objectType == "")
                    {
                        objectType = SearchForClassObjectType(thisTree, leftHandOfDot);
                        if (objectType != "")
                        {
                            print("<color='white'>Found class object type!!</color>" + leftHandOfDot);
                        }
                    }

                    if (objectType != "")
                    {
                        print("<color='white'>searching " + objectType + " for : </color>" + rightHandOfDot);

                        string pickASubTreeAndPartID = SearchForObjectMethod(objectType, rightHandOfDot);

                        if (pickASubTreeAndPartID != "")
                        {
                            print("<color='white'>Found it!!</color>" + pickASubTreeAndPartID);
                            string[] fullArray = pickASubTreeAndPartID.Split(',');
                            int foundTree = int.Parse(fullArray[0]);
                            int foundPart = int.Parse(fullArray[1]);

                            recursionTransform = AmIRecursive(foundTree, foundPart);
                            if (recursionTransform != null)
                            {
                                print("<color='green'>Recursions!!:</color> \n" + foundTree + "," + foundPart);
                                return;
                            }

                            SimpleNode monkeyRoper = CRX.NewSimpleNode();
                            monkeyRoper.name = rightHandOfDot;
                            // x,y
                            TransformList.Add(monkeyRoper.transform);
                            monkeyRoper.transform.SetParent(transform);

                            CRX.allItemsInUse.Add(foundTree + "," + foundPart);
                            ClassMethodObject foundPartObject = CRX.trees[foundTree].parts[foundPart];

                            monkeyRoper.treeOffset = foundTree;
                            monkeyRoper.classMethodObject = foundPartObject;

                            CRX.trees[treeOffset].PhysicsList.Add(monkeyRoper.transform);
                            monkeyRoper.StartConstruct();
                        }
                    }

                    // An unresolved type is logged and nothing is built.
                    if (objectType == "")
                    {
                        print("<color='white'>Unknown Object Type: </color>" + leftHandOfDot);
                    }
                    return;
                }
                else
                {
                    print("<color='white'>Dot after paren. Not sure what this is. </color>" + checker);
                    return;
                }
            }
            else if (hasfunctionCall == 1)
            {
                // Reached with "(" at index 1 and no dot past index 0, as in Run ( x ): the single
                // leading token is looked up as a function in this node's tree, and if it is not
                // found nothing is built.
                string lookingForLocalMethod = SearchForLocalMethod(treeOffset, zipList[0]);

                if (lookingForLocalMethod != "")
                {
                    string[] localFunctionArgs = lookingForLocalMethod.Split(',');
                    int foundTree = int.Parse(localFunctionArgs[0]);
                    int foundPart = int.Parse(localFunctionArgs[1]);

                    // A call back into an ancestor's part ends here without a log.
                    recursionTransform = AmIRecursive(foundTree, foundPart);
                    if (recursionTransform != null)
                    {
                        // already seen this node.
                        return;
                    }

                    // x,y
                    SimpleNode monkeyRoper = CRX.NewSimpleNode();
                    monkeyRoper.name = zipList[0];

                    TransformList.Add(monkeyRoper.transform);
                    monkeyRoper.transform.SetParent(transform);

                    TreeObject foundTreeObject = CRX.trees[foundTree];
                    CRX.allItemsInUse.Add(foundTree + "," + foundPart);

                    ClassMethodObject foundPartObject = foundTreeObject.parts[foundPart];

                    monkeyRoper.treeOffset = foundTree;
                    monkeyRoper.classMethodObject = foundPartObject;

                    CRX.trees[treeOffset].PhysicsList.Add(monkeyRoper.transform);
                    monkeyRoper.StartConstruct();
                }

                return;
            }
            else
            {
                // A "(" at index 2 or later with no "=" and no dot, as in void Run ( ), is treated
                // as a declaration.
                print("<color='yellow'>Function Declaration: </color>" + checker);

                return;
            }
        }

        // Looks up the name left of the first dot among class variables by their last word and
        // logs any match; nothing is built.
        string leftHandOfDot2 = "";
        if (hasDot > 0)
        {
            print("Found somethign interesting: " + zipList[hasDot]);
            leftHandOfDot2 = zipList[hasDot - 1];
        }

        if (leftHandOfDot2 == "")
        {
            return;
        }

        for (int i = 0; i < thisClassParts.Count; i++)
        {
            if (thisClassParts[i].branchTypeAsString == "classvar")
            {
                if (leftHandOfDot2 == thisClassParts[i].contents.LastWord())
                {
                    print("Found!!! : <color='yellow'> " + thisClassParts[i].contents + "</color>");
                }
            }
        }
    }

    /// <summary>
    /// Walks up from the parent, not from this node, and returns the first ancestor whose tree and
    /// part match, or null. The part indexes from the searches are compared with nodeID, the same
    /// number Zipper uses as a parts index. Every ancestor must carry a SimpleNode, because the
    /// component is read without a null check.
    /// </summary>
    Transform AmIRecursive(int whichTree, int whichPart)
    {
        Transform monkey = transform.parent;
        while (monkey != null)
        {
            SimpleNode amIThis = monkey.GetComponent<SimpleNode>();
            if (amIThis.treeOffset == whichTree)
            {
                if (amIThis.classMethodObject.nodeID == whichPart)
                {
                    return monkey;
                }
            }
            monkey = monkey.parent;
        }
        return null;
    }

    void hidePreviouslyUsedSections()
    {

    }

    /// <summary>
    /// Keeps the text before the first "=" and returns its LastWord, so for a declaration with an
    /// initializer it takes the word just left of the "=".
    /// </summary>
    string variableName(string someCode)
    {
        if (someCode.Contains("="))
        {
            someCode = someCode.Split('=')[0];
        }
        return someCode.LastWord();
    }

    /// <summary>
    /// Cuts the name found by LastWord off the end of the text before "=" and takes LastWord again,
    /// which yields the word before the name, normally its type.
    /// </summary>
    string variableType(string someCode)
    {
        string thisVar = "";
        if (someCode.Contains("="))
        {
            someCode = someCode.Split('=')[0];
        }
        thisVar = someCode.LastWord();
        someCode = someCode.Substring(0, someCode.Length - thisVar.Length);
        thisVar = someCode.LastWord();
        return thisVar;
    }

    /// <summary>
    /// Returns the type of the first class variable in the tree whose name matches, scanning every
    /// part of the tree in order; returns "" when none matches.
    /// </summary>
    string SearchForClassObjectType(TreeObject thisTree, string objectName)
    {
        print("Searching classes for... " + objectName);
        List<ClassMethodObject> thisClassParts = thisTree.parts;
        for (int i = 0; i < thisClassParts.Count; i++)
        {
            ClassMethodObject thisPart = thisClassParts[i];
            if (thisPart.branchTypeAsString == "classvar")
            {
                string testVariableName = variableName(thisPart.contents);
                if (testVariableName == objectName)
                {
                    string foundClassVar = variableType(thisPart.contents);
                    print("I think we have our class var!" + thisPart.contents);
                    return foundClassVar;
                }
            }

        }
        return "";
    }

    /// <summary>
    /// Computes heat bottom-up: the largest heat among children from index 1, plus one if this part
    /// has a loop word or "regex". The result is the largest number of looping parts on any path
    /// down from this node: a leaf with a foreach gives 1, a looping parent above it gives 2, and a
    /// non-looping parent gives 1. The value is also stored in myHeat.
    /// </summary>
    public float GetMaxHeat()
    {
        float biggestChild = 0;
        for (int i = 1; i < transform.childCount; i++)
        {
            SimpleNode childNode = transform.GetChild(i).gameObject.GetComponent<SimpleNode>();
            biggestChild = Mathf.Max(biggestChild, childNode.GetMaxHeat());
        }
        myHeat = biggestChild;

        bool hasLoop = false;

        if (classMethodObject.contents.ContainsWord("foreach"))
        {
            hasLoop = true;
        }
        // "while" here uses plain Contains, so it also counts when it appears inside a longer
        // word.
        if (classMethodObject.contents.Contains("while"))
        {
            hasLoop = true;
        }

        if (classMethodObject.contents.ContainsWord("for"))
        {
            hasLoop = true;
        }

        if (classMethodObject.contents.ContainsWord("regex"))
        {
            hasLoop = true;
        }

        if (hasLoop)
        {
            myHeat = myHeat + 1;
        }

        print("------------------------>" + classMethodObject.contents);

        return myHeat;
    }

    /// <summary>
    /// Paints this node's rope and disk in one opaque color. When the rope object has children, the
    /// first child's renderer is colored; otherwise the rope's and fileConnectionRope's
    /// LineRenderers are, each only if present. The disk gets the base color only, while the lines
    /// also get _EmissionColor.
    /// </summary>
    public void showFileColor(float c1, float c2, float c3)
    {
        if (rope.gameObject.transform.childCount > 0)
        {
            Material thisMat = rope.gameObject.transform.GetChild(0).GetComponent<Renderer>().material;
            Color thisColor = new Color(c1, c2, c3, 1);
            if (thisMat != null)
            {
                thisMat.color = thisColor;
                thisMat.SetColor("_EmissionColor", thisColor);
            }

            thisMat = diskBuilder.gameObject.GetComponent<Renderer>().material;
            if (thisMat != null)
            {
                thisMat.color = thisColor;
            }
        }
        else
        {
            LineRenderer ropeLine = rope.gameObject.GetComponent<LineRenderer>();
            if (ropeLine)
            {
                Material thisMat = ropeLine.material;
                Color thisColor = new Color(c1, c2, c3, 1);
                if (thisMat != null)
                {
                    thisMat.color = thisColor;
                    thisMat.SetColor("_EmissionColor", thisColor);
                }

                thisMat = diskBuilder.gameObject.GetComponent<Renderer>().material;
                if (thisMat != null)
                {
                    thisMat.color = thisColor;
                }
            }
            LineRenderer fileConnectionLine = fileConnectionRope.gameObject.GetComponent<LineRenderer>();
            if (fileConnectionLine)
            {
                Material thisMat = fileConnectionLine.material;
                Color thisColor = new Color(c1, c2, c3, 1);
                if (thisMat != null)
                {
                    thisMat.color = thisColor;
                    thisMat.SetColor("_EmissionColor", thisColor);
                }

                thisMat = diskBuilder.gameObject.GetComponent<Renderer>().material;
                if (thisMat != null)
                {
                    thisMat.color = thisColor;
                }
            }
        }
    }

    /// <summary>
    /// Colors every descendant first, using children from index 0 and skipping any without a
    /// SimpleNode, then colors itself: its tree's color from CRX.treeColors, or white while
    /// treeOffset is still -1.
    /// </summary>
    public void SetColorForFile()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            SimpleNode childNode = transform.GetChild(i).gameObject.GetComponent<SimpleNode>();
            if (childNode != null)
            {
                childNode.SetColorForFile();
            }
        }

        if (treeOffset > -1)
        {
            float c1 = CRX.treeColors[treeOffset].r;
            float c2 = CRX.treeColors[treeOffset].g;
            float c3 = CRX.treeColors[treeOffset].b;
            showFileColor(c1, c2, c3);
        }
        else
        {
            float c1 = 1f;
            float c2 = 1f;
            float c3 = 1f;
            showFileColor(c1, c2, c3);
        }
    }

    /// <summary>
    /// Walks the whole subtree and recolors only the nodes whose treeOffset equals etreeOffset, so
    /// one file's nodes can be picked out while the others keep their color.
    /// </summary>
    public void SendFileColor(int etreeOffset, float c1, float c2, float c3)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            SimpleNode childNode = transform.GetChild(i).gameObject.GetComponent<SimpleNode>();
            if (childNode != null)
            {
                childNode.SendFileColor(etreeOffset, c1, c2, c3);
            }
        }
        if (treeOffset == etreeOffset)
        {
            showFileColor(c1, c2, c3);
        }
    }

    /// <summary>
    /// Pushes heat top-down: each node adds one to the heat it receives if its part has a loop
    /// word, passes the total to its children from index 1, then colors itself. For example,
    /// SendHeat(0, 3) on a looping root gives it 1, a looping child 2, and a non-looping grandchild
    /// also 2.
    /// </summary>
    public void SendHeat(float nextHeat, float maxHeat)
    {
        myHeat = nextHeat;
        bool hasLoop = false;
        if (classMethodObject.contents.ContainsWord("foreach"))
        {
            hasLoop = true;
        }
        if (classMethodObject.contents.ContainsWord("while"))
        {
            hasLoop = true;
        }
        if (classMethodObject.contents.ContainsWord("for"))
        {
            hasLoop = true;
        }
        if (hasLoop)
        {
            myHeat = myHeat + 1;
        }
        
        for (int i = 1; i < transform.childCount; i++)
        {
            SimpleNode childNode = transform.GetChild(i).gameObject.GetComponent<SimpleNode>();
            childNode.SendHeat(myHeat, maxHeat);
        }
        showHeatColor(maxHeat);
    }

    public void hideRecursion()
    {
        recursionRope.gameObject.SetActive(false);
    }

    /// <summary>
    /// Draws recursion ropes for this node and every descendant from child index 1; only nodes with
    /// a recursionTransform draw anything.
    /// </summary>
    public void ShowRecursionNodes()
    {
        showRecursion();
        for (int i = 1; i < transform.childCount; i++)
        {
            SimpleNode childNode = transform.GetChild(i).gameObject.GetComponent<SimpleNode>();
            childNode.ShowRecursionNodes();
        }
    }

    /// <summary>
    /// Hides recursionRope on this node and every descendant from child index 1, whether or not a
    /// rope was drawn.
    /// </summary>
    public void HideRecursionNodes()
    {
        hideRecursion();
        for (int i = 1; i < transform.childCount; i++)
        {
            SimpleNode childNode = transform.GetChild(i).gameObject.GetComponent<SimpleNode>();
            childNode.HideRecursionNodes();
        }
    }

    /// <summary>
    /// Uses three points: this node, a bend point and the ancestor. The bend keeps this node's x
    /// and z, starts at the ancestor's height and then moves a quarter of the way back: own y 30
    /// and ancestor y 0 put the bend at y 7.5.
    /// </summary>
    public void showRecursion()
    {
        if (recursionTransform != null)
        {
            List<Vector3> recPoints = new List<Vector3>();

            recPoints.Add(transform.position);

            Vector3 dudePos = transform.position;

            dudePos.y = recursionTransform.position.y;

            dudePos = Vector3.Lerp(dudePos, transform.position, 0.25f);

            recPoints.Add(dudePos);
            recPoints.Add(recursionTransform.position);

            recursionRope.setPoints(recPoints);

            recursionRope.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Maps myHeat/maxHeat to a color running from (0,1,1) at no heat to (1,0,1) at the maximum,
    /// and a maxHeat of -1 skips coloring. maxHeat is raised to myHeat when smaller, so the ratio
    /// never passes 1: heat 2 of 4 gives (0.5, 0.5, 1). The rope and the file-connection line are
    /// each colored when they have a LineRenderer, and the disk with each.
    /// </summary>
    public void showHeatColor(float maxHeat)
    {
        if (maxHeat == -1f)
        {
            return;
        }

        if (maxHeat < myHeat)
        {
            maxHeat = myHeat;
        }

        print("heating up");
        LineRenderer ropeLine = rope.gameObject.GetComponent<LineRenderer>();
        if (ropeLine)
        {
            Material thisMat = ropeLine.material;
            float putItOnTheScaleIRead = myHeat / maxHeat;
            Color thisColor = new Color(putItOnTheScaleIRead, 1 - putItOnTheScaleIRead, 1, 1);
            if (thisMat != null)
            {
                thisMat.color = thisColor;
                thisMat.SetColor("_EmissionColor", thisColor);
            }

            thisMat = diskBuilder.gameObject.GetComponent<Renderer>().material;
            if (thisMat != null)
            {
                thisMat.color = thisColor;
            }
        }

        LineRenderer fileConnectionLine = fileConnectionRope.gameObject.GetComponent<LineRenderer>();
        if (fileConnectionLine)
        {
            Material thisMat = fileConnectionLine.material;
            float putItOnTheScaleIRead = myHeat / maxHeat;
            Color thisColor = new Color(putItOnTheScaleIRead, 1 - putItOnTheScaleIRead, 1, 1);
            if (thisMat != null)
            {
                thisMat.color = thisColor;
                thisMat.SetColor("_EmissionColor", thisColor);
            }

            thisMat = diskBuilder.gameObject.GetComponent<Renderer>().material;
            if (thisMat != null)
            {
                thisMat.color = thisColor;
            }
        }
    }

    /// <summary>
    /// Looks for a variable's type, climbing from this part's parent up to the root. At each level
    /// the siblings tagged "variable" are searched for the name; the first match returns its type,
    /// and "" means no scope declares it.
    /// </summary>
    string SearchForLocalObjectType(TreeObject thisTree, int nodeID, string objectName)
    {
        // A set masterBreak ends the search with no type.
        if (masterBreak)
        {
            return "";
        }

        List<ClassMethodObject> thisClassParts = thisTree.parts;
        ClassMethodObject thisPart = thisClassParts[nodeID];

        // The root part has no enclosing scope to search.
        if (thisPart.parentID == -1)
        {
            print("no parent ID??");
            return "";
        }

        int parentID = thisPart.parentID;

        while (parentID != -1)
        {
            ClassMethodObject parentPart = thisClassParts[parentID];

            // At each level every child of that scope is checked, including declarations that come
            // after this line; the part itself is skipped.
            for (int i = 0; i < parentPart.childNodeIDs.Count; i++)
            {

                ClassMethodObject bro = thisClassParts[parentPart.childNodeIDs[i]];

                if (nodeID != bro.nodeID && bro.tags.Contains("variable"))
                {
                    // Only tagged parts with an "=" count, so a declaration without an initializer
                    // is never matched. The name is the LastWord of the trimmed left side, and the
                    // type is the LastWord of what remains once that name is cut off the end.
                    if (bro.contents.Contains("="))
                    {
                        string leftSide = bro.contents.Split('=')[0].Trim();
                        string myObjectName = leftSide.LastWord();

                        print("<color='white'>Comparing: </color>" + myObjectName + " to " + objectName);

                        if (myObjectName == objectName)
                        {
                            return leftSide.Substring(0, leftSide.Length - myObjectName.Length).Trim().LastWord();
                        }
                    }
                }
            }

            parentID = parentPart.parentID;
        }
        return "";
    }

    /// <summary>
    /// Returns "tree,index" for the first function part in the given tree whose extracted name
    /// equals methodName, or "". Callers split the result on the comma and int.Parse both halves.
    /// </summary>
    string SearchForLocalMethod(int thisTreeOffset, string methodName)
    {
        List<ClassMethodObject> thisClassParts = CRX.trees[thisTreeOffset].parts;
        for (int i = 0; i < thisClassParts.Count; i++)
        {
            ClassMethodObject thisPart = thisClassParts[i];
            if (thisPart.branchTypeAsString == "function")
            {
                string functionName = MicroscopeParser.tools.functionName(thisPart.contents);
                if (functionName == methodName)
                {
                    return thisTreeOffset + "," + i;
                }
            }
        }
        return "";
    }

    /// <summary>
    /// Works in two stages. It finds the first tree, by index, that holds a class part whose last
    /// word equals objectType, then returns the first function anywhere in that tree with the
    /// method's name. The function need not lie inside that class, and a class without the method
    /// returns "" without later trees being tried.
    /// </summary>
    string SearchForObjectMethod(string objectType, string methodName)
    {
        int oTreeOffset = -1;
        int oPartID = -1;

        print("Searching for: " + objectType);
        for (int j = 0; j < CRX.trees.Count; j++)
        {
            TreeObject thisTree = CRX.trees[j];
            List<ClassMethodObject> thisClassParts = thisTree.parts;
            // Reset for each tree, so the break below fires only for the tree where the class was
            // found.
            oPartID = -1;
            for (int i = 0; i < thisClassParts.Count; i++)
            {

                ClassMethodObject thisPart = thisClassParts[i];
                if (thisPart.branchTypeAsString == "class")
                {
                    if (thisPart.contents.LastWord() == objectType)
                    {
                        oPartID = i;
                        oTreeOffset = j;
                        break;
                    }
                }
            }

            if (oPartID != -1)
            {
                break;
            }
        }


        if (oPartID == -1)
        {
            return "";
        }

        print("found the class, looking for the method...");

        List<ClassMethodObject> newThisClassParts = CRX.trees[oTreeOffset].parts;
        for (int i = 0; i < newThisClassParts.Count; i++)
        {
            ClassMethodObject thisPart = newThisClassParts[i];
            if (thisPart.branchTypeAsString == "function")
            {
                string functionName = MicroscopeParser.tools.functionName(thisPart.contents);
                if (functionName == methodName)
                {
                    print("<color='cyan'>Target Method found: " + objectType + "." + methodName + " </color>");
                    return oTreeOffset + "," + i;
                }
            }
        }
        return "";
    }

    /// <summary>
    /// Draws fileConnectionRope straight from this node to its parent transform, which must exist.
    /// It depends on construct having filled PointList, and nodes whose PointList holds a single
    /// point draw nothing.
    /// </summary>
    public void buildLineToParentFile(bool ptp)
    {
        List<Vector3> nPointList = new List<Vector3>();
        nPointList.Add(transform.position);
        nPointList.Add(transform.parent.position);

        if (PointList.Count > 1)
        {
            fileConnectionRope.setPointsPointToPoint(nPointList);
        }
    }

    /// <summary>
    /// Hands PointList to the rope; a leaf's list holds only its own position, so only nodes with
    /// children get a rope here.
    /// </summary>
    public void buildLineToParent(bool pointToPoint)
    {
        List<Color> colorList = new List<Color>();
        colorList.Add(Color.red);
        colorList.Add(Color.yellow);

        if (PointList.Count > 1)
        {
            rope.setPointsPointToPoint(PointList);
        }
    }

    public void hideText()
    {
        mySign.gameObject.SetActive(false);
    }

    public void showText()
    {
        mySign.gameObject.SetActive(true);
    }

    /// <summary>
    /// Zero for a node with no node children; otherwise twice the children's summed heights, and at
    /// least 2. With two leaf children the sum is 0, raised to 1, giving 2.
    /// </summary>
    public float height()
    {
        float hgt = 0;
        if (transform.childCount > 1)
        {
            for (int i = 1; i < transform.childCount; i++)
            {
                SimpleNode n = transform.GetChild(i).gameObject.GetComponent<SimpleNode>();
                hgt = hgt + n.height();
            }
            hgt = Mathf.Max(1, hgt);
        }

        return 2 * hgt;
    }

    /// <summary>
    /// Returns 2w/π, where w is 1 plus the children's already scaled weights. A leaf gives 2/π ≈
    /// 0.637, and a node with two leaves gives 2(1 + 1.273)/π ≈ 1.447. construct uses this for the
    /// ring radius and the angular spacing.
    /// </summary>
    public float weight()
    {
        float wgt = 1;
        for (int i = 1; i < transform.childCount; i++)
        {
            SimpleNode n = transform.GetChild(i).gameObject.GetComponent<SimpleNode>();
            wgt = wgt + n.weight();
        }
        float diameter = wgt / (2f * Mathf.PI) * 2f;
        return 2 * diameter;
    }

    /// <summary>
    /// Lays out the subtree recursively. Children from index 1 go on a ring of radius 0.75·weight()
    /// at height 15 above this node, and each is then laid out around its new position with its own
    /// angle as the start. Nodes with children also get a disk, the flat sign and a rope, and at
    /// the root the bounds are measured once the whole subtree is placed.
    /// </summary>
    public void construct(float whatStart)
    {
        float gapy = 15;

        PointList = new List<Vector3>();
        TransformList = new List<Transform>();

        float defaultGrab = 0;

        TransformList.Add(transform);
        PointList.Add(transform.position);

        // rad is 0.75 times this node's weight: 1.5 × 1.447 / 2 ≈ 1.085 for a node with two
        // leaves.
        float rad = 1.5f * weight() / 2;
        float sumWeight = 0;

        for (int i = 1; i < transform.childCount; i++)
        {
            SimpleNode n = transform.GetChild(i).gameObject.GetComponent<SimpleNode>();
            sumWeight = sumWeight + n.weight() + defaultGrab;
        }

        float itr = 0;

        if (transform.childCount > 1)
        {
            SimpleNode n = transform.GetChild(1).GetComponent<SimpleNode>();
            float wgt = n.weight();

            // Starting at minus half the first weight makes the first child's angle exactly
            // whatStart.
            itr = -(defaultGrab + wgt / 2f);

            for (int i = 1; i < transform.childCount; i++)
            {
                Transform childTransform = transform.GetChild(i);
                n = childTransform.GetComponent<SimpleNode>();

                wgt = n.weight();

                // Each child sits at the midpoint of its own weight share, so consecutive children
                // are spaced by the mean of their two weights over the total; two equal leaves
                // land at whatStart and whatStart + π.
                float ratio = (itr + defaultGrab + wgt / 2f) / sumWeight;
                float thisY = whatStart + ratio * 2 * Mathf.PI;
                Vector3 ringOffset = new Vector3(Mathf.Cos(thisY) * rad, gapy, -Mathf.Sin(thisY) * rad);
                childTransform.position = ringOffset + transform.position;
                childTransform.transform.SetParent(transform);
                // The child's position is set before it recurses, so its own ring is centred on
                // where it now stands.
                n.construct(thisY);

                itr = itr + wgt + defaultGrab;
            }
        }

        if (transform.childCount > 1)
        {
            if (buildDisks)
            {
                // Same disk and sign setup as the branch below, except that ring points are not
                // added to PointList.
                int numbers = (int)weight() + 6;
                int minNumbers = Mathf.Max(6, numbers) - 1;
                PointList.Add(transform.position);
                for (int i = 0; i < numbers; i++)
                {
                    float thisY = whatStart + i * (2 * Mathf.PI) / minNumbers;
                    Vector3 ringOffset = new Vector3(Mathf.Cos(thisY) * rad, gapy, -Mathf.Sin(thisY) * rad);
                }
                diskBuilder.createDisk(whatStart, rad, gapy, numbers - 1);
                // The flat sign sits just above the ring and scales with its radius; the upright
                // sign's text moves onto it and the upright sign is emptied.
                myFlatSign.gameObject.transform.localPosition = new Vector3(0, gapy + 0.1f, 0);
                myFlatSign.transform.localScale = new Vector3(0.1f * rad, 0.1f * rad, 0.1f * rad);
                mySign.gameObject.SetActive(true);
                myFlatSign.text = mySign.text;
                mySign.text = "";

                buildLineToParent(true);
            }
            else
            {
                // numbers is at least 6 because weight is positive, so minNumbers is numbers − 1
                // and the last point repeats the first, closing the ring; for weight 1.447 that is
                // 7 points at 60° steps.
                int numbers = (int)weight() + 6;
                int minNumbers = Mathf.Max(6, numbers) - 1;
                PointList.Add(transform.position);
                for (int i = 0; i < numbers; i++)
                {
                    float thisY = whatStart + i * (2 * Mathf.PI) / minNumbers;
                    Vector3 ringOffset = new Vector3(Mathf.Cos(thisY) * rad, gapy, -Mathf.Sin(thisY) * rad);
                    PointList.Add(ringOffset + transform.position);
                }
                diskBuilder.createDisk(whatStart, rad, gapy, numbers - 1);
                myFlatSign.gameObject.transform.localPosition = new Vector3(0, gapy + 0.1f, 0);
                myFlatSign.transform.localScale = new Vector3(0.1f * rad, 0.1f * rad, 0.1f * rad);
                mySign.gameObject.SetActive(true);
                myFlatSign.text = mySign.text;
                mySign.text = "";

                buildLineToParent(false);
            }
        }
        else
        {
            // Leaves hide the flat sign, and with a single point in PointList no rope is drawn.
            myFlatSign.gameObject.SetActive(false);
            buildLineToParent(true);
        }

        // Only the root measures bounds, after all of its descendants have been placed.
        if (transform.parent == null)
        {
            UpdateLocalBounds();
        }
    }
}
