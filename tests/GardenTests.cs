using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The 3D garden of scene 0: a folder parsed into folder and file objects with trees of SimpleNodes, then picked,
// coloured, trimmed, marked and compared through the handlers the garden's buttons call.
public class GardenTests : Fresh
{
	const string Shapes = "class Square\n{\n\tint side;\n\tint Area()\n\t{\n\t\tfor (int i = 0; i < 2; i++)\n\t\t{\n\t\t\tside++;\n\t\t}\n\t\tside = Twice(side);\n\t\tSquare s = new Square();\n\t\tside = s.Twice(side);\n\t\treturn side;\n\t}\n\tint Twice(int a)\n\t{\n\t\treturn a * 2;\n\t}\n\tint Fact(int n)\n\t{\n\t\tn = Fact(n - 1);\n\t\treturn n;\n\t}\n}\n";
	const string Tool = "import asyncore\n\ndef serve():\n\tasyncore.loop()\n\treturn 1\n";
	static readonly string[] ShapesRoots = { "int Area()", "int Twice(int a)", "int Fact(int n)" };

	static MicroscopeParserInternal Parser { get { return Object.FindObjectOfType<MicroscopeParserInternal>(); } }
	static ClassReconstructor Cr { get { return Object.FindObjectOfType<ClassReconstructor>(); } }
	static SimpleNode[] Nodes { get { return Cr.nodes.Select(g => g.GetComponent<SimpleNode>()).ToArray(); } }

	// Scene 0 with p/Shapes.cs, p/sub/tool.py and the extra files (name, text) grown into the garden.
	void Garden(params string[] extra)
	{
		Write("p/Shapes.cs", Shapes);
		Write("p/sub/tool.py", Tool);
		for (int i = 0; i < extra.Length; i += 2)
		{
			Write("p/" + extra[i], extra[i + 1]);
		}
		Load(0);
		Grow(Path.Combine(Dir, "p"));
	}

	// The path typed into the source field, the Load button, frames until the garden is done.
	static void Grow(string path)
	{
		Parser.sourceInputField.text = path;
		Parser.StartParsing();
		Assert.True(EngineHost.RunUntil(() => Parser.statusMessage.text.StartsWith("Done!"), 5f));
	}

	static SimpleNode Root(string contents) { return Nodes.First(n => n.classMethodObject.contents == contents && n.CompareTag("Tree")); }
	static SimpleNode Line(string contents) { return Nodes.First(n => n.classMethodObject.contents == contents); }
	static string[] Roots(Transform t) { return t.GetComponentsInChildren<SimpleNode>().Where(n => n.CompareTag("Tree")).Select(n => n.classMethodObject.contents).ToArray(); }
	static FileMasterObject Doc(string name) { return Object.FindObjectsOfType<FileMasterObject>().First(f => f.filePath.EndsWith(name)); }
	static PositionDisplay Folder(string name) { return Object.FindObjectsOfType<PositionDisplay>().First(d => d.filePath.EndsWith(name)); }
	static Color Disk(SimpleNode n) { return n.diskBuilder.GetComponent<Renderer>().material.color; }
	static string[] Readouts(Selection s) { return new[] { s.dataTypeDisplay.text, s.infoDisplay.text, s.filePathDisplay.text }; }

	// Fire1 pressed over a world point, held for more frames while the pointer moves by drag, then released.
	static void Click(Vector3 world, int held = 0, Vector3 drag = default(Vector3))
	{
		EngineHost.MouseMove(Camera.main.WorldToScreenPoint(world));
		EngineHost.MouseDown(0);
		EngineHost.RunFrame();
		EngineHost.MouseMove(Camera.main.WorldToScreenPoint(world + drag));
		EngineHost.RunFrames(held);
		EngineHost.MouseUp(0);
		EngineHost.RunFrame();
	}

