// Stands in for the Unity engine: Physics queries. No physics engine: rays (and swept spheres) are tested
// against the world boxes of the enabled colliders of active objects whose layer is in the mask; a ray that
// starts inside a box does not hit it, as in Unity. Hits come nearest first.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return First(Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask), out hitInfo);
		}

		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, Mathf.Infinity); }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return Cast(ray.origin, ray.direction, 0f, maxDistance, DefaultRaycastLayers); }

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return First(Cast(origin, direction, radius, maxDistance, layerMask), out hitInfo);
		}

		static bool First(RaycastHit[] hits, out RaycastHit hitInfo)
		{
			hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
			return hits.Length > 0;
		}

		// A sphere of the radius swept along the direction touches a box where its centre enters the box grown by the radius.
		static RaycastHit[] Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask)
		{
			Vector3 dir = direction.normalized;
			var hits = new List<RaycastHit>();
			foreach (GameObject go in EngineHost.SceneObjects().ToList())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Component c in go.components)
				{
					if (!(c is Collider col) || !col.enabled || col.destroyed || (col is MeshCollider m && m.sharedMesh == null)) continue;
					Bounds box = col.WorldBounds();
					Bounds grown = box;
					grown.extents += new Vector3(radius, radius, radius);
					if (!Enter(grown, origin, dir, out float t) || t > maxDistance) continue;
					Vector3 at = origin + dir * t;
					hits.Add(new RaycastHit { hitCollider = col, point = radius > 0f ? Vector3.Max(box.min, Vector3.Min(box.max, at)) : at, distance = t });
				}
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		static bool Enter(Bounds b, Vector3 o, Vector3 d, out float distance)
		{
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			int axis = -1;
			Vector3 lo = b.min, hi = b.max;
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-12f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tMin) { tMin = t1; axis = i; }
				if (t2 < tMax) tMax = t2;
			}
			if (axis < 0 || tMin > tMax || tMin < 0f) return false;
			distance = tMin;
			return true;
		}
	}
}
