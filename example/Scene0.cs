// Stands in for the Unity host's scene 0, the scene the program starts with: the licence gate (Registration and
// its panels), the main menu it shows once a licence is verified, and the 3D garden (parser, reconstructor, folder
// sorter, selection, search, defines, retrace, repository and notes panels, camera and pointer scripts). The gate
// stays as the scripts have it: no key is stored and the free-version and debug switches stay off.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Build assembles the scene in dependency order: the canvas and event system come before any UI,
/// and the reconstructor comes before everything wired to it.
/// </summary>
public static class Scene0
{
	/// <summary>
	/// The same layer index is used twice: once as the ground's layer (8) and once as CameraMover's
	/// mask, 1 &lt;&lt; 8 = 256, so the two always agree.
	/// </summary>
	const int GroundLayer = 8;

	public static void Build()
	{
		Canvas canvas = Panels.Canvas();

		// The camera carries the reconstructor and the zoom that Selection sends ZoomSnap/ZoomIfVisible to.
		GameObject cam = Make.Object("Main Camera", null);
		cam.tag = "MainCamera";
		// The camera sits 40 units up and 60 back, pitched 35 degrees down, so it looks at the
		// garden's origin from above and in front.
		cam.transform.position = new Vector3(0f, 40f, -60f);
		cam.transform.eulerAngles = new Vector3(35f, 0f, 0f);
		Camera camera = cam.AddComponent<Camera>();
		camera.fieldOfView = 60f;
		// Make.Add also gives the reconstructor's unset serialized strings and lists "" and empty
		// collections, as a scene file would.
		ClassReconstructor cr = Make.Add<ClassReconstructor>(cam);
		cr.is3DVersion = true;
		cr.simpleNodePrefab = Prefabs.SimpleNode;
		cr.FileObjectPrefab = Prefabs.FileObject;
		// BuildRope puts CWRope on the prefab's root, so GetComponent on the root finds it.
		cr.ropePrefab = Prefabs.Rope.GetComponent<CWRope>();
		// redistributeNodes casts against the layer the file boxes are on.
		cr.objectLayer = 1 << Prefabs.Document.layer;
		// The parser is given this same asset below, so both read one deprecated-function list.
		cr.depfunctions = Resources.Load<TextAsset>("DeprecatedFunctions");
		ZoomToFocus ztf = Make.Add<ZoomToFocus>(cam);
		ztf.myCamera = camera;
		CameraMover mover = Make.Add<CameraMover>(cam);
		mover.cameraMain = camera;
		mover.talon = cr;
		mover.groundLayer = 1 << GroundLayer;
		Make.Add<onMouseDown>(cam);
		ClickDragMoveFile dragFile = Make.Add<ClickDragMoveFile>(cam);
		// The drag script gets its Selection later, once the cursor exists.
		dragFile.theCamera = camera;

		GameObject ground = Make.Object("Ground", null);
		ground.tag = "Ground";
		ground.layer = GroundLayer;
		// The box is centred at y = -0.5 with height 1, so its top face lies at y = 0 and spans
		// 10000 by 10000.
		Make.Box(ground, new Vector3(0f, -0.5f, 0f), new Vector3(10000f, 1f, 10000f));

		MicroscopeParserInternal mpi = Make.Add<MicroscopeParserInternal>(Make.Object("Parser", null));
		mpi.is3DVersion = true;
		mpi.reconstructor = cr;
		mpi.depfunctions = cr.depfunctions;
		mpi.RetraceInjection = Resources.Load<TextAsset>("RetraceInjection");
		mpi.RetraceInjectionPy = Resources.Load<TextAsset>("RetraceInjectionPy");
		// This LaunchFile is also passed to SelectionInfo in MainMenu through mpi.lifty.
		mpi.lifty = Make.Add<LaunchFile>(Make.Object("Launcher", null));
		Medusa medusa = Make.Add<Medusa>(Make.Object("Medusa", null));
		medusa.ropePrefab = Prefabs.Rope;
		SortFolder sorter = Make.Add<SortFolder>(Make.Object("FolderSorter", null));
		sorter.DocumentPrefab = Prefabs.Document;
		sorter.DirectoryPrefab = Prefabs.Directory;
		sorter.CRX = cr;
		sorter.medusa = medusa;
		// The sorter is shared by the parser and the reconstructor, and Medusa is shared by the
		// sorter and the reconstructor, so all of them act on the same garden objects.
		mpi.folderSorter = sorter;
		cr.FolderSorter = sorter;
		cr.medusa = medusa;

		Selection sel = Panels.Cursor(cr);
		// The drag script is linked here because the Selection it needs is only created on the
		// line before.
		dragFile.selection = sel;

		Make.Add<Validate>(Make.Object("Validate", null)).checkURL = ServerSetting.BaseURL + "/validate";
		Make.Add<QuitInTwoWeeks>(Make.Object("QuitInTwoWeeks", null));

		// The main menu starts hidden, and Registration receives it as reg.MainMenu.
		GameObject menu = Make.Panel("MainMenu", canvas.transform, false);
		// Licence adds its parse-limit text and Update Licence button to the menu before MainMenu
		// fills it, so they come first in the menu's child order.
		Licence(canvas.transform, menu);
		MainMenu(menu.transform, mpi, cr, sel, camera);

		SearchClassMethods search = Panels.Search(canvas, cr);
		SearchClassVariables variables = Panels.Variables(canvas, cr);
		DefinesDisplay defines = Panels.Defines(canvas, cr, mpi);
		RetraceCommander retrace = Panels.Retrace(canvas, mpi, cr, ztf, sel);
		GameObject repository = Repository(canvas.transform, cr, sel);

		// Each opener makes a persistent call to GameObject.SetActive with the argument true on a
		// panel that starts hidden.
		Transform open = Make.Panel("Panels", menu.transform, true).transform;
		Make.Button("Search", open, "Search", search.gameObject, "SetActive", true);
		Make.Button("Variables", open, "Class Variables", variables.gameObject, "SetActive", true);
		Make.Button("Defines", open, "Defines", defines.gameObject, "SetActive", true);
		// The opener targets the hidden window; the RetraceCommander's own object stays active
		// throughout.
		Make.Button("Retrace", open, "Retrace", retrace.MainRetraceWindow, "SetActive", true);
		Make.Button("Repository", open, "Repository", repository, "SetActive", true);
		// mpi.sourceWindow is only set by Panels.Source inside MainMenu, so this line must run
		// after it. With a null target, Make.Button would leave the button without a listener.
		Make.Button("Source", open, "Source Window", mpi.sourceWindow, "SetActive", true);
	}

