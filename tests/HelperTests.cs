/*
 * Tests the helper components of both scenes: path entry, screenshots, note drawing, the 2D, 3D
 * and hand-built cameras, picking and dragging, and small visual and demo scripts. Each test
 * drives EngineHost with simulated keys, mouse paths, touches and frames, then asserts on the
 * scene that results. Fresh gives every test a new host, prefs folder and HOME, so no test depends
 * on another. The assertions assume each frame lasts 0.02 seconds; for example, one frame of a
 * 0.5-units-per-second pan is 0.01 units.
 */
using System;
using System.IO;
using System.Linq;
using PygmyMonkey.FileBrowser;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class HelperTests : Fresh
{
	static void Frames(int n) { EngineHost.RunFrames(n); }

	static Vector3 V(float x, float y, float z = 0f) { return new Vector3(x, y, z); }

	/// <summary>
	/// The middle of the 1920 x 1080 screen; the screenshot test expects twice that size.
	/// </summary>
	static readonly Vector3 Centre = V(960f, 540f);

	/// <summary>
	/// Invokes the button's onClick directly, so no pointer raycast or EventSystem takes part in
	/// the click.
	/// </summary>
	static void Click(Component c) { c.GetComponent<Button>().onClick.Invoke(); }

	/// <summary>
	/// Holds the key for one frame and releases it over a second frame, so each call costs two
	/// frames.
	/// </summary>
	static void Press(KeyCode key) { EngineHost.KeyDown(key); EngineHost.RunFrame(); EngineHost.KeyUp(key); EngineHost.RunFrame(); }

	// Presses the left button at the first point, holds it a frame at each next point, releases at the last.
	static void Mouse(params Vector3[] path)
	{
		// A path of n points takes n + 1 frames: one for the press, one per later point and one
		// for the release. Mouse(at, at) is therefore a click held still for one frame.
		EngineHost.MouseMove(path[0]);
		EngineHost.MouseDown(0);
		Frames(1);
		foreach (Vector3 p in path.Skip(1)) { EngineHost.MouseMove(p); Frames(1); }
		EngineHost.MouseUp(0);
		Frames(1);
	}

	[Fact]
	public void PathEntryTakesTheChosenPastedAndSubmittedPath()
	{
		Load(1);
		Assert.False(Object.FindObjectOfType<ChooseFile>()); // hidden on a Linux player

		// A second Load rebuilds scene 1 under macOS, where the chooser is expected to exist.
		EngineHost.Platform = RuntimePlatform.OSXPlayer;
		Load(1);
		ChooseFile choose = Object.FindObjectOfType<ChooseFile>();
		InputField field = choose.input;
		string chosen = Write("Chosen.cs", "class Chosen { }\n");
		FileBrowser.NextChoice = chosen;
		Click(choose);
		Assert.Equal(chosen, field.text);
		// The chooser is expected to start browsing from the Desktop folder.
		Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), choose.startPath);

		// Leading spaces and a trailing CR LF are put on the clipboard; the paste is expected to
		// strip them. The file is never written, so the submit further down must fail.
		GUIUtility.systemCopyBuffer = "  " + Path.Combine(Dir, "Missing.cs") + "\r\n";
		Click(Object.FindObjectOfType<CWPasteInField>());
		Assert.Equal(Path.Combine(Dir, "Missing.cs"), field.text);

		// Return is pressed with the field focused; the field is expected to lose focus and the
		// parser to report the missing file.
		EventSystem.current.SetSelectedGameObject(field.gameObject);
		Press(KeyCode.Return);
		Assert.Null(EventSystem.current.currentSelectedGameObject);
		Assert.Equal("Error: File Not Found", Object.FindObjectOfType<MicroscopeParserInternal>().FileError.text);
	}

	[Fact]
	public void ScreenshotButtonWritesADoubleSizePng()
	{
		Load(1);
		Click(Object.FindObjectOfType<TakeScreenshot>());
		// Fresh pointed HOME at Dir and created Documents there, so exactly one PNG is expected
		// under it.
		string shot = Directory.GetFiles(Path.Combine(Dir, "Documents"), "*.png", SearchOption.AllDirectories).Single();
		Assert.Matches(@"^[0-9.]+ screenshot\.png$", Path.GetFileName(shot));
		byte[] png = File.ReadAllBytes(shot);
		// A PNG starts with an 8-byte signature, then IHDR's 4-byte length and 4-byte type, so
		// bytes 16 to 23 are the big-endian width and height: 0x0F00 is 3840 and 0x0870 is 2160.
		Assert.Equal(new byte[] { 0, 0, 15, 0, 0, 0, 8, 112 }, png.Skip(16).Take(8)); // 3840 x 2160: twice the screen
	}

	[Fact]
	public void NotesDrawStrokesWithTheMouse()
	{
		Load(1);
		NoteController nc = Object.FindObjectOfType<NoteController>();
		Camera cam = Camera.main;
		Vector3 camAt = cam.transform.position;
		// Setting isOn fires the toggle's onValueChanged, which must switch on drawing and
		// activate the current layer.
		nc.toggleButton.isOn = true;
		Assert.True(nc.isDrawing && nc.currentlayer.isActive);

		// From the centre right by 540 pixels (400 units: ortho size 400, 1080-pixel screen), then up by 540.
		Vector3 r = Centre + V(540f, 0f), u = r + V(0f, 540f);
		// This takes four frames (press at Centre, move to r, move to u, release at u), one point
		// per frame.
		Mouse(Centre, r, u);
		// Stroke points are expected on the plane at the camera's near clip distance, at world x
		// and y 0 under the screen centre.
		Vector3 near = V(0f, 0f, camAt.z + cam.nearClipPlane);
		Vector3 right = near + V(400f, 0f), corner = near + V(400f, 400f);
		// The four frame points, with the corner repeated by the release frame, and then a fifth
		// entry that stays zero.
		Assert.Equal(new[] { near, right, corner, corner, Vector3.zero }, nc.currentlayer.painters.Single().linePoints);
		// Drawing with the left button must not pan the view.
		Assert.Equal(camAt, cam.transform.position);
		// Shift held at the press keeps a straight line from the first point to the cursor.
		EngineHost.KeyDown(KeyCode.LeftShift);
		// With Shift held, the middle point r is expected to be dropped, so the stroke runs
		// straight from near to the corner.
		Mouse(Centre, r, u);
		Assert.Equal(new[] { near, corner, corner, Vector3.zero }, nc.currentlayer.painters[1].linePoints);

		nc.Erase();
		// One frame is run before the check, so removals that take effect only after a frame are
		// included.
		Frames(1);
		Assert.Empty(Object.FindObjectsOfType<Painter>());
		PaintBrush first = nc.currentlayer;
		// A new layer becomes current and active. The stroke below must go to it only; the first
		// layer, emptied by Erase, gets nothing.
		nc.CreateDrawLayer();
		Assert.NotSame(first, nc.currentlayer);
		Assert.True(nc.currentlayer.isActive);
		Mouse(Centre, r);
		Assert.Empty(first.painters);
		Assert.Single(nc.currentlayer.painters);
	}

	[Fact]
	public void ViewerCameraZoomsPansAndTurns()
	{
		Load(1);
		Camera cam = Camera.main;
		EngineHost.KeyDown(KeyCode.Comma);
		Frames(10);
		EngineHost.KeyUp(KeyCode.Comma);
		Frames(1);
		Assert.Equal(460f, cam.orthographicSize, 3);
		EngineHost.Scroll(new Vector2(0f, 1f));
		Frames(1);
		// One wheel notch is expected to grow the size by 2% twice: 460 + 18.4 = 478.4.
		Assert.Equal(460f + 2 * 460f * 0.02f, cam.orthographicSize, 3);
		Press(KeyCode.F);
		// F resets the orthographic size to 200 regardless of the zoom above.
		Assert.Equal(200f, cam.orthographicSize);

		Mouse(Centre, Centre + V(100f, 100f));
		// The camera moves against the 100-pixel drag on x and y, while z stays at -50.
		Assert.Equal(V(-50f, -50f, -50f), cam.transform.position);
		// A single tap is expected to carry x to -10 over the next 60 frames (1.2 seconds).
		Press(KeyCode.RightArrow);
		Frames(60);
		Assert.Equal(-10f, cam.transform.position.x, 3);
		Click(GameObject.Find("Spin").GetComponent<Button>());
		// The Spin button turns the view 90 degrees about z. Because of that, the horizontal drag
		// below moves the camera along world y, from -50 to -100.
		Assert.Equal(90f, cam.transform.eulerAngles.z, 3);
		Mouse(Centre, Centre + V(100f, 0f));
		Assert.Equal(-100f, cam.transform.position.y, 3);

		// Two still fingers keep the size; closing them by 20 pixels zooms out.
		Touch a = new Touch { fingerId = 0, position = new Vector2(900f, 540f) }, b = new Touch { fingerId = 1, position = new Vector2(1020f, 540f) };
		// The fingers are 120 pixels apart and hold still for five frames. With no deltas, the
		// size must stay 200.
		EngineHost.SetTouches(a, b);
		Frames(5);
		Assert.Equal(200f, cam.orthographicSize);
		float speed = cam.GetComponent<CameraController>().zoomSpeed;
		// Sets each finger's delta and moves it by that delta in one statement: 900 to 910 and
		// 1020 to 1010, so the gap closes from 120 to 100. The expected change is zoomSpeed × 20 ×
		// 0.02 × 0.02.
		a.position += a.deltaPosition = new Vector2(10f, 0f);
		b.position += b.deltaPosition = new Vector2(-10f, 0f);
		EngineHost.SetTouches(a, b);
		Frames(1);
		// No touches ends the pinch, so the size is read after only the one closing frame.
		EngineHost.SetTouches();
		Frames(1);
		Assert.Equal(200f + speed * (20f * 0.02f) * 0.02f, cam.orthographicSize, 3);

		Transform target = new GameObject("Target").transform;
		target.position = V(120f, -60f, 5f);
		cam.GetComponent<ZoomToFocus>().ZoomSnap(target);
		Frames(60);
		// After the snap, the camera is expected over the target's x and y, keeping its own depth
		// of -50 rather than the target's z of 5.
		Assert.Equal(V(120f, -60f, -50f), cam.transform.position);
	}

	[Fact]
	public void ClicksReachTheNearestObjectAndDragTheSelectedNode()
	{
		string path = Write("Shapes.cs", "class Square\n{\n\tint side;\n\tint Area()\n\t{\n\t\treturn side * side;\n\t}\n}\n");
		Load(1);
		MicroscopeParserInternal parser = Object.FindObjectOfType<MicroscopeParserInternal>();
		parser.sourceInputField.text = path;
		parser.StartParsing();
		// The file is parsed in the 2D viewer; three frames are allowed for its nodes to appear.
		Frames(3);
		Camera cam = Camera.main;
		Node area = Object.FindObjectsOfType<Node>().First(n => n.cmo.contents.Contains("Area"));
		Selection sel = Object.FindObjectOfType<Selection>();
		Vector3 at = cam.WorldToScreenPoint(area.transform.position);
		Mouse(at, at);
		Assert.Same(area, sel.GetCurrentSelectedNode());
		// The handle is looked up only after 60 frames of the node being selected.
		Frames(60);
		Transform handle = GameObject.FindWithTag("Handle").transform;
		Vector3 grab = cam.WorldToScreenPoint(handle.position);
		Vector3 nodeAt = area.transform.position;
		// At the scene's starting size, 540 pixels are 400 units (as the notes test works out).
		// The 270 pixels dragged over three held frames should therefore move the node 200 units.
		Mouse(grab, grab + V(90f, 0f), grab + V(180f, 0f), grab + V(270f, 0f));
		Assert.Equal(nodeAt + V(200f, 0f), area.transform.position);
		Assert.True(area.hasCustomLocation);
		// DragSelection on the node: the node stays under the pointer while held (the view pans too).
		area.gameObject.AddComponent<DragSelection>().selection = sel;
		// Six points 27 pixels apart add up to 135 pixels. The node must end 135 pixels right on
		// screen even though the view pans as well.
		at = cam.WorldToScreenPoint(area.transform.position);
		Mouse(Enumerable.Range(0, 6).Select(i => at + V(27f * i, 0f)).ToArray());
		Assert.Equal(at + V(135f, 0f), cam.WorldToScreenPoint(area.transform.position));

		// A box in front of the ground passes its click on by name: here it stops a spinner.
		CWSpinObject spinner = new GameObject("Spinner").AddComponent<CWSpinObject>();
		// The box at z -30 lies between the camera and the ground. Clicking it sends toggleSpin to
		// the spinner, which spins from the start, so canSpin ends false.
		GameObject box = new GameObject("Switch");
		box.transform.position = V(-300f, 200f, -30f);
		box.AddComponent<BoxCollider>().size = V(20f, 20f, 1f);
		ClickMeTrigger trigger = box.AddComponent<ClickMeTrigger>();
		trigger.messageToSend = "toggleSpin";
		trigger.targetObject = spinner.gameObject;
		at = cam.WorldToScreenPoint(box.transform.position);
		Mouse(at, at);
		Assert.False(spinner.canSpin);
	}

	[Fact]
	public void GardenCameraFliesToTheClickedGroundDollysAndOrbits()
	{
		Load(0);
		Transform cam = Camera.main.transform;
		Vector3 start = cam.position;
		EngineHost.Scroll(new Vector2(0f, 1f));
		Frames(1);
		// The wheel is expected to leave the camera in place at this point.
		Assert.Equal(start, cam.position);

		Mouse(Centre + V(0f, 400f), Centre + V(0f, 400f)); // ground far from the origin
		// A click 400 pixels above the centre lands on ground far away, and lastTargetLoc records
		// it on the ground plane (y 0).
		Vector3 ground = cam.GetComponent<CameraMover>().lastTargetLoc;
		Assert.Equal(0f, ground.y, 3);
		Press(KeyCode.F);
		Frames(60);
		// F flies to 20 units from that ground point. One wheel notch then halves the distance to
		// 10. The right bracket followed by 60 frames is expected to leave it at 40.
		Assert.Equal(20f, Vector3.Distance(cam.position, ground), 1);
		EngineHost.Scroll(new Vector2(0f, 1f));
		Frames(1);
		Assert.Equal(10f, Vector3.Distance(cam.position, ground), 1);
		Press(KeyCode.RightBracket);
		Frames(60);
		Assert.Equal(40f, Vector3.Distance(cam.position, ground), 1);

		EngineHost.KeyDown(KeyCode.LeftAlt);
		EngineHost.KeyDown(KeyCode.RightArrow);
		Frames(25);
		EngineHost.KeyUp(KeyCode.RightArrow);
		EngineHost.KeyUp(KeyCode.LeftAlt);
		Frames(1);
		// Alt with the right arrow orbits: the distance to the point stays 40 while the yaw ends
		// at 60 degrees.
		Assert.Equal(40f, Vector3.Distance(cam.position, ground), 1);
		Assert.Equal(60f, cam.eulerAngles.y, 1);
		// After the flight D pans at half the distance to the focus per second.
		Vector3 was = cam.position;
		EngineHost.KeyDown(KeyCode.D);
		Frames(1);
		EngineHost.KeyUp(KeyCode.D);
		// Half the 40-unit distance per second, over one 0.02-second frame: 0.5 × 40 × 0.02 = 0.4
		// units.
		Assert.Equal(0.5f * 40f * 0.02f, Vector3.Distance(was, cam.position), 2);
	}

	[Fact]
	public void DragCameraAndPanelOffTheScenesPanZoomOrbitAndMove()
	{
		new GameObject("EventSystem").AddComponent<EventSystem>();
		GameObject ground = new GameObject("Ground");
		// A flat 1000 x 1000 box on layer 8 serves as ground. The camera starts 40 up and 60 back,
		// tilted down 35 degrees.
		ground.layer = 8;
		ground.AddComponent<BoxCollider>().size = V(1000f, 0f, 1000f);
		Camera cam = new GameObject("Main Camera").AddComponent<Camera>();
		GameObject go = cam.gameObject;
		Transform t = go.transform;
		go.tag = "MainCamera";
		t.position = V(0f, 40f, -60f);
		t.eulerAngles = V(35f, 0f);
		// Gives the ground point under a pixel. If the ray misses, hit stays default and the point
		// is zero.
		Vector3 Under(Vector3 pixel) { Physics.Raycast(cam.ScreenPointToRay(pixel), out RaycastHit hit, 1000f, -1); return hit.point; }

		// ClickDragPro: the grabbed ground point stays under the cursor; the wheel narrows the view within 3..40.
		go.AddComponent<ClickDragPro>();
		Vector3 point = Under(Centre);
		Mouse(Centre, Centre + V(200f, 100f));
		// After a 200 x 100 pixel drag, the grabbed ground point must again be under the cursor.
		Assert.Equal(0f, Vector3.Distance(point, Under(Centre + V(200f, 100f))), 3);
		EngineHost.Scroll(new Vector2(0f, 1f));
		Frames(1);
		Assert.Equal(40f, cam.fieldOfView);
		// Alt-drag turns about the ground at the screen Centre; a tilt past 90 degrees is refused.
		EngineHost.KeyDown(KeyCode.LeftAlt);
		point = Under(Centre);
		float away = Vector3.Distance(t.position, point);
		Mouse(Centre, Centre + V(30f, 0f));
		// One degree per pixel: a 30-pixel drag sets yaw to 30.
		Assert.Equal(30f, t.eulerAngles.y, 2);
		Mouse(Centre, Centre + V(0f, -20f));
		// Twenty pixels of downward drag tilt the camera from 35 to 55 degrees. A further 100
		// would reach 155, past 90, so the next drag must leave the tilt at 55. Through all of
		// this, the distance to the pivot is unchanged.
		Assert.Equal(55f, t.eulerAngles.x, 2);
		Mouse(Centre, Centre + V(0f, -100f));
		Assert.Equal(55f, t.eulerAngles.x, 2);
		Assert.Equal(away, Vector3.Distance(t.position, point), 2);
		EngineHost.KeyUp(KeyCode.LeftAlt);

		// CameraMover2D: after flying to a clicked ground point (F), D pans at half the distance to it per second.
		go.GetComponent<ClickDragPro>().enabled = false;
		// ClickDragPro is off, so only CameraMover2D reads the input. Its ground mask is bit 8,
		// the layer set above.
		go.AddComponent<CameraMover2D>().groundLayer = 1 << 8;
		Mouse(Centre + V(900f, 500f), Centre + V(900f, 500f));
		Press(KeyCode.F);
		Frames(60);
		Vector3 was = t.position;
		EngineHost.KeyDown(KeyCode.D);
		Frames(1);
		EngineHost.KeyUp(KeyCode.D);
		// Here the flight ends 20 units from the point: 0.5 × 20 × 0.02 = 0.2 units.
		Assert.Equal(0.5f * 20f * 0.02f, Vector3.Distance(was, t.position), 2);

		EventTrigger panel = new GameObject("Panel").AddComponent<EventTrigger>();
		panel.gameObject.AddComponent<FlexibleDraggableObject>().Target = panel.gameObject;
		// One frame lets the new components start before the drag event is sent.
		Frames(1);
		panel.OnDrag(new PointerEventData(EventSystem.current) { delta = new Vector2(5f, -3f) });
		// The target moves by exactly the drag delta from the origin.
		Assert.Equal(V(5f, -3f), panel.transform.position);
	}

	[Fact]
	public void VisualHelpersFollowTheCameraAndAnimate()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.transform.position = V(10f, 5f, 10f);
		cam.transform.rotation = Quaternion.Euler(10f, 20f, 0f);
		LookAtCamera label = new GameObject("Label").AddComponent<LookAtCamera>();
		SpinTowards sign = new GameObject("Sign").AddComponent<SpinTowards>();
		Light light = new GameObject("Light").AddComponent<Light>();
		light.gameObject.AddComponent<Flicker>();
		GameObject shape = new GameObject("Shape");
		shape.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
		shape.AddComponent<FadeOut>();
		TextureScroll scroll = shape.AddComponent<TextureScroll>();
		Material material = scroll.thisMaterial = shape.GetComponent<Renderer>().material;
		// Three pages are parented below; after the first frame only page 0 is expected active,
		// and five frames later page 1.
		IterateThroughMeshes book = Make.Add<IterateThroughMeshes>(new GameObject("Book"));
		for (int i = 0; i < 3; i++) new GameObject("Page" + i).transform.SetParent(book.transform);
		Frames(1);
		Assert.Equal(cam.transform.rotation, label.transform.rotation);
		Assert.Equal(V(90f, 225f), sign.transform.eulerAngles);
		Assert.Equal(new[] { true, false, false }, book.parts.Select(p => p.activeSelf));
		Frames(5);
		Assert.Equal(new[] { false, true, false }, book.parts.Select(p => p.activeSelf));

		// Now 1 + 5 + 119 = 125 frames have run, which is 2.5 seconds, so the scroll offset is
		// expected at sin(2.5) × distance. The fade is expected at red 0.5 with alpha still 1.
		Frames(119);
		Assert.Equal(0.5f, material.color.r, 2);
		Assert.Equal(1f, material.color.a);
		Assert.Equal(Mathf.Sin(2.5f) * scroll.distance, material.mainTextureOffset.x, 3);
		Frames(60);
		// At 185 frames (3.7 seconds), the flicker is expected at intensity 3.52.
		Assert.Equal(3.52f, light.intensity, 3);
	}

	[Fact]
	public void DeveloperTestsPrintTokenisedLines()
	{
		UnitTests unit = new GameObject("UnitTests").AddComponent<UnitTests>();
		unit.inputField = new GameObject("Field").AddComponent<InputField>();
		PotTest pot = new GameObject("PotTest").AddComponent<PotTest>();
		pot.prefab = EngineHost.Prefab(() => Make.Add<Pod>(new GameObject("Pod")).gameObject);
		pot.myText = "total = sum(a, b) * 2";
		// One frame lets PotTest build its pods from myText before the checks.
		Frames(1);
		unit.xTestNow();
		Assert.Contains("<-[public]--[static]--[bool]--[detectClassDeclaration]--[(]--[string]--[input]--[)]->", EngineHost.Log);
		Assert.Contains("Pip: sum ( , ) \n", EngineHost.Log);
		// The assignment's left side becomes the root pod. The call and the factor 2 become its
		// children, and a and b become the call's children. Each child pod sits under its parent's
		// transform.
		Assert.Equal("total ", pot.myPod.contents);
		Assert.Equal(new[] { "sum ( , ) ", "2 " }, pot.myPod.children.Select(c => c.contents));
		Assert.Equal(new[] { "a ", "b " }, pot.myPod.children[0].children.Select(c => c.contents));
		Assert.Same(pot.myPod.children[0].transform, pot.myPod.children[0].children[1].transform.parent);
	}

	[Fact]
	public void DemoComponentsLayOutSpawnAndSwitch()
	{
		FileMasterObject[] files = Enumerable.Range(0, 5).Select(i => new GameObject("File" + i).AddComponent<FileMasterObject>()).ToArray();
		foreach (FileMasterObject f in files) f.transform.localScale = V(100f, 1f, 1f);
		new GameObject("Sorter").AddComponent<SortTest>().fmos = files;
		// The physics sort sweeps the second file in from z = 100 until it meets the first (a 10-unit box).
		FileMasterObject[] swept = { new GameObject("Hub").AddComponent<FileMasterObject>(), new GameObject("Leaf").AddComponent<FileMasterObject>() };
		// The hub is on layer 9 with a 10-unit-deep box, and the physics sorter's mask selects
		// layer 9 only.
		swept[0].gameObject.layer = 9;
		swept[0].gameObject.AddComponent<BoxCollider>().size = V(10f, 1f, 10f);
		SortTestPhysics physics = new GameObject("PhysicsSorter").AddComponent<SortTestPhysics>();
		physics.fmos = swept;
		physics.slayerMask = 1 << 9;
		CodeDumpTest dump = new GameObject("Dump").AddComponent<CodeDumpTest>();
		dump.codeBlockPrefab = EngineHost.Prefab(() => new GameObject("Block"));
		RMF_RadialMenu menu = new GameObject("Menu").AddComponent<RMF_RadialMenu>();
		menu.selectionFollowerContainer = new GameObject("Follower").AddComponent<RectTransform>();
		new GameObject("Demo").AddComponent<RMF_Demo>().rm = menu;
		RMF_ForceDirection upright = new GameObject("Upright").AddComponent<RectTransform>().gameObject.AddComponent<RMF_ForceDirection>();
		upright.transform.eulerAngles = V(0f, 0f, 30f);
		Frames(25);
		// After 25 frames, the five 100-wide files are expected at these x and z positions,
		// rounded to one decimal.
		Assert.Equal(new[] { -99.7f, 0.6f, 100.9f, 201.2f, -199.7f }, files.Select(f => Mathf.Round(f.transform.position.x * 10f) / 10f));
		Assert.Equal(new[] { 100.3f, 100.3f, 100.3f, 100.3f, 200.6f }, files.Select(f => Mathf.Round(f.transform.position.z * 10f) / 10f));
		// The leaf ends at z 13, past the hub box's near face at z 5.
		Assert.Equal(V(0f, 0f, 5f + 2f * 4f), swept[1].transform.position);
		// The 30-degree turn on the radial element is expected to be undone to zero.
		Assert.Equal(Vector3.zero, upright.transform.eulerAngles);
		Press(KeyCode.Space);
		// Space spawns 99 blocks under the dump; the last is expected at (129.9, 110.1).
		Assert.Equal(99, dump.transform.childCount);
		Assert.Equal(0f, Vector3.Distance(V(129.9f, 110.1f), dump.transform.GetChild(98).position), 3);
		Press(KeyCode.S);
		// S turns the radial menu's selection follower off and hides its container.
		Assert.False(menu.useSelectionFollower || menu.selectionFollowerContainer.gameObject.activeSelf);
	}

	[Fact]
	public void SpinObjectTurnsEachFrame()
	{
		var spinner = new GameObject("Spinner").AddComponent<CWSpinObject>();
		EngineHost.RunFrames(50);
		// Fifty frames, or one second, turn the spinner -3.6 degrees, read back as 356.4. After
		// toggleSpin, the next 50 frames leave it there.
		Assert.Equal(360f - 3.6f, spinner.transform.eulerAngles.y, 2);
		spinner.toggleSpin();
		EngineHost.RunFrames(50);
		Assert.Equal(360f - 3.6f, spinner.transform.eulerAngles.y, 2);
	}
}
