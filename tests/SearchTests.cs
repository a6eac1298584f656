/*
 * Parses Counter.cs into scene 1 through the source window, then drives the method search and
 * class variable panels by invoking their buttons' onClick handlers. Each search adds a list entry
 * under the panel's contents and markers under its resultTracker, one per matching node, each
 * Tracking the node it marks. Followed reads the markers back as "marker:node" pairs in order.
 * Tests cover case rules, Find, Next and Previous stepping, repeating a search after a delete, and
 * removing entries.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The method search and the class variable panels of the 2D viewer, on a small parsed C# file.
public class SearchTests : Fresh
{
	const string Source = "public class Counter\n{\n\tint count = 0;\n\tstring label;\n\n\tpublic void Add(int n)\n\t{\n\t\tcount = count + n;\n\t\tif (count == 10)\n\t\t{\n\t\t\tlabel = \"ten\";\n\t\t}\n\t}\n\n\tpublic int Get()\n\t{\n\t\treturn count;\n\t}\n}\n";

	// Scene 1 with the file parsed through the source window's Load button.
	void Parsed()
	{
		Load(1);
		GameObject.Find("Canvas/SourceWindow/Path").GetComponent<InputField>().text = Write("Counter.cs", Source);
		Click("Canvas/SourceWindow/Load");
		EngineHost.RunFrame();
	}

	static void Click(string path) => GameObject.Find(path).GetComponent<Button>().onClick.Invoke();

	static string[] Followed(Transform markers) => markers.Cast<Transform>().Select(m => m.name + ":" + m.GetComponent<Tracking>().objectToFollow.name).ToArray();

	/// <summary>
	/// The toolbar button opens the panel before the panel's own Search button is clicked; one
	/// frame then places the markers.
	/// </summary>
	SearchClassMethods OpenSearch(string term)
	{
		Click("Canvas/Toolbar/Search");
		SearchClassMethods search = Object.FindObjectOfType<SearchClassMethods>();
		search.searchTerms.text = term;
		Click("Canvas/SearchPanel/Search");
		EngineHost.RunFrame();
		return search;
	}

	SearchClassVariables OpenVariables()
	{
		Click("Canvas/Toolbar/Variables");
		EngineHost.RunFrame();
		return Object.FindObjectOfType<SearchClassVariables>();
	}

	[Fact]
	public void MethodSearchMarksEachHitFollowsItAndStepsTheSelection()
	{
		Parsed();
		SearchClassMethods search = OpenSearch("label");
		SearchListItemMethods entry = search.contents.GetComponentsInChildren<SearchListItemMethods>().Single();
		Assert.Equal("label", entry.SearchTermDisplay.text);
		// "label" matches the field's declaration and the assignment in Add, in tree order, and
		// all markers of the entry share one colour.
		Assert.Equal(new[] { "Marker(Clone):string label", "Marker(Clone):label = \"ten\"" }, Followed(search.resultTracker.transform));
		Assert.Equal(entry.searchResults, search.resultTracker.allvars);
		Assert.Single(entry.searchResults.Select(t => t.image.color).Distinct());

		// Wider spacing moves the nodes; each marker stays on its node (orthographic size 400 over 1080 pixels).
		Object.FindObjectOfType<ClassReconstructor>().SliderHorizontalDistance.value = 400f;
		EngineHost.RunFrame();
		foreach (Tracking t in entry.searchResults)
		{
			Assert.True((1.35f * new Vector2(t.objectToFollow.position.x, t.objectToFollow.position.y) - t.GetComponent<RectTransform>().anchoredPosition).magnitude < 0.01f);
		}
		// 1620 is 1.35 × 1200: the field's node sits three 400-unit steps right of the root, under
		// Counter.cs, global and Counter.
		Assert.Equal(1620f, entry.searchResults[0].GetComponent<RectTransform>().anchoredPosition.x, 2);

		Selection sel = Object.FindObjectOfType<Selection>();
		string[] steps = new string[4];
		// Next wraps from the last hit to the first, and Previous wraps from the first back to the
		// last.
		Click("Canvas/SearchPanel/Results/SearchItem(Clone)/Find"); steps[0] = sel.GetCurrentSelectedNode().name;
		Click("Canvas/SearchPanel/Results/SearchItem(Clone)/Next"); steps[1] = sel.GetCurrentSelectedNode().name;
		Click("Canvas/SearchPanel/Results/SearchItem(Clone)/Next"); steps[2] = sel.GetCurrentSelectedNode().name;
		Click("Canvas/SearchPanel/Results/SearchItem(Clone)/Previous"); steps[3] = sel.GetCurrentSelectedNode().name;
		Assert.Equal(new[] { "string label", "label = \"ten\"", "string label", "label = \"ten\"" }, steps);

		// Again replaces the entry's markers rather than adding to them.
		Click("Canvas/SearchPanel/Results/SearchItem(Clone)/Again");
		EngineHost.RunFrame();
		Assert.Equal(2, search.resultTracker.transform.childCount);
		Assert.Equal(2, entry.searchResults.Count);

		// With the second hit deleted, searching again finds one, and Find starts over at it.
		Click("Canvas/Toolbar/Delete");
		Click("Canvas/SearchPanel/Results/SearchItem(Clone)/Again");
		EngineHost.RunFrame();
		Assert.Single(entry.searchResults);
		Click("Canvas/SearchPanel/Results/SearchItem(Clone)/Find");
		Assert.Equal("string label", sel.GetCurrentSelectedNode().name);

		// The entry's own Delete removes the entry and all its markers.
		Click("Canvas/SearchPanel/Results/SearchItem(Clone)/Delete");
		EngineHost.RunFrame();
		Assert.Equal(0, search.contents.childCount);
		Assert.Equal(0, search.resultTracker.transform.childCount);
	}

	[Fact]
	public void NodeMenuSearchesTheFunctionNameAndSearchResultsOnlyKeepsHitsAndTheirParents()
	{
		Parsed();
		Selection sel = Object.FindObjectOfType<Selection>();
		sel.setSelection(GameObject.Find("public void Add(int n)").GetComponent<Node>());
		// Menu value 5 searches the selected function's simple name, "Add", which only the
		// declaration's node contains.
		Object.FindObjectOfType<DropDownActivator>().myDrop.value = 5;
		EngineHost.RunFrame();
		SearchClassMethods search = Object.FindObjectOfType<SearchClassMethods>();
		Assert.Equal("Add", search.contents.GetComponentsInChildren<SearchListItemMethods>()[0].searchTerm);
		Assert.Equal(new[] { "Marker(Clone):public void Add(int n)" }, Followed(search.resultTracker.transform));

		// Only the hit and its ancestors stay active.
		Click("Canvas/Toolbar/functionsShowOnlySearchResults");
		EngineHost.RunFrame();
		Assert.Equal(new[] { "Counter.cs", "global", "Counter", "public void Add(int n)" }, GameObject.FindGameObjectsWithTag("Node").Select(n => n.name));
	}

	[Fact]
	public void ClassVariablesAreListedAndShowMarksAssignmentsAndReads()
	{
		Parsed();
		SearchClassVariables variables = OpenVariables();
		SearchListItem[] entries = variables.contents.GetComponentsInChildren<SearchListItem>();
		Assert.Equal(new[] { "count:3", "label:4" }, entries.Select(e => e.SearchTermDisplay.text + ":" + e.CMOID));

		entries[0].showMe();
		EngineHost.RunFrame();
		// Case-sensitive: "Counter" is no hit. Left of the first '=' is an assignment, "==" included.
		Assert.Equal(new[] { "SetterMarker(Clone):int count = 0", "SetterMarker(Clone):count = count + n", "SetterMarker(Clone):if (count == 10)", "Marker(Clone):return count" }, Followed(variables.resultTracker.transform));
		// Every marker takes the entry's colour, and the invisible button is hidden while the
		// markers show.
		Assert.All(variables.resultTracker.allvars, t => Assert.Equal(entries[0].searchColor.color, t.image.color));
		Assert.False(entries[0].invisibleButton.activeSelf);

		entries[0].hideMe();
		EngineHost.RunFrame();
		Assert.Equal(0, variables.resultTracker.transform.childCount);
		Assert.True(entries[0].invisibleButton.activeSelf);
	}

	[Fact]
	public void TypedVariableNameIsSearchedLikeAListedOne()
	{
		Parsed();
		SearchClassVariables variables = OpenVariables();
		// The typed name becomes a third entry and the box is cleared; unlike "int count = 0",
		// "string label" has no '=' and so gets a read marker.
		variables.searchTerms.text = "label";
		Click("Canvas/VariablesPanel/Search");
		EngineHost.RunFrame();
		SearchListItem typed = variables.contents.GetComponentsInChildren<SearchListItem>().Last();
		Assert.Equal(3, variables.contents.childCount);
		Assert.Equal("label", typed.SearchTermDisplay.text);
		Assert.Equal("", variables.searchTerms.text);

		typed.showMe();
		EngineHost.RunFrame();
		Assert.Equal(new[] { "Marker(Clone):string label", "SetterMarker(Clone):label = \"ten\"" }, Followed(variables.resultTracker.transform));
	}

	[Fact]
	public void MethodSearchIgnoresCase()
	{
		Parsed();
		// Ignoring case, "COUNT" hits six nodes: the file and class nodes and the four lines that
		// name count.
		SearchClassMethods search = OpenSearch("COUNT");
		Assert.Equal(6, search.contents.GetComponentsInChildren<SearchListItemMethods>()[0].searchResults.Count);
		Assert.Equal(6, search.resultTracker.transform.childCount);
	}

	[Fact]
	public void EmptyTermAddsNoEntryAndNoMarker()
	{
		// Neither the panel's button nor searchForString adds anything for "", and the variables
		// panel keeps its two listed fields.
		Parsed();
		SearchClassMethods search = OpenSearch("");
		search.searchForString("");
		SearchClassVariables variables = OpenVariables();
		variables.searchTerms.text = "";
		Click("Canvas/VariablesPanel/Search");
		EngineHost.RunFrame();
		Assert.Equal(0, search.contents.childCount);
		Assert.Equal(0, search.resultTracker.transform.childCount);
		Assert.Equal(2, variables.contents.childCount);
	}
}
