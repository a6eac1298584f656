// Stands in for the Unity engine: RectTransform, the Transform of a UI object. anchoredPosition is the pivot's
// place relative to the anchors in the parent's rect, kept in the Transform's localPosition as Unity does; a
// root Canvas's rect is the screen. Nothing lays out or draws the rects.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		Vector2 anchorMinValue = new Vector2(0.5f, 0.5f), anchorMaxValue = new Vector2(0.5f, 0.5f), pivotValue = new Vector2(0.5f, 0.5f);
		Vector2 sizeDeltaValue = new Vector2(100f, 100f);

		public Vector2 sizeDelta
		{
			get { return parent == null && GetComponent<Canvas>() != null ? new Vector2(EngineHost.ScreenWidth, EngineHost.ScreenHeight) : sizeDeltaValue; }
			set { sizeDeltaValue = value; }
		}

		public Vector2 anchorMin { set { Vector2 a = anchoredPosition; anchorMinValue = value; anchoredPosition = a; } }
		public Vector2 anchorMax { set { Vector2 a = anchoredPosition; anchorMaxValue = value; anchoredPosition = a; } }

		public Vector2 anchoredPosition
		{
			get { return (Vector2)localPosition - AnchorReference(); }
			set { Vector2 r = AnchorReference(); localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z); }
		}

		Vector2 Size()
		{
			Vector2 s = sizeDelta;
			if (parent is RectTransform p) { Vector2 ps = p.Size(); s += new Vector2((anchorMaxValue.x - anchorMinValue.x) * ps.x, (anchorMaxValue.y - anchorMinValue.y) * ps.y); }
			return s;
		}

		Vector2 AnchorReference()
		{
			if (!(parent is RectTransform p)) return Vector2.zero;
			Vector2 ps = p.Size();
			Vector2 anchor = new Vector2(Mathf.Lerp(anchorMinValue.x, anchorMaxValue.x, pivotValue.x), Mathf.Lerp(anchorMinValue.y, anchorMaxValue.y, pivotValue.y));
			return new Vector2((anchor.x - p.pivotValue.x) * ps.x, (anchor.y - p.pivotValue.y) * ps.y);
		}

		// Adding a RectTransform to a GameObject turns its Transform into one, keeping its place in the hierarchy.
		internal static RectTransform Replace(GameObject go)
		{
			if (go.transform is RectTransform existing) return existing;
			Transform old = go.transform;
			var rt = new RectTransform { owner = go, awoken = old.awoken, parentValue = old.parentValue };
			rt.localPositionValue = old.localPositionValue; rt.localRotationValue = old.localRotationValue; rt.localScaleValue = old.localScaleValue;
			rt.children.AddRange(old.children);
			foreach (Transform c in rt.children) c.parentValue = rt;
			if (old.parentValue != null) old.parentValue.children[old.parentValue.children.IndexOf(old)] = rt;
			go.components[0] = rt;
			old.destroyed = true;
			return rt;
		}
	}
}
