// Stands in for the Unity engine: SphereCollider, a ball in the object's local space (its radius grows with
// the largest scale axis, as in Unity).
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override Bounds WorldBounds()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			return new Bounds(transform.TransformPoint(center), new Vector3(2f * r, 2f * r, 2f * r));
		}
	}
}
