/*
 * Builds and recolours on-screen trees of parsed source code, where each tree comes from a JSON
 * list of ClassMethodObject entries. In 2D mode, loadAndGo parses one list into parts, grows a
 * Node hierarchy from parts[0], balances it, locks the view onto it and colours it. In 3D mode,
 * construct3DTreeBase or construct3DTreeBases keeps each file's list as a TreeObject in trees.
 * constructTreeForPath, driven by DisplayNextTree or possiblyShowDeepTrees, then grows one
 * SimpleNode root per function entry under that file's box. Most other methods walk either a
 * Node's children (child 0 holds its visuals, sub-nodes start at child 1) or each tree's
 * PhysicsList to hide, flag, trim, lay out or colour nodes. The field parts is shared and is
 * overwritten by every method that switches to a tree, so afterwards it holds the last list
 * touched.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using System.Diagnostics;
using UnityEngine.Assertions;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ClassReconstructor : MonoBehaviour {

  /// <summary>
  /// Spacing copied into every 2D Node. In 3D it is the grid step for new roots and file boxes, and
  /// the push-out factor in redistributeNodes; constructTreeForPath sets it to 1 when it finishes.
  /// </summary>
  public float horizontalDistance = 400.0f;
  public float verticalDistance = 20.0f;
  public string fileName = "test";
  /// <summary>
  /// showSign joins filenamer, namespacer and classnamer as "file/namespace/class" on the namespace
  /// sign.
  /// </summary>
  public string namespacer = "global";
  public string classnamer = "";
  public string filenamer = "";
  /// <summary>
  /// SetHorizontalDistanceFromSlider sets this to 50 in 2D mode and pushes it to every Node.
  /// </summary>
  public int TruncateLength;
  /// <summary>
  /// The parsed list currently being worked on; loadAndGo, loadNow and the 3D builders replace it,
  /// and each per-tree loop reassigns it to that tree's parts.
  /// </summary>
  public List<ClassMethodObject> parts;

  public List<ClassVariable> classVariables;

  public List<FileObject> Files;

  /// <summary>
  /// Every node GameObject made by newNode or NewSimpleNode, in creation order, with each node's
  /// index stored as its nodesListOffset; the 2D code treats nodes[0] as the root.
  /// </summary>
  public List<GameObject> nodes;
  public List<Node> functions;
  /// <summary>
  /// Prefab cloned by newNode for 2D Node objects.
  /// </summary>
  public GameObject node;
  /// <summary>
  /// Prefab cloned by NewSimpleNode for 3D roots.
  /// </summary>
  public GameObject simpleNodePrefab;

  /// <summary>
  /// Prefab cloned once per FileObject by construct3DTreeBases to make a file box.
  /// </summary>
  public GameObject FileObjectPrefab;
  /// <summary>
  /// Text read in Start, one entry per line, into deps.
  /// </summary>
  public TextAsset depfunctions;
  public TextAsset exploitFunctions;

  private string depListStrings = "";

  private string exploitStrings = "";
  public Text SignageForNamespace;
  public Text SignageForClassname;
  public Text SignageForFileName;
  public Text statusMessage;
  public List<ClassMethodObject> AllClasses;
  public bool simplifyView;
  public Slider SliderHorizontalDistance;
  public Slider SliderVerticalDistance;
  public Slider SliderTruncateLength;
  public Selection selectorian;
  /// <summary>
  /// Maps "simpleFunctionName.lineage" to the colour that colorFunctions picked for that function.
  /// </summary>
  private Dictionary<string, Color> functionColors;




  /// <summary>
  /// The 2D root Node built from parts[0] by reconstructTree; updateTree, initialChase and
  /// functions2DTree all start from it.
  /// </summary>
  private Node nerd;
  public bool FirstPage;

  /// <summary>
  /// Lines of depfunctions; LookForDeprecation needs an include to equal one of them exactly.
  /// </summary>
  private List<string> deps;

  private List<string> Exploits;

  private string TTTTTData = "";
  /// <summary>
  /// Distinct lines gathered from preprocessor entries, kept across loads and files.
  /// </summary>
  public List<string> AllDefines;




  /// <summary>
  /// Index into hopper for DisplayNextTree; it is set to -1 once every file box has been visited.
  /// </summary>
  private int currentFileOffset;
  private GameObject[] hopper;
  /// <summary>
  /// Cleared to a new list by functionsShowOnlySearchResults.
  /// </summary>
  public List<int> nodeIDs = new List<int>();
  public SearchClassMethods searcher;
  public Text FileError;

  /// <summary>
  /// One TreeObject per parsed file in 3D mode; construct3DTreeBase sets each new tree's treeOffset
  /// to its index in this list.
  /// </summary>
  public List<TreeObject> trees;

  /// <summary>
  /// Every SimpleNode root built from a function entry, across all trees.
  /// </summary>
  private List<Transform> MasterRootNodeList;

  /// <summary>
  /// File box transforms from construct3DTreeBases; each call expands every box in it, including
  /// boxes from earlier calls.
  /// </summary>
  private List<Transform> MasterFileList;

  public CWRope ropePrefab;
  /// <summary>
  /// Grid cursor for 3D placement: xOffset advances by horizontalDistance, and once it passes 1000
  /// it returns to 0 while yOffset grows by horizontalDistance.
  /// </summary>
  private float xOffset = 0f;
  private float yOffset = 0f;
  /// <summary>
  /// Running edges for constructTreeForPath, which places roots alternately on the right and left
  /// side of a file.
  /// </summary>
  private float fileOffsetLeft = 0;
  private float fileOffsetRight = 0;
  /// <summary>
  /// Selects the SimpleNode/trees code paths when true and the Node/nodes code paths when false.
  /// </summary>
  public bool is3DVersion;
  public bool isComputerMode;




  /// <summary>
  /// Creates any lists not already set in the inspector and splits depfunctions into deps.
  /// depfunctions must be assigned, since its text is read without a check.
  /// </summary>
  private void Start()
  {
    treeColors = new List<Color>();
    if (trees == null)
    {
      trees = new List<TreeObject>();
    }

    if (AllClasses == null)
    {
      AllClasses = new List<ClassMethodObject>();
    }

    if (MasterFileList == null)
      MasterFileList = new List<Transform>();

    if (MasterRootNodeList == null)
      MasterRootNodeList = new List<Transform>();



    depListStrings = depfunctions.text;
    string[] split = depListStrings.Split('\n');
    deps = new List<string>(split);
  }


  /// <summary>
  /// Switches off the deprecation marker on every root in every tree; every PhysicsList entry must
  /// carry a SimpleNode.
  /// </summary>
  public void HideDeprecations()
  {
    for (int i = 0; i < trees.Count; i++)
    {
      foreach (Transform item in trees[i].PhysicsList)
      {
        item.GetComponent<SimpleNode>().feather.SetActive(false);
      }
    }
    return;
  }
  public void HideExploits()
  {
    for (int i = 0; i < trees.Count; i++)
    {
      foreach (Transform item in trees[i].PhysicsList)
      {
        item.GetComponent<SimpleNode>().exploit.SetActive(false);
      }
    }
  }

  public void HidePerformance()
  {
    for (int i = 0; i < trees.Count; i++)
    {
      foreach (Transform item in trees[i].PhysicsList)
      {
        item.GetComponent<SimpleNode>().performance.SetActive(false);
      }
    }
  }


  /// <summary>
  /// For each tree include listed in deps, takes the part after the last dot and flags every root
  /// of that tree whose contents contain it. For example, an include "A.B.Old" flags roots
  /// containing "Old", and that includes one mentioning "OldValue".
  /// </summary>
  public void LookForDeprecation()
  {
    for (int i = 0; i < trees.Count; i++)
    {
      TreeObject tree = trees[i];
      List<string> incs = tree.includes;
      if (incs != null)
      {
        print("found one");
        for (int j = 0; j < incs.Count; j++)
        {
          string inc = incs[j];
          int index = deps.IndexOf(inc);
          if (index > -1)
          {
            // With no dot, Split returns the whole include, so the whole name is searched for.
            string[] segments = inc.Split('.');
            string lastSegment = segments[segments.Length - 1];
            foreach (Transform item in tree.PhysicsList)
            {
              SimpleNode sn = item.GetComponent<SimpleNode>();
              if (sn.classMethodObject.contents.Contains(lastSegment))
              {
                sn.feather.SetActive(true);
              }
            }
          }
        }
      }
    }
  }


  /// <summary>
  /// Flags every root whose contents contain the text "Eval". The match is a case-sensitive
  /// substring test, so a name such as "Evaluate" matches too.
  /// </summary>
  public void LookForExploits()
  {
    for (int i = 0; i < trees.Count; i++)
    { foreach (Transform item in trees[i].PhysicsList)
      {
        SimpleNode sn = item.GetComponent<SimpleNode>();
        if (sn.classMethodObject.contents.Contains("Eval"))
        {
          sn.exploit.SetActive(true);
        }
      }
    }
  }

  /// <summary>
  /// Sets the performance marker on roots whose contents contain "Regex", "File." or
  /// "StreamReader". The else-if chain stops at the first hit, and each hit sets the same marker.
  /// </summary>
  public void LookForPerformance()
  {
    for (int i = 0; i < trees.Count; i++)
    {
      foreach (Transform item in trees[i].PhysicsList)
      {
        SimpleNode sn = item.GetComponent<SimpleNode>();

        if (sn.classMethodObject.contents.Contains("Regex"))
        {
          sn.performance.SetActive(true);
        }
        else if (sn.classMethodObject.contents.Contains("File."))
        {
          sn.performance.SetActive(true);
        }
        else if (sn.classMethodObject.contents.Contains("StreamReader"))
        {
          sn.performance.SetActive(true);
        }
      }
    }
  }

  /// <summary>
  /// Loads one 2D tree from JSON. Order matters: classes are listed, the Node tree is built from
  /// parts[0], lines are drawn and balanced, the camera locks on, and only then are function
  /// colours applied and slider spacing pushed to the new nodes.
  /// </summary>
  public void loadAndGo(string theText)
  {
    parts = JsonConvert.DeserializeObject<IEnumerable<ClassMethodObject>>(theText) as List<ClassMethodObject>;

    // At this point nodes still holds the previous load's objects, because reconstructTree
    // replaces the list only afterwards.
    if (nodes.Count > 0) // Hide defines before we color anything, better perf this way
    {
      HideDefinesRecursively(nodes[0]);
    }
    // Appends without clearing, so class entries from earlier loads stay in AllClasses.
    GenerateAllClassesList();

    reconstructTree();
    updateTree();
    initialChase();


    // Needs the new nodes[0], which reconstructTree has just created.
    colorFunctions();
    SetHorizontalDistanceFromSlider();

    xOffset = 0;
    fileOffsetLeft = 0; 
    fileOffsetRight = 0;

    // Collects preprocessor lines into AllDefines in the same way constructTreeForPath does for
    // each 3D file.
    for (int i = 0; i < parts.Count; i++)
    {
      TTTTT("---");
      ClassMethodObject cmo = parts[i];
      if (cmo.branchTypeAsString == "preprocessor")
      {
        string answer = cmo.contents;
        print("Trimmed results are... " + answer);

        if (AllDefines == null)
        {
          AllDefines = new List<string>();
        }

        if (answer != "")
        {
          // Each line of a preprocessor entry is added once; contents "A\nB\nA" add "A" and "B",
          // and the second "A" is skipped by the Contains check.
          string[] splitAnswers = answer.Split('\n');
          for (int r = 0; r < splitAnswers.Length; r++)
          {
            if (splitAnswers[r] == "\n")
              continue;

            if (AllDefines.Contains(splitAnswers[r]))
              continue;

            print("------>     " + splitAnswers[r] + " for file " + cmo.filePath + " on line " + cmo.lineNumber);
            AllDefines.Add(splitAnswers[r]);
          }
        }
      }
    }
  }

  /// <summary>
  /// Adds every class entry of parts to AllClasses, the same work as GenerateAllClassesList.
  /// </summary>
  public void hideAlreadyUsedNodes()
  {
    for (int i = 0; i < parts.Count; i++)
    {
      if (parts[i].branchTypeAsString == "class")
        AllClasses.Add(parts[i]);
    }
  }

  /// <summary>
  /// Returns simpleFunctionName for each function entry in parts order; duplicate names stay in the
  /// list.
  /// </summary>
  public List<string> AllClassFunctionList()
  {
    List<string> functionNames = new List<string>();
    for (int i = 0; i < parts.Count; i++)
    {
      if (parts[i].branchTypeAsString == "function")
        functionNames.Add(parts[i].simpleFunctionName);
    }

    return functionNames;
  }

  public void GenerateAllClassesList()
  {
    for (int i = 0; i < parts.Count; i++)
    {
      if (parts[i].branchTypeAsString == "class")
        AllClasses.Add(parts[i]);
    }
  }

  /// <summary>
  /// In 3D mode, only horizontalDistance changes before redistributeNodesPerFile runs. In 2D mode,
  /// both slider values and a truncate length of 50 are copied into every Node, the tree is redrawn
  /// when any node exists, and the selection is reapplied without moving focus.
  /// </summary>
  public void SetHorizontalDistanceFromSlider()
  {
    horizontalDistance = SliderHorizontalDistance.value;

    if (is3DVersion)
    {
      redistributeNodesPerFile();
    } else
    {
      verticalDistance = SliderVerticalDistance.value;
      TruncateLength = 50;

      for (int i = 0; i < nodes.Count; i++)
      {
        Node nodeScript = nodes[i].GetComponent<Node>();
        nodeScript.horizontalDistance = horizontalDistance;
        nodeScript.verticalDistance = verticalDistance;
        nodeScript.truncateLength = TruncateLength;
      }

      if (nodes.Count > 0)
        redrawAll();

      selectorian.SetSelectionQuietly();
    }
  }

  /// <summary>
  /// Rebuilds lines before rebalancing from the root; nodes must hold at least one element.
  /// </summary>
  public void redrawAll()
  {
    nodes[0].GetComponent<Node>().JustFixLines();
    nodes[0].GetComponent<Node>().BalanceStart();
  }

  /// <summary>
  /// Gives each function entry a random colour keyed by "name.lineage", and the first entry for a
  /// key keeps its colour. The integer Random.Range(0, 255) returns 0 to 254, so red is 255 -
  /// rando, green is rando and blue is 2 * rando; rando 100 gives (155, 100, 200) / 255.
  /// </summary>
  public void colorFunctions()
  {
    functionColors = new Dictionary<string, Color>();
    // In 3D the field parts holds only the last tree built, so the colours come from every tree.
    List<ClassMethodObject> parts = is3DVersion ? trees.SelectMany(t => t.parts).ToList() : this.parts;
    for (int i = 0; i < parts.Count; i++)
    {
      if (parts[i].branchTypeAsString == "function")
      {
        int rando = UnityEngine.Random.Range(0, 255);
        int red = rando < 256 ? 255 - rando : rando < 512 ? 0 : rando - 512;
        int green = rando < 256 ? rando : rando < 512 ? 512 - rando : 0;
        int blue = rando * 2;

        Color theColor = new Color(red / 255.0f, green / 255.0f, blue / 255.0f, 1);

        // Two functions with the same name and lineage share the first colour, and the repeat is
        // only logged.
        if (functionColors.ContainsKey(parts[i].simpleFunctionName + "." + parts[i].lineage))
        {
          print("<color=red>Duplicate: " + parts[i].simpleFunctionName + "</color>");
        }
        else
          functionColors.Add(parts[i].simpleFunctionName + "." + parts[i].lineage, theColor);
      }
    }

    // Colouring starts in white from every object tagged "Tree" in 3D mode, or from nodes[0] alone
    // in 2D mode; Take(1) yields nothing when nodes is empty.
    foreach (GameObject root in is3DVersion ? GameObject.FindGameObjectsWithTag("Tree") : nodes.Take(1))
      colorFunctionsRecursively(root, Color.white);
  }

  /// <summary>
  /// Hides each preprocessor node together with its whole subtree and recurses into children from
  /// index 1. In 2D mode, inactive nodes are skipped, and redrawAll runs at the end of every call
  /// that reaches it, nested calls included.
  /// </summary>
  public void HideDefinesRecursively(GameObject go)
  {
    if (is3DVersion)
    {
      SimpleNode sn = go.GetComponent<SimpleNode>();
      if (sn != null && sn.classMethodObject.branchTypeAsString == "preprocessor")
      {
        go.SetActive(false);
        return;
      }
      Transform T = go.transform.GetChild(0);
      for (int i = 1; i < go.transform.childCount; i++)
      {
        HideDefinesRecursively(go.transform.GetChild(i).gameObject);
      }
    }
    else
    {
      if (go.activeSelf)
      {
        Node nodeScript = go.GetComponent<Node>();
        if (nodeScript != null && nodeScript.cmo.branchTypeAsString == "preprocessor")
        {
          go.SetActive(false);
          return;
        }
        for (int i = 1; i < go.transform.childCount; i++)
        {
          HideDefinesRecursively(go.transform.GetChild(i).gameObject);
        }
      }
      redrawAll();
    }
  }

  public void ToggleSimplify()
  {
    simplifyView = !simplifyView;
  }

  /// <summary>
  /// Sends "ShowRecursionNodes" to every object tagged "Tree"; SendMessage requires a receiver by
  /// default, so each one needs a handler.
  /// </summary>
  public void ShowRecursion()
  {
    GameObject[] trees;
    trees = GameObject.FindGameObjectsWithTag("Tree");
    foreach (GameObject item in trees)
    {
      item.SendMessage("ShowRecursionNodes");
    }
  }

  /// <summary>
  /// Same as ShowRecursion but sends "HideRecursionNodes".
  /// </summary>
  public void HideRecursion()
  {
    GameObject[] trees;
    trees = GameObject.FindGameObjectsWithTag("Tree");
    foreach (GameObject item in trees)
    {
      item.SendMessage("HideRecursionNodes");
    }
  }

  private bool isRecursive(Node thisNode)
  { 
    
    return true;
  }
  /// <summary>
  /// Passes a colour down the hierarchy, and each function node replaces it with its own entry from
  /// functionColors. In 3D mode, the key is checked first, and the sleeve, ring label and flat sign
  /// are tinted only while the ring (child 1 of the visual) is active. In 2D mode, the indexer
  /// throws for a function missing from the map, preprocessor nodes are hidden here as well, and
  /// the four visual parts plus the node's own renderer are tinted.
  /// </summary>
  public void colorFunctionsRecursively(GameObject go, Color currentColor)
  {
    if (is3DVersion)
    {
      SimpleNode sn = go.GetComponent<SimpleNode>();
      if (sn != null)
      {
        if (sn.classMethodObject.branchTypeAsString == "function")
        {
          if (functionColors.ContainsKey(sn.classMethodObject.simpleFunctionName + "." + sn.classMethodObject.lineage))
            currentColor = functionColors[sn.classMethodObject.simpleFunctionName + "." + sn.classMethodObject.lineage];
        }
      }

      Transform goT = go.transform.GetChild(0);
      Transform theRing = goT.GetChild(1);
      if (theRing.gameObject.activeSelf)
      {
        Transform theSleeve = goT.GetChild(0);
        MeshRenderer semr = theSleeve.GetComponent<MeshRenderer>();
        if (semr != null)
          semr.material.color = currentColor;
        theRing.GetChild(0).GetComponent<TextMesh>().color = currentColor;
        sn.myFlatSign.color = currentColor;
      }

      for (int i = 1; i < go.transform.childCount; i++)
      {
        colorFunctionsRecursively(go.transform.GetChild(i).gameObject, currentColor);
      }

    }
    else
    {
  if (go.activeSelf)
      {
        Node nodeScript = go.GetComponent<Node>();
        if (nodeScript != null)
        {
          if (nodeScript.cmo.branchTypeAsString == "preprocessor")
          {
            go.SetActive(false);
            return;
          }
          else if (nodeScript.cmo.branchTypeAsString == "function")
          {
            currentColor = functionColors[nodeScript.cmo.simpleFunctionName + "." + nodeScript.cmo.lineage];
          }
        }
        Transform T = go.transform.GetChild(0);
        if (T.gameObject.activeSelf)
        {
          T.GetChild(0).GetComponent<MeshRenderer>().material.color = currentColor;
          T.GetChild(1).GetComponent<MeshRenderer>().material.color = currentColor;
          T.GetChild(2).GetComponent<MeshRenderer>().material.color = currentColor;
          T.GetChild(3).GetComponent<MeshRenderer>().material.color = currentColor;
          go.GetComponent<MeshRenderer>().material.color = currentColor;
        }
        for (int i = 1; i < go.transform.childCount; i++)
        {
          colorFunctionsRecursively(go.transform.GetChild(i).gameObject, currentColor);
        }
      }
    }
  }

  /// <summary>
  /// Starts the call-stack colouring at the 2D root with heat 1.
  /// </summary>
  public void colorCallStack()
  {
    colorCallStackRecursively(nodes[0], 1);
  }

  /// <summary>
  /// Each node whose visual child 3 is active picks a new random heat from 0 to 254, and its
  /// descendants inherit that heat until the next such node. Heat 1 gives red 254, green 1, blue 2
  /// out of 255.
  /// </summary>
  public void colorCallStackRecursively(GameObject go, int heatSoFar)
  {
    if (go.activeSelf)
    {
      Transform T = go.transform.GetChild(0);
      int thisHeat = heatSoFar;
      if (T.GetChild(3).gameObject.activeSelf)
      {
        thisHeat = UnityEngine.Random.Range(0, 255);
      }
      float hot = thisHeat;

      if (T.gameObject.activeSelf)
      {

        int rando = (int)hot;
        int red = rando < 256 ? 255 - rando : rando < 512 ? 0 : rando - 512;
        int green = rando < 256 ? rando : rando < 512 ? 512 - rando : 0;
        int blue = rando * 2;

        Color color = new Color(red / 255.0f, green / 255.0f, blue / 255.0f, 1);

        T.GetChild(0).GetComponent<MeshRenderer>().material.color = color;
        T.GetChild(1).GetComponent<MeshRenderer>().material.color = color;
        T.GetChild(2).GetComponent<MeshRenderer>().material.color = color;
        T.GetChild(3).GetComponent<MeshRenderer>().material.color = color;
        go.GetComponent<MeshRenderer>().material.color = color;
      }

      for (int i = 1; i < go.transform.childCount; i++)
      {
        colorCallStackRecursively(go.transform.GetChild(i).gameObject, thisHeat);
      }
    }
  }

  /// <summary>
  /// Scales each active Node's hitCount against the largest one and hides nodes with no hits. With
  /// a maximum of 10, 3 hits give (0.3, 1, 0), yellow-green, and 8 hits give (1, 0.2, 0),
  /// red-orange.
  /// </summary>
  public void TrimHistory()
  {
    float maxSize = 0;
    for (int j = 0; j < nodes.Count; j++)
    {
      GameObject thenode = nodes[j];
      if (thenode.activeSelf)
      {
        Node nodeScript = thenode.GetComponent<Node>();
        if (nodeScript != null)
        {
          if (nodeScript.hitCount > maxSize)
            maxSize = nodeScript.hitCount;
        }
      }
    }

    float range = 255.0f / maxSize;
    print("maxSize is " + maxSize);
    for (int j = 0; j < nodes.Count; j++)
    {
      GameObject thenode = nodes[j];
      if (thenode.activeSelf)
      {
        Node nodeScript = thenode.GetComponent<Node>();
        if (nodeScript == null)
          continue;

        Transform T = thenode.transform.GetChild(0);
        float hits = nodeScript.hitCount;
        // When every hitCount is 0, every active node is hidden, and the hits/maxSize division is
        // never reached.
        if (hits == 0)
        {
          thenode.SetActive(false);
        }
        else
        {
          if (T.gameObject.activeSelf)
          {
            float redd = 1;
            float greenn = 1;
            float bluee = 1;

            if (hits > 0)
            {
              if (((hits) / maxSize) < 0.5f)
              {
                greenn = 1;
                redd = ((hits) / (maxSize));
              }
              else
              {
                redd = 1;
                greenn = 1 - (hits) / (maxSize);
              }
              bluee = 0;
            }


            Color color = new Color(redd, greenn, bluee, 1);
            Color colorG = new Color(0.5f, 0.5f, 0.5f, 1);

            T.GetChild(0).GetComponent<MeshRenderer>().material.color = color;
            T.GetChild(1).GetComponent<MeshRenderer>().material.color = color;
            T.GetChild(2).GetComponent<MeshRenderer>().material.color = color;
            T.GetChild(3).GetComponent<MeshRenderer>().material.color = color;
            thenode.GetComponent<MeshRenderer>().material.color = color;
          }
        }
      }
    }
  }

  /// <summary>
  /// Like TrimHistory but keeps nodes with no hits, tinted (0.5, 1, 1). With a maximum of 10, 3
  /// hits give (0.3, 0.5, 0) and 5 hits give (0.5, 0, 0).
  /// </summary>
  public void colorHistory()
  {
    float maxSize = 0;
    for (int j = 0; j < nodes.Count; j++)
    {
      GameObject thenode = nodes[j];
      if (thenode.activeSelf)
      {
        Node nodeScript = thenode.GetComponent<Node>();
        if (nodeScript != null)
        {
          if (nodeScript.hitCount > maxSize)
            maxSize = nodeScript.hitCount;
        }
      }
    }

    float range = 255.0f / maxSize;
    print("maxSize is " + maxSize);
    for (int j = 0; j < nodes.Count; j++)
    {
      GameObject thenode = nodes[j];
      if (thenode.activeSelf)
      {
        Node nodeScript = thenode.GetComponent<Node>();
        if (nodeScript == null)
          continue;

        Transform T = thenode.transform.GetChild(0);
        float hits = nodeScript.hitCount;
        if (T.gameObject.activeSelf)
        {
          float redd = 0.5f;
          float greenn = 1;
          float bluee = 1;

          if (hits > 0)
          {
            if (((hits) / maxSize) < 0.5f)
            {
              greenn = 0.5f;
              redd = ((hits) / (maxSize));
            }
            else
            {
              redd = 0.5f;
              greenn = 0.5f - (hits) / (maxSize);
            }
            bluee = 0;
          }

          Color color = new Color(redd, greenn, bluee, 1);
          Color colorG = new Color(0.5f, 0.5f, 0.5f, 1);

          T.GetChild(0).GetComponent<MeshRenderer>().material.color = color;
          T.GetChild(1).GetComponent<MeshRenderer>().material.color = color;
          T.GetChild(2).GetComponent<MeshRenderer>().material.color = color;
          T.GetChild(3).GetComponent<MeshRenderer>().material.color = color;
          thenode.GetComponent<MeshRenderer>().material.color = color;
        }
      }
    }
  }

  /// <summary>
  /// Starts heat colouring at the 2D root with heat 1.
  /// </summary>
  public void colorHeat()
  {
    colorHeatRecursively(nodes[0], 1);
  }

  /// <summary>
  /// Heat grows by 100 at every node whose visual child 2 is active, including the node itself, and
  /// is then divided by 300. Below 0.1 the node is grey 150; up to 0.25 it ramps to blue; up to 0.5
  /// it moves from blue to green; up to 0.75 red rises to yellow; above that it moves toward red.
  /// One marked node gives 101/300 = 0.337, which gives green 88 and blue 167.
  /// </summary>
  public void colorHeatRecursively(GameObject go, int heatSoFar)
  {
    if (go.activeSelf)
    {
      Transform T = go.transform.GetChild(0);
      int thisHeat = heatSoFar;
      if (T.GetChild(2).gameObject.activeSelf)
        thisHeat = thisHeat + 100;

      float hot = thisHeat;

      if (T.gameObject.activeSelf)
      {
        double fheat = hot / 300.0f;

        float red = 0;
        float green = 0;
        float blue = 0;

        if (fheat < 0.1)
        {
          red = green = blue = 150;
        }
        else if (fheat < 0.25)
        {
          int heat = (int)(255.0 * (fheat / 0.25));
          red = 0;
          green = 0;
          blue = heat;
        }
        else if (fheat < 0.5)
        {
          fheat -= 0.25;
          int heat = (int)(255.0 * (fheat / 0.25));
          red = 0;
          green = heat;
          blue = 255 - heat;
        }
        else if (fheat < 0.75)
        {
          fheat -= 0.5;
          red = (int)(255.0 * (fheat / 0.25));
          green = 255;
          blue = 0;
        }
        else
        {
          fheat -= 0.75;
          int heat = (int)(255.0 * (fheat / 0.25));
          red = heat;
          green = 255 - heat;
          blue = 0;
        }

        Color color = new Color(red / 255.0f, green / 255.0f, blue / 255.0f, 1);

        T.GetChild(0).GetComponent<MeshRenderer>().material.color = color;
        T.GetChild(1).GetComponent<MeshRenderer>().material.color = color;
        T.GetChild(2).GetComponent<MeshRenderer>().material.color = color;
        T.GetChild(3).GetComponent<MeshRenderer>().material.color = color;
        go.GetComponent<MeshRenderer>().material.color = color;
      }

      for (int i = 1; i < go.transform.childCount; i++)
      {
        colorHeatRecursively(go.transform.GetChild(i).gameObject, thisHeat);
      }
    }
  }

  /// <summary>
  /// Indexes the current parts list, which may belong to the last tree touched; an out-of-range ID
  /// throws.
  /// </summary>
  public ClassMethodObject GetCMO(int theID)
  {
    return parts[theID];
  }

  /// <summary>
  /// Reads the Resources text asset named fileName into parts without building any nodes; an empty
  /// name leaves parts as it is.
  /// </summary>
  public void loadNow()
  {
    if (fileName != "")
    {
      TextAsset ta = Resources.Load(fileName) as TextAsset;
      parts = JsonConvert.DeserializeObject<IEnumerable<ClassMethodObject>>(ta.text) as List<ClassMethodObject>;
    }
  }

  /// <summary>
  /// Each setter updates one part of the sign and redraws it; "a.cs", "global" and "Foo" show as
  /// "a.cs/global/Foo".
  /// </summary>
  public void setNS(string newNS)
  {
    namespacer = newNS;
    showSign();
  }

  public void setCN(string newCN)
  {
    classnamer = newCN;
    showSign();
  }

  public void setFN(string newFN)
  {
    filenamer = newFN;
    showSign();
  }

  private void showSign()
  {
    SignageForNamespace.text = filenamer + "/" + namespacer + "/" + classnamer;
  }

  /// <summary>
  /// The new node's nodesListOffset is the count before it is added, so it equals its index in
  /// nodes.
  /// </summary>
  public SimpleNode NewSimpleNode()
  {
    GameObject sNodeGO = Instantiate(simpleNodePrefab);
    SimpleNode sNode = sNodeGO.GetComponent<SimpleNode>();
    sNode.CRX = this;
    sNode.nodesListOffset = nodes.Count;
    nodes.Add(sNodeGO);
    return sNode;
  }

  /// <summary>
  /// Hides the node and every Node below it, depth first; nothing leaves the nodes list, so stored
  /// nodesListOffset values stay valid.
  /// </summary>
  public void RemoveNode(Node whichNode)
  {
    for (int i = 0; i < whichNode.transform.childCount; i++)
    {
      Node childNode = whichNode.transform.GetChild(i).GetComponent<Node>();
      if (childNode != null)
      {
        RemoveNode(childNode);
      }
    }
    for (int i = 0; i < nodes.Count; i++)
    {
      Node aNode = nodes[i].GetComponent<Node>();
      if (aNode != null)
      {
        if ((aNode) == whichNode)
        {
          aNode.gameObject.SetActive(false);
          break;
        }
      }
    }

    whichNode.gameObject.SetActive(false);
  }

  public void ResetNodes()
  {
    List<GameObject> all = new List<GameObject>();
    for (int i = 0; i < nodes.Count; i++)
    {
      if ((nodes[i]) == nodes[i])
      {
        all.Add(nodes[i]);
      }
    }

    nodes = all;
  }

  /// <summary>
  /// The local nerd here is the new node, not the root field.
  /// </summary>
  public GameObject newNode()
  {
    GameObject tango = Instantiate(node);
    Node nerd = tango.GetComponent<Node>();
    nerd.talon = this;
    nerd.nodesListOffset = nodes.Count;

    nodes.Add(tango);
    return tango;
  }

  /// <summary>
  /// Gives each function entry after index 0 its own fully expanded Node, five per row on a
  /// 100-unit grid; entry 7 starts at (200, 100, 0).
  /// </summary>
  private void reconstructOneLevelTree()
  {
    for (int i = 1; i < parts.Count; i++) // Start at 1 to avoid the filepath (i.e. root node)
    {
      if (parts[i].branchTypeAsString == "function")
      {
        ClassMethodObject cmoo = parts[i];
        GameObject tango = newNode();
        Node nerd = tango.GetComponent<Node>();
        nerd.cmo = cmoo;
        nerd.horizontalDistance = horizontalDistance;

        nerd.verticalDistance = verticalDistance;
        nerd.talon = this;
        nerd.resetSkipTransform = true;


        int offsetsq = (int)Mathf.Sqrt(parts.Count);
        tango.transform.position = new Vector3((float)(1.0 * 100 * (i % 5)), (float)(1.0 * 100 * ((int)(1.0 * i / 5))), 0);
        nerd.Grow(this.transform, true, true, true, false);
        nerd.BalanceOneStart((i) * 100, 0);
        nerd.SendMessage("buildLines");
        nerd.ExpandAll();
      }
    }
  }

  /// <summary>
  /// Hides the first two children of every "FolderNode" object and turns off its box collider, so
  /// only file boxes and trees take part in the layout that follows.
  /// </summary>
  public void computerMode()
  {
    isComputerMode = true;
    GameObject[] filenodes;
    filenodes = GameObject.FindGameObjectsWithTag("FolderNode");

    for (int i = 0; i < filenodes.Length; i++)
    {
      BoxCollider bb = filenodes[i].GetComponent<BoxCollider>();
      filenodes[i].transform.GetChild(0).gameObject.SetActive(false);
      filenodes[i].transform.GetChild(1).gameObject.SetActive(false);
      bb.enabled = false;
    }

    redistributeNodes();

  }

  public void redistributeNodesPerFile()
  {
    
  }

  /// <summary>
  /// Lays out every "FileNode" and "Tree" object on the XZ plane around the origin, with the first
  /// one found at the centre. Each later one is tried on a circle of radius 100, and a sphere cast
  /// toward the centre on objectLayer finds any box already in the way; on a hit the object is
  /// placed past the hit point, pushed outward by castRadius * horizontalDistance.
  /// </summary>
  public void redistributeNodes()
  {
    float numSegments = 4;
    float curSegment = Mathf.PI / numSegments;


    float currentAngle = 0;
    float currentRadius = 100;
    Vector3 ORIGIN = new Vector3(0, 0, 0);


    GameObject[] filenodes;
    filenodes = GameObject.FindGameObjectsWithTag("FileNode");


    GameObject[] tgos;
    tgos = GameObject.FindGameObjectsWithTag("Tree");

    List<GameObject> boxes = new List<GameObject>(filenodes);

    for (int i = 0; i < tgos.Length; i++)
    {
      boxes.Add(tgos[i]);
    }


    if (boxes.Count > 0)
    {
      // Spread the trees out
      for (int i = 0; i < boxes.Count; i++)
      {
        Vector3 thisPos = new Vector3(0, 0, 0);
        // Every object is first parked at height 10000 with its collider on, so casts at ground
        // level meet only objects already placed.
        thisPos.y = 10000;
        boxes[i].transform.position = thisPos;

        SphereCollider sph = boxes[i].GetComponent<SphereCollider>();

        if (sph == null)
        {
          BoxCollider bb = boxes[i].GetComponent<BoxCollider>();
          bb.enabled = true;
        }
        else
        {
          sph.enabled = true;
        }
      }
      boxes[0].transform.position = ORIGIN;

      for (int i = 1; i < boxes.Count; i++) // Start at i = 1 so we don't stack it on top of the root node
      {
        // The candidate spot lies on a circle of currentRadius around the origin at angle
        // currentAngle, in the XZ plane.
        Vector3 newpos = ORIGIN + currentRadius * (new Vector3(Mathf.Sin(currentAngle), 0, Mathf.Cos(currentAngle)));

        // The cast radius comes from the box collider's wider horizontal extent when there is one,
        // otherwise from the x scale, and is never below 2.
        float castRadius = Mathf.Max(2, boxes[i].transform.localScale.x);

        BoxCollider bb = boxes[i].GetComponent<BoxCollider>();
        if (bb != null)
        {
          castRadius = Mathf.Max(bb.bounds.size.x, bb.bounds.size.z);
          castRadius = Mathf.Max(castRadius, 2);

        }






        RaycastHit hit;
        if (Physics.SphereCast(newpos, castRadius, ORIGIN - newpos, out hit, currentRadius, objectLayer))
        {
          hit.point += castRadius * horizontalDistance * new Vector3(Mathf.Sin(currentAngle), 0, Mathf.Cos(currentAngle));
          Vector3 hitPoint = hit.point;
          hitPoint.y = 0;

          boxes[i].transform.position = hitPoint;
        }
        else
          boxes[i].transform.position = newpos;

        // The step after object i becomes PI + round(i / 4): PI after the first and second objects
        // (Mathf.Round(0.5) is 0) and PI + 1 after the third.
        currentAngle += curSegment;
        curSegment = Mathf.PI + Mathf.Round(1.0f * i / numSegments); // Mix it up, so they don't all go in a line
      }

      // Sphere colliders are switched off again once layout is done; box colliders stay enabled.
      for (int i = 0; i < boxes.Count; i++)
      {
        SphereCollider sph = boxes[i].GetComponent<SphereCollider>();

        if (sph == null)
        {
          BoxCollider bb = boxes[i].GetComponent<BoxCollider>();
        }
        else
        {
          sph.enabled = false;
        }
      }
    }
  }

  /// <summary>
  /// Links consecutive "FileNode" objects, in the order the tag search returns them, with ropes of
  /// radius 2 and four sides. Each rope passes through seven points at absolute heights 0, 5, 10,
  /// 12.5, 10, 5 and 0. Boxes at x = 0 and x = 40 arch through x = 10, 20 and 30.
  /// </summary>
  public void ShowConnections()
  {
    GameObject[] boxes;
    boxes = GameObject.FindGameObjectsWithTag("FileNode");

    if (boxes.Length == 0)
      return;


    Transform lastTransform = boxes[0].transform;
    for (int i = 1; i < boxes.Length; i++)
    {
      Vector3 thisPosition = boxes[i].transform.position;
      CWRope chain = Instantiate(ropePrefab);
      chain.transform.position = lastTransform.position;
      chain.radius = 2;
      chain.numSides = 4;

      List<Vector3> points = new List<Vector3>();
      points.Add(lastTransform.position);

      Vector3 archPoint = lastTransform.position;
      archPoint.y = (+5);
      points.Add(archPoint);

      archPoint = Vector3.Lerp(lastTransform.position, thisPosition, 0.25f);
      archPoint.y = (+10);
      points.Add(archPoint);

      archPoint = Vector3.Lerp(lastTransform.position, thisPosition, 0.5f);
      archPoint.y = (+12.5f);
      points.Add(archPoint);

      archPoint = Vector3.Lerp(lastTransform.position, thisPosition, 0.75f);
      archPoint.y = (+10);
      points.Add(archPoint);

      archPoint = thisPosition;
      archPoint.y = (+5);
      points.Add(archPoint);

      points.Add(thisPosition);

      chain.setPoints(points);
      chain.gameObject.SetActive(true);
      lastTransform = boxes[i].transform;
    }
  }

  /// <summary>
  /// Hides the text of every active root that has exactly one child transform, and leaves parts set
  /// to the last tree.
  /// </summary>
  public void trim3DTextByWeight()
  {
    for (int i = 0; i < trees.Count; i++)
    {
      TreeObject thisTree = trees[i];
      parts = thisTree.parts;
      for (int j = 0; j < thisTree.PhysicsList.Count; j++)
      {
        Transform thisT = thisTree.PhysicsList[j];
        if (thisT.gameObject.activeSelf && (thisT.childCount == 1))
        {
          thisT.GetComponent<SimpleNode>().hideText();
        }
      }
    }
  }

  /// <summary>
  /// Shows the text again on the same roots that trim3DTextByWeight hides.
  /// </summary>
  public void untrim3DTextByWeight()
  {
    for (int i = 0; i < trees.Count; i++)
    {
      TreeObject thisTree = trees[i];
      parts = thisTree.parts;
      for (int j = 0; j < thisTree.PhysicsList.Count; j++)
      {
        Transform thisT = thisTree.PhysicsList[j];
        if (thisT.gameObject.activeSelf && (thisT.childCount == 1))
        {
          thisT.GetComponent<SimpleNode>().showText();
        }
      }
    }
  }

  /// <summary>
  /// Hides every active root tagged "Tree" whose SimpleNode height() is below 3.
  /// </summary>
  public void Trim3DForrestByHeight()
  {
    for (int i = 0; i < trees.Count; i++)
    {
      TreeObject thisTree = trees[i];
      parts = thisTree.parts;
      for (int j = 0; j < thisTree.PhysicsList.Count; j++)
      {
        Transform thisT = thisTree.PhysicsList[j];
        if (thisT.gameObject.activeSelf && (thisT.tag == "Tree"))
        {
          SimpleNode snp = thisT.GetComponent<SimpleNode>();
          if (snp.height() < 3)
          {
            thisT.gameObject.SetActive(false);
          }
        }
      }
    }
  }

  /// <summary>
  /// Post-order pass: a node stays active only if it is a function or some descendant is, and every
  /// child from index 1 must carry a Node.
  /// </summary>
  private bool ContainsFunction(Node theNode)
  {
    bool retBool = false;

    if (theNode.transform.childCount > 1)
    {

      for (int i = 1; i < theNode.transform.childCount; i++)
      {
        Node child = theNode.transform.GetChild(i).GetComponent<Node>();
        if (ContainsFunction(child))
          retBool = true;
      }
    }

    if (theNode.cmo.branchTypeAsString == "function")
    {
      retBool = true;
    }

    theNode.gameObject.SetActive(retBool);

    return retBool;
  }

  /// <summary>
  /// Hides every sibling from index 1 at each level up to the scene root, leaving only the path
  /// down to the given transform.
  /// </summary>
  private void DeleteSiblings(Transform thisTransform)
  {
    if (thisTransform.parent == null)
      return;
    for (int i = 1; i < thisTransform.parent.childCount; i++)
    {
      Transform otherT = thisTransform.parent.GetChild(i);
      if (otherT != thisTransform)
      {
        otherT.gameObject.SetActive(false);
      }
    };

    DeleteSiblings(thisTransform.parent);
  }

  private bool ContainsSelection(Transform theNode)
  {
    bool retBool = false;

    if (theNode.transform.childCount > 1)
    {

      for (int i = 1; i < theNode.transform.childCount; i++)
      {
        Transform child = theNode.transform.GetChild(i);
        if (ContainsSelection(child))
        {
          retBool = true;
          break;
        }
      }
    }

    theNode.gameObject.SetActive(retBool);

    return retBool;
  }

  /// <summary>
  /// Prunes the 2D tree to function-bearing branches from the root nerd, then rebalances and
  /// redraws.
  /// </summary>
  public void functions2DTree()
  {
    ContainsFunction(nerd);

    if (nodes.Count > 0)
    {
      nodes[0].gameObject.SendMessage("BalanceStart");
      redrawAll();
    }
  }

  /// <summary>
  /// Hides everything beside the selected node's ancestor chain; with nothing selected, nothing
  /// happens.
  /// </summary>
  public void functions2DTreeSelection()
  {
    if (selectorian.selectedNode == null)
      return;
    DeleteSiblings(selectorian.selectedNode.transform);

    if (nodes.Count > 0)
    {
      nodes[0].gameObject.SendMessage("BalanceStart");
      redrawAll();
    }
  }

  /// <summary>
  /// Gathers the Node that each search-result item tracks, hides every node, then shows each result
  /// and every parent above it, climbing until the parent is null.
  /// </summary>
  public void functionsShowOnlySearchResults()
  {
    nodeIDs = new List<int>();

    if (nodes.Count > 0)
    {
      List<Transform> searchResultHeirarchy = new List<Transform>();
      for (int i = 0; i < searcher.contents.childCount; i++)
      {
        SearchListItemMethods thisSearchItem = searcher.contents.GetChild(i).GetComponent<SearchListItemMethods>();

        for (int j = 0; j < thisSearchItem.searchResults.Count; j++)
        {
          Node theNode = thisSearchItem.searchResults[j].GetComponent<Tracking>().objectToFollow.GetComponent<Node>();
          searchResultHeirarchy.Add(theNode.transform);
        }
      }

      print("searchResultNodeIDs count is " + searchResultHeirarchy.Count);
      for (int i = 0; i < nodes.Count; i++) // Hide them all
      {
        nodes[i].SetActive(false);
      }

      for (int i = 0; i < searchResultHeirarchy.Count; i++)
      {

        Transform pTransform = searchResultHeirarchy[i].transform;
        int j = 0;

        while (j < 100)
        {
          if (pTransform == null)
            break;
          pTransform.gameObject.SetActive(true);

          pTransform = pTransform.parent;
        }
      }
    }
  }

  /// <summary>
  /// For each active function node: it is hidden if its trimmed contents are in allItemsInUse and
  /// its parent is a class or filepath. It is also hidden if its parent is a function whose
  /// contents name it, such as Foo under a function calling Foo. Otherwise it is hidden unless its
  /// parent is a class, namespace or filepath. Define and preprocessor nodes are always hidden, and
  /// every active entry must carry a Node.
  /// </summary>
  public void trim2DTree()
  {
    for (int i = 0; i < nodes.Count; i++)
    {
      GameObject thenode = nodes[i];
      if (thenode.activeSelf)
      {
        Node nodeScript = thenode.GetComponent<Node>();

        if (nodeScript.cmo.branchTypeAsString == "function")
        {
          Node theNode = thenode.GetComponent<Node>();
          if (allItemsInUse.Contains(nodeScript.cmo.contents.Trim()))
          { // Might be previously used, or in a funny place
            if (nodeScript.parentNode != null && (nodeScript.parentNode.cmo.branchTypeAsString == "class" || nodeScript.parentNode.cmo.branchTypeAsString == "filepath"))
            {
              thenode.SetActive(false);
              continue;
            }
          }

          if (nodeScript.parentNode != null)
          {
            if (nodeScript.parentNode.cmo.contents.Contains(nodeScript.cmo.simpleFunctionName))
            { // Recursive, nuke this branch
              if (nodeScript.parentNode.cmo.branchTypeAsString == "function")
              {
                thenode.SetActive(false);
                continue;
              }
            }
            else if (nodeScript.parentNode.cmo.branchTypeAsString != "class" && nodeScript.parentNode.cmo.branchTypeAsString != "namespace" && nodeScript.parentNode.cmo.branchTypeAsString != "filepath")
            {
              thenode.SetActive(false);
              continue;
            }
          }
        }
        else if (nodeScript.cmo.branchTypeAsString == "define")
        {
          thenode.SetActive(false);
          continue;
        }
        else if (nodeScript.cmo.branchTypeAsString == "preprocessor")
        {
          thenode.SetActive(false);
          continue;
        }
      }
    }
    if (nodes.Count > 0)
    {
      nodes[0].gameObject.SendMessage("BalanceStart");
    }

    // redrawAll reads nodes[0], so this expects at least one node.
    redrawAll();
  }

  /// <summary>
  /// Reactivates every node in nodes, then rebalances and redraws.
  /// </summary>
  public void untrim2DTree()
  {
    for (int i = 0; i < nodes.Count; i++)
    {
      GameObject thenode = nodes[i];
      if (!thenode.activeSelf)
        thenode.SetActive(true);
    }

    if (nodes.Count > 0)
    {
      nodes[0].gameObject.SendMessage("BalanceStart");
    }
    redrawAll();
  }

  /// <summary>
  /// Hides each active "Tree" root whose key "treeIndex,nodeID" is in allItemsInUse; tree 2 with
  /// nodeID 14 is checked as "2,14".
  /// </summary>
  public void trim3DForrest()
  {
    for (int i = 0; i < trees.Count; i++)
    {
      TreeObject thisTree = trees[i];
      parts = thisTree.parts;
      for (int j = 0; j < thisTree.PhysicsList.Count; j++)
      {
        Transform thisT = thisTree.PhysicsList[j];
        if (thisT.gameObject.activeSelf && (thisT.tag == "Tree"))
        { // This is the root node of this tree
          int NID = thisT.GetComponent<SimpleNode>().classMethodObject.nodeID;
          if (allItemsInUse.Contains(i + "," + NID))
          { // This one was base-used
            thisT.gameObject.SetActive(false);
            continue;
          }
        }
      }
    }
  }

  /// <summary>
  /// Grows the roots of the first tree whose filePath matches, under the given file box, and
  /// returns with only a log when none matches. Each function entry becomes a SimpleNode parented
  /// to the box, one unit up, registered in the tree's PhysicsList and in MasterRootNodeList, and
  /// placed alternately by the running right and left offsets.
  /// </summary>
  public void constructTreeForPath(string filePath, Transform parentTransform)
  {
    TreeObject thisTreeObject = null;

    if (statusMessage)
    {
      statusMessage.text = "Constructing Tree: " + filePath;
    }

    for (int i = 0; i < trees.Count; i++)
    {
      TTTTT("---");

      if (filePath == trees[i].filePath)
      {
        thisTreeObject = trees[i];
        break;
      }
    }

    if (thisTreeObject == null)
    {
      TTTTT("---");
      print("no tree found for file path " + filePath);
      return;
    }

    parts = thisTreeObject.parts;
    int treeOffset = thisTreeObject.treeOffset;
    
    xOffset = 0;
    fileOffsetLeft = 0;
    fileOffsetRight = 0;


    bool flipFlopLeftRight = true;
    for (int i = 0; i < parts.Count; i++)
    {
      TTTTT("---");
      ClassMethodObject cmo = parts[i];

      if (cmo.branchTypeAsString == "preprocessor")
      {
        string answer = cmo.contents;
        print("Trimmed results are... " + answer);

        if (AllDefines == null)
        {
          AllDefines = new List<string>();
        }

        if (answer != "")
        {
          string[] splitAnswers = answer.Split('\n');
          for (int r = 0; r < splitAnswers.Length; r++)
          {
            if (splitAnswers[r] == "\n")
              continue;

            if (AllDefines.Contains(splitAnswers[r]))
              continue;

            print("------>     " + splitAnswers[r] + " for file " + cmo.filePath + " on line " + cmo.lineNumber);
            AllDefines.Add(splitAnswers[r]);
          }
        }
      }


      if (cmo.branchTypeAsString == "function")
      {
        TTTTT("---");
        SimpleNode thisNode = NewSimpleNode();
        thisNode.gameObject.name = cmo.contents;
        thisNode.treeOffset = treeOffset;
        thisNode.classMethodObject = cmo;
        thisNode.StartConstruct();
        thisNode.construct(0);

        thisNode.transform.SetParent(parentTransform);
        thisTreeObject.PhysicsList.Add(thisNode.transform);

        MasterRootNodeList.Add(thisNode.transform);

        if (flipFlopLeftRight)
        {
          flipFlopLeftRight = false;
          // The offset is a tenth of the root's minimum bounds x. A min.x of -200 gives -20, so
          // the first root sits at local x -10 and the right edge moves to -20.
          float offset = thisNode.fullBounds.min.x * 0.1f;
          thisNode.transform.localPosition = new Vector3(fileOffsetRight + offset / 2.0f, 1, 0);
          fileOffsetRight += offset;

        }
        else
        {
          flipFlopLeftRight = true;
          float offset = thisNode.fullBounds.min.x * 0.1f;
          thisNode.transform.localPosition = new Vector3(fileOffsetLeft - offset / 2.0f, 1, 0);
          fileOffsetLeft -= offset;
        }

        // A root with a file connection rope gets its line to the parent file drawn immediately.
        if (thisNode.fileConnectionRope)
        {
          thisNode.buildLineToParentFile(false);
        }

        if (xOffset > 1000)
        {
          TTTTT("---");
          yOffset += horizontalDistance;
          xOffset = 0;
        }
      }
      if (cmo.branchTypeAsString == "classvar")
      {
        TTTTT("---");
      }
    }

    // After this, later grid steps and redistributeNodes use a distance of 1 until the slider sets
    // it again.
    horizontalDistance = 1;
  }

  /// <summary>
  /// Builds every function root of one tree at world positions continuing the shared
  /// xOffset/yOffset grid, stamped with the tree's own treeOffset.
  /// </summary>
  public void constructThisTree(TreeObject tree)
  {
    TTTTT("---");
    parts = tree.parts;
    int treeOffset = tree.treeOffset;

    for (int i = 0; i < parts.Count; i++)
    {
      TTTTT("---");
      ClassMethodObject cmo = parts[i];

      if (cmo.branchTypeAsString == "function")
      {
        TTTTT("---");
        SimpleNode thisNode = NewSimpleNode();
        thisNode.gameObject.name = cmo.contents;
        thisNode.treeOffset = treeOffset;
        thisNode.classMethodObject = cmo;

        thisNode.StartConstruct();
        thisNode.construct(0);
        tree.PhysicsList.Add(thisNode.transform);


        MasterRootNodeList.Add(thisNode.transform);

        thisNode.transform.position = new Vector3(xOffset, 0, yOffset);

        xOffset += horizontalDistance;

        if (xOffset > 1000)
        {
          TTTTT("---");
          yOffset += horizontalDistance;
          xOffset = 0;
        }
      }
      if (cmo.branchTypeAsString == "classvar")
      {
        TTTTT("---");
      }
    }
  }

  /// <summary>
  /// Builds the roots of every tree on one continuous grid; here each root's treeOffset is its
  /// tree's index j.
  /// </summary>
  public void construct3DForrest()
  {
    TTTTT("---");

    for (int j = 0; j < trees.Count; j++)
    {
      TTTTT("---");
      TreeObject tree = trees[j];
      parts = tree.parts;

      for (int i = 0; i < parts.Count; i++)
      {
        TTTTT("---");
        ClassMethodObject cmo = parts[i];

        if (cmo.branchTypeAsString == "function")
        {
          TTTTT("---");
          SimpleNode thisNode = NewSimpleNode();
          thisNode.gameObject.name = cmo.contents;
          thisNode.treeOffset = j;
          thisNode.classMethodObject = cmo;
          thisNode.StartConstruct();
          thisNode.construct(0);
          tree.PhysicsList.Add(thisNode.transform);

          MasterRootNodeList.Add(thisNode.transform);

          thisNode.transform.position = new Vector3(xOffset, 0, yOffset);

          xOffset += horizontalDistance;

          if (xOffset > 1000)
          {
            TTTTT("---");
            yOffset += horizontalDistance;
            xOffset = 0;
          }
        }
        if (cmo.branchTypeAsString == "classvar")
        {
          TTTTT("---");
        }
      }
    }
  }

  /// <summary>
  /// Parses one file and records it as a TreeObject without building any nodes; the given include
  /// list is stored by reference and may be filled here.
  /// </summary>
  public void construct3DTreeBase(string theText, List<string> newIncludes, string cacheFilePath) // This is ONLY used for the dynamically loaded version
  {
    TTTTT("---");
    if (allItemsInUse == null)
    {
      TTTTT("---");
      allItemsInUse = new List<string>();
    }

    parts = JsonConvert.DeserializeObject<IEnumerable<ClassMethodObject>>(theText) as List<ClassMethodObject>;


    GenerateAllClassesList();


    if (trees == null)
    {
      trees = new List<TreeObject>();
    }

    TreeObject theNewTree = new TreeObject(); // Now let's populate it all....


    theNewTree.PhysicsList = new List<Transform>();
    theNewTree.parts = parts;
    theNewTree.treeOffset = trees.Count;
    // By convention parts[0] is the filepath node, which holds the file's full path. An empty
    // parse fails here.
    theNewTree.filePath = parts[0].filePath;
    theNewTree.cacheFilePath = cacheFilePath;

    if (newIncludes.Count == 0)
    { // Then parse on their own
      for (int i = 0; i < parts.Count; i++)
      {
        // When no includes are supplied, every define entry containing "import" contributes its
        // text after the first six characters, trimmed, so "import foo.bar" gives "foo.bar".
        if (parts[i].branchTypeAsString == "define" && parts[i].contents.Contains("import"))
        {
          newIncludes.Add(parts[i].contents.Substring(6).Trim());
        }
      }
    }

    theNewTree.includes = newIncludes;
    trees.Add(theNewTree);
  }

  /// <summary>
  /// Snapshots every "FileNode" object and starts the coroutine by name, which lets it be stopped
  /// by name later.
  /// </summary>
  public void possiblyShowTrees(string whereTho) // This is ONLY used for the dynamically loaded version
  {
    TTTTT("---");
    currentFileOffset = 0;
    hopper = GameObject.FindGameObjectsWithTag("FileNode");
    statusMessage.text = "Activating " + hopper.Length + " nodes...";
    StartCoroutine("DisplayNextTree");
  }

  /// <summary>
  /// Visits one file box per frame, waiting a frame before each, and the status counter shows a
  /// zero-based index.
  /// </summary>
  public IEnumerator DisplayNextTree()
  {
    while (currentFileOffset != -1)
    {
      yield return null;
      // With no FileNode objects there is nothing to build, and the first pass ends the walk.
      FileMasterObject fmo = hopper.Length > 0 ? hopper[currentFileOffset].GetComponent<FileMasterObject>() : null;
      // Only a file box with no tree yet (its icon and line) grows one, so earlier folders keep theirs.
      if (fmo && fmo.transform.childCount == 2)
      {
        constructTreeForPath(fmo.filePath, hopper[currentFileOffset].transform);
      }

      if (statusMessage)
      {
        statusMessage.text = "Constructing Tree " + (currentFileOffset) + " of  " + hopper.Length + "...";
      }

      currentFileOffset++;
      if (currentFileOffset >= hopper.Length)
      {
        yield return null;
        currentFileOffset = -1;
        if (statusMessage)
        {
          statusMessage.text = "Done! -- Files: " + hopper.Length + " Trees:" + nodes.Count;
        }
      }
    }
    yield return null;
  }

  /// <summary>
  /// Builds the trees of every file box within a single frame, in tag-search order.
  /// </summary>
  public void possiblyShowDeepTrees(string whereTho) // This is ONLY used for the dynamically loaded version
  {
    TTTTT("---");
    GameObject[] hopper = GameObject.FindGameObjectsWithTag("FileNode");
    print("Activating " + hopper.Length + " nodes...");
    for (int i = 0; i < hopper.Length; i++)
    {
      FileMasterObject fmo = hopper[i].GetComponent<FileMasterObject>();
      if (fmo)
      {
        constructTreeForPath(fmo.filePath, hopper[i].transform);
      }
    }

    redistributeNodesPerFile();
  }

  /// <summary>
  /// Makes one file box and one TreeObject per FileObject, laid out on the shared grid. Each tree
  /// takes treeOffset i from this batch and the path stored in parts[0].contents. Every box in
  /// MasterFileList is then expanded and the boxes are linked with ropes.
  /// </summary>
  public void construct3DTreeBases(List<FileObject> newFiles) // This is ONLY used for the dynamically loaded version
  {
    TTTTT("---");
    Files = newFiles;


    for (int i = 0; i < Files.Count; i++)
    {
      TTTTT("---");
      FileObject fo = Files[i];
      GameObject FillyDillyGO = Instantiate(FileObjectPrefab);
      FileMasterObject fmo = FillyDillyGO.GetComponent<FileMasterObject>();
      fmo.CRX = this;
      fmo.SetInfo(fo);
      MasterFileList.Add(FillyDillyGO.transform);

      if (trees == null)
      {
        trees = new List<TreeObject>();
      }

      TreeObject theNewTree = new TreeObject(); // Now let's populate it all....
      trees.Add(theNewTree);
      theNewTree.treeOffset = i;
      theNewTree.PhysicsList = new List<Transform>();

      parts = JsonConvert.DeserializeObject<IEnumerable<ClassMethodObject>>(Files[i].json()) as List<ClassMethodObject>;
      theNewTree.parts = parts;
      theNewTree.filePath = parts[0].contents;
      theNewTree.includes = Files[i].includes;

      fmo.treeObject = theNewTree;
      FillyDillyGO.transform.position = new Vector3(xOffset, 0, yOffset);
      xOffset += horizontalDistance;

      if (xOffset > 1000)
      {
        TTTTT("---");
        yOffset += horizontalDistance;
        xOffset = 0;
      }
    }



    for (int i = 0; i < MasterFileList.Count; i++)
    {
      TTTTT("---");
      Transform T = MasterFileList[i];
      FileMasterObject fmo = T.gameObject.GetComponent<FileMasterObject>();
      fmo.ExpandNow();
    }

    ShowConnections();
  }

  /// <summary>
  /// Replaces the includes of the most recently added tree; trees must not be empty.
  /// </summary>
  public void append3DTreeIncludes(List<string> newIncludes)
  {
    TTTTT("---");
    trees[trees.Count - 1].includes = newIncludes;
  }

  /// <summary>
  /// For every tree index m, sends the same red to every active root of every tree. This makes
  /// trees-squared passes, so 3 trees of 10 roots make 90 SendFileColor calls.
  /// </summary>
  public void ColorRed()
  {
    TTTTT("---");
    for (int m = 0; m < trees.Count; m++)
    {
      TTTTT("---");
      Color thisColor = new Color(1, 0.1f, 0.1f, 1);

      for (int t = 0; t < trees.Count; t++)
      {
        TTTTT("---");
        TreeObject TO = trees[t];
        for (int i = 0; i < TO.PhysicsList.Count; i++)
        {
          TTTTT("---");
          Transform tform = TO.PhysicsList[i];
          if (tform.gameObject.activeSelf == false)
          {
            TTTTT("---");
            continue;
          }
          tform.GetComponent<SimpleNode>().SendFileColor(m, thisColor.r, thisColor.g, thisColor.b);
        }
      }
    }
  }

  /// <summary>
  /// Same as ColorRed with a near-black colour.
  /// </summary>
  public void ColorBlack()
  {
    TTTTT("---");
    for (int m = 0; m < trees.Count; m++)
    {
      TTTTT("---");
      Color thisColor = new Color(0.1f, 0.1f, 0.1f, 1);

      for (int t = 0; t < trees.Count; t++)
      {
        TTTTT("---");
        TreeObject TO = trees[t];
        for (int i = 0; i < TO.PhysicsList.Count; i++)
        {
          TTTTT("---");
          Transform tform = TO.PhysicsList[i];
          if (tform.gameObject.activeSelf == false)
          {
            TTTTT("---");
            continue;
          }
          tform.GetComponent<SimpleNode>().SendFileColor(m, thisColor.r, thisColor.g, thisColor.b);
        }
      }
    }
  }

  /// <summary>
  /// One colour per tree index, rebuilt by colorGray and colorBasedOnFile before SetColorForFile
  /// runs on each root.
  /// </summary>
  public List<Color> treeColors;
  /// <summary>
  /// Fills treeColors with grey for every tree, then calls SetColorForFile on every active root;
  /// the file loop only logs paths.
  /// </summary>
  public void colorGray()
  {
    GameObject[] files = GameObject.FindGameObjectsWithTag("FileNode");
    print("Files count is " + files.Length);


    treeColors = new List<Color>();
    for (int i = 0; i < trees.Count; i++)
    {
      Color ThisColor = new Color(0.5f, 0.5f, 0.5f, 1);
      treeColors.Add(ThisColor);
    }


    // Verify that I got the right files.
    for (int i = 0; i < files.Length; i++)
    {
      FileMasterObject fmo = files[i].transform.GetComponent<FileMasterObject>();
      if (fmo)
      {
        print("Found file " + fmo.filePath);
      }
    }

    for (int i = 0; i < trees.Count; i++)
    {
      TreeObject thisTree = trees[i];
      for (int j = 0; j < thisTree.PhysicsList.Count; j++)
      {
        Transform thisT = thisTree.PhysicsList[j];
        if (thisT.gameObject.activeSelf)
          thisT.GetComponent<SimpleNode>().SetColorForFile();
      }

    }
  }

  /// <summary>
  /// Like colorGray but gives each tree a random opaque colour.
  /// </summary>
  public void colorBasedOnFile()
  {
    GameObject[] files = GameObject.FindGameObjectsWithTag("FileNode");

    print("Files count is " + files.Length);


    treeColors = new List<Color>();
    for (int i = 0; i < trees.Count; i++)
    {
      Color ThisColor = new Color(UnityEngine.Random.Range(0.0f, 1.0f), UnityEngine.Random.Range(0.0f, 1.0f), UnityEngine.Random.Range(0.0f, 1.0f), 1.0f);
      treeColors.Add(ThisColor);
    }


    // Verify that I got the right files.
    for (int i = 0; i < files.Length; i++)
    {
      FileMasterObject fmo = files[i].transform.GetComponent<FileMasterObject>();
      if (fmo)
      {
        print("Found file " + fmo.filePath);
      }
    }

    for (int i = 0; i < trees.Count; i++)
    {
      TreeObject thisTree = trees[i];
      for (int j = 0; j < thisTree.PhysicsList.Count; j++)
      {
        Transform thisT = thisTree.PhysicsList[j];
        if (thisT.gameObject.activeSelf)
          thisT.GetComponent<SimpleNode>().SetColorForFile();
      }
    }
  }

  /// <summary>
  /// Draws the ropes that diveAndDrawLines requests.
  /// </summary>
  public Medusa medusa;
  public SortFolder FolderSorter;
  public bool debugShutdown;
  public void showLinksBasedOnFile()
  {
    FolderSorter.CompareRoots();
  }

  /// <summary>
  /// Draws a rope from a node's child 1 to the box of the file the node comes from, unless that
  /// file is the parent's or rootFilePath. The parent's path comes from its SimpleNode or, at the
  /// top, its FileMasterObject. With no matching box the rope ends at the origin, and the last
  /// matching box wins. Recursion goes two levels down to the grandchildren, passing the parent's
  /// path.
  /// </summary>
  public void diveAndDrawLines(Transform theNodeT, GameObject[] files, string rootFilePath)
  {
    SimpleNode sn;
    string myPath = "";
    sn = theNodeT.GetComponent<SimpleNode>();

    string theirPath = "";
    SimpleNode parentNode = theNodeT.parent.GetComponent<SimpleNode>();
    if (parentNode == null)
    {
      FileMasterObject fmo = theNodeT.parent.GetComponent<FileMasterObject>();
      theirPath = fmo.filePath;
    }
    else
    {
      theirPath = parentNode.classMethodObject.filePath;
    }

    myPath = sn.classMethodObject.filePath;



    if (!(theirPath == myPath || myPath == rootFilePath)) // Don't draw a connection between files that have the same function connected; leave link where found
    {

      Vector3 endPoint = new Vector3(0, 0, 0);
      for (int i = 0; i < files.Length; i++)
      {
        FileMasterObject fmo = files[i].GetComponent<FileMasterObject>();
        if (fmo.filePath == myPath)
        {
          endPoint = files[i].transform.position;
        }
      }
      medusa.AddRope(theNodeT.GetChild(1).position, endPoint);
    }

    if (theNodeT.childCount > 1)
    {
      for (int j = 1; j < theNodeT.childCount; j++)
      {
        Transform thisChild = theNodeT.GetChild(j);
        if (thisChild.childCount > 1)
        {
          for (int k = 1; k < thisChild.childCount; k++)
          {
            diveAndDrawLines(thisChild.GetChild(k), files, theirPath);
          }
        }
      }
    }
  }

  /// <summary>
  /// Finds the highest GetMaxHeat among active roots, then sends every active root its heat scaled
  /// against that maximum.
  /// </summary>
  public void colorBasedOnHeat()
  {
    // At least 1, so a garden with no loops shows heat 0 rather than 0/0.
    float maxSize = 1;
    for (int j = 0; j < trees.Count; j++)
    {
      TreeObject thisTree = trees[j];
      for (int i = 0; i < thisTree.PhysicsList.Count; i++)
      {
        Transform thisT = thisTree.PhysicsList[i];
        if (thisT.gameObject.activeSelf)
        {
          maxSize = Mathf.Max(thisT.GetComponent<SimpleNode>().GetMaxHeat(), maxSize);
        }
      }
    }

    print("<color=yellow>Max heat is " + maxSize + "</color>");


    for (int j = 0; j < trees.Count; j++)
    {
      TreeObject thisTree = trees[j];
      for (int i = 0; i < thisTree.PhysicsList.Count; i++)
      {
        Transform thisT = thisTree.PhysicsList[i];
        if (thisT.gameObject.activeSelf)
        {
          thisT.GetComponent<SimpleNode>().SendHeat(0, maxSize);

        }
      }
    }
  }

  /// <summary>
  /// Replaces the nodes list with a new one without destroying the old objects, makes the root Node
  /// from parts[0] at a fixed start position, and grows and expands it unless FirstPage is set.
  /// </summary>
  private void reconstructTree()
  {
    nodes = new List<GameObject>();

    if (allItemsInUse == null)
      allItemsInUse = new List<string>();

    ClassMethodObject cmoo = parts[0];

    GameObject tango = newNode();
    tango.transform.position = new Vector3(1600, -300, 50); // <- Start slightly offset. Because we can.
    nerd = tango.GetComponent<Node>();
    nerd.cmo = cmoo;
    nerd.horizontalDistance = horizontalDistance;
    nerd.verticalDistance = verticalDistance;
    nerd.talon = this;
    nerd.resetSkipTransform = true;

    if (!FirstPage)
    {
      // Grow returns a text listing of recursion it found, which is logged when it is not empty.
      string recursiveList = nerd.Grow(this.transform, true, true, true, true);
      if (recursiveList != "")
        print("<color='green'>Recursive list:</color> \n" + recursiveList);

      nerd.ExpandAllNow();
    }
  }

  /// <summary>
  /// Layers that redistributeNodes' sphere casts can hit.
  /// </summary>
  public LayerMask objectLayer;
  /// <summary>
  /// Holds trimmed function contents checked by trim2DTree and "treeIndex,nodeID" keys checked by
  /// trim3DForrest.
  /// </summary>
  public List<string> allItemsInUse;
  private void Spin()
  {
  }

  /// <summary>
  /// Strips every "Node"-tagged namespace or class node to an invisible, non-clickable placeholder,
  /// then hides the root's first child; each such object must carry a Node.
  /// </summary>
  private void cleanup()
  {
    GameObject[] nodeys = GameObject.FindGameObjectsWithTag("Node");
    for (int i = 0; i < nodeys.Length; i++)
    {
      Node nerd = nodeys[i].GetComponent<Node>();
      if (nerd.cmo.branchTypeAsString == "namespace" || nerd.cmo.branchTypeAsString == "class")
      {
        nodeys[i].GetComponent<MeshRenderer>().enabled = false;
        nerd.theSignBackdrop.gameObject.SetActive(false);
        nerd.theSignBackdrop.parent.gameObject.GetComponent<MeshRenderer>().enabled = false;
        nodeys[i].GetComponent<Collider>().enabled = false;
        nodeys[i].transform.GetChild(0).gameObject.SetActive(false);

        nodeys[i].transform.GetChild(0).GetComponent<TextMesh>().text = "";
      }
    }

    nodes[0].transform.GetChild(0).gameObject.SetActive(false); // This gets rid of the duplicate "file name"
  }


  /// <summary>
  /// Moves the selection to the Node at the root of the selected hierarchy and deletes it through
  /// Selection; it does nothing without a selection or a root Node.
  /// </summary>
  public void DeleteCurrentFileForReload()
  {
    if (selectorian.selectedNode == null)
      return;

    if (selectorian.selectedNode.transform == null)
      return;

    Node root = selectorian.selectedNode.transform.root.GetComponent<Node>();
    if (root == null)
      return;
    selectorian.selectedNode = root;
    selectorian.DeleteCurrentSelection();
  }

  /// <summary>
  /// Lines are built before balancing, and forceFocus makes Selection refocus afterwards.
  /// </summary>
  public void updateTree()
  {
    nerd.buildLines();
    nerd.BalanceStart();



    selectorian.forceFocus = true;
  }

  /// <summary>
  /// Locks the view onto the root's first active sign, checked in the order attached, top and
  /// bottom. For the file case it locks the sign's parent rather than the checked child, and with
  /// none active nothing is locked.
  /// </summary>
  public void initialChase()
  {
    if (selectorian == null)
      return;

    if (nerd.gameObject.transform.GetChild(0).gameObject.activeSelf) // This is an attached sign
    {
      selectorian.initialLock(nerd.gameObject.transform.GetChild(0));
    }
    else if (nerd.gameObject.transform.GetChild(1).GetChild(0).gameObject.activeSelf) // This is Top Sign
    {
      selectorian.initialLock(nerd.gameObject.transform.GetChild(1).GetChild(0));
    }
    else if (nerd.gameObject.transform.GetChild(1).GetChild(1).GetChild(0).gameObject.activeSelf) // This is Bottom Sign
    {
      selectorian.initialLock(nerd.gameObject.transform.GetChild(1).GetChild(1).GetChild(0));
    }
    else if (nerd.gameObject.transform.GetChild(1).GetChild(1).GetChild(1).GetChild(0).gameObject.activeSelf) // This is the file
    {
      selectorian.initialLock(nerd.gameObject.transform.GetChild(1).GetChild(1).GetChild(1));
    }


  }

  private void TTTTT(string whatString = "---")
  {
  }

  /// <summary>
  /// Appends TTTTTData to the file at exportPath, creating the file if it does not exist.
  /// </summary>
  private void TTTTTWrite(string exportPath)
  {
    var stackTrace = new StackTrace(true);

    using (StreamWriter sw = new StreamWriter(exportPath, true))
    {
      sw.Write(TTTTTData);
    }
  }
}