	// The licence gate: the loading screen, the registration screen with the key field, the stored parse limit
	// and the error field, the progress text, the build and Steam signs.
	static void Licence(Transform canvas, GameObject menu)
	{
		GameObject go = Make.Panel("Licence", canvas, true);
		Transform t = go.transform;
		Registration reg = Make.Add<Registration>(go);
		reg.RegistrationURL = ServerSetting.BaseURL + "/register";
		reg.MainMenu = menu;
		reg.LoadingScreen = Make.Panel("LoadingScreen", t, true);
		Make.Text("Title", reg.LoadingScreen.transform, "Loading...");
		// On the loading screen, this is the only control that opens the key entry.
		Make.Button("Register", reg.LoadingScreen.transform, "Enter Licence Key", reg, "BeginRegistration");

		reg.RegistrationScreen = Make.Panel("RegistrationScreen", t, false);
		Transform screen = reg.RegistrationScreen.transform;
		Make.Text("Title", screen, "Registration");
		Make.Text("KeyLabel", screen, "Enter your licence key:");
		reg.input = Make.Field("Key", screen);
		Make.Button("Register", screen, "Register", reg, "register");
		Make.Button("Demo", screen, "Try the Demo", reg, "demotime");
		// FileParseLimit is added to a text that starts empty.
		Make.Add<FileParseLimit>(Make.Text("ParseLimit", screen, "").gameObject);
		// The error field starts hidden. Its text is the part that receives messages.
		reg.RegistrationErrorField = Make.Panel("ErrorField", screen, false);
		reg.RegistrationErrorText = Make.Text("Error", reg.RegistrationErrorField.transform, "");

		reg.BeginRegistering = Make.Panel("BeginRegistering", t, false);
		Make.Text("Title", reg.BeginRegistering.transform, "Registering...");
		// The update button has no persistent call and starts hidden.
		reg.UpdateButton = Make.Button("Update", t, "Update Available", null, null).gameObject;
		reg.UpdateButton.SetActive(false);
		reg.ProgressText = Make.Text("Progress", t, "");
		Make.Add<AutoVersion>(Make.Text("Version", t, "").gameObject);
		Text steam = Make.Text("Steam", t, "Steam: offline");
		Make.Add<SteamScript>(steam.gameObject).steamSign = steam;

		// These two live under the main menu, not the gate, so they appear only once the menu is
		// shown.
		reg.BonusFileCountText = Make.Text("ParseLimit", menu.transform, "");
		reg.UpdateLicenseButton = Make.Button("UpdateLicense", menu.transform, "Update Licence", reg, "UpdateLicense").gameObject;
	}

