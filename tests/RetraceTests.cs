/*
 * Parses a small Python or C source into scene 1, has the RetraceCommander write instrumented
 * copies or a gdb script, and replays trace files onto the parsed tree. Parsed must run first: it
 * parses the path over three frames and returns the commander. Replay then points that commander
 * at a trace, spawns a retracer and returns its LoadHistory one frame later. Tests check the
 * written files, the node each record lands on, hit counts, the selection, and the step, play and
 * de-duplicate controls.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RetraceTests : Fresh
{
	// Source lines: def add on 3, def twice on 7.
	const string Calc = "import os\n\ndef add(a, b):\n    return a + b\n\n\ndef twice(x):\n    y = add(x, x)\n    return y\n\nprint(twice(3))\n";
	// Source lines: add's '{' on 3, twice's on 6, main's on 11.
	const string CalcC = "#include <stdio.h>\nint add(int a, int b)\n{\n\treturn a + b;\n}\nint twice(int x) {\n\tint y = add(x, x);\n\treturn y;\n}\nint main()\n{\n\tprintf(\"%d\\n\", twice(3));\n\treturn 0;\n}\n";

	static RetraceCommander Parsed(string path)
	{
		Load(1);
		MicroscopeParserInternal parser = Object.FindObjectOfType<MicroscopeParserInternal>();
		parser.sourceInputField.text = path;
		parser.StartParsing();
		EngineHost.RunFrames(3);
		return Object.FindObjectOfType<RetraceCommander>();
	}

	static LoadHistory Replay(RetraceCommander rc, string tracePath)
	{
		// An empty path, as SampleTraceFromResourcesLoadsAndSteps passes, still yields a
		// LoadHistory that LoadOneHistory can fill.
		rc.RetraceFilePath.text = tracePath;
		rc.SpawnRetracer();
		EngineHost.RunFrame();
		return Object.FindObjectOfType<LoadHistory>();
	}

	static string[] Names(LoadHistory lh)
	{
		return lh.lineToNodeList.Select(t => t.name).ToArray();
	}

	static Node Selected()
	{
		return Object.FindObjectOfType<Selection>().selectedNode;
	}

	// Runs an instrumented copy with python3 and gives what it printed.
	static string RunPython(string copy)
	{
		Process run = Process.Start(new ProcessStartInfo("python3", "\"" + copy + "\"") { RedirectStandardOutput = true });
		// Waits at most ten seconds; a copy still running is killed before the assert fails.
		bool ended = run.WaitForExit(10000);
		if (!ended) run.Kill();
		Assert.True(ended);
		// Trim drops the line end that print adds, so twice(3) reads back as "6".
		return run.StandardOutput.ReadToEnd().Trim();
	}

	[Fact]
	public void InstrumentedPythonCopyRunsAndItsTraceReplaysOverTheTree()
	{
		RetraceCommander rc = Parsed(Write("calc.py", Calc));
		rc.AutoGenerate();
		string cache = Object.FindObjectOfType<MicroscopeParserInternal>().cacheFolder;
		// Single() requires exactly one module file, and its RETRACE_DATA_FOLDER must be the
		// cache's RetraceData folder.
		string module = File.ReadAllText(Directory.GetFiles(cache + "python").Single());
		Assert.Contains("RETRACE_DATA_FOLDER = \"" + cache + "RetraceData/\"", module);
		string copy = Directory.GetFiles(Dir, "calc_T_*.py").Single();
		Assert.Contains("def add(a, b):\n    TTTTT()\n    return a + b\n", File.ReadAllText(copy));

		Assert.Equal("6", RunPython(copy));
		// Records are "line name" in call order, numbered by the source's lines rather than the
		// shifted copy's: twice's first body line is 8 and add's is 4.
		Assert.Equal("8 twice\n4 add\n", File.ReadAllText(rc.RetraceFilePath.text));

		LoadHistory lh = Replay(rc, rc.RetraceFilePath.text);
		// add maps to the node under the call line "y = add(x, x)" inside twice, and the first
		// entry's node is selected.
		Assert.Equal(new[] { "twice(x):", "add(a, b):" }, Names(lh));
		Assert.Equal("y = add(x, x)", lh.lineToNodeList[1].parent.name);
		Assert.Equal("twice(x):", Selected().name);

		// A signature over two lines with annotated parameters gets the call in its body.
		rc = Parsed(Write("sig.py", "def add(a: int,\n        b: int) -> int:\n    return a + b\n\nprint(add(1, 2))\n"));
		rc.AutoGenerate();
		copy = Directory.GetFiles(Dir, "sig_T_*.py").Single();
		// The call goes after the line that ends the signature, not after the def line.
		Assert.Contains("        b: int) -> int:\n    TTTTT()\n    return a + b\n", File.ReadAllText(copy));
		Assert.Equal("3", RunPython(copy));
	}

	[Fact]
	public void CppSourceGetsAnInstrumentedCopyAndCSourceAGdbScript()
	{
		Write("calc.c", CalcC);
		RetraceCommander rc = Parsed(Write("calc.cpp", CalcC));
		rc.AutoGenerate();
		string cache = Object.FindObjectOfType<MicroscopeParserInternal>().cacheFolder;
		string copy = File.ReadAllText(Directory.GetFiles(cache, "calc.cppTTTTT*.txt").Single());
		string injection = Resources.Load<TextAsset>("RetraceInjection").text;
		Assert.StartsWith("//1. ", copy);
		// The copy opens with a "//1. " line, then the source path as a comment and the
		// RetraceInjection text, all before the source's own #include.
		Assert.Contains("\n// " + Path.Combine(Dir, "calc.cpp") + "\n\n" + injection + "\n\n#include", copy);
		// TTTTT(); goes on its own line after each opening brace, whether the brace sits on the
		// signature line (twice) or on the next line (add).
		Assert.Contains("int add(int a, int b)\n{\nTTTTT();\n\treturn a + b;\n}\nint twice(int x) {\nTTTTT();\n", copy);

		MicroscopeParserInternal parser = Object.FindObjectOfType<MicroscopeParserInternal>();
		parser.sourceInputField.text = Path.Combine(Dir, "calc.c");
		parser.StartParsing();
		EngineHost.RunFrames(3);
		rc.AutoGenerate();
		string script = File.ReadAllText(Path.Combine(cache, "calc.c.gdbscript"));
		// Breakpoints 1 to 3 are set for main, twice and add, each printing info threads and
		// continuing; a final continue closes the script.
		Assert.StartsWith("set width 0\nset height 0\nset verbose on\n\nbreak main\ncommands 1\n  info threads\n  continue\nend\n\nbreak twice\ncommands 2\n", script);
		Assert.EndsWith("break add\ncommands 3\n  info threads\n  continue\nend\n\n\ncontinue\n", script);
	}

	[Fact]
	public void ReplayStepsPlaysSnapsAndCountsHits()
	{
		RetraceCommander rc = Parsed(Write("calc.py", Calc));
		string trace = Write("run.txt", "recorded run\n8 twice\n4 add\n4 add\n\n8 twice\n");
		LoadHistory lh = Replay(rc, trace);
		Assert.False(rc.MainRetraceWindow.activeSelf);
		Assert.Equal(trace, PlayerPrefs.GetString("LastRetrace", ""));
		// The header and the blank line are dropped but the repeated add is kept, which leaves
		// four entries.
		Assert.Equal(4, lh.lines.Count);
		Assert.Equal("1", lh.RangeStart.text);
		Assert.Equal("twice", lh.retraceNotes.text);
		// twice and add each occur twice, so each node counts 2 hits, and so does twice's parent.
		Assert.Equal(2, lh.lineToNodeList[0].GetComponent<Node>().hitCount);
		Assert.Equal(2, lh.lineToNodeList[1].GetComponent<Node>().hitCount);
		Assert.Equal(2, lh.lineToNodeList[0].parent.GetComponent<Node>().hitCount);

		lh.snapMode.isOn = true;
		lh.stepForward();
		Transform add = lh.lineToNodeList[1];
		Assert.Same(add.GetComponent<Node>(), Selected());
		Assert.Same(add, Object.FindObjectOfType<ZoomToFocus>().rootObject);
		LineRenderer snake = lh.sneks[0].GetComponent<LineRenderer>();
		Assert.Equal(4, snake.positionCount);
		Assert.Equal(new Color(0, 1, 0), snake.startColor);

		lh.stepBackward();
		Assert.Equal("twice(x):", Selected().name);
		// Six frames of play end on the last entry, 4, which is twice.
		lh.togglePlayHistory();
		EngineHost.RunFrames(6);
		Assert.Equal(4, lh.slider.value);
		Assert.Equal("twice", lh.retraceNotes.text);

		// removeDups drops a record equal to the one before it: twice, add, add, twice becomes
		// twice, add, twice. So add's hits fall to 1 and the slider's maximum to 3.
		lh.removeDups();
		Assert.Equal(new[] { "8 twice", "4 add", "8 twice" }, lh.lines);
		Assert.Equal("Entry 1 of 3", lh.readout.text);
		Assert.Equal(1, lh.lineToNodeList[1].GetComponent<Node>().hitCount);
		Assert.Equal(3, lh.slider.maxValue);

		// The same retracer reading a gdb log and then this trace again reads the trace's plain records.
		lh.ThisRetraceFilePath = Write("run.gdb", "* 1    Thread 0x7ffff7dd2740 (LWP 1674) \"calc\" twice (x=3) at calc.py:8\n");
		lh.LoadLocalRetraceFile();
		Assert.Equal(new[] { "8 Thread: 0x7ffff7dd2740" }, lh.lines);
		lh.ThisRetraceFilePath = trace;
		// Back on the .txt, the four plain records return, so the format follows each file's name
		// at each load.
		lh.LoadLocalRetraceFile();
		Assert.Equal(4, lh.lines.Count);
	}

	[Fact]
	public void SampleTraceFromResourcesLoadsAndSteps()
	{
		// Before a file is parsed there are no nodes, and a step back stays on the first entry.
		Load(1);
		// With nothing parsed yet, a step back leaves the slider on entry 1.
		LoadHistory lh = Replay(Object.FindObjectOfType<RetraceCommander>(), "");
		lh.LoadOneHistory();
		lh.stepBackward();
		Assert.Equal(1, lh.slider.value);

		lh = Replay(Parsed(Write("calc.py", Calc)), "");
		lh.LoadOneHistory();
		Assert.Equal("Entry 1 of 5", lh.readout.text);
		Assert.Equal("1", lh.RangeStart.text);
		Assert.Equal(4, lh.lineToNodeList.Count);
		lh.stepForward();
		Assert.Equal("reachOutTwo", lh.retraceNotes.text);
		Assert.Same(lh.lineToNodeList[1].GetComponent<Node>(), Selected());
	}

	// A plain record "L comment" goes to the last part numbered at or below L - 1 (a C part is numbered by
	// its '{' or ';' line; a decimal L by its whole part); a gdb log (".gdb" in the name) keeps its "*"
	// thread rows as "line Thread: id" and its "%" rows under the last row's line and thread.
	[Theory]
	[InlineData("run.txt", "header\n4 a\n\n5 b\n", "int add(int a, int b)|return a + b", "a|b")]
	[InlineData("one.txt", "3 a", "#include <stdio.h>", "a")]
	[InlineData("end.txt", "20 z", "return 0", "z")]
	[InlineData("dec.txt", "4.5 a", "int add(int a, int b)", "a")]
	[InlineData("run.gdb", "Breakpoint 1, main () at calc.c:12\n  Id   Target Id                                Frame \n* 1    Thread 0x7ffff7dd2740 (LWP 1674) \"calcg\" main () at calc.c:12\n\n* 1    Thread 0x7ffff7dd2740 (LWP 1674) \"calcg\" twice (x=3) at calc.c:7\n% y=6\n* 1    Thread 0x7ffff7dd2740 (LWP 1674) \"calcg\" add (a=3, b=3) at calc.c:4\n",
		"int main()|int twice(int x)|int twice(int x)|int add(int a, int b)", "Thread: 0x7ffff7dd2740|Thread: 0x7ffff7dd2740|% y=6\t0x7ffff7dd2740|Thread: 0x7ffff7dd2740")]
	public void TraceRecordsGoToTheirNodes(string name, string trace, string nodes, string comments)
	{
		// Against CalcC, "4 a" looks at or below 3, where add's '{' is, and "5 b" looks at or
		// below 4, the ';' line "return a + b". "3 a" falls to the #include on 1, since add is
		// numbered 3 by its brace. "20 z" takes the last part, "return 0", and "4.5 a" reads as 4.
		// In the gdb log, calc.c:12 lands on main's brace on 11, calc.c:7 on twice's on 6 and
		// calc.c:4 on add; the "Breakpoint" and column-header rows give no record.
		LoadHistory lh = Replay(Parsed(Write("calc.c", CalcC)), Write(name, trace));
		Assert.Equal(nodes.Split('|'), Names(lh));
		Assert.Equal(comments.Split('|'), lh.lineToCommentList);
	}

	// Entry n shows disks 1 to n with the nth green; playing or stepping past the end stays on the last entry.
	[Fact]
	public void RepositoryShowsTheDisksUpToTheSlider()
	{
		Write("proj/Shapes.cs", "class Square\n{\n\tint Area()\n\t{\n\t\treturn 4;\n\t}\n\tint Twice(int a)\n\t{\n\t\treturn a * 2;\n\t}\n}\n");
		Load(0);
		MicroscopeParserInternal mpi = Object.FindObjectOfType<MicroscopeParserInternal>();
		mpi.sourceInputField.text = Path.Combine(Dir, "proj");
		mpi.StartParsing();
		EngineHost.RunFrames(40);
		GameObject[] disks = GameObject.FindGameObjectsWithTag("Disk");
		// Four Disk-tagged objects, one per entry of the repository history below.
		Assert.Equal(4, disks.Length);
		LoadRepository lr = GameObject.Find("Canvas").transform.Find("RepositoryPanel").GetComponent<LoadRepository>();
		lr.gameObject.SetActive(true);
		lr.startDownloadingData();
		Color green = new Color(0f, 1f, 0f);
		Assert.Equal("Entry 1 of 4", lr.readout.text);
		Assert.Equal("1", lr.RangeStart.text);
		Assert.Equal("4", lr.RangeEnd.text);
		Assert.Equal(new[] { true, false, false, false }, disks.Select(d => d.activeInHierarchy));
		Assert.Equal(green, disks[0].GetComponent<Renderer>().material.color);

		lr.stepForward();
		Assert.Equal("Entry 2 of 4", lr.readout.text);
		Assert.True(disks[1].activeInHierarchy);
		Assert.False(disks[2].activeInHierarchy);
		lr.togglePlayHistory();
		// Five frames of play reach entry 4; a further step stays there, with every disk shown and
		// only the last one green.
		EngineHost.RunFrames(5);
		Assert.Equal("Entry 4 of 4", lr.readout.text);
		lr.stepForward();
		Assert.Equal("Entry 4 of 4", lr.readout.text);
		Assert.All(disks, d => Assert.True(d.activeInHierarchy));
		Assert.Equal(green, disks[3].GetComponent<Renderer>().material.color);
		Assert.NotEqual(green, disks[2].GetComponent<Renderer>().material.color);
		lr.stepBackward();
		Assert.Equal("Entry 3 of 4", lr.readout.text);
		Assert.False(lr.isPlaying);
	}
}
