// Stands in for the Unity engine: LineRenderer, the points, widths and colours of a line (nothing is drawn).
using System;

namespace UnityEngine
{
	public class LineRenderer : Renderer
	{
		Vector3[] positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };

		public bool useWorldSpace { get; set; } = true;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public float widthMultiplier { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;

		public int positionCount { get { return positions.Length; } set { Array.Resize(ref positions, Math.Max(0, value)); } }

		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetPositions(Vector3[] newPositions) { Array.Copy(newPositions, positions, Math.Min(newPositions.Length, positions.Length)); }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }

		/// <summary>
		/// The box spans only the line's points and ignores its width, whereas Unity's renderer
		/// bounds also enclose the width of the drawn line.
		/// </summary>
		internal override Bounds WorldBounds()
		{
			if (positions.Length == 0) return base.WorldBounds();
			Func<Vector3, Vector3> world = p => useWorldSpace ? p : transform.TransformPoint(p);
			var b = new Bounds(world(positions[0]), Vector3.zero);
			foreach (Vector3 p in positions) b.Encapsulate(world(p));
			return b;
		}
	}
}
