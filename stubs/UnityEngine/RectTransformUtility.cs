// Stands in for the Unity engine: RectTransformUtility, screen-space helpers for UI placement.
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
			return cam.WorldToScreenPoint(worldPoint);
		}
	}
}