	static void NoErrors()
	{
		Assert.DoesNotContain(EngineHost.Log, l => l.Contains("Exception") || l.Contains("has no receiver"));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ParsingAFolderOrAFileWithLoadAllGrowsTheGarden(bool fromFile)
	{
		Write("p/Shapes.cs", Shapes);
		Write("p/sub/tool.py", Tool);
		Load(0);
		MicroscopeParserInternal mpi = Parser;
		mpi.loadAllFiles.isOn = fromFile;
		mpi.sourceInputField.text = Path.Combine(Dir, fromFile ? "p/Shapes.cs" : "p");
		mpi.StartParsing();
		EngineHost.RunFrame();
		Assert.Equal("Currently parsing: 0 of " + (fromFile ? 2 : 3) + " : tool.py", mpi.statusMessage.text);
		Assert.True(EngineHost.RunUntil(() => mpi.statusMessage.text.StartsWith("Done!"), 5f));

		Assert.Equal("Done! -- Files: 2 Trees:" + Cr.nodes.Count, mpi.statusMessage.text);
		Assert.Equal(new[] { "serve():" }, Roots(Doc("tool.py").transform));
		Assert.Equal(ShapesRoots, Roots(Doc("Shapes.cs").transform));
		// Area's calls grow Twice's tree under their lines, s.Twice through Square; Fact's call to itself stops at Fact.
		Assert.Equal("int Twice(int a)", Line("side = Twice(side)").transform.GetChild(1).GetComponent<SimpleNode>().classMethodObject.contents);
		Assert.Equal("int Twice(int a)", Line("side = s.Twice(side)").transform.GetChild(1).GetComponent<SimpleNode>().classMethodObject.contents);
		Assert.Same(Root("int Fact(int n)").transform, Line("n = Fact(n - 1)").recursionTransform);
		Assert.Contains(EngineHost.Log, l => l.Contains("Target Method found: Square.Twice"));
		NoErrors();
	}

	[Fact]
	public void TheParseCapAndEscapeStopTheQueue()
	{
		for (int i = 0; i < 11; i++)
		{
			Write("many/F" + i + ".cs", "class F" + i + "\n{\n\tvoid Run()\n\t{\n\t\tint x = 1;\n\t}\n}\n");
		}
		Load(0);
		Grow(Path.Combine(Dir, "many"));
		// The stored limit (10 without a licence) parses ten files; all eleven are laid out.
		Assert.Equal(10, Parser.Files.Count);
		Assert.Equal(11, Object.FindObjectsOfType<FileMasterObject>().Length);

		Load(0);
		Parser.sourceInputField.text = Path.Combine(Dir, "many");
		Parser.StartParsing();
		EngineHost.KeyDown(KeyCode.Escape);
		EngineHost.RunFrames(5);
		Assert.StartsWith("Currently parsing: 0 of 12", Parser.statusMessage.text);
		Assert.Empty(Parser.Files);
		Assert.Empty(Object.FindObjectsOfType<FileMasterObject>());
	}

	[Fact]
	public void SortFolderLaysOutFoldersAndFilesByWeightWithConnectorLines()
	{
		Write("p/Shapes.cs", Shapes);
		Write("p/sub/tool.py", Tool);
		Load(0);
		SortFolder sorter = Object.FindObjectOfType<SortFolder>();
		sorter.Generate(Path.Combine(Dir, "p"));

		// p weighs 1 + sub (1 + tool.py) + Shapes.cs = 4: slots from -4 * 5 / 2, two units for sub, one for Shapes.cs.
		Assert.Equal(new Vector3(0f, 1f, 0f), sorter.superRoot.position);
		Assert.Equal(new Vector3(-5f, 0f, -1f), Folder("sub").transform.localPosition);
		Assert.Equal(new Vector3(2.5f, 0f, -1f), Doc("Shapes.cs").transform.localPosition);
		// Each folder and file has its line mesh to the object it hangs from; the root's line is hidden.
		foreach (CWLineMesh line in new[] { Folder("sub").meLines, Doc("Shapes.cs").meLines, Doc("tool.py").meLines })
		{
			Bounds b = line.GetComponent<MeshFilter>().mesh.bounds;
			Vector3 end = line.transform.InverseTransformPoint(line.transform.parent.parent.position);
			Assert.Equal(end, Vector3.Max(b.min, Vector3.Min(b.max, end)));
		}
		Assert.False(sorter.superRoot.GetComponent<PositionDisplay>().meLines.gameObject.activeSelf);
	}

	[Fact]
	public void AnalyzingAFolderCountsItsFiles()
	{
		Write("p/a/tool.py", Tool);
		Write("p/Shapes.cs", Shapes);
		Write("p/a/b/README.md", "notes\n");
		Load(0);
		MicroscopeParserInternal mpi = Parser;
		mpi.sourceInputField.text = Path.Combine(Dir, "p");
		mpi.StartAnalyzing();
		Assert.Equal("Analysis Started, just a moment...", mpi.anaylizeSign.text);
		Assert.True(EngineHost.RunUntil(() => mpi.statusMessage.text.StartsWith("Done!"), 5f));
		// Four entries (Shapes.cs, tool.py, README.md and the empty end of the list), two source files.
		string[] sign = mpi.anaylizeSign.text.Split('\n');
		Assert.Equal(new[] { "Parsing Complete:", "4 Total Files Located", "0 Files Previously Analyzed", "4 Total Files Analyzed", "2 Source Code Logic Files Validated" }, sign.Take(5));
		// Both routes count each line read (25 of Shapes.cs, 6 of tool.py) and each part made.
		Assert.Equal(new[] { "31 Lines of Code Analyzed", "21 Unique Objects Found and cross-referenced" }, sign.Skip(5).Take(2));
		// README.md, listed first, is written out as an unknown file.
		Assert.Contains("Unrecognized file extension: md", File.ReadAllText(mpi.finalFileName));
		NoErrors();
	}

	[Fact]
	public void PickingFilesFoldersAndDisksFillsTheReadouts()
	{
		Garden();
		Selection sel = Object.FindObjectOfType<Selection>();
		FileMasterObject shapes = Doc("Shapes.cs");
		Click(shapes.transform.position);
		Assert.Equal(new[] { "File:", "Heavy Functions: 3", shapes.filePath }, Readouts(sel));
		Assert.True(sel.MicroscopeButton.activeSelf && sel.FileOpenButton.activeSelf);

		// Dragged, the file moves on the ground and its line to the folder follows.
		Click(shapes.transform.position, 1, new Vector3(8f, 0f, 0f));
		Assert.True(shapes.transform.position.x > 8f);
		Transform line = shapes.meLines.transform;
		Bounds b = line.GetComponent<MeshFilter>().mesh.bounds;
		Vector3 end = line.InverseTransformPoint(shapes.transform.parent.position);
		Assert.Equal(end, Vector3.Max(b.min, Vector3.Min(b.max, end)));

		Click(Folder("sub").transform.position);
		Assert.Equal(new[] { "Folder:", "Files: 1\nSubfolders: 0", Folder("sub").filePath }, Readouts(sel));

		// A disk selects its node; the info panel's Details button points the launcher at the node's file.
		SimpleNode serve = Root("serve():");
		Vector3 disk = serve.diskBuilder.GetComponent<MeshCollider>().bounds.center;
		Click(disk);
		Assert.Equal(new[] { "Node in File:", "serve():", Doc("tool.py").filePath }, Readouts(sel));
		sel.selInfo.UpdateInfo3D();
		Assert.Equal(Doc("tool.py").filePath, Parser.lifty.goHere);

		// With Ctrl held the picked node is dragged too: held still, it keeps its place on the ground.
		Vector3 from = serve.transform.position;
		EngineHost.KeyDown(KeyCode.LeftControl);
		Click(disk, 1);
		EngineHost.KeyUp(KeyCode.LeftControl);
		Assert.True(new Vector3(from.x, 1f, from.z) == serve.transform.position);

		// A press on empty ground clears the readouts and hides the two buttons.
		Click(new Vector3(40f, 0f, 40f));
		Assert.Equal(new[] { "", "<Nothing Selected>", "" }, Readouts(sel));
		Assert.False(sel.MicroscopeButton.activeSelf || sel.FileOpenButton.activeSelf);
		NoErrors();
	}

	[Fact]
	public void TheSelectedFileOpensAsAFileURLAndIn2D()
	{
		Garden();
		Selection sel = Object.FindObjectOfType<Selection>();
		Click(Doc("Shapes.cs").transform.position);
		string path = sel.filePathDisplay.text;
		sel.OpenFileSelected();
		Assert.StartsWith("file://", EngineHost.OpenedURLs.Last());
		Assert.EndsWith(path, EngineHost.OpenedURLs.Last());

		sel.AutoLoad2D();
		EngineHost.RunFrames(3);
		Assert.Equal(1, EngineHost.ActiveSceneIndex);
		Assert.Contains(Object.FindObjectsOfType<Node>(), n => n.cmo.contents == "int Area()");
	}

	[Fact]
	public void ColourModesPaintEveryNode()
	{
		Garden();
		ClassReconstructor cr = Cr;
		cr.colorGray();
		Assert.All(Nodes, n => Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), Disk(n)));
		cr.colorBasedOnFile();
		Assert.All(Nodes, n => Assert.Equal(cr.treeColors[n.treeOffset], Disk(n)));
		cr.ColorRed();
		Assert.All(Nodes, n => Assert.Equal(new Color(1f, 0.1f, 0.1f, 1f), Disk(n)));
		cr.ColorBlack();
		Assert.All(Nodes, n => Assert.Equal(new Color(0.1f, 0.1f, 0.1f, 1f), Disk(n)));
		// Heat runs from cyan (no loop) to magenta (the deepest loop).
		cr.colorBasedOnHeat();
		Assert.Equal(new Color(1f, 0f, 1f, 1f), Disk(Nodes.First(n => n.classMethodObject.contents.StartsWith("for"))));
		Assert.Equal(new Color(0f, 1f, 1f, 1f), Disk(Root("serve():")));
		// Every tree's function nodes take their function's colour on sleeve and sign, as Twice grown in Area does Twice's.
		cr.colorFunctions();
		Assert.All(Nodes.Where(n => n.classMethodObject.branchTypeAsString == "function"), n =>
		{
			Assert.NotEqual(Color.white, n.myFlatSign.color);
			Assert.Equal(Root(n.classMethodObject.contents).myFlatSign.color, n.transform.GetChild(0).GetChild(0).GetComponent<Renderer>().material.color);
		});
		NoErrors();
	}

	[Fact]
	public void HeatWithoutAnyLoopIsCyan()
	{
		Write("q/tool.py", Tool);
		Load(0);
		Grow(Path.Combine(Dir, "q"));
		Cr.colorBasedOnHeat();
		Assert.All(Nodes, n => Assert.Equal(new Color(0f, 1f, 1f, 1f), Disk(n)));
	}

	[Fact]
	public void TrimsHideLeafSignsUsedRootsAndShortTreesAndRecursionShows()
	{
		Garden("Main.cs", "class Program\n{\n\tvoid Main()\n\t{\n\t\tProgram p = new Program();\n\t\tSquare q = new Square();\n\t\tq.Fact(2);\n\t}\n}\n");
		ClassReconstructor cr = Cr;
		cr.trim3DTextByWeight();
		Assert.All(Nodes, n => Assert.Equal(n.transform.childCount > 1, n.mySign.gameObject.activeSelf));
		cr.untrim3DTextByWeight();
		Assert.All(Nodes, n => Assert.True(n.mySign.gameObject.activeSelf));

		CWRope link = Line("n = Fact(n - 1)").recursionRope;
		cr.ShowRecursion();
		Assert.True(link.gameObject.activeSelf);
		Assert.Equal(3, link.lineRenderer.positionCount);
		cr.HideRecursion();
		Assert.False(link.gameObject.activeSelf);

		// Twice is grown inside Area and Fact through q.Fact in Main (q declared after p), so their own trees go; then every tree under height 3.
		string[] roots = ShapesRoots.Concat(new[] { "serve():" }).ToArray();
		cr.trim3DForrest();
		Assert.Equal(new[] { true, false, false, true }, roots.Select(r => Root(r).gameObject.activeSelf));
		cr.Trim3DForrestByHeight();
		Assert.Equal(new[] { true, false, false, false }, roots.Select(r => Root(r).gameObject.activeSelf));
	}

	[Fact]
	public void MarkersFlagDeprecatedExploitableAndSlowLines()
	{
		Garden("Risky.cs", "class Risky\n{\n\tvoid Run()\n\t{\n\t\tx = Eval(a);\n\t\tt = File.ReadAllText(p);\n\t}\n}\n",
			"Old.java", "import java.util.Vector;\nclass Old {\n\tvoid keep() {\n\t\tv = new Vector();\n\t}\n}\n");
		ClassReconstructor cr = Cr;
		cr.LookForDeprecation();
		cr.LookForExploits();
		cr.LookForPerformance();
		Assert.Equal(new[] { "asyncore.loop()", "v = new Vector()", "v = new Vector()" }, Nodes.Where(n => n.feather.activeSelf).Select(n => n.classMethodObject.contents));
		Assert.Equal(new[] { "x = Eval(a)", "x = Eval(a)" }, Nodes.Where(n => n.exploit.activeSelf).Select(n => n.classMethodObject.contents));
		Assert.Equal(new[] { "t = File.ReadAllText(p)" }, Nodes.Where(n => n.performance.activeSelf).Select(n => n.classMethodObject.contents));
		cr.HideDeprecations();
		cr.HideExploits();
		cr.HidePerformance();
		Assert.DoesNotContain(Nodes, n => n.feather.activeSelf || n.exploit.activeSelf || n.performance.activeSelf);
	}

	[Fact]
	public void ComparingTwoFoldersDrawsRopesBetweenTheirFilesInSubfolders()
	{
		const string calc = "class Calc\n{\n\tint Add()\n\t{\n\t\treturn 1;\n\t}\n}\n";
		Write("a/sub/Calc.cs", calc);
		string calc2 = calc.Replace("return 1;", "return 1;\n\t}\n\tint Sub()\n\t{\n\t\treturn 2;");
		Write("b/sub/Calc.cs", calc2);
		Write("b/Extra.cs", calc.Replace("Calc", "Extra"));
		Write("c/Calc.cs", calc2);
		Load(0);
		Grow(Path.Combine(Dir, "a"));
		Grow(Path.Combine(Dir, "b"));
		Cr.showLinksBasedOnFile();
		// b's Calc.cs shows its own tree, not a's; the files parsed are b's.
		Assert.Equal(new[] { "int Add()", "int Sub()" }, Roots(Doc("b/sub/Calc.cs").transform));
		Assert.Equal(2, Parser.Files.Count);

		// Each rope arches up to 12.5 from a place in a to its counterpart in b.
		CWRope[] ropes = Object.FindObjectOfType<Medusa>().GetComponentsInChildren<CWRope>();
		Assert.NotEmpty(ropes);
		Assert.Contains(ropes, r => r.transform.position == Doc("a/sub/Calc.cs").transform.position);
		Assert.All(ropes, r => Assert.True(r.GetComponentsInChildren<MeshFilter>()[0].mesh.bounds.max.y > 12.5f));
		NoErrors();

		// The bigger folder first, then a smaller one like its subfolder (through Load All): each parse grows its own files once, no rope.
		Load(0);
		Grow(Path.Combine(Dir, "b"));
		Parser.loadAllFiles.isOn = true;
		Grow(Path.Combine(Dir, "c/Calc.cs"));
		Cr.showLinksBasedOnFile();
		Assert.Single(Parser.Files);
		Assert.Empty(Object.FindObjectOfType<Medusa>().GetComponentsInChildren<CWRope>());
	}

	[Fact]
	public void RedistributePutsEachFileBoxInItsOwnPlace()
	{
		Garden("a.py", Tool, "b.py", Tool, "c.py", Tool);
		Cr.redistributeNodes();
		Vector3[] at = Object.FindObjectsOfType<FileMasterObject>().Select(f => f.transform.position).ToArray();
		Assert.All(at, p => Assert.Single(at, q => Vector3.Distance(p, q) < 1f));
	}

	[Fact]
	public void TheOtherBuildExpandsFileObjectsSpreadsAndConnectsThem()
	{
		Garden();
		ClassReconstructor cr = Cr;
		// A second layout of the folder: a tap on a file with no tree yet grows it.
		Object.FindObjectOfType<SortFolder>().Generate(Path.Combine(Dir, "p"));
		FileMasterObject bare = Object.FindObjectsOfType<FileMasterObject>().Last(f => f.filePath.EndsWith("Shapes.cs"));
		bare.ExpandFromTap();
		Assert.Equal(ShapesRoots, Roots(bare.transform));

		cr.construct3DTreeBases(Parser.Files);
		SimpleNode[] built = Nodes.Where(n => n.transform.parent == null).ToArray();
		Assert.Equal(new[] { "serve():" }.Concat(ShapesRoots), built.Select(n => n.classMethodObject.contents));
		Assert.Equal(built.Length, built.Select(n => n.transform.position).Distinct().Count());
		// The file boxes are hidden once expanded; the four files still shown are chained by three ropes.
		Assert.Equal(3, Object.FindObjectsOfType<CWRope>().Count(r => r.transform.parent == null));

		cr.computerMode();
		Assert.False(Folder("sub").transform.GetChild(0).gameObject.activeSelf);
		Assert.False(Folder("sub").GetComponent<BoxCollider>().enabled);

		// A long rope, straight or sprayed, is split into chunks holding each of its 2999 segments once (4 sides of 6
		// vertices), each chunk with its collider.
		List<Vector3> path = Enumerable.Range(0, 3000).Select(i => new Vector3(i, 0f, 0f)).ToList();
		foreach (bool spray in new[] { false, true })
		{
			CWRope rope = Object.Instantiate(cr.ropePrefab);
			rope.useMeshCollider = true;
			if (spray) rope.setPointsSprayOut(path);
			else rope.setPoints(path);
			MeshFilter[] chunks = rope.GetComponentsInChildren<MeshFilter>();
			Assert.Equal(2, chunks.Length);
			Assert.Equal(2999 * 4 * 6, chunks.Sum(m => m.mesh.vertices.Length));
			Assert.All(chunks, m => Assert.Same(m.mesh, m.GetComponent<MeshCollider>().sharedMesh));
		}
		NoErrors();
	}
}
