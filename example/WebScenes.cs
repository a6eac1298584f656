// Stands in for the Unity host's scenes of the web build, whose scripts ask the page's own host by relative URLs
// (Application.absoluteURL: the stand-in document server of stubs/Server): the document picker (ConjureTalon brings
// the Talon object; LoadList fills the document list; the loading sign, info text and go button it tags) and the
// outline viewer (TalonLite and TalonLiteClassView, each with its base, texts and fire button).
using UnityEngine;

public static class WebScenes
{
	public static void Picker()
	{
		Transform ui = Panels.Canvas().transform;
		Make.Add<ConjureTalon>(Make.Object("Conjurer", null)).talonPrefab = Prefabs.Talon;
		Make.Text("LoadingSign", ui, "Loading...").gameObject.tag = "LoadingSign";
		Make.Text("Info", ui, "").gameObject.tag = "InfoText";
		Make.Button("Go", ui, "Go", null, null).gameObject.tag = "GoButton";

		LoadList list = Make.Add<LoadList>(Make.Object("DocumentList", null));
		list.hideMe = Make.Text("Connecting", ui, "Connecting...").gameObject;
		list.showMe = Make.Panel("Documents", ui, false);
		list.parentTransform = list.showMe.transform;
		list.itemPrefab = Prefabs.ListItem;
	}

	public static void Outline()
	{
		Transform ui = Panels.Canvas().transform;
		TalonLite lite = Make.Add<TalonLite>(Make.Object("TalonLite", null));
		lite.nodePrefab = Prefabs.OutlineNode;
		lite.myBaseT = Base("Outline", new Vector3(-50f, 0f, 0f)).transform;
		lite.listTextbox = Make.Text("OutlineList", ui, "");
		lite.dataTextbox = Make.Text("OutlineData", ui, "");
		lite.fireButton = Make.Button("OutlineFire", ui, "Fire", lite, "FireWhenReady").gameObject;

		TalonLiteClassView view = Make.Add<TalonLiteClassView>(Make.Object("TalonLiteClassView", null));
		view.nodePrefab = Prefabs.OutlineNode;
		view.myBase = Base("ClassView", new Vector3(50f, 0f, 0f));
		view.myBaseT = view.myBase.transform;
		view.listTextbox = Make.Text("ClassViewList", ui, "");
		view.dataTextbox = Make.Text("ClassViewData", ui, "");
		view.fireButton = Make.Button("ClassViewFire", ui, "Fire", view, "FireWhenReady").gameObject;
	}

	// A tree's base: the NodeBase that receives "configure", with its label named " " as on the outline node.
	static NodeBase Base(string name, Vector3 position)
	{
		GameObject go = Make.Object(name, null);
		go.transform.position = position;
		NodeBase b = Make.Add<NodeBase>(go);
		b.descriptor = Make.Label(" ", go.transform, "");
		return b;
	}
}
