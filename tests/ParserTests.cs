using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ParserTests : Fresh
{
	const string CSharp = "using System;\nnamespace Shop\n{\n\tpublic class Cart\n\t{\n\t\tint count;\n\t\tpublic void Add(int n)\n\t\t{\n\t\t\tcount += n;\n\t\t\tLog();\n\t\t}\n\t\tvoid Log()\n\t\t{\n\t\t\tConsole.WriteLine(count);\n\t\t}\n\t}\n}\n";
	const string Defines = "#define EXTRA\nclass Box\n{\n#ifdef FAST\n\tvoid Quick()\n\t{\n\t\tgo();\n\t}\n#else\n\tvoid Slow()\n\t{\n\t\tgo();\n\t}\n#endif\n};\n";

	static MicroscopeParserInternal Parser { get { return Object.FindObjectOfType<MicroscopeParserInternal>(); } }
	static ClassReconstructor Viewer { get { return Object.FindObjectOfType<ClassReconstructor>(); } }

	// Types the path into the source field and presses Return there, as a user of the 2D viewer does.
	static void Enter(string path)
	{
		Parser.sourceInputField.text = path;
		EventSystem.current.SetSelectedGameObject(Parser.sourceInputField.gameObject);
		EngineHost.KeyDown(KeyCode.Return);
		EngineHost.RunFrame();
		EngineHost.KeyUp(KeyCode.Return);
	}

	// The list the viewers read: a tree, every part on the file.
	static void AssertViewable(List<ClassMethodObject> parts, string path)
	{
		AssertTree(parts);
		Assert.Contains(parts[0].contents, path);
		Assert.All(parts, p => Assert.Equal(path, p.filePath));
	}

	// Root first with no parent, index == nodeID, every part but the root the child of the one part it
	// names as its parent.
	static void AssertTree(List<ClassMethodObject> parts)
	{
		Assert.Equal(-1, parts[0].parentID);
		Assert.All(parts, p => Assert.Equal(parts.IndexOf(p), p.nodeID));
		Assert.All(parts, p => Assert.All(p.childNodeIDs, c => Assert.Equal(p.nodeID, parts[c].parentID)));
		Assert.Equal(parts.Count - 1, parts.SelectMany(p => p.childNodeIDs).Distinct().Count());
	}

	// The tree as its child lists give it, "part(child, child)", a call as ">" and the function it links to.
	static string Shape(List<ClassMethodObject> parts, int id = 0)
	{
		ClassMethodObject part = parts[id];
		string calls = string.Concat(part.calloutIDs.Select(c => ">" + parts[c].simpleFunctionName.Trim()));
		return part.contents + calls + (part.childNodeIDs.Count == 0 ? "" : "(" + string.Join(", ", part.childNodeIDs.Select(c => Shape(parts, c))) + ")");
	}

	static string[] Functions(List<ClassMethodObject> parts)
	{
		return parts.Where(p => p.branchTypeAsString == "function").Select(p => p.simpleFunctionName.Trim()).ToArray();
	}

	// Includes, defines and other directives are one line each; a class after other parts goes under
	// "global", one in an unnamed namespace does not; a template's "class T" makes no class; statements
	// outside a class are lines that link calls; Python's empty "[]" and "{}" end no line, a list's line
	// holds its elements, and what follows a list on its line stands beside it.
	[Theory]
	[InlineData("Cart.cs", CSharp, "Add,Log", "Cart.cs(Shop(Cart(int count, public void Add(int n)>Log(count += n, Log()>Log), void Log()(Console.WriteLine(count)))))")]
	[InlineData("Cart.java", "package shop;\nimport java.util.Vector;\nclass Cart {\n\tint count;\n\tvoid add(int n) {\n\t\tcount += n;\n\t\tlog();\n\t}\n\tvoid log() {\n\t\tSystem.out.println(count);\n\t}\n}\n", "add,log", "Cart.java(package shop, import java.util.Vector, global(Cart(int count, void add(int n)>log(count += n, log()>log), void log()(System.out.println(count)))))")]
	[InlineData("box.cpp", "#define MAX 3\nclass Box\n{\n\tvoid Run()\n\t{\n\t\tgo();\n\t}\n};\n", "Run", "box.cpp(#define MAX 3, global(Box(void Run()(go()))), , MAX)")]
	[InlineData("hidden.cpp", "#pragma once\nnamespace\n{\n\tclass Box\n\t{\n\t\tvoid Run()\n\t\t{\n\t\t\tgo();\n\t\t}\n\t};\n}\ntemplate<class T>\nT biggest(T a, T b)\n{\n\treturn a;\n}\n", "Run,biggest", "hidden.cpp(#pragma once, (Box(void Run()(go())), ), template<class T> T biggest(T a, T b)(return a))")]
	[InlineData("calc.c", "#include <stdio.h>\n#include <string.h>\nint add(int a, int b) {\n\treturn a + b;\n}\nint twice(int x) {\n\treturn add(x, x);\n}\nint main() {\n\tprintf(\"%d\", twice(2));\n\treturn 0;\n}\n", "add,twice,main", "calc.c(#include <stdio.h>, #include <string.h>, int add(int a, int b)(return a + b), int twice(int x)>add(return add(x, x)>add), int main()(printf(\"%d\", twice(2)), return 0))")]
	[InlineData("cart.py", "import os\n\ndef add(n):\n    total = n + 1\n    log(total)\n\ndef log(t):\n    print(t)\n", "add,log", "cart.py(import os, add(n):(total = n + 1, log(total)), log(t):(print(t)))")]
	[InlineData("stack.py", "import asyncore\n\nclass Stack:\n    def __init__(self):\n        self.items = []\n        self.seen = {}\n        self.size = 0\n", "__init__", "stack.py(import asyncore, global(Stack(__init__(self):(self.items = [], self.seen =, self.size = 0))))")]
	[InlineData("list.py", "def build():\n    x = [\n        1,\n        2\n    ]\n    y = [3,\n        4]\n    z = x[0] + x[1]  \n    return len(x)\n", "build", "list.py(build():(x =(1,, 2), y =(3,, 4), z = x(0), + x(1), return len(x)))")]
	public void ViewerShowsTheFilesParts(string name, string text, string functions, string shape)
	{
		Load(1);
		string path = Write(name, text);
		Enter(path);
		List<ClassMethodObject> parts = Viewer.parts;
		AssertViewable(parts, path);
		Assert.Equal(shape, Shape(parts));
		// Each line and define part carries the number of the line it stands on; includes and imports are defines.
		Assert.All(parts.Where(p => p.branchTypeAsString == "line" || p.branchTypeAsString == "define"), p => Assert.Contains(p.contents, text.Split('\n')[p.lineNumber - 1]));
		Assert.All(parts.Where(p => p.contents.StartsWith("#") || p.contents.StartsWith("import ")), p => Assert.Equal("define", p.branchTypeAsString));
		Assert.Equal(functions.Split(','), Functions(parts));
		// No namespace, "global" neither, heads a lineage: a part in a class's method has the class and the method.
		Assert.All(parts.Where(p => !string.IsNullOrEmpty(p.lineage)), p => Assert.DoesNotContain(p.lineage.Split('.')[0], parts.Where(c => c.branchTypeAsString == "namespace").Select(c => c.contents)));
		Assert.NotEmpty(Viewer.nodes);
		Assert.False(Parser.FileError.gameObject.activeSelf);
	}

	// The plain-text route (.xxx) takes an unnamed namespace, and a template's "class T" makes no class.
	[Fact]
	public void PlainTextRouteTakesUnnamedNamespacesAndTemplates()
	{
		Load(1);
		Enter(Write("hidden.xxx", "namespace\n{\n\tclass Box\n\t{\n\t\tvoid Run()\n\t\t{\n\t\t\tgo();\n\t\t}\n\t};\n}\ntemplate<class T>\nT biggest(T a, T b)\n{\n\treturn a;\n}\n"));
		List<ClassMethodObject> parts = Viewer.parts;
		Assert.Equal("namespace", parts[1].branchTypeAsString);
		Assert.Equal(new[] { "Box" }, parts.Where(p => p.branchTypeAsString == "class").Select(p => p.contents));
	}

	[Fact]
	public void SavedPartsLoadAsTheyWere()
	{
		Load(1);
		string path = Write("Cart.cwx", JsonConvert.SerializeObject(new[] {
			new ClassMethodObject { nodeID = 0, contents = "Cart.cs", filePath = "/src/Cart.cs", childNodeIDs = new List<int> { 1 } },
			new ClassMethodObject { nodeID = 1, parentID = 0, contents = "void Run()", simpleFunctionName = "Run", branchTypeAsString = "function", filePath = "/src/Cart.cs" } }));
		Enter(path);
		Assert.Equal(new[] { "Run" }, Functions(Viewer.parts));
		Assert.Equal(path, Parser.Files.Last().cacheFilePath);
	}

	[Fact]
	public void BadPathsShowTheirError()
	{
		Load(1);
		Enter(Path.Combine(Dir, "none.cs"));
		Assert.Equal("Error: File Not Found", Parser.FileError.text);
		Enter(Write("notes.txt", "hello"));
		Assert.Equal("Error: Unknown File Type:txt", Parser.FileError.text);
		Assert.True(Parser.FileError.gameObject.activeSelf);
	}

	[Fact]
	public void FolderParsesUpToTheCap()
	{
		PlayerPrefs.SetInt("RegistrationParserMax", 2);
		Load(0);
		Write("repo/Cart.cs", CSharp);
		Write("repo/a.py", "def a(n):\n    print(n)\n");
		Write("repo/b.py", "def b(n):\n    print(n)\n");
		Parser.sourceInputField.text = Path.Combine(Dir, "repo");
		Parser.StartParsing();
		Assert.True(EngineHost.RunUntil(() => Parser.currentFileOffset == -1));
		Assert.Equal(new[] { "Cart.cs", "a.py" }, Parser.Files.Select(f => f.ShortFileName));
		List<ClassMethodObject> parts = JsonConvert.DeserializeObject<List<ClassMethodObject>>(Parser.Files[1].json());
		AssertViewable(parts, Parser.Files[1].FilePath);
		Assert.Equal(new[] { "a" }, Functions(parts));
		EngineHost.RunFrames(5);
		Assert.StartsWith("Done!", Parser.statusMessage.text);
	}

	[Fact]
	public void DefinesPanelChoosesWhatIsParsed()
	{
		Load(1);
		string path = Write("box.cpp", Defines);
		Enter(path);
		Assert.Equal(new[] { "Slow" }, Functions(Viewer.parts));
		Assert.Contains("FAST", Viewer.AllDefines);
		Assert.Contains("EXTRA", Viewer.AllDefines);
		GameObject.Find("Defines").GetComponent<Button>().onClick.Invoke();
		DefinesDisplay panel = Object.FindObjectOfType<DefinesDisplay>();
		DefinesListItem fast = panel.definesListItems.Single(d => d.searchTerm == "FAST");
		fast.invisibleButton.GetComponent<Button>().onClick.Invoke();
		Assert.Equal("FAST", PlayerPrefs.GetString("ActiveDefines", ""));
		GameObject.Find("Reload").GetComponent<Button>().onClick.Invoke();
		Assert.Equal(new[] { "Quick" }, Functions(Viewer.parts));
		fast.visibleButton.GetComponent<Button>().onClick.Invoke();
		Assert.Equal("", PlayerPrefs.GetString("ActiveDefines", ""));
	}

	[Fact]
	public void CleanerAndTokenizerKeepLiteralsWhole()
	{
		Assert.Equal("a = \"x // y /* z */\"; \n b = '/'; \nc;", new Cleaner().cleanText("a = \"x // y /* z */\"; /*note\n*/ b = '/'; // tail\nc;"));
		Assert.Equal("x = \"a // b\";", new Cleaner().cleanText("x = /* n */\"a // b\";"));
		Assert.Equal("<b> </b><SCRIPT>      </SCRIPT><i>  </i>", new Cleaner().cleanHTML("<b>x</b><SCRIPT>var a;</SCRIPT><i>hi</i>"));
		// A quoted literal is one token with its quotes; a triple-quoted one ends where it closes.
		List<string> tokens = MicroscopeParser.tools.PartsList("x = 'a' + b;\ns = \"\"\"doc\"\"\" + f(1)");
		Assert.Equal(new[] { "x", "=", "'a'", "+", "b", ";", "s", "=" }, tokens.Take(8));
		Assert.Equal(new[] { "+", "f", "(", "1", ")" }, tokens.Skip(9));
	}

	[Fact]
	public void PhpParserFillsAndWritesItsParts()
	{
		string path = Write("shop.php", "<?php\nclass Cart {\n\tfunction add($n) {\n\t\t$this->log($n);\n\t}\n\tfunction log($n) {\n\t\techo $n;\n\t}\n}\n");
		ParserPHP php = new ParserPHP(path, Dir, Path.Combine(Dir, "out.json"));
		php.TreeBuilder(File.ReadAllText(path));
		Assert.Equal(new[] { "add", "log" }, Functions(php.methods));
		Assert.Equal(new[] { php.methods.Single(m => m.simpleFunctionName == "log").nodeID }, php.methods.Single(m => m.simpleFunctionName == "add").calloutIDs);
		Assert.Equal(php.methods.Count, JsonConvert.DeserializeObject<List<ClassMethodObject>>(File.ReadAllText(Path.Combine(Dir, "out.json"))).Count);
	}

	// A function, a statement, a class and a call outside them: each part stands once, under its real
	// parent; comments are no code, and a class is named by its own name.
	[Fact]
	public void PhpParserGivesTheFilesTree()
	{
		string path = Write("till.php", "<?php\n// it's the total {\nfunction total($a) { return $a + 1; } // ends }\n/* don't } */\n# it's\n$class = 1;\nfinal class Till extends Base implements Shop { function pay() { return total(2); } }\necho total(3);\n");
		ParserPHP php = new ParserPHP(path, Dir, Path.Combine(Dir, "out.json"));
		php.TreeBuilder(File.ReadAllText(path));
		AssertTree(php.methods);
		Assert.Equal("till.php(<?php function total($a)(return $a + 1), $class = 1, global(Till(function pay()>total(return total(2)>total))), echo total(3)>total)", Shape(php.methods));
	}

	// The text as it is: comments change nothing but the line count, and a part in a method has its class and method as lineage.
	[Fact]
	public void CppParserGivesTheFilesTree()
	{
		string path = Write("box.cpp", "// Box's parts {\nclass Box\n{\n\t/* Run's; }\n\t*/\n\tvoid Run()\n\t{\n\t\tgo();\n\t}\n};\n");
		ParserCPP cpp = new ParserCPP(path);
		cpp.TreeBuilder(File.ReadAllText(path));
		AssertTree(cpp.methods);
		Assert.Equal("box.cpp(global(Box(void Run()(go()))), )", Shape(cpp.methods));
		ClassMethodObject go = cpp.methods.Single(m => m.contents == "go()");
		Assert.Equal(8, go.lineNumber);
		Assert.Equal("Box.Run", go.lineage);
	}

	[Fact]
	public void PythonPluginShowsTheParts()
	{
		Load(1);
		string path = Write("cart.py", "def add(n):\n    log(n)\n");
		PluginTestLinux plugin = new GameObject("Plugin").AddComponent<PluginTestLinux>();
		plugin.thePath = new GameObject("Path").AddComponent<InputField>();
		plugin.debugInfo = new GameObject("Info").AddComponent<Text>();
		plugin.thePath.text = path;
		plugin.Clicko();
		Assert.True(EngineHost.RunUntil(() => plugin.debugInfo.text.Contains("done\n")));
		List<ClassMethodObject> parts = JsonConvert.DeserializeObject<List<ClassMethodObject>>(plugin.debugInfo.text.Split("done\n")[1]);
		AssertViewable(parts, path);
		Assert.Equal(new[] { "add" }, Functions(parts));
	}

	[Fact]
	public void TestPluginWritesTheResultFile()
	{
		Load(1);
		string path = Write("Cart.cs", CSharp);
		string result = Path.Combine(Dir, "results.txt");
		Write("results.txt", "old");
		TestPlugin.parseAllFiles(path, result);
		List<ClassMethodObject> parts = JsonConvert.DeserializeObject<List<ClassMethodObject>>(File.ReadAllText(result));
		AssertViewable(parts, path);
		Assert.Equal(new[] { "Add", "Log" }, Functions(parts));
	}
}
