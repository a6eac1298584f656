// Stands in for the Unity engine: MeshRenderer; its bounds are those of the MeshFilter's mesh in the world.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
		internal override Bounds WorldBounds()
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter == null || filter.sharedMesh == null) return base.WorldBounds();
			Bounds local = filter.sharedMesh.bounds;
			return Collider.WorldBox(transform, local.center, local.size);
		}
	}
}
