using UnityEngine;

// The connector mesh between a node, folder or file and the object it hangs from. The mesh is
// built on this object's MeshFilter, in this object's local space: a square tube of the given
// width along the points a, b and c.
public class CWLineMesh : MonoBehaviour
{
	Transform goalFrom;
	Transform goalTo;
	float goalWidth;

	// Remembers the two ends and draws the line between them at once.
	public void setGoals(Transform from, Transform to, float width)
	{
		goalFrom = from;
		goalTo = to;
		goalWidth = width;
		updateLineUpFromGoals();
	}

	// Redraws the line between the goals where they are now, e.g. after one of them was dragged.
	public void updateLineUpFromGoals()
	{
		// A line that was never given goals (that of a root) has nothing to follow.
		if (goalFrom == null || goalTo == null)
		{
			return;
		}
		Vector3 a = transform.InverseTransformPoint(goalFrom.position);
		Vector3 c = transform.InverseTransformPoint(goalTo.position);
		createLine(a, (a + c) / 2f, c, goalWidth);
	}

	// Replaces the mesh with the line a to b to c.
	public void createLine(Vector3 a, Vector3 b, Vector3 c, float width)
	{
		MeshBuilder mb = new MeshBuilder(1);
		buildSegment(mb, a, b, width);
		buildSegment(mb, b, c, width);

		MeshFilter meshFilter = GetComponent<MeshFilter>();
		if (meshFilter == null)
		{
			meshFilter = gameObject.AddComponent<MeshFilter>();
		}
		meshFilter.mesh = mb.CreateMesh();
	}

	// Four outward-facing sides from p0 to p1; a zero-length segment adds nothing.
	void buildSegment(MeshBuilder mb, Vector3 p0, Vector3 p1, float width)
	{
		if (Mathf.Approximately(Vector3.Distance(p0, p1), 0f))
		{
			return;
		}
		Vector3 dir = (p1 - p0).normalized;
		Vector3 side = Vector3.Cross(dir, Vector3.up);
		// A vertical segment takes its sides from the forward axis instead.
		if (side.magnitude < 0.01f)
		{
			side = Vector3.Cross(dir, Vector3.forward);
		}
		side = side.normalized * (width / 2f);
		Vector3 up = Vector3.Cross(side, dir);

		Vector3[] corners = { up + side, up - side, -up - side, -up + side };
		for (int k = 0; k < 4; k++)
		{
			Vector3 c0 = corners[k];
			Vector3 c1 = corners[(k + 1) % 4];
			mb.BuildTriangleWithColor(p0 + c0, p1 + c1, p0 + c1, 0, Color.white);
			mb.BuildTriangleWithColor(p0 + c0, p1 + c0, p1 + c1, 0, Color.white);
		}
	}
}
