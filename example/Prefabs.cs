// Stands in for the Unity host's prefabs: the assets the scripts instantiate, built once per program (again after
// EngineHost.Reset) inside EngineHost.Prefab, with the names, tags, child order and components the scripts look up.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Prefabs
{
	static GameObject node, simpleNode, document, directory, fileObject, rope, searchItem, variableItem, defineItem;
	static GameObject marker, setterMarker, retracer, pathSnake, paintLayer, painter, listItem;
	static GameObject talon, outlineNode;

	// The 2D tree node (ClassReconstructor.node).
	public static GameObject Node { get { if (node == null) node = EngineHost.Prefab(BuildNode); return node; } }
	// The 3D tree node (ClassReconstructor.simpleNodePrefab).
	public static GameObject SimpleNode { get { if (simpleNode == null) simpleNode = EngineHost.Prefab(BuildSimpleNode); return simpleNode; } }
	// SortFolder's file and folder objects; Selection counts their clones by the names "Document(Clone)" and "Directory(Clone)".
	public static GameObject Document { get { if (document == null) document = EngineHost.Prefab(() => FileBox("Document")); return document; } }
	public static GameObject Directory { get { if (directory == null) directory = EngineHost.Prefab(BuildDirectory); return directory; } }
	// ClassReconstructor.FileObjectPrefab.
	public static GameObject FileObject { get { if (fileObject == null) fileObject = EngineHost.Prefab(() => FileBox("FileObject")); return fileObject; } }
	// ClassReconstructor.ropePrefab and Medusa.ropePrefab.
	public static GameObject Rope { get { if (rope == null) rope = EngineHost.Prefab(BuildRope); return rope; } }
	// The list entries of the method search, the class variables and the defines panel.
	public static GameObject SearchItem { get { if (searchItem == null) searchItem = EngineHost.Prefab(BuildSearchItem); return searchItem; } }
	public static GameObject VariableItem { get { if (variableItem == null) variableItem = EngineHost.Prefab(BuildVariableItem); return variableItem; } }
	public static GameObject DefineItem { get { if (defineItem == null) defineItem = EngineHost.Prefab(BuildDefineItem); return defineItem; } }
	// The search result markers (MethodTracker/VariableTracker varPrefab) and the assignment marker (varSetterPrefab).
	public static GameObject Marker { get { if (marker == null) marker = EngineHost.Prefab(() => BuildMarker("Marker", 20f)); return marker; } }
	public static GameObject SetterMarker { get { if (setterMarker == null) setterMarker = EngineHost.Prefab(() => BuildMarker("SetterMarker", 30f)); return setterMarker; } }
	// RetraceCommander's retracerPrefab and snekPrefab.
	public static GameObject Retracer { get { if (retracer == null) retracer = EngineHost.Prefab(BuildRetracer); return retracer; } }
	public static GameObject PathSnake { get { if (pathSnake == null) pathSnake = EngineHost.Prefab(BuildPathSnake); return pathSnake; } }
	// NoteController's layerPrefab and PaintBrush's painterPrefab.
	public static GameObject PaintLayer { get { if (paintLayer == null) paintLayer = EngineHost.Prefab(BuildPaintLayer); return paintLayer; } }
	public static GameObject Painter { get { if (painter == null) painter = EngineHost.Prefab(BuildPainter); return painter; } }
	// LoadList's itemPrefab.
	public static GameObject ListItem { get { if (listItem == null) listItem = EngineHost.Prefab(BuildListItem); return listItem; } }
	// ConjureTalon's talonPrefab: TalonObject, tag "Talon".
	public static GameObject Talon { get { if (talon == null) talon = EngineHost.Prefab(BuildTalon); return talon; } }
	// The outline node of TalonLite and TalonLiteClassView (nodePrefab): NodeBase with its label, a child named " "
	// (the name their layout loops skip).
	public static GameObject OutlineNode { get { if (outlineNode == null) outlineNode = EngineHost.Prefab(BuildOutlineNode); return outlineNode; } }

	// Root: Node, its connector mesh (CWLineMesh), collider, tag "Node". Child 0 is the label; under it the
	// backdrop, function cylinder, loop circle (child 2, the loop mark colorHeat reads), class rect (child 3, the
	// function mark colorCallStack reads), symbol rect and the diagnostics text (child 5).
	static GameObject BuildNode()
	{
		GameObject root = Make.Shape("Node", null);
		root.tag = "Node";
		Make.Box(root, Vector3.zero, new Vector3(60f, 6f, 1f));
		Make.Add<CWLineMesh>(root);
		Node n = Make.Add<Node>(root);
		Transform label = Make.Label("Label", root.transform, "").transform;
		n.theSignBackdrop = Make.Shape("Backdrop", label).transform;
		n.functionCylinder = Make.Shape("FunctionCylinder", label);
		n.functionCylinder.SetActive(false);
		n.loopCircle = Make.Shape("LoopCircle", label);
		n.classRoundRect = Make.Shape("ClassRoundRect", label);
		n.symbolicRect = Make.Shape("SymbolicRect", label);
		n.symbolicRect.SetActive(false);
		Make.Label("Diagnostics", label, "");
		return root;
	}

	// Root: SimpleNode and its collider, with one child (child 0) holding the sleeve, the ring with the sign,
	// the markers, the flat sign, the ropes and the disk (two levels below the root, tag "Disk").
	static GameObject BuildSimpleNode()
	{
		GameObject root = Make.Object("SimpleNode", null);
		Make.Box(root, Vector3.zero, Vector3.one);
		SimpleNode n = Make.Add<SimpleNode>(root);
		Transform visual = Make.Object("Visual", root.transform).transform;
		Make.Shape("Sleeve", visual);
		n.mySign = Make.Label("Sign", Make.Object("Ring", visual).transform, "");
		n.loopCircle = Make.Shape("LoopCircle", visual);
		n.feather = Marker3D("Feather", visual);
		n.exploit = Marker3D("Exploit", visual);
		n.performance = Marker3D("Performance", visual);
		n.myFlatSign = Make.Label("FlatSign", visual, "");
		n.rope = Make.Add<CWRope>(Make.Object("Rope", visual));
		n.rope.RopeMaterial = Make.Material();
		n.recursionRope = LineRope("RecursionRope", visual);
		n.recursionRope.gameObject.SetActive(false);
		n.fileConnectionRope = LineRope("FileConnectionRope", visual);
		GameObject disk = Make.Shape("Disk", visual);
		disk.tag = "Disk";
		disk.AddComponent<MeshCollider>();
		n.diskBuilder = Make.Add<DiskBuilder>(disk);
		Make.Add<ClickMePickHimTho>(disk).PickHimInstead = n;
		return root;
	}

	static GameObject Marker3D(string name, Transform parent)
	{
		GameObject go = Make.Shape(name, parent);
		go.SetActive(false);
		return go;
	}

	static CWRope LineRope(string name, Transform parent)
	{
		GameObject go = Make.Object(name, parent);
		CWRope r = Make.Add<CWRope>(go);
		r.lineRenderer = go.AddComponent<LineRenderer>();
		r.lineRenderer.material = Make.Material();
		return r;
	}

	// Root: FileMasterObject with its sign, collider, tag "FileNode"; child 0 the icon, child 1 the line to the
	// previous file. Trees grown on the file come after these two.
	static GameObject FileBox(string name)
	{
		FileMasterObject fmo = Box<FileMasterObject>(name, "FileNode");
		fmo.signage = fmo.GetComponent<TextMesh>();
		fmo.meLines = fmo.transform.GetChild(1).GetComponent<CWLineMesh>();
		return fmo.gameObject;
	}

	// Root: PositionDisplay with its sign, collider, tag "FolderNode"; child 0 the icon, child 1 the line to
	// the parent folder. Subfolders and files come after these two.
	static GameObject BuildDirectory()
	{
		PositionDisplay pd = Box<PositionDisplay>("Directory", "FolderNode");
		pd.theText = pd.GetComponent<TextMesh>();
		pd.meLines = pd.transform.GetChild(1).GetComponent<CWLineMesh>();
		return pd.gameObject;
	}

	// A file or folder box: the tagged root with collider, renderer, the component T and a sign; child 0 the
	// icon, child 1 the line.
	static T Box<T>(string name, string tag) where T : Component
	{
		GameObject root = Make.Object(name, null);
		root.tag = tag;
		Make.Box(root, Vector3.zero, Vector3.one);
		root.AddComponent<MeshRenderer>().material = Make.Material();
		T box = Make.Add<T>(root);
		root.AddComponent<TextMesh>();
		Make.Shape("Icon", root.transform);
		Make.Add<CWLineMesh>(Make.Shape("Line", root.transform));
		return box;
	}

	static GameObject BuildRope()
	{
		GameObject root = Make.Object("Rope", null);
		Make.Add<CWRope>(root).RopeMaterial = Make.Material();
		return root;
	}

	static GameObject BuildSearchItem()
	{
		GameObject root = Make.Panel("SearchItem", null, true);
		SearchListItemMethods item = Make.Add<SearchListItemMethods>(root);
		item.SearchTermDisplay = Make.Text("Term", root.transform, "");
		Make.Button("Find", root.transform, "Find", item, "FindMeNow");
		Make.Button("Previous", root.transform, "<", item, "FindPrevMe");
		Make.Button("Next", root.transform, ">", item, "FindNextMe");
		Make.Button("Again", root.transform, "Again", item, "ReSearch");
		Make.Button("Delete", root.transform, "X", item, "DeleteMe");
		return root;
	}

	static GameObject BuildVariableItem()
	{
		GameObject root = Make.Panel("VariableItem", null, true);
		SearchListItem item = Make.Add<SearchListItem>(root);
		item.SearchTermDisplay = Make.Text("Term", root.transform, "");
		item.searchColor = Make.Image("Color", root.transform);
		item.invisibleButton = Make.Button("Show", root.transform, "Show", item, "showMe").gameObject;
		item.visibleButton = Make.Button("Hide", root.transform, "Hide", item, "hideMe").gameObject;
		item.visibleButton.SetActive(false);
		return root;
	}

	static GameObject BuildDefineItem()
	{
		GameObject root = Make.Panel("DefineItem", null, true);
		DefinesListItem item = Make.Add<DefinesListItem>(root);
		item.SearchTermDisplay = Make.Text("Term", root.transform, "");
		item.invisibleButton = Make.Button("Off", root.transform, "Off", item, "showMe").gameObject;
		item.visibleButton = Make.Button("On", root.transform, "On", item, "hideMe").gameObject;
		item.visibleButton.SetActive(false);
		return root;
	}

	static GameObject BuildMarker(string name, float size)
	{
		GameObject root = Make.Panel(name, null, true);
		root.GetComponent<RectTransform>().sizeDelta = new Vector2(size, size);
		root.AddComponent<Image>();
		Make.Add<Tracking>(root);
		return root;
	}

	// The retrace viewer: LoadHistory with its slider, readouts, play and step buttons, the trace list (web
	// players) and the snap toggle.
	static GameObject BuildRetracer()
	{
		GameObject root = Make.Panel("Retracer", null, true);
		Transform t = root.transform;
		LoadHistory lh = Make.Add<LoadHistory>(root);
		lh.filePathLabel = Make.Text("FileName", t, "");
		List<GameObject> controls = Player(t, lh, out lh.filenamer, out lh.statusSign, out lh.readout, out lh.retraceNotes, out lh.slider, out lh.RangeStart, out lh.RangeEnd, out lh.playPauseSign);
		controls.Add(Make.Button("RemoveDuplicates", t, "Remove Duplicates", lh, "removeDups").gameObject);
		Make.Button("LoadSample", t, "Load Sample", lh, "LoadOneHistory");
		lh.snapMode = Make.Toggle("Snap", t, "Snap", null, null);
		lh.dataControls = controls.ToArray();
		lh.dropMenu = Make.Dropdown("TraceList", t);
		Button list = Make.Button("LoadList", t, "List Traces", lh, "startDownloadingList");
		Button data = Make.Button("LoadTrace", t, "Load Trace", lh, "startDownloadingData");
		lh.listControls = new GameObject[] { lh.dropMenu.gameObject, list.gameObject, data.gameObject };
		return root;
	}

	// A trace player's (LoadHistory's, LoadRepository's) readouts, slider, range labels and play and step buttons,
	// wired to its handlers. Gives the slider and the buttons, which the player shows only once it has data.
	public static List<GameObject> Player(Transform t, MonoBehaviour player, out Text filenamer, out Text statusSign, out Text readout, out Text retraceNotes, out Slider slider, out Text rangeStart, out Text rangeEnd, out Image playPauseSign)
	{
		filenamer = Make.Text("ListFile", t, "");
		statusSign = Make.Text("Status", t, "");
		readout = Make.Text("Readout", t, "");
		retraceNotes = Make.Text("Notes", t, "");
		slider = Make.Slider("Slider", t, 1f, 1f, 1f, player, "sliderChanged");
		rangeStart = Make.Text("RangeStart", t, "");
		rangeEnd = Make.Text("RangeEnd", t, "");
		Button play = Make.Button("PlayPause", t, "Play", player, "togglePlayHistory");
		playPauseSign = play.gameObject.AddComponent<Image>();
		Button back = Make.Button("StepBackward", t, "<", player, "stepBackward");
		Button forward = Make.Button("StepForward", t, ">", player, "stepForward");
		return new List<GameObject> { slider.gameObject, play.gameObject, back.gameObject, forward.gameObject };
	}

	static GameObject BuildPathSnake()
	{
		GameObject root = Make.Object("PathSnake", null);
		root.AddComponent<LineRenderer>().material = Make.Material();
		Make.Add<PathSnake>(root);
		return root;
	}

	static GameObject BuildPaintLayer()
	{
		GameObject root = Make.Object("PaintLayer", null);
		PaintBrush brush = Make.Add<PaintBrush>(root);
		brush.painterPrefab = Painter;
		brush.myColor = Color.yellow;
		return root;
	}

	static GameObject BuildPainter()
	{
		GameObject root = Make.Object("Painter", null);
		root.AddComponent<LineRenderer>();
		Make.Add<Painter>(root);
		return root;
	}

	static GameObject BuildListItem()
	{
		GameObject root = Make.Panel("ListItem", null, true);
		root.AddComponent<Button>();
		Make.Add<ItemController>(root).description = Make.Text("Description", root.transform, "");
		return root;
	}

	static GameObject BuildTalon()
	{
		GameObject root = Make.Object("Talon", null);
		root.tag = "Talon";
		Make.Add<TalonObject>(root);
		return root;
	}

	static GameObject BuildOutlineNode()
	{
		GameObject root = Make.Shape("OutlineNode", null);
		Make.Box(root, Vector3.zero, Vector3.one);
		Make.Add<NodeBase>(root).descriptor = Make.Label(" ", root.transform, "");
		return root;
	}
}
