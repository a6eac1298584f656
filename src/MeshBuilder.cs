using System.Collections.Generic;
using UnityEngine;

// Collects triangles, each with its own three vertices, in a number of submeshes, and turns them
// into a Mesh. Nothing draws, so the triangles' colour is not kept.
public class MeshBuilder {
	private List<Vector3> vertices = new List<Vector3>();
	private List<int>[] submeshIndices;

	public MeshBuilder(int submeshCount) {
		submeshIndices = new List<int>[submeshCount];
		for(int i = 0; i < submeshCount; i++) {
			submeshIndices[i] = new List<int>();
		}
	}

	public void BuildTriangleWithColor(Vector3 p0, Vector3 p1, Vector3 p2, int submesh, Color color) {
		int first = vertices.Count;
		vertices.Add(p0);
		vertices.Add(p1);
		vertices.Add(p2);
		submeshIndices[submesh].Add(first);
		submeshIndices[submesh].Add(first + 1);
		submeshIndices[submesh].Add(first + 2);
	}

	public Mesh CreateMesh() {
		Mesh mesh = new Mesh();
		mesh.vertices = vertices.ToArray();
		mesh.subMeshCount = submeshIndices.Length;
		for(int i = 0; i < submeshIndices.Length; i++) {
			mesh.SetTriangles(submeshIndices[i].ToArray(), i);
		}
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		return mesh;
	}
}
