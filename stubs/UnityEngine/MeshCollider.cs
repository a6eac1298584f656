// Stands in for the Unity engine: MeshCollider; queries test the world box of its mesh.
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }

		internal override Bounds WorldBounds()
		{
			if (sharedMesh == null) return base.WorldBounds();
			Bounds local = sharedMesh.bounds;
			return WorldBox(transform, local.center, local.size);
		}
	}
}
