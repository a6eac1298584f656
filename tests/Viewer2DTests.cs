/*
 * Loads Shape.cs into scene 1 through Open, which keeps the parser, its ClassReconstructor and
 * that reconstructor's Selection in fields. The tests then work the tree through toolbar buttons,
 * key chords, mouse taps and the node menu, running frames after each input. Assertions read which
 * nodes are active, their positions, connector mesh bounds, colours and the info panel texts. N
 * finds a node by source text among active nodes, and LinesFollow rebuilds each shown connector to
 * prove the mesh already matched.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Scene 1, the 2D tree viewer: one parsed file shown as a tree of nodes that the user lays out, expands,
// selects, colours, trims and deletes.
public class Viewer2DTests : Fresh
{
	/// <summary>
	/// Seventeen lines: side is on 3, Area on 4 and Twice on 13. Area's return calls Twice, so
	/// Twice has one node under Shape and one inside Area.
	/// </summary>
	const string Source = "class Shape\n{\n\tint side;\n\tint Area()\n\t{\n\t\tint a = 0;\n\t\tfor (int i = 0; i < side; i++)\n\t\t{\n\t\t\ta += side;\n\t\t}\n\t\treturn Twice(a);\n\t}\n\tint Twice(int x)\n\t{\n\t\treturn x * 2;\n\t}\n}\n";

	ClassReconstructor cr;
	Selection sel;
	MicroscopeParserInternal parser;

	// Scene 1 with the file parsed through the source window's Load button.
	void Open(string text = Source, string name = "Shape.cs")
	{
		string path = Write(name, text);
		Load(1);
		parser = Object.FindObjectOfType<MicroscopeParserInternal>();
		cr = parser.reconstructor;
		sel = cr.selectorian;
		parser.sourceInputField.text = path;
		Click("Canvas/SourceWindow/Load");
		EngineHost.RunFrame();
	}

	// The first active node showing these contents (a function called from a line shows twice).
	Node N(string contents) { return cr.nodes.Select(g => g.GetComponent<Node>()).First(n => n.gameObject.activeInHierarchy && n.cmo.contents == contents); }

	static void Click(string path) { GameObject.Find(path).GetComponent<Button>().onClick.Invoke(); }

	static void Tool(string name) { Click("Canvas/Toolbar/" + name); }

	/// <summary>
	/// All keys go down in one frame and come up in the next, so a modifier is held while its arrow
	/// or letter is read.
	/// </summary>
	static void Keys(params KeyCode[] keys)
	{
		foreach (KeyCode k in keys) EngineHost.KeyDown(k);
		EngineHost.RunFrame();
		foreach (KeyCode k in keys) EngineHost.KeyUp(k);
		EngineHost.RunFrame();
	}

	// A press and release of the mouse on an object, as onMouseDown sees it through the camera.
	static void Tap(Transform target)
	{
		EngineHost.MouseMove(Camera.main.WorldToScreenPoint(target.position));
		EngineHost.MouseDown(0);
		EngineHost.RunFrame();
		EngineHost.MouseUp(0);
		EngineHost.RunFrame();
	}

	// Every shown connector is the one drawn afresh from where its node and parent are now.
	void LinesFollow()
	{
		foreach (Node n in cr.nodes.Select(g => g.GetComponent<Node>()).Where(n => n.gameObject.activeInHierarchy))
		{
			// Rebuilding must leave the bounds unchanged, so a connector still drawn from old
			// positions fails here.
			Bounds line = n.GetComponent<MeshFilter>().mesh.bounds;
			n.buildLineToParent2();
			Assert.Equal(line, n.GetComponent<MeshFilter>().mesh.bounds);
		}
	}

	static Color Colour(Node n) { return n.GetComponent<MeshRenderer>().material.color; }

	static void Near(Color expected, Color actual)
	{
		Assert.Equal(expected.r, actual.r, 2);
		Assert.Equal(expected.g, actual.g, 2);
		Assert.Equal(expected.b, actual.b, 2);
	}

	[Fact]
	public void SpacingSlidersLayOutTheTreeAndItsConnectors()
	{
		Open();
		cr.SliderHorizontalDistance.value = 300f;
		cr.SliderVerticalDistance.value = 30f;
		// The root sits at (0, 0, -10) whatever the spacing.
		Assert.Equal(new Vector3(0f, 0f, -10f), cr.nodes[0].transform.position);
		Node shape = N("Shape");
		// side weighs 1, Area 3 (its line, loop and call), Twice 1: the slots are centred on the class.
		Assert.Equal(new Vector3(300f, 60f, 0f), N("int side").transform.localPosition);
		Assert.Equal(new Vector3(300f, 0f, 0f), N("int Area()").transform.localPosition);
		// Shape's child 0 carries its text meshes, so its nodes are children 1 to 3, and child 3
		// is Twice.
		Assert.Equal(new Vector3(300f, -60f, 0f), shape.transform.GetChild(3).localPosition);
		// Area's connector leaves its parent, runs right and ends just left of Area.
		Bounds line = N("int Area()").GetComponent<MeshFilter>().mesh.bounds;
		Assert.Equal(-300f, line.min.x, 0);
		Assert.Equal(-5f, line.max.x, 0);
	}

	[Fact]
	public void CollapseAndExpandButtonsAndCtrlArrowsHideAndShowBranches()
	{
		Open();
		Node area = N("int Area()");
		GameObject loop = N("for (int i = 0; i < side; i++)").gameObject;
		GameObject body = N("a += side").gameObject;
		Tap(area.transform);
		// Collapse on Area hides the loop's body but keeps the loop. Ctrl+Left then hides the loop
		// too, and Expand brings back only one level.
		Tool("Collapse");
		LinesFollow();
		Assert.True(loop.activeSelf);
		Assert.False(body.activeSelf);
		Keys(KeyCode.LeftControl, KeyCode.LeftArrow);
		Assert.False(loop.activeSelf);
		Tool("Expand");
		Assert.True(loop.activeSelf);
		Assert.False(body.activeSelf);
		Keys(KeyCode.LeftControl, KeyCode.RightArrow);
		Assert.True(body.activeSelf);
		// ToggleAll hides Area's branch and a second press shows all of it; ToggleOne hides and
		// then restores, and Area stays selected throughout.
		Tool("ToggleAll");
		LinesFollow();
		Assert.False(loop.activeSelf);
		Tool("ToggleAll");
		Assert.True(body.activeInHierarchy);
		Tool("ToggleOne");
		Assert.False(body.activeSelf);
		Tool("ToggleOne");
		Assert.True(loop.activeSelf);
		Assert.Same(area, sel.selectedNode);
		// Alt+Right on the loop, whose body is hidden, shows the body and selects it.
		Tap(loop.transform);
		Assert.False(body.activeSelf);
		Keys(KeyCode.LeftAlt, KeyCode.RightArrow);
		Assert.True(body.activeSelf);
		Assert.Same(body.GetComponent<Node>(), sel.selectedNode);
	}

	[Fact]
	public void ClickArrowsFocusAndDiagnosticsFollowTheSelection()
	{
		Open();
		Node area = N("int Area()");
		Tap(area.transform);
		Assert.Same(area, sel.selectedNode);
		Assert.Equal(area.transform.position, sel.transform.position);
		// The info panel shows the contents plus a line end, "file, line", and "type:" with the
		// branch type.
		Assert.Equal("int Area()\n", GameObject.Find("Canvas/InfoPanel/Info").GetComponent<Text>().text);
		Assert.Equal("Shape.cs, " + area.cmo.lineNumber, GameObject.Find("Canvas/InfoPanel/Lineage").GetComponent<Text>().text);
		Assert.Equal("type:function", GameObject.Find("Canvas/InfoPanel/Type").GetComponent<Text>().text);
		// Alt+Down and Alt+Up move to the next and previous sibling, Alt+Right to the first child,
		// and Alt+Left back to the parent.
		Keys(KeyCode.LeftAlt, KeyCode.DownArrow);
		Assert.Equal("int Twice(int x)", sel.selectedNode.cmo.contents);
		Keys(KeyCode.LeftAlt, KeyCode.UpArrow);
		Assert.Same(area, sel.selectedNode);
		Keys(KeyCode.LeftAlt, KeyCode.RightArrow);
		Assert.Equal("int a = 0", sel.selectedNode.cmo.contents);
		Keys(KeyCode.LeftAlt, KeyCode.LeftArrow);
		Assert.Same(area, sel.selectedNode);
		Assert.Equal(area.transform.position, sel.transform.position);
		Keys(KeyCode.F);
		EngineHost.RunFrames(60);
		Assert.Equal(area.transform.position.x, Camera.main.transform.position.x, 1);
		Assert.Equal(area.transform.position.y, Camera.main.transform.position.y, 1);
		// Alt+P writes ids and weight into child 5 of every node's text holder, with Area's weight
		// of 3 as counted above; a second Alt+P clears them.
		Keys(KeyCode.LeftAlt, KeyCode.P);
		Assert.StartsWith("NodeID: " + area.cmo.nodeID + " ParentID: " + area.cmo.parentID + "\n>> weight: 3", area.transform.GetChild(0).GetChild(5).GetComponent<TextMesh>().text);
		Assert.StartsWith("NodeID: ", N("int a = 0").transform.GetChild(0).GetChild(5).GetComponent<TextMesh>().text);
		Keys(KeyCode.LeftAlt, KeyCode.P);
		Assert.Equal("", area.transform.GetChild(0).GetChild(5).GetComponent<TextMesh>().text);
	}

	[Fact]
	public void NodeMenuActsOnTheSelectedNode()
	{
		Open();
		Node area = N("int Area()");
		GameObject loop = N("for (int i = 0; i < side; i++)").gameObject;
		GameObject body = N("a += side").gameObject;
		Tap(area.transform);
		Tap(sel.transform.Find("Handle"));
		Dropdown menu = Object.FindObjectOfType<DropDownActivator>().myDrop;
		Assert.True(menu.gameObject.activeSelf);
		// Each choice runs, closes the menu and snaps its value back to 4, so 4 itself is never
		// chosen. Choices 0 to 3 fold and unfold Area's branches as the shown flags trace, 5
		// searches "Area", and 6 keeps only Area's path.
		int[] values = { 0, 1, 2, 3, 5, 6 };
		bool[] loopShown = { true, false, true, true, true, true };
		bool[] bodyShown = { false, false, false, true, true, true };
		for (int i = 0; i < values.Length; i++)
		{
			menu.value = values[i];
			Assert.Equal(4, menu.value);
			Assert.False(menu.gameObject.activeSelf);
			Assert.Equal(loopShown[i], loop.activeSelf);
			Assert.Equal(bodyShown[i], body.activeInHierarchy);
		}
		SearchClassMethods search = Object.FindObjectOfType<SearchClassMethods>();
		Assert.Equal(1, search.contents.childCount);
		Assert.Contains("Area", search.contents.GetChild(0).GetComponent<SearchListItemMethods>().SearchTermDisplay.text);
		// Child 1 of Shape is side, which is off Area's path and so hidden.
		Assert.False(N("Shape").transform.GetChild(1).gameObject.activeSelf);
		Assert.True(area.gameObject.activeInHierarchy);
	}

	[Fact]
	public void OnlyThisPathJoinsEachShownNodeToItsParent()
	{
		Open();
		Tap(N("return x * 2").transform);
		Tap(sel.transform.Find("Handle"));
		Object.FindObjectOfType<DropDownActivator>().myDrop.value = 6;
		Assert.Equal(6, cr.nodes.Count(g => g.activeInHierarchy));
		LinesFollow();
	}

	[Fact]
	public void ColourModesPaintTheNodes()
	{
		Open();
		Node shape = N("Shape"), area = N("int Area()"), first = N("int a = 0"), loop = N("for (int i = 0; i < side; i++)"), body = N("a += side");
		// Function colouring leaves the class white and gives a function's lines the function's
		// colour; call stack colouring gives the loop body its function's colour.
		Tool("colorFunctions");
		Near(Color.white, Colour(shape));
		Near(Colour(area), Colour(first));
		Assert.NotEqual(Color.white, Colour(area));
		Tool("colorCallStack");
		Near(new Color(254f / 255f, 1f / 255f, 2f / 255f), Colour(shape));
		Near(Colour(area), Colour(body));
		Tool("colorHeat");
		Near(new Color(150f / 255f, 150f / 255f, 150f / 255f), Colour(area));
		Near(new Color(0f, 88f / 255f, 167f / 255f), Colour(loop));
		Near(Colour(loop), Colour(body));
		// Hit counts are set by hand before history colouring; TrimHistory then hides Shape, whose
		// count was not set, and recolours the rest.
		area.hitCount = 10;
		loop.hitCount = 3;
		body.hitCount = 8;
		Tool("colorHistory");
		Near(new Color(0.5f, 1f, 1f), Colour(shape));
		Near(new Color(0.3f, 0.5f, 0f), Colour(loop));
		Tool("TrimHistory");
		Assert.False(shape.gameObject.activeSelf);
		Near(new Color(0.3f, 1f, 0f), Colour(loop));
		Near(new Color(1f, 0.2f, 0f), Colour(body));
	}

	[Fact]
	public void TrimsHideAndUntrimShowsAgain()
	{
		Open();
		Node area = N("int Area()");
		Node[] twice = cr.nodes.Select(g => g.GetComponent<Node>()).Where(n => n.cmo.contents == "int Twice(int x)").ToArray();
		Tool("trim2DTree");
		// The call inside Area is dropped; the declarations under the class stay.
		Assert.False(twice[0].gameObject.activeSelf);
		Assert.True(twice[1].gameObject.activeSelf);
		Assert.True(area.gameObject.activeSelf);
		Tool("untrim2DTree");
		Assert.All(cr.nodes, g => Assert.True(g.activeSelf));
		// functions2DTree hides side and "int a = 0", while both Twice nodes stay shown.
		Tool("functions2DTree");
		Assert.False(N("Shape").transform.GetChild(1).gameObject.activeSelf);
		Assert.False(N("int Area()").transform.GetChild(1).gameObject.activeSelf);
		Assert.All(twice, n => Assert.True(n.gameObject.activeInHierarchy));
		Tool("untrim2DTree");
		Click("Canvas/Toolbar/Search");
		SearchClassMethods search = Object.FindObjectOfType<SearchClassMethods>();
		search.searchTerms.text = "a += side";
		Click("Canvas/SearchPanel/Search");
		// Only the hit "a += side" and its five ancestors stay active.
		Tool("functionsShowOnlySearchResults");
		Assert.True(N("a += side").gameObject.activeInHierarchy);
		Assert.Equal(6, cr.nodes.Count(g => g.activeSelf));
	}

	[Fact]
	public void DeleteHidesTheSelectedBranchAndSelectsTheNextSibling()
	{
		Open();
		Node area = N("int Area()");
		Tap(area.transform);
		// Delete hides Area and moves the selection, its marker and the info panel to the next
		// sibling, Twice.
		Tool("Delete");
		Assert.False(area.gameObject.activeSelf);
		Assert.Equal("int Twice(int x)", sel.selectedNode.cmo.contents);
		Assert.Equal(sel.selectedNode.transform.position, sel.transform.position);
		Assert.Equal("int Twice(int x)\n", GameObject.Find("Canvas/InfoPanel/Info").GetComponent<Text>().text);
	}

	[Fact]
	public void DeletingAnOnlyChildSelectsItsParentAndDeletingTheRootSelectsNothing()
	{
		Open();
		Node twice = N("Shape").transform.GetChild(3).GetComponent<Node>();
		// Child 1 of Twice is its only line, "return x * 2"; deleting it selects Twice.
		Tap(twice.transform.GetChild(1));
		Tool("Delete");
		Assert.Same(twice, sel.selectedNode);
		// The root is selected by assignment, not by a tap, and deleting it leaves no selection.
		sel.selectedNode = cr.nodes[0].GetComponent<Node>();
		Tool("Delete");
		Assert.Null(sel.selectedNode);
		Assert.False(cr.nodes[0].activeSelf);
	}

	[Fact]
	public void ReloadReplacesTheTreeWithTheFileAsItIsNow()
	{
		Open();
		GameObject oldRoot = cr.nodes[0];
		Tap(N("int Area()").transform);
		// Reload reads the changed file: a fresh root replaces the old one, which is deactivated.
		File.WriteAllText(parser.sourceInputField.text, Source.Replace("Twice", "Double"));
		Tool("Reload");
		Assert.False(oldRoot.activeSelf);
		Assert.NotSame(oldRoot, cr.nodes[0]);
		Assert.True(N("int Double(int x)").gameObject.activeInHierarchy);
		// The Source tool opens the source window, and its Load replaces the tree with another
		// file.
		Tool("Source");
		parser.sourceInputField.text = Write("Other.cs", "class Other\n{\n}\n");
		Click("Canvas/SourceWindow/Load");
		Assert.Equal("Other.cs", cr.nodes[0].GetComponent<Node>().cmo.contents);
	}

	[Fact]
	public void AStoredAutoLoadPathIsParsedAtStartOnce()
	{
		// The AutoLoad path is parsed when the scene starts and then cleared to "", so a later
		// start does not parse it again.
		PlayerPrefs.SetString("AutoLoad", Write("Shape.cs", Source));
		Load(1);
		cr = Object.FindObjectOfType<ClassReconstructor>();
		Assert.Equal("Shape.cs", cr.nodes[0].GetComponent<Node>().cmo.contents);
		Assert.Equal("", PlayerPrefs.GetString("AutoLoad", "x"));
	}

	[Fact]
	public void NewCheckinCountsUpAndParsesAgainAndCleaningReadsTheFile()
	{
		Open();
		GameObject oldRoot = cr.nodes[0];
		// A fresh check-in stores 0 under checkin and rebuilds the tree from the same file.
		parser.BumpVersionAndRetokenize();
		Assert.Equal(0, PlayerPrefs.GetInt("checkin", -1));
		Assert.NotSame(oldRoot, cr.nodes[0]);
		Assert.Equal("Shape.cs", cr.nodes[0].GetComponent<Node>().cmo.contents);
		int lines = int.Parse(new Cleaner().stats());
		parser.StartCleaning();
		// The file's 17 line ends, and the one the reader adds after the last line.
		Assert.Equal(lines + 18, int.Parse(new Cleaner().stats()));
	}

	[Fact]
	public void JsonLoadersBuildTheTreeFromTheResourceFile()
	{
		// Both JSON loaders fill their nodes on their first frame. Each gives seven nodes: the
		// seventh, "touchSky();", is parented to the sixth, and the root is at (0, 0, -10).
		ClassReconstructorSimple simple = Make.Add<ClassReconstructorSimple>(new GameObject("Simple"));
		simple.node = Prefabs.Node;
		XMLImportTest import = Make.Add<XMLImportTest>(new GameObject("Import"));
		import.node = Prefabs.Node;
		EngineHost.RunFrame();
		foreach (var nodes in new[] { simple.nodes, import.nodes })
		{
			Assert.Equal(7, nodes.Count);
			Assert.Equal("touchSky();", nodes[6].transform.GetChild(0).GetComponent<TextMesh>().text);
			Assert.Same(nodes[5].transform, nodes[6].transform.parent);
			Assert.Equal(new Vector3(0f, 0f, -10f), nodes[0].transform.position);
		}
		ClassReconstructor cr = Make.Add<ClassReconstructor>(new GameObject("Reconstructor"));
		cr.loadNow();
		Assert.Equal("reachOut", cr.parts[5].simpleFunctionName);
	}

	[Fact]
	public void ShapesFollowTheNodeKind()
	{
		Open();
		Node loop = N("for (int i = 0; i < side; i++)"), area = N("int Area()"), line = N("int a = 0");
		// A loop shows only its circle, a function shows the classRoundRect, and a plain line
		// shows neither.
		Assert.True(loop.loopCircle.activeSelf);
		Assert.False(loop.functionCylinder.activeSelf);
		Assert.False(loop.classRoundRect.activeSelf);
		Assert.True(area.classRoundRect.activeSelf);
		Assert.False(area.loopCircle.activeSelf);
		Assert.False(line.loopCircle.activeSelf || line.classRoundRect.activeSelf);
	}

	[Fact]
	public void SimplifyLeavesCalledFunctionsOutOfTheirClassAtTheNextBuild()
	{
		Open();
		Assert.Equal(4, N("Shape").transform.childCount);
		// ToggleSimplify takes effect at the next build: after Reload, Shape keeps child 0, side
		// and Area but no longer Twice.
		Tool("ToggleSimplify");
		Tool("Reload");
		Assert.Equal(3, N("Shape").transform.childCount);
	}

	[Fact]
	public void DefinesAreHiddenAgainAfterAnUntrim()
	{
		// The define line makes a preprocessor node; untrim shows it, and HideDefinesRecursively
		// from the root hides it again.
		Open("#define SIZE 4\n" + Source);
		Tool("untrim2DTree");
		GameObject define = cr.nodes.First(g => g.GetComponent<Node>().cmo.branchTypeAsString == "preprocessor");
		Assert.True(define.activeSelf);
		cr.HideDefinesRecursively(cr.nodes[0]);
		Assert.False(define.activeSelf);
	}

	[Fact]
	public void TrimKeepsARootFunctionThatIsAlsoInUse()
	{
		// A saved tree whose root is a function that also appears inside a function.
		string json = "[{\"nodeID\":0,\"parentID\":-1,\"branchTypeAsString\":\"function\",\"contents\":\"void f()\",\"simpleFunctionName\":\"f\",\"lineage\":\"\",\"childNodeIDs\":[1]},"
			+ "{\"nodeID\":1,\"parentID\":0,\"branchTypeAsString\":\"function\",\"contents\":\"void f()\",\"simpleFunctionName\":\"f\",\"lineage\":\"\",\"childNodeIDs\":[]}]";
		// The .cwx file holds the saved JSON tree above, and after trimming its root f stays
		// active.
		Open(json, "Saved.cwx");
		Tool("trim2DTree");
		Assert.True(cr.nodes[0].activeSelf);
	}
}
