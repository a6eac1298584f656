// Stands in for the Unity engine: RaycastHit, what a physics query hit.
namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Collider hitCollider;

		public Collider collider { get { return hitCollider; } }
		public Transform transform { get { return hitCollider == null ? null : hitCollider.transform; } }
		public Vector3 point { get; set; }
		public float distance { get; set; }
	}
}
