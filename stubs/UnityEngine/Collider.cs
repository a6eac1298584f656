// Stands in for the Unity engine: Collider. No physics engine: a collider is its shape's world box, which
// Physics' queries test.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public Bounds bounds
		{
			get { return enabled && gameObject.activeInHierarchy ? WorldBounds() : new Bounds(Vector3.zero, Vector3.zero); }
		}

		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

		// The world box around a local box placed by the Transform (position, rotation, scale).
		internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 e = size * 0.5f;
			var b = new Bounds(t.TransformPoint(center - e), Vector3.zero);
			for (int i = 1; i < 8; i++)
				b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
			return b;
		}
	}
}
