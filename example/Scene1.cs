// Stands in for the Unity host's scene 1, the 2D tree viewer that Selection.AutoLoad2D opens: the parser in 2D
// mode, the reconstructor with the Node prefab on the orthographic camera, the selection cursor with its drag
// handle and node menu, the selection info, the spacing sliders, the 2D tools, search, class variables, defines,
// retrace and notes panels.
using UnityEngine;
using UnityEngine.UI;

public static class Scene1
{
	/// <summary>
	/// Order matters: the canvas comes first because every UI element is parented to it, and the
	/// reconstructor cr exists before the parser, cursor and panels that are wired to it.
	/// </summary>
	public static void Build()
	{
		Canvas canvas = Panels.Canvas();
		Transform ui = canvas.transform;

		// The camera carries the reconstructor and the zoom that Selection sends ZoomSnap/ZoomIfVisible to.
		GameObject cam = Make.Object("Main Camera", null);
		cam.tag = "MainCamera";
		// The camera sits at z -50 and looks along +z, so the ground box at z 100 lies behind
		// everything drawn. An orthographic size of 400 shows 800 units vertically.
		cam.transform.position = new Vector3(0f, 0f, -50f);
		Camera camera = cam.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 400f;
		ClassReconstructor cr = Make.Add<ClassReconstructor>(cam);
		cr.node = Prefabs.Node;
		// The deprecated-functions asset is loaded once here, and the parser gets the same
		// reference a few lines below.
		cr.depfunctions = Resources.Load<TextAsset>("DeprecatedFunctions");
		ZoomToFocus ztf = Make.Add<ZoomToFocus>(cam);
		ztf.myCamera = camera;
		CameraController controller = Make.Add<CameraController>(cam);
		controller.myCamera = camera;
		Make.Add<onMouseDown>(cam);

		GameObject ground = Make.Object("Ground", null);
		ground.tag = "Ground";
		// The box is 100000 units wide and high, so it covers far more than the 800-unit view,
		// even when the view is zoomed out.
		Make.Box(ground, new Vector3(0f, 0f, 100f), new Vector3(100000f, 100000f, 1f));

		MicroscopeParserInternal mpi = Make.Add<MicroscopeParserInternal>(Make.Object("Parser", null));
		mpi.reconstructor = cr;
		mpi.depfunctions = cr.depfunctions;
		mpi.RetraceInjection = Resources.Load<TextAsset>("RetraceInjection");
		mpi.RetraceInjectionPy = Resources.Load<TextAsset>("RetraceInjectionPy");
		mpi.lifty = Make.Add<LaunchFile>(Make.Object("Launcher", null));

		// The cursor drags the selected node by its handle; releasing on the handle opens the node menu.
		Selection sel = Panels.Cursor(cr);
		ClickDragMove drag = Make.Add<ClickDragMove>(sel.gameObject);
		drag.theCamera = camera;
		drag.selection = sel;
		GameObject handle = Make.Shape("Handle", sel.transform);
		handle.tag = "Handle";
		// The handle is 40 units left of the cursor, and its z of -1 puts it one unit nearer the
		// camera than the cursor.
		handle.transform.localPosition = new Vector3(-40f, 0f, -1f);
		Make.Box(handle, Vector3.zero, new Vector3(6f, 6f, 1f));
		DropDownActivator nodeMenu = Make.Add<DropDownActivator>(handle);
		nodeMenu.mySelection = sel;
		nodeMenu.crm = cr;
		nodeMenu.myDrop = Make.Dropdown("NodeMenu", ui, "Collapse One Level", "Collapse All", "Show One Level", "Show All", "-", "Search For This", "Only This Path");

		Panels.Source(ui, mpi);
		mpi.statusMessage = Make.Text("Status", ui, "");
		// The parser and the reconstructor write to one shared status text.
		cr.statusMessage = mpi.statusMessage;
		mpi.FileError = Make.Text("FileError", ui, "");
		// The file-error text starts hidden.
		mpi.FileError.gameObject.SetActive(false);
		cr.SignageForNamespace = Make.Text("Signage", ui, "");
		Panels.Info(ui, sel, cr, mpi.lifty);

		Transform tools = Make.Panel("Toolbar", ui, true).transform;
		cr.SliderHorizontalDistance = Make.Slider("HorizontalSpacing", tools, 50f, 1000f, 200f, cr, "SetHorizontalDistanceFromSlider");
		cr.SliderVerticalDistance = Make.Slider("VerticalSpacing", tools, 5f, 100f, 20f, cr, "SetHorizontalDistanceFromSlider");
		Make.Add<SliderDrag>(cr.SliderHorizontalDistance.gameObject).selector = sel;
		Make.Add<SliderDrag>(cr.SliderVerticalDistance.gameObject).selector = sel;
		SelectionButton<SelectionExpandButton>("Expand", tools, "Expand").sel = sel;
		SelectionButton<SelectionCollapseAllButton>("Collapse", tools, "Collapse").sel = sel;
		SelectionButton<SelectionToggleAllFromHere>("ToggleAll", tools, "Toggle All").sel = sel;
		SelectionButton<SelectionToggleOneLevelFromHere>("ToggleOne", tools, "Toggle One").sel = sel;
		// The entries come in pairs of button label and method name on cr; the method name is also
		// the button's object name. For example, at i = 0 the button "colorFunctions" is labelled
		// "Functions". The 20 entries give 10 buttons, and the count must stay even or handlers[i
		// + 1] overruns the array.
		string[] handlers = {
			"Functions", "colorFunctions", "Call Stack", "colorCallStack", "Heat", "colorHeat", "History", "colorHistory",
			"Trim History", "TrimHistory", "Trim", "trim2DTree", "Untrim", "untrim2DTree", "Functions Only", "functions2DTree",
			"Search Results Only", "functionsShowOnlySearchResults", "Simplify", "ToggleSimplify" };
		for (int i = 0; i < handlers.Length; i += 2)
		{
			Make.Button(handlers[i + 1], tools, handlers[i], cr, handlers[i + 1]);
		}
		Make.Button("Focus", tools, "Focus", sel, "zoomAndFocus");
		Make.Button("Delete", tools, "Delete", sel, "DeleteCurrentSelection");
		Make.Button("Reload", tools, "Reload File", mpi, "ReloadFile");
		// No click target or method is passed, and a TakeScreenshot component with the scene
		// camera is added to the button's object.
		Make.Add<TakeScreenshot>(Make.Button("Screenshot", tools, "Screenshot", null, null).gameObject).myCamera = camera;

		SearchClassMethods search = Panels.Search(canvas, cr);
		// The node menu gets the search panel only after Panels.Search has created it, so this
		// line must follow the one above.
		nodeMenu.mySCM = search;
		SearchClassVariables variables = Panels.Variables(canvas, cr);
		DefinesDisplay defines = Panels.Defines(canvas, cr, mpi);
		RetraceCommander retrace = Panels.Retrace(canvas, mpi, cr, ztf, sel);
		controller.nc = Panels.Notes(tools);
		// The rotations are no rotation and a quarter turn either way about z, the camera's view
		// axis.
		controller.rotations = new Vector3[] { Vector3.zero, new Vector3(0f, 0f, 90f), new Vector3(0f, 0f, -90f) };
		Make.Button("Spin", tools, "Rotate View", controller, "SpinCamera");
		// These buttons only call SetActive(true), so they open their panels but never close them.
		Make.Button("Search", tools, "Search", search.gameObject, "SetActive", true);
		Make.Button("Variables", tools, "Class Variables", variables.gameObject, "SetActive", true);
		Make.Button("Defines", tools, "Defines", defines.gameObject, "SetActive", true);
		Make.Button("Retrace", tools, "Retrace", retrace.MainRetraceWindow, "SetActive", true);
		Make.Button("Source", tools, "Source Window", mpi.sourceWindow, "SetActive", true);
	}

	// A toolbar button whose component T takes the click (xMouseDown), as the Selection* buttons do.
	static T SelectionButton<T>(string name, Transform tools, string label) where T : MonoBehaviour
	{
		// The button is made with no target, then component T is added to its object and
		// registered as the persistent click listener through T's xMouseDown. T is returned so
		// that the caller can set its sel.
		T button = Make.Add<T>(Make.Button(name, tools, label, null, null).gameObject);
		button.GetComponent<Button>().onClick.AddPersistentListener(button, "xMouseDown");
		return button;
	}
}
