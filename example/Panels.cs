// Stands in for the Unity host's scenes: the parts that scene 0 and scene 1 both hold (canvas and event system,
// source window, selection cursor, selection info, search, class variables, defines, retrace and notes panels).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Panels
{
	// The UI root and the event system that tracks the selected UI object.
	public static Canvas Canvas()
	{
		Make.Add<EventSystem>(Make.Object("EventSystem", null));
		return Make.Object("Canvas", null).AddComponent<Canvas>();
	}

	// The source window: the path field with its Load, Choose and Paste buttons; Return in the field clicks Load.
	public static GameObject Source(Transform parent, MicroscopeParserInternal mpi)
	{
		GameObject window = Make.Panel("SourceWindow", parent, true);
		Transform t = window.transform;
		Make.Text("PathLabel", t, "Source file or folder:");
		InputField field = Make.Field("Path", t);
		Button load = Make.Button("Load", t, "Load", mpi, "StartParsing");
		Make.Add<CWUI_InputFieldButtonClick>(field.gameObject).myButton = load;
		Make.Add<ChooseFile>(Make.Button("Choose", t, "Choose...", null, null).gameObject).input = field;
		Make.Add<CWPasteInField>(Make.Button("Paste", t, "Paste", null, null).gameObject).inputField = field;
		mpi.sourceWindow = window;
		mpi.sourceInputField = field;
		return window;
	}

	// The selection cursor (tag "SelectionCursor") with Selection; its own mesh is the part ZoomIfVisible checks.
	public static Selection Cursor(ClassReconstructor cr)
	{
		GameObject go = Make.Shape("SelectionCursor", null);
		go.tag = "SelectionCursor";
		Selection sel = Make.Add<Selection>(go);
		sel.crm = cr;
		sel.someVisiblePart = go.transform;
		cr.selectorian = sel;
		return sel;
	}

	// SelectionInfo's readouts of the selected node: its text, "file, line" and "type:".
	public static SelectionInfo Info(Transform parent, Selection sel, ClassReconstructor cr, LaunchFile lifty)
	{
		GameObject panel = Make.Panel("InfoPanel", parent, true);
		SelectionInfo info = Make.Add<SelectionInfo>(panel);
		info.sel = sel;
		info.cre = cr;
		info.lifty = lifty;
		info.infoReadout = Make.Text("Info", panel.transform, "");
		info.lineageReadout = Make.Text("Lineage", panel.transform, "");
		info.debugReadout = Make.Text("Type", panel.transform, "");
		sel.selInfo = info;
		return info;
	}

	// The method search (hidden until opened) and the markers it puts on matching nodes.
	public static SearchClassMethods Search(Canvas canvas, ClassReconstructor cr)
	{
		GameObject panel = Make.Panel("SearchPanel", canvas.transform, false);
		Transform t = panel.transform;
		SearchClassMethods scm = Make.Add<SearchClassMethods>(panel);
		scm.CRX = cr;
		scm.searchItem = Prefabs.SearchItem;
		scm.searchTerms = Make.Field("Terms", t);
		Make.Button("Search", t, "Search", scm, "SearchNow");
		Make.Button("Close", t, "Close", panel, "SetActive", false);
		scm.contents = Make.Panel("Results", t, true).transform;
		MethodTracker tracker = Make.Add<MethodTracker>(Make.Panel("MethodMarkers", canvas.transform, true));
		tracker.canvasRectT = canvas.GetComponent<RectTransform>();
		tracker.varPrefab = Prefabs.Marker;
		tracker.talon = cr;
		scm.resultTracker = tracker;
		cr.searcher = scm;
		return scm;
	}

	// The class variable list (hidden until opened) and the markers on reads and assignments.
	public static SearchClassVariables Variables(Canvas canvas, ClassReconstructor cr)
	{
		GameObject panel = Make.Panel("VariablesPanel", canvas.transform, false);
		Transform t = panel.transform;
		SearchClassVariables scv = Make.Add<SearchClassVariables>(panel);
		scv.CRX = cr;
		scv.searchItem = Prefabs.VariableItem;
		scv.searchTerms = Make.Field("Terms", t);
		Make.Button("Search", t, "Search", scv, "SearchNow");
		Make.Button("Close", t, "Close", panel, "SetActive", false);
		scv.contents = Make.Panel("Results", t, true).transform;
		VariableTracker tracker = Make.Add<VariableTracker>(Make.Panel("VariableMarkers", canvas.transform, true));
		tracker.canvasRectT = canvas.GetComponent<RectTransform>();
		tracker.varPrefab = Prefabs.Marker;
		tracker.varSetterPrefab = Prefabs.SetterMarker;
		tracker.talon = cr;
		scv.resultTracker = tracker;
		return scv;
	}

	// The defines panel (hidden until opened): one row per define found, toggled on or off for the next parse.
	public static DefinesDisplay Defines(Canvas canvas, ClassReconstructor cr, MicroscopeParserInternal mpi)
	{
		GameObject panel = Make.Panel("DefinesPanel", canvas.transform, false);
		DefinesDisplay dd = Make.Add<DefinesDisplay>(panel);
		dd.CRX = cr;
		dd.parser = mpi;
		dd.searchItem = Prefabs.DefineItem;
		Make.Text("Title", panel.transform, "Active defines:");
		Make.Button("Close", panel.transform, "Close", panel, "SetActive", false);
		dd.contents = Make.Panel("Rows", panel.transform, true).transform;
		return dd;
	}

	// The retrace commander and its window (hidden until opened): the trace path, instrumented copies, replay.
	public static RetraceCommander Retrace(Canvas canvas, MicroscopeParserInternal mpi, ClassReconstructor cr, ZoomToFocus ztf, Selection sel)
	{
		GameObject go = Make.Panel("Retrace", canvas.transform, true);
		RetraceCommander rc = Make.Add<RetraceCommander>(go);
		GameObject window = Make.Panel("RetraceWindow", go.transform, false);
		Transform t = window.transform;
		Make.Text("PathLabel", t, "Trace file:");
		rc.RetraceFilePath = Make.Field("TracePath", t);
		Make.Button("Instrument", t, "Make Instrumented Copy", rc, "AutoGenerate");
		Make.Button("Replay", t, "Replay Trace", rc, "SpawnRetracer");
		Make.Button("Close", t, "Close", window, "SetActive", false);
		rc.MainRetraceWindow = window;
		rc.masterCanvas = canvas;
		rc.retracerPrefab = Prefabs.Retracer;
		rc.snekPrefab = Prefabs.PathSnake;
		rc.ztf = ztf;
		rc.MPI = mpi;
		rc.CRX = cr;
		rc.selectionbox = sel.transform;
		return rc;
	}

	// The note layers: the drawing toggle, Erase and New Layer.
	public static NoteController Notes(Transform parent)
	{
		GameObject go = Make.Panel("Notes", parent, true);
		NoteController nc = Make.Add<NoteController>(go);
		nc.layerPrefab = Prefabs.PaintLayer;
		nc.toggleButton = Make.Toggle("Draw", go.transform, "Draw Notes", nc, "ToggleDrawing");
		Make.Button("Erase", go.transform, "Erase", nc, "Erase");
		Make.Button("NewLayer", go.transform, "New Layer", nc, "CreateDrawLayer");
		return nc;
	}
}
