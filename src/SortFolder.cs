/*
 * Builds a 3D view of a folder tree: Generate walks the folder into an ObjectBranch tree, giving
 * each entry a weight from CalcWeight, then GenerateDocuments places a prefab for each entry under
 * a root directory object. Subfolders are spread side by side along local x, each in a slot whose
 * width is proportional to its weight. The files of one folder stack in a single column along -z
 * after its subfolders. Each Generate call appends its root object to roots, and CompareRoots
 * hands the first two roots to medusa. Instances are parented to their folder's object, so nested
 * offsets add up through the transform hierarchy.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class SortFolder : MonoBehaviour {

    public GameObject DocumentPrefab;
    public GameObject DirectoryPrefab;

    /// <summary>
    /// Depth step along -z between stacked documents; Generate also passes it as the base depth, so
    /// every folder's children sit at local z = -heightJump.
    /// </summary>
    public float heightJump = 1f;
    /// <summary>
    /// World width given to each unit of weight when sibling folders are spread along x.
    /// </summary>
    public float distanceBetween = 5f;
    public float objectWidth = 1f;

    public string FolderPath;
    public ObjectBranch rootBranch;
    public Transform superRoot;
    /// <summary>
    /// When true, CalcWeight counts only a folder and its subfolders, so files add nothing to any
    /// width.
    /// </summary>
    public bool thin = false;

    public ClassReconstructor CRX;
    /// <summary>
    /// CompareRoots only looks at the first two entries.
    /// </summary>
    public List<GameObject> roots;
    public Medusa medusa;

    [Header("Debug Settings")]
    public bool autoStart = false;

    // Use this for initialization
    public void Start() {
        roots = new List<GameObject>();
        if (autoStart)
        {
            Generate(FolderPath);
        }
    }

    public void Generate(string newFolderPath)
    {
        FolderPath = newFolderPath;
        
        // The whole branch tree, with weights, is built before anything is instantiated, because
        // GenerateDocuments needs every child's weight to place siblings.
        rootBranch = new ObjectBranch();
        rootBranch.filePath = FolderPath;
        GenerateFolderContents(rootBranch, 0);
        GameObject newDirectory = Instantiate(DirectoryPrefab);
        // The root object sits at (0,1,0) in world space, and everything generated below is
        // positioned relative to it.
        newDirectory.transform.position = new Vector3(0f, 1f, 0f);
        superRoot = newDirectory.transform; 
        DirectoryInfo dirInfo = new DirectoryInfo(FolderPath);

        roots.Add(newDirectory);
        newDirectory.GetComponent<PositionDisplay>().SetText(dirInfo.Name, FolderPath);

        // The folder's name is the last path segment; the full path is passed alongside it.
        GenerateDocuments(rootBranch, newDirectory.transform, heightJump);
    }

    public void CompareRoots()
    {
        if (roots.Count > 1)
        {
            print("------------------- comapring...");
            medusa.CompareTransforms(roots[0].transform, roots[1].transform);
        }
    }

    /// <summary>
    /// Places rootObject's children under myParent. The children share a span of rootObject.weight
    /// * distanceBetween centred on the parent, and runningPosition is the left edge of the next
    /// free slot. Example with distanceBetween 5 and weight 5: the span starts at -12.5. A
    /// subfolder of weight 2 is centred at -7.5 and moves the edge to -2.5. Every following
    /// document is centred at 0, since files weigh 1 and do not move the edge.
    /// </summary>
    private void GenerateDocuments(ObjectBranch rootObject, Transform myParent, float height)
    {
        float runningPosition = 0f;
        //find running distance from start
        runningPosition = rootObject.weight * distanceBetween/-2f;

        float runningHeight = 0f;

        // Starts at the parent, so the first document links to its folder and each later one to
        // the document before it, forming a chain.
        Transform lastObjectMade = myParent;

        foreach (ObjectBranch ob in rootObject.children)
        {

            if (ob.contents == "Directory")
            {
                GameObject newDirectory = Instantiate(DirectoryPrefab);
                newDirectory.transform.parent = myParent;
                newDirectory.transform.localPosition = new Vector3(runningPosition + distanceBetween * ob.weight / 2f, 0f, -height);
                runningPosition += ob.weight * distanceBetween;
                // Recursing with the new directory as parent makes the grandchildren's positions
                // local to it.
                GenerateDocuments(ob, newDirectory.transform,height);
                Debug.DrawLine(myParent.position, newDirectory.transform.position, Color.blue, 4);
                var directoryDisplay = newDirectory.GetComponent<PositionDisplay>();
                CWLineMesh lines = directoryDisplay.meLines;
                directoryDisplay.SetText(ob.fileName, ob.filePath);
                lines.setGoals(newDirectory.transform, myParent, 0.2f);
            }
            else
            {
                GameObject newDocument = Instantiate(DocumentPrefab);
                newDocument.transform.parent = myParent;
                // Documents leave runningPosition unchanged, so they all share one x and step down
                // by heightJump each.
                newDocument.transform.localPosition = new Vector3(runningPosition + distanceBetween * ob.weight / 2f, 0f, - (runningHeight + height));
                runningHeight += heightJump;
                Debug.DrawLine(myParent.position, newDocument.transform.position, Color.red, 4);
                newDocument.GetComponent<FileMasterObject>().meLines.setGoals(newDocument.transform, lastObjectMade, 0.2f);
                FileMasterObject newFMO = newDocument.GetComponent<FileMasterObject>();
                newFMO.filePath = ob.filePath;
                newFMO.CRX = CRX;
                // Receives lastObjectMade before the next line replaces it, so it gets the
                // previous object, not the new one.
                newFMO.SetText(ob.fileName, lastObjectMade);
                lastObjectMade = newDocument.transform;
            }
        }
        
    }

    /// <summary>
    /// Weight is 1 for the entry itself. For a folder it adds the weights of subfolders whose names
    /// don't start with '.' and, unless thin is set, one for each .cs, .java, .py, .cwx or .c file
    /// directly inside. A path that is not an existing directory, such as a file, weighs 1.
    /// Example: a folder with two .cs files and one subfolder holding one .py file weighs 1 + (1 +
    /// 1) + 2 = 5.
    /// </summary>
    int CalcWeight(string filePath)
    {
        int weightsofar = 1;
        if (Directory.Exists(filePath))
        {
            DirectoryInfo dirInfo = new DirectoryInfo(filePath);
            DirectoryInfo[] subdirs = dirInfo.GetDirectories();
            foreach (DirectoryInfo directory in subdirs)
            {
                if (directory.Name[0] != '.')
                {
                    ObjectBranch child = new ObjectBranch();
                    weightsofar += CalcWeight(directory.FullName);
                }
            }

            if (thin)
                return weightsofar;

            var files = dirInfo.GetFiles("*.cs");

            foreach (FileInfo file in files)
            {
                weightsofar++;
            }

            files = dirInfo.GetFiles("*.java");

            foreach (FileInfo file in files)
            {
                weightsofar++;
            }

            files = dirInfo.GetFiles("*.py");

            foreach (FileInfo file in files)
            {
                weightsofar++;
            }

            files = dirInfo.GetFiles("*.cwx");

            foreach (FileInfo file in files)
            {
                weightsofar++;
            }

            files = dirInfo.GetFiles("*.c");

            foreach (FileInfo file in files)
            {
                weightsofar++;
            }

            return weightsofar;
        }
        return weightsofar;
    }

    /// <summary>
    /// Fills root.children recursively. Subfolders come first, each marked "Directory" and expanded
    /// before the next sibling. Files follow, grouped by extension in the order .cs, .php, .cpp,
    /// .java, .c, .py, .cwx. GenerateDocuments places children in exactly this order, so
    /// directories take x slots before the document column and documents stack in this extension
    /// order.
    /// </summary>
    void GenerateFolderContents(ObjectBranch root, int depth)
    {
        string filePath = root.filePath;

        root.weight = CalcWeight(filePath);

        // Process the list of files found in the directory.
        DirectoryInfo dirInfo = new DirectoryInfo(filePath);
        DirectoryInfo[] subdirs = dirInfo.GetDirectories();
        foreach (DirectoryInfo directory in subdirs)
        {
            // Names beginning with '.' are skipped, as in CalcWeight.
            if (directory.Name[0] != '.')
            {
                ObjectBranch child = new ObjectBranch();
                child.filePath = directory.FullName;
                print("object: " + child.filePath);
                child.fileName = directory.Name;
                child.depth = root.depth + 1;
                // GenerateDocuments compares contents with "Directory"; file entries are not given
                // contents here, so they take the document branch.
                child.contents = "Directory";
                child.parent = root;
                root.children.Add(child);
                child.weight = CalcWeight(child.filePath);
                GenerateFolderContents(child, depth + 1);
            }
        }

        var files = dirInfo.GetFiles("*.cs");

        foreach (FileInfo file in files)
        {
            if (file.Name[0] != '.')
            {
                ObjectBranch child = new ObjectBranch();
                child.filePath = file.FullName;
                child.depth = root.depth + 1;
                // The path is a file, so CalcWeight returns 1 for it.
                child.weight = CalcWeight(child.filePath);
                child.fileName = file.Name;
                child.parent = root;
                root.children.Add(child);
            }
        }

        files = dirInfo.GetFiles("*.php");

        foreach (FileInfo file in files)
        {
            if (file.Name[0] != '.')
            {
                ObjectBranch child = new ObjectBranch();
                child.filePath = file.FullName;
                child.depth = root.depth + 1;
                child.weight = CalcWeight(child.filePath);
                child.fileName = file.Name;
                child.parent = root;
                root.children.Add(child);
            }
        }

        files = dirInfo.GetFiles("*.cpp");

        foreach (FileInfo file in files)
        {
            if (file.Name[0] != '.')
            {
                ObjectBranch child = new ObjectBranch();
                child.filePath = file.FullName;
                child.depth = root.depth + 1;
                child.weight = CalcWeight(child.filePath);
                child.fileName = file.Name;
                child.parent = root;
                root.children.Add(child);
            }
        }

        files = dirInfo.GetFiles("*.java");

        foreach (FileInfo file in files)
        {
            if (file.Name[0] != '.')
            {
                ObjectBranch child = new ObjectBranch();
                child.filePath = file.FullName;
                child.depth = root.depth + 1;
                child.weight = CalcWeight(child.filePath);
                child.fileName = file.Name;
                child.parent = root;
                root.children.Add(child);
            }
        }

        files = dirInfo.GetFiles("*.c");

        foreach (FileInfo file in files)
        {
            if (file.Name[0] != '.')
            {
                ObjectBranch child = new ObjectBranch();
                child.filePath = file.FullName;
                child.depth = root.depth + 1;
                child.weight = CalcWeight(child.filePath);
                child.fileName = file.Name;
                child.parent = root;
                root.children.Add(child);
            }
        }

        files = dirInfo.GetFiles("*.py");

        foreach (FileInfo file in files)
        {
            if (file.Name[0] != '.')
            {
                ObjectBranch child = new ObjectBranch();
                child.filePath = file.FullName;
                child.depth = root.depth + 1;
                child.weight = CalcWeight(child.filePath);
                child.fileName = file.Name;
                child.parent = root;
                root.children.Add(child);
            }
        }

        files = dirInfo.GetFiles("*.cwx");

        foreach (FileInfo file in files)
        {
            if (file.Name[0] != '.')
            {
                ObjectBranch child = new ObjectBranch();
                child.filePath = file.FullName;
                child.depth = root.depth + 1;
                child.weight = CalcWeight(child.filePath);
                child.fileName = file.Name;
                child.parent = root;
                root.children.Add(child);
            }
        }


    }

}