	// The main menu: the source window with the 3D parse options, status texts, the garden's tools, the
	// selection readouts and notes.
	static void MainMenu(Transform menu, MicroscopeParserInternal mpi, ClassReconstructor cr, Selection sel, Camera camera)
	{
		Transform source = Panels.Source(menu, mpi).transform;
		// Neither toggle has a listener; the parser holds them to read their state.
		mpi.loadAllFiles = Make.Toggle("LoadAllFiles", source, "Load All Files In Folder", null, null);
		mpi.debugMode = Make.Toggle("DebugMode", source, "Debug Mode", null, null);
		Make.Button("Analyze", source, "Analyze", mpi, "StartAnalyzing");

		mpi.statusMessage = Make.Text("Status", menu, "");
		cr.statusMessage = mpi.statusMessage;
		mpi.FileError = Make.Text("FileError", menu, "");
		// The file error text starts hidden.
		mpi.FileError.gameObject.SetActive(false);
		mpi.anaylizeSign = Make.Text("Analysis", menu, "");
		// Where the parser writes the JSON of a file of unknown type (an analysis lists every file).
		mpi.finalFileName = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "UnknownFiles.json");
		// This button has no persistent call. The TakeScreenshot on it gets the camera.
		Make.Add<TakeScreenshot>(Make.Button("Screenshot", menu, "Screenshot", null, null).gameObject).myCamera = camera;
		Make.Button("Bump", menu, "New Checkin", mpi, "BumpVersionAndRetokenize");
		Make.Button("Clean", menu, "Clean", mpi, "StartCleaning");
		cr.SignageForNamespace = Make.Text("Signage", menu, "");
		// The slider spans 50 to 1000 and starts at 400. Every change calls the reconstructor's
		// SetHorizontalDistanceFromSlider.
		cr.SliderHorizontalDistance = Make.Slider("Spacing", menu, 50f, 1000f, 400f, cr, "SetHorizontalDistanceFromSlider");

		Transform tools = Make.Panel("GardenTools", menu, true).transform;
		// The entries are label and handler pairs, 20 pairs in all. The array length must stay
		// even, or handlers[i + 1] runs past the end on the last step.
		string[] handlers = {
			"Gray", "colorGray", "By File", "colorBasedOnFile", "By Heat", "colorBasedOnHeat", "Functions", "colorFunctions",
			"Trim Text", "trim3DTextByWeight", "Untrim Text", "untrim3DTextByWeight", "Trim By Height", "Trim3DForrestByHeight",
			"Trim Forest", "trim3DForrest", "Show Recursion", "ShowRecursion", "Hide Recursion", "HideRecursion",
			"Deprecations", "LookForDeprecation", "Hide Deprecations", "HideDeprecations", "Exploits", "LookForExploits",
			"Hide Exploits", "HideExploits", "Performance", "LookForPerformance", "Hide Performance", "HidePerformance",
			"Compare Folders", "showLinksBasedOnFile", "Computer Mode", "computerMode", "Redistribute", "redistributeNodes",
			"Connections", "ShowConnections" };
		for (int i = 0; i < handlers.Length; i += 2)
		{
			// Each button is named after its handler; for example, i = 0 gives a button named
			// colorGray, labelled Gray, that calls cr.colorGray.
			Make.Button(handlers[i + 1], tools, handlers[i], cr, handlers[i + 1]);
		}

		Transform selected = Make.Panel("Selected", menu, true).transform;
		sel.dataTypeDisplay = Make.Text("Type", selected, "");
		sel.infoDisplay = Make.Text("Info", selected, "");
		sel.filePathDisplay = Make.Text("FilePath", selected, "");
		// These buttons are stored on Selection as GameObjects rather than as Buttons.
		sel.MicroscopeButton = Make.Button("OpenIn2D", selected, "Open in 2D", sel, "AutoLoad2D").gameObject;
		sel.FileOpenButton = Make.Button("OpenFile", selected, "Open File", sel, "OpenFileSelected").gameObject;
		Make.Button("Deselect", selected, "Deselect", sel, "DeselectAll");
		// Panels.Info also sets sel.selInfo. The Details button is placed inside the info panel
		// that this call returns.
		SelectionInfo info = Panels.Info(menu, sel, cr, mpi.lifty);
		Make.Button("Details", info.transform, "Details", info, "UpdateInfo3D");

		Panels.Notes(menu);
	}

	// The repository scrubber (hidden until opened): the disks of the garden shown up to the slider.
	static GameObject Repository(Transform canvas, ClassReconstructor cr, Selection sel)
	{
		// The panel starts hidden and is returned so Build can point the Repository opener at it.
		GameObject panel = Make.Panel("RepositoryPanel", canvas, false);
		Transform t = panel.transform;
		LoadRepository lr = Make.Add<LoadRepository>(panel);
		lr.CRX = cr;
		lr.selectionbox = sel.transform;
		lr.RetraceFilePath = Make.Field("Path", t);
		// Player gives the slider and the play, back and forward buttons as dataControls. Unlike
		// the retracer, there is no Remove Duplicates button here.
		lr.dataControls = Prefabs.Player(t, lr, out lr.filenamer, out lr.statusSign, out lr.readout, out lr.retraceNotes, out lr.slider, out lr.RangeStart, out lr.RangeEnd, out lr.playPauseSign).ToArray();
		Make.Button("Load", t, "Load", lr, "startDownloadingData");
		Make.Button("LoadOne", t, "Load Sample", lr, "LoadOneHistory");
		lr.dropMenu = Make.Dropdown("List", t);
		Button list = Make.Button("LoadList", t, "List", lr, "startDownloadingList");
		// The list controls are only the dropdown and the List button; Load is not among them.
		lr.listControls = new GameObject[] { lr.dropMenu.gameObject, list.gameObject };
		Make.Button("Close", t, "Close", panel, "SetActive", false);
		return panel;
	}
}
