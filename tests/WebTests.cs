/*
 * Checks the web build's document screens against a local file server rooted at the test folder's
 * "site" directory. The constructor starts the server, points EngineHost.AbsoluteURL at it and
 * registers scenes 2 and 3; Dispose undoes this, so every test runs against its own server. Each
 * test writes its documents first, then loads a scene and advances frames until a condition holds.
 * The three tests cover the document picker, the two outline viewers and their keys, and trace
 * loading in a WebGL player.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The web build's documents, asked by relative URLs of the stand-in document server over this test's folder.
public class WebTests : Fresh
{
	readonly StandInServer server;
	/// <summary>
	/// Initialized before the constructor body replaces the URL, so Dispose can put the previous
	/// value back for later tests.
	/// </summary>
	readonly string oldURL = EngineHost.AbsoluteURL;

	public WebTests()
	{
		server = new StandInServer(Path.Combine(Dir, "site"), 0);
		// With the trailing slash, a document name such as "8" can be appended straight onto the
		// server's base URL.
		EngineHost.AbsoluteURL = server.URL + "/";
		// Scenes must be registered before a test calls LoadScene with their numbers.
		EngineHost.RegisterScene(2, "Documents", WebScenes.Picker);
		EngineHost.RegisterScene(3, "2 - Display Screen", WebScenes.Outline);
	}

	public override void Dispose()
	{
		// Stops the server, then restores the URL, and leaves base cleanup until last.
		server.Dispose();
		EngineHost.AbsoluteURL = oldURL;
		base.Dispose();
	}

	/// <summary>
	/// Holds the key for exactly one frame, so scripts see the key as down during that frame; the
	/// release only takes effect on the next frame.
	/// </summary>
	static void Press(KeyCode key)
	{
		EngineHost.KeyDown(key);
		EngineHost.RunFrame();
		EngineHost.KeyUp(key);
	}

	static Text Tagged(string tag) { return GameObject.FindWithTag(tag).GetComponent<Text>(); }

	[Fact]
	public void TheListGivesOneButtonPerDocumentAButtonLoadsItsDocumentAndGoShowsItsOutline()
	{
		// Each tab-indented line nests under the line above it: Square sits under Shapes, and
		// Sides is a second top-level entry.
		Write("site/micro/6", "Shapes\t1\n\tSquare\t1\nSides\t1\n");
		Write("site/6", "[{\"contents\":\"Shapes.cs\",\"branchTypeAsString\":\"filepath\"},{\"contents\":\"Shapes\",\"branchTypeAsString\":\"namespace\"},"
			+ "{\"contents\":\"class Square\",\"branchTypeAsString\":\"class\"},{\"contents\":\"int Area()\",\"branchTypeAsString\":\"function\"}]");
		Write("site/7", "[{\"contents\":\"Empty.cs\",\"branchTypeAsString\":\"filepath\"}]");
		EngineHost.LoadScene(2);
		Transform list = GameObject.Find("DocumentList").GetComponent<LoadList>().parentTransform;
		// RunUntil returns false if the condition is never met, so the assert fails rather than
		// hangs; each button shows its number and the first entry's contents.
		Assert.True(EngineHost.RunUntil(() => list.childCount == 2));
		ItemController[] items = list.GetComponentsInChildren<ItemController>();
		Assert.Equal(new[] { "6 Shapes.cs", "7 Empty.cs" }, items.Select(i => i.itemURL + " " + i.description.text));
		// No Go button exists until a document has loaded.
		Assert.Null(GameObject.FindWithTag("GoButton"));
		EngineHost.RunFrame();

		items[0].GetComponent<Button>().onClick.Invoke();
		TalonObject talon = GameObject.FindWithTag("Talon").GetComponent<TalonObject>();
		Assert.True(EngineHost.RunUntil(() => talon.goButton.activeSelf));
		// site/6 holds four entries, and the readout reports Active Lines : 4.
		Assert.Equal("Namespace : Shapes\nClass : class Square\nParts : 1\nActive Lines : 4\n", Tagged("InfoText").text);
		Assert.False(talon.loadingSign.activeSelf);
		// The literal "null" is still a successful load: fullData becomes "null" and the loading
		// sign clears.
		Write("site/8", "null");
		talon.loadDataNow("8");
		Assert.True(EngineHost.RunUntil(() => talon.fullData == "null"));
		EngineHost.RunFrame();
		Assert.False(talon.loadingSign.activeSelf);

		// Nothing is written for 9, so the load fails, shows the error text and hides Go.
		talon.loadDataNow("9");
		Assert.True(EngineHost.RunUntil(() => Tagged("InfoText").text.StartsWith("Error")));
		Assert.Equal("Error: no document 9", Tagged("InfoText").text);
		Assert.False(talon.goButton.activeSelf);

		// Document 6 is loaded again so that Go is active before it is pressed.
		items[0].GetComponent<Button>().onClick.Invoke();
		Assert.True(EngineHost.RunUntil(() => talon.goButton.activeSelf));
		talon.goButton.GetComponent<Button>().onClick.Invoke();
		TalonLite lite = Object.FindObjectOfType<TalonLite>();
		Assert.True(EngineHost.RunUntil(() => lite.myBaseT.name == "namespace cylemex"));
		Assert.NotNull(lite.myBaseT.Find("Shapes/Square"));
		// The three Nodes match the three lines in site/micro/6.
		Assert.Equal("Name: \nNodes: 3 | Loaded Document:Shapes.cs", lite.listTextbox.text + " | " + lite.dataTextbox.text);
	}

	[Fact]
	public void OutlineViewersBuildTheDocumentsTreeWFiresAndQFollowsTheTerminalPath()
	{
		Write("site/micro/5", "Shapes\t1\n\tSquare\t1\n\t\tside\t1\n\t\tArea\t1\n\tCircle\t1\n");
		EngineHost.LoadScene(3);
		TalonLite lite = Object.FindObjectOfType<TalonLite>();
		TalonLiteClassView view = Object.FindObjectOfType<TalonLiteClassView>();
		Assert.True(EngineHost.RunUntil(() => lite.myBaseT.name == "namespace cylemex" && view.myBaseT.name == "namespace cylemex"));
		foreach (Transform b in new[] { lite.myBaseT, view.myBaseT })
		{
			Transform square = b.Find("Shapes/Square");
			Assert.Equal(new[] { "side", "Area" }, new[] { square.GetChild(1).name, square.GetChild(2).name });
			Assert.NotNull(b.Find("Shapes/Circle"));
			Assert.NotEqual(square.localPosition, b.Find("Shapes/Circle").localPosition);
		}
		Assert.Equal("Loaded Document:Unknown File Name", lite.dataTextbox.text);
		// Worked count: the five micro/5 lines are 9, 10, 9, 9 and 10 characters long, which gives
		// 47.
		Assert.Equal("Loaded Document:5 | Code Characters: 47", view.listTextbox.text + " | " + view.dataTextbox.text);
		Assert.Equal(new Vector3(0f, 10f, 0f), view.myBase.descriptor.transform.position);
		Assert.False(lite.fireButton.activeSelf || view.fireButton.activeSelf);

		// Circle is moved to the origin in both viewers; one W press must restore the laid-out
		// position in each.
		Vector3 laidOut = lite.myBaseT.Find("Shapes/Circle").localPosition;
		lite.myBaseT.Find("Shapes/Circle").localPosition = Vector3.zero;
		view.myBaseT.Find("Shapes/Circle").localPosition = Vector3.zero;
		Press(KeyCode.W);
		Assert.Equal(laidOut, lite.myBaseT.Find("Shapes/Circle").localPosition);
		Assert.Equal(laidOut, view.myBaseT.Find("Shapes/Circle").localPosition);

		Press(KeyCode.Q);
		// One exception for each viewer, each naming the terminal path, and no log line reporting
		// a start.
		Assert.Equal(2, EngineHost.Log.Count(l => l.StartsWith("Exception") && l.Contains("/Applications/Utilities/Terminal.app/Contents/MacOS/Terminal")));
		Assert.DoesNotContain("tried to start", EngineHost.Log);
	}

	[Fact]
	public void AWebPlayerListsTheTracesOfAFileAndFetchesOne()
	{
		Write("site/retrace/LightEstimateHack.cs.txt/run1.txt", "4 enter Area\n6 return\n");
		string source = Write("Shapes.cs", "class Square\n{\n\tint side;\n\tint Area()\n\t{\n\t\treturn side * side;\n\t}\n}\n");
		// The platform is set before scene 1 loads.
		EngineHost.Platform = RuntimePlatform.WebGLPlayer;
		Load(1);
		MicroscopeParserInternal parser = Object.FindObjectOfType<MicroscopeParserInternal>();
		parser.sourceInputField.text = source;
		parser.StartParsing();
		EngineHost.RunFrames(3);
		Object.FindObjectOfType<RetraceCommander>().SpawnRetracer();
		LoadHistory lh = Object.FindObjectOfType<LoadHistory>();
		lh.transform.Find("LoadList").GetComponent<Button>().onClick.Invoke();
		Assert.True(EngineHost.RunUntil(() => lh.dropMenu.options.Count > 0));
		Assert.Equal("retrace/LightEstimateHack.cs.txt/run1.txt", lh.dropMenu.options.Single().text);
		lh.transform.Find("LoadTrace").GetComponent<Button>().onClick.Invoke();
		Assert.True(EngineHost.RunUntil(() => lh.readout.text == "Entry 1 of 3"));
		Assert.Equal(2, lh.lineToNodeList.Count);
		// Both traced lines map to nodes that were hit.
		Assert.All(lh.lineToNodeList, t => Assert.True(t.GetComponent<Node>().hitCount > 0));

		// Stepping forward shows the second trace line's note and moves the selection onto its
		// node.
		lh.transform.Find("StepForward").GetComponent<Button>().onClick.Invoke();
		Assert.Equal("return", lh.retraceNotes.text);
		Assert.Equal(lh.lineToNodeList[1].position, Object.FindObjectOfType<Selection>().transform.position);
	}
}
