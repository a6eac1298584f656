using System.Collections.Generic;
using CustomExtensions;

// One branch of the tree the parsers build from source text (and SortFolder from a folder). Each
// branch knows its parent and children; the parsers flatten the tree into ClassMethodObjects.
public class ObjectBranch
{
	public string contents = "";
	public string indentation = "";
	public List<ObjectBranch> children = new List<ObjectBranch>();
	public ObjectBranch parent;
	public branchType type;
	public int lineNumber;
	public string filePath;
	public string flags = "";
	public string fileName;
	public int depth;
	public int weight;

	// Words that open a block or start a statement, so a header beginning with one of them is not
	// a function even when it reads like one ("else if (a)", "return Run(b)"). Headers such as
	// "switch (a)" or "catch (E e)" are already rejected by DetectFunctionDeclaration.
	static readonly string[] notFunctionWords = { "if", "else", "elif", "for", "while", "case", "with", "return", "throw", "new", "await", "yield" };

	// The type name that the viewers test. The parsers never set a function type: a line or block
	// whose header declares a function (and that holds the body) is one, and so is a "def" line.
	// An import is a define, where the viewers look for a file's includes.
	public string branchTypeAsString()
	{
		switch (type)
		{
			case branchType.classs:
				return "class";
			case branchType.namespacee:
				return "namespace";
			case branchType.line:
			case branchType.container:
				if (contents.FirstWord() == "import")
				{
					return "define";
				}
				if (contents.FirstWord() == "def")
				{
					return "function";
				}
				if (children.Count > 0 && MicroscopeParser.tools.DetectFunctionDeclaration(contents) && System.Array.IndexOf(notFunctionWords, contents.FirstWord()) == -1)
				{
					return "function";
				}
				return type.ToString();
			default:
				return type.ToString();
		}
	}

	// One line per branch, "contents<TAB>depth", indented by one tab per level, children after
	// their parent.
	public string PowerFormat(int depth)
	{
		string formatted = new string('\t', depth) + contents + "\t" + depth + "\n";
		for (int i = 0; i < children.Count; i++)
		{
			formatted += children[i].PowerFormat(depth + 1);
		}
		return formatted;
	}
}
