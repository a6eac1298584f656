// Stands in for the Unity engine: MeshFilter, with Unity's rule that reading `mesh` first gives this filter
// its own copy of the shared mesh (or a new empty mesh when it has none).
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		Mesh sharedMeshValue;
		[System.NonSerialized] bool ownsMesh;

		public Mesh sharedMesh { get { return sharedMeshValue; } set { sharedMeshValue = value; ownsMesh = false; } }

		public Mesh mesh
		{
			get
			{
				if (!ownsMesh)
				{
					if (sharedMeshValue == null) sharedMeshValue = new Mesh();
					else
					{
						string original = sharedMeshValue.name;
						sharedMeshValue = Instantiate(sharedMeshValue);
						sharedMeshValue.name = original + " Instance";
					}
					ownsMesh = true;
				}
				return sharedMeshValue;
			}
			set { sharedMesh = value; }
		}
	}
}
