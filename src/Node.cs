/*
 * Builds and lays out one node of a Unity tree view of parsed source code, where each GameObject
 * carries a Node tied to a ClassMethodObject supplied by a ClassReconstructor. Grow and Reach
 * create child GameObjects from the cmo's child IDs, Zipper turns call sites in a line into child
 * nodes for locally defined functions, and AmIRecursive halts growth when a node's ID reappears
 * among its ancestors. The label sits at child index 0 and child nodes follow from index 1, which
 * the expand, collapse and diagnostic walks rely on. Layout starts from weight(), which caches
 * leaf counts in totalWeight; MoveNow then sets local positions at once, while balance stores
 * world targets that Update applies on the next frame. Expand and collapse commands change
 * activation and visibility, send BalanceStart and buildLines to the root, and move the selection
 * cursor onto the node.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using MicroscopeParser;
using CustomExtensions;
public class Node : MonoBehaviour
{

    /// <summary>
    /// Leaf count of the visible subtree as last computed by weight() or MoveWeight(); balance and
    /// balanceOneLevel read this cached value rather than recomputing it, so a weight() call on the
    /// root must come first for descendants to hold current numbers.
    /// </summary>
    public float totalWeight=0f;
    public bool state = true;
    /// <summary>
    /// When true, MoveNow keeps this node's current x and y instead of stacking it, and balance
    /// queues no target for it; the expand methods reset it to false on each child they reopen.
    /// </summary>
    public bool hasCustomLocation = false;
    /// <summary>
    /// Parsed record shown by this node; its branch type, child IDs and callout IDs drive growth,
    /// decoration and collapsing.
    /// </summary>
    public ClassMethodObject cmo;
    /// <summary>
    /// Matched by AmIRecursive against ancestors and by SearchForLocalMethod against talon.parts;
    /// copied from the cmo, except in Zipper where it receives the index that SearchForLocalMethod
    /// returned.
    /// </summary>
    public int nodeID;
    public bool isWeed = false;
    /// <summary>
    /// Shared builder supplying cmos by ID, new node GameObjects, the parts list and allItemsInUse;
    /// each created child receives its parent's reference.
    /// </summary>
    public ClassReconstructor talon;
    /// <summary>
    /// Set by Reach to the most recently created child when resetSkipTransform is true and compared
    /// there against a node's parent; inside Grow a parameter of the same name hides this field.
    /// </summary>
    private Transform ignoreTransform;
    public bool resetSkipTransform;
    /// <summary>
    /// Backdrop behind the label; decorateNode scales its width from the label length.
    /// </summary>
    public Transform theSignBackdrop;
    /// <summary>
    /// Decoration objects switched by decorateNode: loopCircle for loop lines, symbolicRect for
    /// symbols, functionCylinder hidden for symbols, classRoundRect hidden for non-functions.
    /// </summary>
    public GameObject loopCircle;
    public GameObject classRoundRect;
    public GameObject functionCylinder;
    public GameObject symbolicRect;
    public Transform myTransform;
    /// <summary>
    /// Node on the parent transform; assigned to every created child and refreshed by balance, and
    /// buildLineToParent2 draws nothing while it is null.
    /// </summary>
    public Node parentNode;
    public int lastOrientation;

    /// <summary>
    /// Horizontal offset from a node to its children in MoveNow and balance; each child copies its
    /// parent's value when created.
    /// </summary>
    public float horizontalDistance = 100f;

    /// <summary>
    /// Spacing per unit of weight between siblings: MoveNow multiplies a child's centre offset by
    /// it and balance multiplies the weight already used by it.
    /// </summary>
    public float verticalDistance = 7f;
    /// <summary>
    /// Per-character width and fixed height for theSignBackdrop; see decorateNode for the formula.
    /// </summary>
    public float backdropWidth = 3f;
    public float backdropHeight = 4.4f;

    /// <summary>
    /// Label limit handed to Truncate when decorating; children copy the parent's value.
    /// </summary>
    public int truncateLength = 24;
    public Color branchColor;
    /// <summary>
    /// Read here only when AmIRecursive builds its marker string.
    /// </summary>
    public int nodesListOffset;
    public int hitCount = 0;
    /// <summary>
    /// Multiplies the parent label's character count into the d offset that the line builders
    /// compute.
    /// </summary>
    public float textLengthScale = 1f;
    /// <summary>
    /// weight, balance and balanceOneLevel treat collapsed as taking no space; only full and
    /// collapsed are assigned in this class.
    /// </summary>
    public enum Visibility
    {
        full,
        collapsed,
        hidden
    };
    /// <summary>
    /// World position that UpdateLocation copies onto transform.position when updateLocationMore is
    /// set; balance and balanceOneLevel fill it.
    /// </summary>
    public Vector3 targetLoc = Vector3.zero;
    public bool unbalanced = true;
    public Visibility vis = Visibility.full;
    /// <summary>
    /// Set by balance and balanceOneLevel, consumed and cleared by UpdateLocation, so the move
    /// lands on the frame after balancing.
    /// </summary>
    public bool updateLocationMore;
    private bool updateSlow;
    /// <summary>
    /// Caches the transform and, when testMe is set, runs testBalance two seconds later through
    /// Invoke, which finds the method by its name string.
    /// </summary>
    public void Start()
    {
        myTransform = transform;
        if (testMe)
        {
            Invoke("testBalance", 2);
        }
    }
    public bool testMe = false;
    public void testBalance()
    {
        BalanceOneStart(0,0);
    }
    /// <summary>
    /// Lays out the whole subtree immediately with MoveNow, which already redraws this node's line,
    /// then redraws it again.
    /// </summary>
    public void BalanceOneStart(float x,float y)
    {
        MoveNow();
        rebuildLines();
    }
    public void JustFixLines()
    {
        MoveNow();
    }
    /// <summary>
    /// Target of the string-based SendMessage calls in the expand and collapse methods, so renaming
    /// it silently breaks those calls; lays out immediately rather than through Update.
    /// </summary>
    public void BalanceStart()
    {
        MoveNow();
        rebuildLines();
    }
    /// <summary>
    /// Toggles the debug text found at label child 5 based on whether it is currently empty, then
    /// the chosen state spreads to every descendant.
    /// </summary>
    public void ShowDiagnostics()
    {
        TextMesh tm = transform.GetChild(0).GetChild(5).GetComponent<TextMesh>();
        if (tm.text == "")
        {
            ActivateDiagnostics(); return;
        }
        DeactivateDiagnostics();
    }
    /// <summary>
    /// Clears the text here and in each child from index 1; every such child must carry a Node,
    /// since a missing one makes the chained call throw.
    /// </summary>
    public void DeactivateDiagnostics()
    {
        TextMesh tm = transform.GetChild(0).GetChild(5).GetComponent<TextMesh>();
        tm.text = "";
        if (transform.childCount > 1)
        {
            for (int n = 1; n < transform.childCount; n++)
            {
                transform.GetChild(n).GetComponent<Node>().DeactivateDiagnostics();
            }
        }
    }
    /// <summary>
    /// Shows IDs, weight (which also refreshes totalWeight across the subtree), the custom-location
    /// flag and a comma list of child IDs, so IDs 3 and 4 give "3,4,"; recurses into children from
    /// index 1.
    /// </summary>
    public void ActivateDiagnostics()
    {
        TextMesh tm = transform.GetChild(0).GetChild(5).GetComponent<TextMesh>();
        string s = "";
        for (int n = 0; n < cmo.childNodeIDs.Count; n++)
        {
            s = s + cmo.childNodeIDs[n] + ",";
        }
        tm.text = "NodeID: " + cmo.nodeID + " ParentID: "+cmo.parentID + "\n>> weight: "+weight() +" - "+hasCustomLocation+"\n"+s;
        if (transform.childCount > 1)
        {
            for (int n = 1; n < transform.childCount; n++)
            {
                transform.GetChild(n).GetComponent<Node>().ActivateDiagnostics();
            }
        }
    }
    /// <summary>
    /// Deferred layout from the origin with orientation 1; positions change only when
    /// UpdateLocation runs on the next frame.
    /// </summary>
    public void BalanceSolo()
    {
        balance(0, 0, 1);
    }
    /// <summary>
    /// Moves the object tagged SelectionCursor one unit further along z than this node, then locks
    /// and selects; FindWithTag returns null when nothing has that tag, and the next line would
    /// then throw.
    /// </summary>
    public void xMouseDown()
    { 
        GameObject sel = GameObject.FindWithTag("SelectionCursor");
        sel.transform.position = transform.position + new Vector3(0, 0, 1);
        Selection s;
        s=sel.GetComponent<Selection>();

        s.lockOntoObject(transform);
        s.setSelection(this);

    }
    /// <summary>
    /// Toggle state shared by ToggleOneLevel and ToggleAllFromHere, so using both on one node flips
    /// a state the other set.
    /// </summary>
    bool collapsed = false;

    /// <summary>
    /// Reopens the whole subtree, clearing custom positions and queued targets so MoveNow stacks
    /// every node again, relays out from the root and selects this node.
    /// </summary>
    public void ToggleToFunction()
    {
        collapsed = false;
        for (int a = 1; a < transform.childCount; a++)
        {
            transform.GetChild(a).gameObject.SetActive(true);
            Node n = transform.GetChild(a).gameObject.GetComponent<Node>();
            n.hasCustomLocation = false;
            n.targetLoc = Vector3.zero;
            n.ToggleToFunction();
        }
        // Only the label child exists, so no child nodes have been built yet; they are grown here
        // on demand, with stopAtFunctions set unlike the other expand paths.
        if (transform.childCount == 1)
        {
            Grow(null, true, false, true, true);
        }
        ExpandMe();
        // SendMessage calls BalanceStart and then buildLines by name on the root GameObject's
        // components; layout must come first so the lines follow the new positions.
        transform.root.gameObject.SendMessage("BalanceStart");
        transform.root.gameObject.SendMessage("buildLines");
        GameObject sel = GameObject.FindWithTag("SelectionCursor");
        Selection s;
        s = sel.GetComponent<Selection>();

        s.lockOntoObject(transform);
        s.setSelection(this);
    }
    /// <summary>
    /// Alternates between ExpandOneLevel and CollapseOneLevelDown using the shared flag, then has
    /// talon reapply horizontal spacing from its slider.
    /// </summary>
    public void ToggleOneLevel()
    {
        if (collapsed)
        {
            ExpandOneLevel(); 
            collapsed = false;
        }
        else
        {
            CollapseOneLevelDown(); 
            collapsed = true;
        }
        talon.SetHorizontalDistanceFromSlider();

    }

    /// <summary>
    /// Reactivates direct children through ExpandMe only, so their own children keep their current
    /// visibility; a node with no children yet grows its subtree because recurse is true.
    /// </summary>
    public void ExpandOneLevel()
    {
        for (int a = 1; a < transform.childCount; a++)
        {
            transform.GetChild(a).gameObject.SetActive(true);
            Node n = transform.GetChild(a).gameObject.GetComponent<Node>();
            n.hasCustomLocation = false;
            n.targetLoc = Vector3.zero;
            n.ExpandMe();
        }
        if (transform.childCount == 1)
        {
            Grow(null, true, false, true, false);
        }
        ExpandMe();
        transform.root.gameObject.SendMessage("BalanceStart");
        transform.root.gameObject.SendMessage("buildLines");
        GameObject sel = GameObject.FindWithTag("SelectionCursor");
        Selection s;
        s = sel.GetComponent<Selection>();

        s.lockOntoObject(transform);
        s.setSelection(this);
    }
    /// <summary>
    /// Full recursive expand, root relayout, selection, an extra line rebuild for this node, then
    /// talon's spacing update.
    /// </summary>
    public void ExpandAllNow()
    {
        ExpandAll();
        transform.root.gameObject.SendMessage("BalanceStart");
        transform.root.gameObject.SendMessage("buildLines");
        GameObject sel = GameObject.FindWithTag("SelectionCursor");
        Selection s;
        s = sel.GetComponent<Selection>();

        s.lockOntoObject(transform);
        s.setSelection(this);
        rebuildLines();
        talon.SetHorizontalDistanceFromSlider();
    }
    /// <summary>
    /// Depth first: each child is activated, cleared of positional overrides and fully expanded
    /// before this node is shown; nodes with only a label get grown.
    /// </summary>
    public void ExpandAll()
    {
        for (int a = 1; a < transform.childCount; a++)
        {
            transform.GetChild(a).gameObject.SetActive(true);
            Node n = transform.GetChild(a).gameObject.GetComponent<Node>();
            n.hasCustomLocation = false;
            n.targetLoc = Vector3.zero;
            n.ExpandAll();
        }
        if (transform.childCount == 1)
        {
            Grow(null, true, false, true, false);
        }
        ExpandMe();
    }
    /// <summary>
    /// Shows this node without changing its GameObject's active state, which callers set first;
    /// symbol nodes keep their renderer off to match decorateNode.
    /// </summary>
    public void ExpandMe()
    {
        if (gameObject.GetComponent<Node>().cmo.branchTypeAsString != "symbol")
        {
            GetComponent<Renderer>().enabled = true;
        }
        vis = Visibility.full;
        transform.GetChild(0).gameObject.SetActive(true);
    }
    /// <summary>
    /// CollapseDown on each child hides that child's children, so direct children stay visible and
    /// everything from two levels down ends up inside inactive objects.
    /// </summary>
    public void CollapseOneLevelDown()
    {
        for (int a = 1; a < transform.childCount; a++)
        {
            transform.GetChild(a).gameObject.GetComponent<Node>().CollapseDown();
        }
        transform.root.gameObject.SendMessage("BalanceStart");
        transform.root.gameObject.SendMessage("buildLines");
        GameObject sel = GameObject.FindWithTag("SelectionCursor");
        Selection s;
        s = sel.GetComponent<Selection>();

        s.setSelection(this);
        s.lockOntoObject(transform);
    }
    /// <summary>
    /// Deactivates this node's direct children through CollapseMe while this node stays visible.
    /// </summary>
    public void CollapseDown()
    {
        for (int a = 1; a < transform.childCount; a++)
        {
            transform.GetChild(a).gameObject.GetComponent<Node>().CollapseMe();
        }
    }
    /// <summary>
    /// Collapses every descendant bottom-up while this node stays visible and becomes the
    /// selection.
    /// </summary>
    public void CollapseAllNew()
    {
        for (int a = 1; a < transform.childCount; a++)
        {
            transform.GetChild(a).gameObject.GetComponent<Node>().CollapseBack();
        }
        transform.root.gameObject.SendMessage("BalanceStart");
        transform.root.gameObject.SendMessage("buildLines");
        GameObject sel = GameObject.FindWithTag("SelectionCursor");
        Selection s;
        s = sel.GetComponent<Selection>();

        s.lockOntoObject(transform);
        s.setSelection(this);
    }

    /// <summary>
    /// The flag flips after the action, so the first call on a fresh node collapses.
    /// </summary>
    public void ToggleAllFromHere()
    {
        if (collapsed)
        {
            ExpandAllNow();
        }
        else
        {
            CollapseAllNew();
        }
        collapsed = !collapsed;
    }

    /// <summary>
    /// Runs every frame but does work only when balance has queued a target.
    /// </summary>
    public void Update()
    {
        UpdateLocation();
    }
    public void UpdateAfterMove()
    {
        buildLineToParent2();
    }
    /// <summary>
    /// Applies the queued world position once, redraws the line, and clears the flag so later
    /// frames skip the move.
    /// </summary>
    public void UpdateLocation()
    {
        if (updateLocationMore == false) { return; }
        transform.position = targetLoc;
        rebuildLines();
        updateLocationMore = false;
    }

    /// <summary>
    /// parentIsNotClassOrNamespace returns true as written, so this draws the line to the parent in
    /// every case.
    /// </summary>
    void rebuildLines () {
        if (parentIsNotClassOrNamespace())
        {
            buildLineToParent2();
        }
        else
        {
            gameObject.GetComponent<MeshRenderer>().enabled = false;
        }
    }
    /// <summary>
    /// Snaps onto the parent's position, hides the mesh, marks collapsed and deactivates the
    /// GameObject, which hides the subtree and makes weight() and MoveNow skip it; on a root
    /// transform.parent is null and the first line throws.
    /// </summary>
    public void CollapseMe()
    {
        
        transform.position = transform.parent.position;
        GetComponent<Renderer>().enabled = false;
        vis = Visibility.collapsed;
        transform.gameObject.SetActive(false);
    }
    /// <summary>
    /// Collapses this node and its subtree, then hands the selection to the parent Node; both steps
    /// need a parent transform.
    /// </summary>
    public void CollapseAllNow()
    {
        CollapseBack();
        transform.root.gameObject.SendMessage("BalanceStart");
        transform.root.gameObject.SendMessage("buildLines");
        GameObject sel = GameObject.FindWithTag("SelectionCursor");
        Selection s;
        s = sel.GetComponent<Selection>();

        s.lockOntoObject(transform);
        Node n= transform.parent.gameObject.GetComponent<Node>();
        s.setSelection(n);

    }
    /// <summary>
    /// Post-order: descendants collapse first, then this node snaps to its parent and deactivates.
    /// </summary>
    public void CollapseBack()
    {
        for (int a = 1; a < transform.childCount; a++)
        {
            transform.GetChild(a).gameObject.GetComponent<Node>().CollapseBack();
        }
        CollapseMe();
    }

    /// <summary>
    /// Marks collapsed without deactivating, so layout gives the node zero weight while its
    /// GameObject stays active.
    /// </summary>
    public void Collapse()
    {
        vis = Visibility.collapsed;
    }

    /// <summary>
    /// Rule-based marking: directly under a class, line nodes and called functions are marked
    /// collapsed and their subtrees are not visited; a function with no callouts marks its direct
    /// child nodes; then every Node child is visited. parentNode must be set whenever a parent
    /// transform exists.
    /// </summary>
    public void CollapseAll()
    {
        if (transform.parent != null)
        {
            Node n = gameObject.GetComponent<Node>();
            if (parentNode.cmo.branchTypeAsString == "class") {
                if (cmo.branchTypeAsString == "line")
                {
                Collapse();
                    return;
                }
                if (cmo.branchTypeAsString == "function"&&cmo.isCalled)
                {
                    Collapse();
                    return;
                }
                
            }
            if (cmo.branchTypeAsString == "function"&&cmo.calloutIDs.Count==0)
            {
                // Enumerating a Transform visits every child; the null check skips those without a
                // Node.
                foreach (Transform child in transform)
                {
                    Node z = child.gameObject.GetComponent<Node>();
                    if (z != null)
                    {
                        z.Collapse();
                    }
                }
            }
        }
        foreach (Transform child in transform)
        {
            Node z = child.gameObject.GetComponent<Node>();
            if (z != null)
            {
                z.CollapseAll();
            }
        }
    }

    /// <summary>
    /// One-level variant of Grow: decorates this node, passes namespace, class and parentID -1
    /// contents to talon's setNS, setCN and setFN, then creates and decorates direct children
    /// without recursion or Zipper.
    /// </summary>
    public void Reach()
    {
        TextMesh tm = transform.GetChild(0).GetComponent<TextMesh>();
        decorateNode();
        if (cmo.branchTypeAsString == "namespace")
        {
            talon.setNS(cmo.contents);
        }
        if (cmo.branchTypeAsString == "class")
        {
            talon.setCN(cmo.contents);
        }
        if (cmo.parentID == -1)
        {
            talon.setFN(cmo.contents);
        }
        // parentID 1 entries with no children, or that are called and whose parent is the
        // remembered ignoreTransform, are marked collapsed.
        if (cmo.parentID == 1)
        {
            if (cmo.childNodeIDs.Count == 0)
            {
                Collapse();
            }
            if (transform.parent != null)
            {
                if (resetSkipTransform == false && transform.parent == ignoreTransform && cmo.isCalled)
                {
                    Collapse();
                }
            }
        }
        if (cmo.childNodeIDs.Count > 0)
        {
            ClassMethodObject cmo2;
            foreach (int childNodeID in cmo.childNodeIDs)
            {
                cmo2 = talon.GetCMO(childNodeID);
                // Class variables get no node, and in simplified view called functions are not
                // listed directly under their class.
                if (cmo2.branchTypeAsString == "classvar") { continue; }
                if (cmo2.branchTypeAsString == "function" && cmo.branchTypeAsString == "class" && cmo2.isCalled && talon.simplifyView == true) { continue; }
                GameObject go = talon.newNode();
                go.transform.parent = transform;
                Node node = go.GetComponent<Node>();
                node.cmo = cmo2;
                node.parentNode = this;
                node.talon = talon;

                node.horizontalDistance = horizontalDistance;
                node.verticalDistance = verticalDistance;
                node.truncateLength = truncateLength;
                node.nodeID = cmo2.nodeID;

                // Records each function's trimmed text in talon.allItemsInUse once; the Contains
                // test prevents duplicates, and children of a class are not recorded.
                if (node.cmo.branchTypeAsString == "function" && !talon.allItemsInUse.Contains(node.cmo.contents.Trim()) && node.parentNode.cmo.branchTypeAsString != "class")
                {
                    talon.allItemsInUse.Add(node.cmo.contents.Trim());
                }
                // Checks this node's own ID against its ancestors; a non-empty marker ends the
                // loop, leaving children already created in place.
                if (AmIRecursive(nodeID) != "")
                {
                    return;
                }
                if (resetSkipTransform)
                {
                    ignoreTransform = go.transform;
                }
                // A line with callouts is replaced by its first callout target; Mathf.Abs drops
                // the sign, so an ID of -12 shows cmo 12 at the line's place in the tree.
                if (cmo2.branchTypeAsString == "line" && cmo2.calloutIDs.Count > 0)
                {
                    int mID = Mathf.Abs(cmo2.calloutIDs[0]);
                    cmo2 = talon.GetCMO(mID);
                    node.cmo = cmo2;
                    node.nodeID = cmo2.nodeID;
                }
                node.decorateNode();
            }
        }
    }

    public void contract()
    {
    }

    /// <summary>
    /// Sets label text and object name, sizes the backdrop and switches decorations from the
    /// current cmo; it creates nothing, so Grow and Reach reapply it after swapping in a callout
    /// target.
    /// </summary>
    public void decorateNode()
    {
        TextMesh tm = transform.GetChild(0).GetComponent<TextMesh>();
        tm.text = cmo.contents.Truncate(truncateLength);
        gameObject.name = cmo.contents;
        // A non-empty simpleFunctionName replaces the contents as the label, while the object name
        // keeps the full contents.
        if (cmo.simpleFunctionName != "" && cmo.simpleFunctionName != null)
        {
            tm.text = cmo.simpleFunctionName.Truncate(truncateLength);
        }
        // Width grows with the shown characters: a 10-character label with backdropWidth 3 gives
        // (10 + 3) * 3 = 39 units.
        theSignBackdrop.localScale = new Vector3((tm.text.Length + 3) * backdropWidth, backdropHeight, 1f);
        bool isLoop = false;
        // Any of foreach, while or for as a word marks a loop; the checks only ever set the flag,
        // so their order does not matter.
        if (cmo.contents.ContainsWord("foreach"))
        {
            isLoop = true;
        }
        if (cmo.contents.ContainsWord("while"))
        {
            isLoop = true;
        }
        if (cmo.contents.ContainsWord("for"))
        {
            isLoop = true;
        }
        if (!isLoop)
        {
            loopCircle.SetActive(false);
        }
        else
        {
            loopCircle.SetActive(true);
        }
        if (cmo.branchTypeAsString == "symbol")
        {
            symbolicRect.SetActive(true);
            functionCylinder.SetActive(false);
            theSignBackdrop.gameObject.SetActive(false);
            GetComponent<MeshRenderer>().enabled = false;
        }
        else
        {
            symbolicRect.SetActive(false);
        }
        // classRoundRect is only turned off here, so function nodes keep whatever state it already
        // had.
        if (cmo.branchTypeAsString != "function")
        {
            classRoundRect.SetActive(false);
        }
    }

    /// <summary>
    /// Main builder: decorates this node, passes names to talon, parses line nodes with Zipper,
    /// then creates a child per child ID and grows each one when recurse is true. The returned
    /// string concatenates AmIRecursive markers from this node and its grown descendants, and the
    /// first marker found ends this node's loop.
    /// </summary>
    public string Grow(Transform ignoreTransform,bool recurse,bool onlyFirstLevel=true,bool isFirstBuild=true,bool stopAtFunctions=false)
    {
        onlyFirstLevel = false;
        TextMesh tm = transform.GetChild(0).GetComponent<TextMesh>();
        string toReturn = "";
        decorateNode();

        ClassMethodObject cmo2;
        // A function whose ID already appears among its ancestors is a recursive call chain, so
        // growth stops and the marker goes back to the caller.
        if (cmo.branchTypeAsString == "function")
        {
            string rtn = AmIRecursive(cmo.nodeID);

            if (rtn != "")
            {
                return rtn;
            }
        }
        if (cmo.branchTypeAsString == "namespace")
        {
            talon.setNS(cmo.contents);
        }
        if (cmo.branchTypeAsString == "class")
        {
            talon.setCN(cmo.contents);
        }
        if (cmo.parentID == -1)
        {
            talon.setFN(cmo.contents);
        }
        if (cmo.parentID == 1)
        {
            if (cmo.childNodeIDs.Count == 0)
            {
                Collapse();
            }
            if (transform.parent != null)
            {
                if (resetSkipTransform == false && transform.parent == ignoreTransform && cmo.isCalled)
                {
                    Collapse();
                }
            }
        }
        // Zipper runs before the child loop, so call-site children appear before childNodeIDs
        // children in the hierarchy.
        if (cmo.branchTypeAsString == "line")
        {
            Zipper(recurse, stopAtFunctions);
        }

        if (cmo.childNodeIDs.Count > 0)
        {

            foreach (int childNodeID in cmo.childNodeIDs)
            {
                cmo2 = talon.GetCMO(childNodeID);
                if (cmo2.branchTypeAsString == "classvar") { continue; }
                if (cmo2.branchTypeAsString == "function"&&cmo.branchTypeAsString == "class"&&cmo2.isCalled&&talon.simplifyView==true) { continue; }
                GameObject go = talon.newNode();
                go.transform.parent = transform;
                Node node = go.GetComponent<Node>();
                node.cmo = cmo2;
                node.parentNode = this;
                node.talon = talon;

                node.horizontalDistance = horizontalDistance;
                node.verticalDistance = verticalDistance;
                node.truncateLength = truncateLength;
                node.nodeID = cmo2.nodeID;

                // Same once-only recording as in Reach, also excluding children of filepath nodes.
                if (node.cmo.branchTypeAsString == "function" && !talon.allItemsInUse.Contains(node.cmo.contents.Trim()) && node.parentNode.cmo.branchTypeAsString != "class" && node.parentNode.cmo.branchTypeAsString != "filepath")
                {
                    talon.allItemsInUse.Add(node.cmo.contents.Trim());
                }
                string rtn = AmIRecursive(nodeID);

                if (rtn!= "")
                {
                    toReturn = toReturn+rtn;
                    return toReturn;
                }
                // The just-created child becomes the ignoreTransform handed to later siblings'
                // Grow calls, because the parameter is assigned here rather than the field.
                if (resetSkipTransform)
                {
                    ignoreTransform = go.transform;
                }
                if (cmo2.branchTypeAsString == "line"&&cmo2.calloutIDs.Count>0)
                {
                    int mID = Mathf.Abs(cmo2.calloutIDs[0]);
                    cmo2 = talon.GetCMO(mID);
                    node.cmo = cmo2;
                    node.nodeID = cmo2.nodeID;
                }
                if (onlyFirstLevel)
                {
                    if (cmo.parentID > 0)
                    {
                        node.decorateNode();
                        continue;
                    }
                    node.collapsed = true;
                }
                // With recurse the child builds its own subtree and its markers are appended;
                // otherwise only its visuals are set.
                if (recurse)
                {
                    toReturn=toReturn + node.Grow(ignoreTransform, recurse, onlyFirstLevel, isFirstBuild, stopAtFunctions);
                }
                else
                {
                    node.decorateNode();
                }
                
            }
            if (parentIsNotClassOrNamespace() == false && transform.parent!=null && cmo.branchTypeAsString != "class" && cmo.simpleFunctionName.Trim() != "")
            {
                for (int a = 1; a < transform.childCount; a++)
                {
                    transform.GetChild(a).gameObject.GetComponent<Node>().CollapseBack();
                }
            }
        }
        return toReturn;
    }

    /// <summary>
    /// Tokenises this line with tools.PartsList and adds child nodes for calls to locally defined
    /// functions. It records the first token containing '=', the first "(" and the first "." and
    /// branches on their positions: no "(" marks a variable, a leading "(" or a dotted call is
    /// ignored, an assignment goes through Pip, and a bare call with "(" at index 1 is looked up
    /// directly.
    /// </summary>
    void Zipper(bool recurse,bool stopAtFunctions=false)
    {
        string content = cmo.contents;
        if (cmo.branchTypeAsString == "line" && cmo.filePath.Contains(".py") && cmo.contents.Contains("\"\"\""))//ignore string describinng functions, for .py files only
        {
            return;
        }
        List<string> rawParts = tools.PartsList(cmo.contents);
        
        List<string> parts = new List<string>();
        
        // Drops each "this" "." pair so member calls through this look like bare calls: [this, .,
        // Run, (, )] becomes [Run, (, )].
        for (int a = 0; a < rawParts.Count; a++)
        {
            if (rawParts[a] == "this" && a < rawParts.Count - 1 && rawParts[a + 1] == ".")
            {
                a++;
                continue;
            }
            parts.Add(rawParts[a]);
        }
        int dotLocation = -1;
        int equalSignLocation = -1;
        int openParenLocation = -1;

        // Fewer than two tokens cannot hold a name followed by "(", so nothing is added.
        if (parts.Count == 0) { return; }

        if (parts.Count == 1)
        {
            return;
        }
        int numOpenParens = 0;
        string tokenLog = "";

        for (int z = 0; z < parts.Count; z++)
        {
            tokenLog = tokenLog +"=|<color='yellow'>"+parts[z] + "</color>|-";
            // Any token containing '=' counts, compound operators included, and such a token is
            // never tested as "(" or ".".
            if (parts[z].Contains("="))
            {
                if (equalSignLocation == -1)
                {
                    equalSignLocation = z;
                }
            }
            else
            {
                if (parts[z] == "(")
                {
                    numOpenParens++;

                    if (openParenLocation == -1)
                    {
                        openParenLocation = z;
                    }
                }
                else
                {
                    if (parts[z] == "." && dotLocation == -1)
                    {
                        dotLocation = z;
                    }
                }
            }
        }
        
        // No parenthesis: under a class the cmo is retyped as classvar, which Grow and Reach skip
        // when listing children; this step needs a Node on the parent transform.
        if (openParenLocation == -1)//just a var
        {
            Node n = transform.parent.gameObject.GetComponent<Node>();
            if (n.cmo.branchTypeAsString == "namespace")
            {
                return;
            }
            if (n.cmo.branchTypeAsString == "class")//is class variable
            {
                cmo.branchTypeAsString = "classvar";
            }
            return;
        }
        // A line that starts with "(" adds nothing.
        if (openParenLocation == 0) { return; }
        
        
        if (openParenLocation > 0)//at least one open paren, is function
        {
            if (equalSignLocation != -1)//function is to the right of an = sign in a line, like y = func()
            {
                // A "(" before the '=' means no call on the right-hand side: for tokens [if, (, a,
                // ==, b, )] the "(" at 1 precedes the '=' token at 3, so nothing is added.
                if (openParenLocation < equalSignLocation) { return; }
                // A '=' at index 2 or later, as in [int, x, =, f, (, )], tags the cmo as variable;
                // [x, =, f, (, )] has it at 1 and stays untagged.
                if (equalSignLocation > 1)
                {
                    cmo.tags.Add("variable");
                }
                Pip pip = new Pip(parts);
                string pipFunctionList = pip.functionList();
                print("Pip:"+pip.functionList());
                if (pipFunctionList!="")
                {
                    // The Pip result is split into lines; entries containing "." are skipped and
                    // the rest are cut at the first "(" to get the name searched locally.
                    string[] methodList = pipFunctionList.Trim().Split('\n');
                    foreach( string methodCall in methodList)
                    {
                        if (!methodCall.Contains("."))
                        {
                            string[] b = methodCall.Split('(');

                            string fname = b[0];
                            int result = SearchForLocalMethod(fname.Trim());
                            if (result != -1)
                            {
                                GameObject go = talon.newNode();
                                go.transform.parent = transform;
                                Node node = go.GetComponent<Node>();
                                node.cmo = talon.parts[result];
                                node.talon = talon;
                                node.parentNode = this;

                                node.horizontalDistance = horizontalDistance;
                                node.verticalDistance = verticalDistance;
                                node.truncateLength = truncateLength;
                                // Here nodeID is the talon.parts index from the search, the same
                                // index that supplied the child's cmo.
                                node.nodeID = result;
                                if (node.cmo.branchTypeAsString == "function" && !talon.allItemsInUse.Contains(node.cmo.contents.Trim()) && node.parentNode.cmo.branchTypeAsString != "class")
                                {
                                    talon.allItemsInUse.Add(node.cmo.contents.Trim());
                                }
                                string rtn = AmIRecursive(nodeID);

                                if (rtn != "")
                                {
                                    return;
                                }
                                if (resetSkipTransform)
                                {
                                    ignoreTransform = go.transform;
                                }
                                if (recurse)
                                {
                                    // Grown with isFirstBuild false, passing on recurse and
                                    // stopAtFunctions.
                                    node.Grow(ignoreTransform, recurse, false, false,stopAtFunctions);
                                }
                                else
                                {
                                    node.decorateNode();
                                }
                            }
                        }
                    }
                }
                return;

            }//EQUALS SIGN END
            // A "." before the "(" is a call on another object: [obj, ., Run, (, )] has the dot at
            // 1 and "(" at 3, so it is skipped.
            if (dotLocation > 0 && dotLocation < openParenLocation)//dot call
            {
                return;
            }
            // Only a bare call with the name at index 0 is searched; [return, Run, (, )] has "("
            // at 2 and adds nothing.
            if (openParenLocation == 1)
            {
                
                int result = SearchForLocalMethod(parts[0]);
                print("<color='yellow'>SearchForLocalMethod: </Color>"+parts[0] + ": " + result);
                if (result != -1)
                {
                    GameObject go = talon.newNode();
                    go.transform.parent = transform;
                    Node node = go.GetComponent<Node>();
                    node.cmo = talon.parts[result];
                    node.talon = talon;
                    node.parentNode = this;

                    node.horizontalDistance = horizontalDistance;
                    node.verticalDistance = verticalDistance;
                    node.truncateLength = truncateLength;
                    node.nodeID = result;
                    if (node.cmo.branchTypeAsString == "function" && !talon.allItemsInUse.Contains(node.cmo.contents.Trim()))
                    {
                        
                        talon.allItemsInUse.Add(node.cmo.contents.Trim());
                    }
                    // A recursion marker ends the scan, leaving the already attached child
                    // unexpanded.
                    string aR = AmIRecursive(nodeID);
                    if (aR != "")
                    {
                        recurse = false;
                        return;
                    }
                    if (resetSkipTransform)
                    {
                        ignoreTransform = go.transform;
                    }
                    if (recurse)
                    {
                        node.Grow(ignoreTransform, recurse, true, false,stopAtFunctions);
                    }
                    else
                    {
                        node.decorateNode();
                    }
                }
                return;
            }
        }
    }
    /// <summary>
    /// Returns the talon.parts index of a function whose name, as extracted by
    /// MicroscopeParser.tools.functionName, equals methodName, or -1. The first pass walks back
    /// from this node's own entry and takes the nearest earlier function with exactly this cmo's
    /// indentation; when this node's ID is not in the list the pass does not run. The second pass
    /// scans from the start for the first match whose indentation string is no longer than this
    /// cmo's, so for a call indented by 8 characters a definition indented by 4 fails the first
    /// pass and wins the second.
    /// </summary>
    int SearchForLocalMethod(string methodName)
    {
        print("<color='cyan'>Searching For: </color>" + methodName);

        List<ClassMethodObject> allParts = talon.parts;
        int anchor = -1;
        for (int z = 0; z < allParts.Count; z++)
        {
            if (allParts[z].nodeID == nodeID)
            {
                anchor = z;
                break;
            }
        }

        for (int z = anchor; z > -1; z--)
        {
            if (allParts[z].branchTypeAsString != "function") { continue; }
            if (MicroscopeParser.tools.functionName(allParts[z].contents) != methodName) { continue; }

            if (allParts[z].indentation != cmo.indentation) { continue; }

            return z;
        }
        for (int z = 0; z < allParts.Count; z++)
        {
            if (allParts[z].branchTypeAsString != "function") { continue; }
            if (MicroscopeParser.tools.functionName(allParts[z].contents) != methodName) { continue; }

            Debug.Log("<color='cyan'>Target Method found: " + methodName + " </color> indentation: [" + allParts[z].indentation + "] vs [" + cmo.indentation + "]");
            if (allParts[z].indentation == cmo.indentation)
            {
                return z;
            }
            if (allParts[z].indentation.Length <= cmo.indentation.Length)
            {
                return z;
            }
            continue;
        }
        Debug.Log("did not find match for " + methodName);
        return -1;
    }
    /// <summary>
    /// Climbs the parent chain and returns "parentOffset,childOffset\n" from the first ancestor
    /// whose nodeID equals myCurrentID, or "" on reaching the root. With A (ID 5, offset 2) above B
    /// (offset 7) above C, C.AmIRecursive(5) returns "2,7\n". The caller's own ID is never
    /// compared, and every ancestor must carry a Node.
    /// </summary>
    public string AmIRecursive(int myCurrentID)
    {
        string recursionMarker = "";
        if (transform.parent == null)
        {
            return (recursionMarker);
        }
        Node parentOfMe = transform.parent.gameObject.GetComponent<Node>();
        if (parentOfMe.nodeID == myCurrentID)
        {
            recursionMarker = parentOfMe.nodesListOffset + "," + nodesListOffset + "\n";
            return recursionMarker;
        }
        
        recursionMarker = parentOfMe.AmIRecursive(myCurrentID);
        return (recursionMarker);
    }
    /// <summary>
    /// Counts visible leaves: the sum of active child weights, at least 1 for a node without any,
    /// and 0 when collapsed; children of weights 1 and 2 give 3. Each visited node stores its
    /// result in totalWeight, which balance later reads.
    /// </summary>
    public float weight()
    {
        
        totalWeight = 0f;
        foreach (Transform child in transform)
        {
            Node n = child.gameObject.GetComponent<Node>();
            if (n == null) { continue; }
            if (!child.gameObject.activeInHierarchy) { continue; }
            totalWeight += n.weight();
        }

        // The floor of 1 makes every shown leaf take one slot; collapsing overrides it afterwards.
        totalWeight = Mathf.Max(1f, totalWeight);

        if (vis == Visibility.collapsed)
        {
            totalWeight = 0f;
        }
        return totalWeight;
    }
    /// <summary>
    /// Like weight for this node, except an inactive node returns 0 at once with totalWeight left
    /// at 0; children are still measured with weight().
    /// </summary>
    public float MoveWeight()
    {
        
        totalWeight = 0f;
        if (gameObject.activeInHierarchy == false) { return 0f; }
        foreach (Transform child in transform)
        {
            Node n = child.gameObject.GetComponent<Node>();
            if (n == null) { continue; }
            if (!child.gameObject.activeInHierarchy) { continue; }
            if (!child.gameObject.activeInHierarchy) { continue; }
            totalWeight += n.weight();
        }

        totalWeight = Mathf.Max(1f, totalWeight);
        if (vis == Visibility.collapsed)
        {
            totalWeight = 0f;
        }
        return totalWeight;
    }
    /// <summary>
    /// Immediate local layout: each child's subtree is laid out first, then the child is centred in
    /// a band as tall as its weight. With total 4 and child weights 1 and 3, start is -2, the
    /// centres are -1.5 and 0.5, and with verticalDistance 7 the local y values are 10.5 and -3.5.
    /// A target already queued by balance still overwrites the position on the next Update.
    /// </summary>
    public void MoveNow()
    {
        float totalWy = weight();
        float start = -totalWy / 2f;
        float numChildren = transform.childCount;
        float half = totalWy / 2;
        foreach (Transform child in transform)
        {

            Node n = child.gameObject.GetComponent<Node>();
            if (n == null) { continue; }
            if (!child.gameObject.activeInHierarchy) { continue; }
            n.MoveNow();
            float nw = n.weight();
            float wy = 0f;
            // A collapsed but active child has weight 0, so it sits at the current start and takes
            // no band.
            wy = start + nw / 2;

            if (n.hasCustomLocation == false)
            {
                child.localPosition = new Vector3(horizontalDistance * 1f, -wy * verticalDistance, 0f);
            }
            else
            {
                // Custom-located children keep x and y; only z is reset to 0.
                child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y, 0f);
            }
            start += nw;
        }
        
        // A root without a custom location is placed at local (0, 0, -10).
        if (transform.parent == null&&hasCustomLocation==false)
        {
            transform.localPosition = new Vector3(0f, 0f, -10f);
        }
        rebuildLines();
    }

    /// <summary>
    /// Variant of balance that recurses only when isMaster; a non-master child places itself from
    /// its cached totalWeight, then resets it to 1 and returns 1, so each sibling moves the next by
    /// one unit. Only a master root refreshes weight() first.
    /// </summary>
    public float balanceOneLevel(float x, float y, int orientation, bool isMaster)
    {
        unbalanced = false;
        lastOrientation = orientation;
        if (transform.parent == null)
        {
            if (isMaster == true) { totalWeight = weight(); }
        }
        else
        {
            parentNode = transform.parent.gameObject.GetComponent<Node>();

        }
        
        // Collapsed nodes queue nothing and return 0, taking no space among siblings.
        if (vis == Visibility.collapsed) { return 0f; }

        float c = 0;

        if (orientation == 1)
        {
            c = y;
        }
        else
        {
            c = x;
        }

        float yy = 0f;


        if (totalWeight > 1)
        {
            // A node heavier than 1 is shifted back by 5 units per half weight: totalWeight 4 with
            // c 10 gives half 10 and position 0.
            float half = 5f * (totalWeight / 2f);
            float position = c - (half);
            if (orientation == 1)
            {
                targetLoc = new Vector3(x, position, 0f);
                updateLocationMore = true;
            }
            else
            {
                targetLoc = new Vector3(position, -y, 0f);
                updateLocationMore = true;
            }
        }
        else
        {

            if (orientation == 1)
            {
                targetLoc = new Vector3(x, y, 0f);
                updateLocationMore = true;
            }
            else
            {
                targetLoc = new Vector3(c, -y, 0f);
                updateLocationMore = true;
            }
        }
        if (isMaster)
        {
            foreach (Transform child in transform)
            {
                Node n = child.gameObject.GetComponent<Node>();
                if (n == null) { continue; }
                if (!child.gameObject.activeSelf) { continue; }


                float depth = 0f;
                if (orientation == 1)
                {
                    depth = n.balanceOneLevel(x + horizontalDistance, c + verticalDistance * (-yy), orientation, false);
                }
                else
                {
                    depth = n.balanceOneLevel(c + yy, y + 60, orientation, false);
                }
                yy += depth;
            }
        }
        else
        {
            totalWeight = 1f;
        }
        return totalWeight;
    }

    /// <summary>
    /// Deferred world-space layout: computes targetLoc from the given coordinates, queues it for
    /// UpdateLocation, balances each active child and returns totalWeight. Only a root calls
    /// weight(); other nodes use the totalWeight left by that call, so balancing must begin at the
    /// root for fresh values. With orientation 1 children go horizontalDistance to the right and
    /// spread along y; any other value spreads them along x and steps each level 60 units in y.
    /// </summary>
    public float balance(float x, float y, int orientation)
    {
        unbalanced = false;
        targetLoc = Vector3.zero;
        lastOrientation = orientation;
        if (transform.parent == null)
        {
            totalWeight = weight();
        }
        else
        {
            parentNode = transform.parent.gameObject.GetComponent<Node>();

        }
        if (vis == Visibility.collapsed) { return 0f; }

        float c = 0;

        if (orientation == 1)
        {
            c = y;
        }
        else
        {
            c = x;
        }

        float yy = 0f;

        // A custom-located node queues no target, yet its children are still balanced below.
        if (hasCustomLocation == false)
        {
            if (totalWeight > 1)
            {
                float half = 5f * (totalWeight / 2f);
                float position = c - (half);
                if (orientation == 1)
                {
                    if (targetLoc != Vector3.zero)
                    {
                        targetLoc.x = x;
                        targetLoc.y = transform.position.y;
                    }
                    else
                    {
                        targetLoc = new Vector3(x, position, 0f);
                    }
                    updateLocationMore = true;
                }
                else
                {
                    if (targetLoc != Vector3.zero)
                    {
                        targetLoc.y = y;
                        targetLoc.x = transform.position.x;
                    }
                    else
                    {
                        targetLoc = new Vector3(position, y, 0f);
                    }
                    updateLocationMore = true;
                }
            }
            else
            {

                if (orientation == 1)
                {
                    if (targetLoc != Vector3.zero)
                    {
                        targetLoc.x = x;
                        targetLoc.y = transform.position.y;
                    }
                    else
                    {
                        targetLoc = new Vector3(x, y, 0f);
                    }
                    updateLocationMore = true;
                }
                else
                {
                    if (targetLoc != Vector3.zero)
                    {
                        
                        targetLoc.x = c;
                        targetLoc.y = transform.position.y;
                    }
                    else
                    {
                        targetLoc = new Vector3(c, -y, 0f);
                    }
                    updateLocationMore = true;
                }
            }
        }
        foreach (Transform child in transform)
        {
            Node n = child.gameObject.GetComponent<Node>();
            if (n == null) { continue; }
            if (!child.gameObject.activeSelf) { continue; }


            float depth = 0f;
            // Each child sits verticalDistance times the weight already used below c: after a
            // sibling of weight 2, the next child is 14 units lower with verticalDistance 7.
            if (orientation == 1)
            {
                depth = n.balance(x + horizontalDistance, c + verticalDistance * (-yy), orientation);
            }
            else
            {
                // Other orientations move the next child along x by the weight already used, one
                // unit per weight, and 60 units further in y.
                depth = n.balance(c + yy, y + 60, orientation);
            }
            yy += depth;
        }

        // The returned weight advances the caller's running offset for the next sibling.
        return totalWeight;
    }
    bool parentIsNotClassOrNamespace()
    {
        return true;
    }
    /// <summary>
    /// Draws the parent link through CWLineMesh from three points converted into this node's local
    /// space: the parent's offset, that offset moved right by d, and a point 5 units left, with 0.5
    /// as the last argument. d is the parent label length plus 2 times textLengthScale, so 6
    /// characters at scale 1 give 8.
    /// </summary>
    void buildLineToParent()
    {

        Transform parentLabel = transform.parent.GetChild(0);
        float d = (parentLabel.GetComponent<TextMesh>().text.Length + 2) * textLengthScale;
        Transform myLabel = transform.GetChild(0);
        TextMesh tm = myLabel.GetComponent<TextMesh>();
        transform.GetComponent<CWLineMesh>().createLine(transform.InverseTransformVector(transform.parent.position - transform.position), transform.InverseTransformVector(transform.parent.position - transform.position + new Vector3(d, 0, 0)), transform.InverseTransformVector(new Vector3(-5f, 0, 0f)), 0.5f);
    }

    

    public Vector3 VectorMidpoint(Vector3 v1, Vector3 v2)
    {
        return ((v1 + v2) / 2);
    }

    /// <summary>
    /// Like buildLineToParent, but the second point lies horizontalDistance - 20 to the right of
    /// the parent (80 with the default 100) and the last argument is 1.5; returns early when
    /// parentNode is null.
    /// </summary>
    public void buildLineToParent2()
    {
        if (parentNode == null) { return; }
        Transform parentLabel = transform.parent.GetChild(0);
        float d = (parentLabel.GetComponent<TextMesh>().text.Length + 2) * textLengthScale;

        Vector3 anchorPosition = transform.parent.GetChild(1).position;
        if (transform.parent.childCount > 3)
        {
            anchorPosition = transform.parent.GetChild(3).position;
        }
        Vector3 anchorFromFirstChild = transform.parent.GetChild(1).TransformVector(anchorPosition);
        Vector3 localAnchor = transform.InverseTransformVector(anchorPosition);

        transform.GetComponent<CWLineMesh>().createLine(transform.InverseTransformVector(transform.parent.position - transform.position), transform.InverseTransformVector(transform.parent.position - transform.position + new Vector3(horizontalDistance - 20f, 0, 0)), transform.InverseTransformVector(new Vector3(-5f, 0, 0f)), 1.5f);

    }

    /// <summary>
    /// Depth first: each Node child builds its own subtree's lines before its link to this node;
    /// Debug.DrawLine also draws a red editor line to each child that lasts 50 seconds.
    /// </summary>
    public void buildLines()
    {

        int childNum = 0;
        foreach (Transform child in transform)
        {
            Node n = child.gameObject.GetComponent<Node>();
            if (n == null) { continue; }
            n.buildLines();
            float scale = 4 / totalWeight;
            var position = child.gameObject.transform.localPosition / 2;

            childNum++;

            n.buildLineToParent2();

            Debug.DrawLine(transform.position, child.gameObject.transform.position, Color.red, 50);

        }
    }
    void TTTTT(int lineNumber, string comment = "")
    {
    }

}
