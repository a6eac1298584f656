// Stands in for the Unity engine: Camera. Nothing is drawn; it keeps the projection (orthographic or
// perspective, looking down its Transform's +Z) and maps between world, screen and viewport points.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public RenderTexture targetTexture { get; set; }

		public static Camera main { get { return Active().FirstOrDefault(c => c.CompareTag("MainCamera")); } }

		internal static IEnumerable<Camera> Active()
		{
			foreach (GameObject go in EngineHost.SceneObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Camera cam && cam.enabled && !cam.destroyed) yield return cam;
		}

		int PixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		int PixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public float aspect { get { return (float)PixelWidth / PixelHeight; } }

		// half the view's height and width at the given distance along the view
		float HalfHeight(float depth) { return orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		internal Vector3 ToCameraSpace(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 c = ToCameraSpace(position);
			float h = HalfHeight(c.z);
			return new Vector3(0.5f + c.x / (2f * h * aspect), 0.5f + c.y / (2f * h), c.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * PixelWidth, v.y * PixelHeight, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z);
			var c = new Vector3((position.x / PixelWidth * 2f - 1f) * h * aspect, (position.y / PixelHeight * 2f - 1f) * h, position.z);
			return transform.position + transform.rotation * c;
		}

		public Ray ScreenPointToRay(Vector3 pos)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
			return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
		}

		// Whether any part of the world box is inside the view volume.
		internal bool Sees(Bounds b)
		{
			Vector3 lo = b.min, hi = b.max;
			var corners = new Vector3[8];
			for (int i = 0; i < 8; i++)
				corners[i] = ToCameraSpace(new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z));
			if (corners.All(c => c.z < nearClipPlane) || corners.All(c => c.z > farClipPlane)) return false;
			if (corners.All(c => c.x > HalfHeight(c.z) * aspect) || corners.All(c => c.x < -HalfHeight(c.z) * aspect)) return false;
			if (corners.All(c => c.y > HalfHeight(c.z)) || corners.All(c => c.y < -HalfHeight(c.z))) return false;
			return true;
		}

		/// <summary>
		/// Render does nothing here, while Unity's Camera.Render draws the camera's view into its
		/// target.
		/// </summary>
		public void Render() { }
		/// <summary>
		/// Returns true without drawing anything into the cubemap; in Unity the cubemap's faces are
		/// rendered and false comes back when rendering fails.
		/// </summary>
		public bool RenderToCubemap(Cubemap cubemap) { return true; }
	}
}
