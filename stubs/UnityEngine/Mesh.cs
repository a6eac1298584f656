// Stands in for the Unity engine: Mesh, vertex and triangle data (per sub-mesh) with its bounds.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] verticesValue = new Vector3[0];
		List<int[]> subMeshes = new List<int[]> { new int[0] };

		public Vector3[] vertices { get { return (Vector3[])verticesValue.Clone(); } set { verticesValue = (Vector3[])value.Clone(); } }
		public Bounds bounds { get; private set; }

		public int subMeshCount
		{
			set
			{
				while (subMeshes.Count > value) subMeshes.RemoveAt(subMeshes.Count - 1);
				while (subMeshes.Count < value) subMeshes.Add(new int[0]);
			}
		}

		// Setting the triangles makes one sub-mesh.
		public int[] triangles { set { subMeshes = new List<int[]> { (int[])value.Clone() }; RecalculateBounds(); } }

		public void SetTriangles(int[] triangles, int submesh)
		{
			subMeshes[submesh] = (int[])triangles.Clone();
			RecalculateBounds();
		}

		public void RecalculateBounds()
		{
			if (verticesValue.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
			var b = new Bounds(verticesValue[0], Vector3.zero);
			foreach (Vector3 v in verticesValue) b.Encapsulate(v);
			bounds = b;
		}

		// Nothing draws, so no normals are kept.
		public void RecalculateNormals() { }
	}
}
