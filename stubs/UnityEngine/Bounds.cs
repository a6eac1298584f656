// Stands in for the Unity engine: Bounds.
using System.Globalization;

namespace UnityEngine
{
	public struct Bounds
	{
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

		public Vector3 center { get; set; }
		public Vector3 extents { get; set; }
		/// <summary>
		/// Here size can only be read; Unity's Bounds also lets size be set, which sets extents to
		/// half of it.
		/// </summary>
		public Vector3 size { get { return extents * 2f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		public void Encapsulate(Vector3 point)
		{
			Vector3 lo = Vector3.Min(min, point), hi = Vector3.Max(max, point);
			extents = (hi - lo) * 0.5f;
			center = lo + extents;
		}

		public void Encapsulate(Bounds bounds)
		{
			Encapsulate(bounds.center - bounds.extents);
			Encapsulate(bounds.center + bounds.extents);
		}

		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "Center: {0}, Extents: {1}", center, extents); }
	}
}
