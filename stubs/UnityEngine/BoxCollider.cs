// Stands in for the Unity engine: BoxCollider, a box in the object's local space.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
		public Vector3 extents { get { return size * 0.5f; } set { size = value * 2f; } }

		internal override Bounds WorldBounds() { return WorldBox(transform, center, size); }
	}
}
