// Stands in for the "multi-target camera" package's CameraMultiTarget component. It keeps every
// target in view of its perspective camera: the camera keeps its rotation and, after each frame,
// moves to the nearest place from which all targets, plus Padding, fit in the view. It uses the
// package's helper types PositionAndRotation and ProjectionHits (src/ProjectionHits.cs).
using UnityEngine;

public class CameraMultiTarget : MonoBehaviour
{
	public float Padding = 1f;

	private Camera _camera;
	private GameObject[] _targets = new GameObject[0];

	public void SetTargets(GameObject[] targets)
	{
		_targets = targets;
	}

	private void Awake()
	{
		_camera = gameObject.GetComponent<Camera>();
	}

	private void LateUpdate()
	{
		if (_targets.Length == 0)
		{
			return;
		}
		PositionAndRotation framing = TargetPositionAndRotation(_targets);
		transform.position = framing.Position;
		transform.rotation = framing.Rotation;
	}

	// Along each screen axis, a target at depth z and offset x is in view when the camera (cx, cz)
	// has x - z*t <= cx - cz*t and x + z*t >= cx + cz*t, t being the tangent of half the field of
	// view on that axis. Max is the largest x - z*t and Min the smallest x + z*t over the targets;
	// the camera sits where both limits are met exactly, on the axis that needs it furthest back.
	PositionAndRotation TargetPositionAndRotation(GameObject[] targets)
	{
		Quaternion rotation = transform.rotation;
		Vector3 right = rotation * Vector3.right;
		Vector3 up = rotation * Vector3.up;
		Vector3 forward = rotation * Vector3.forward;

		float halfVertical = _camera.fieldOfView / 2f * Mathf.Deg2Rad;
		float tanVertical = Mathf.Tan(halfVertical);
		float tanHorizontal = tanVertical * _camera.aspect;

		ProjectionHits horizontal = ProjectionOnAxis(targets, right, forward, tanHorizontal).AddPadding(Padding, Padding);
		ProjectionHits vertical = ProjectionOnAxis(targets, up, forward, tanVertical).AddPadding(Padding, Padding);

		float x = (horizontal.Max + horizontal.Min) / 2f;
		float y = (vertical.Max + vertical.Min) / 2f;
		float z = Mathf.Min((horizontal.Min - horizontal.Max) / (2f * tanHorizontal), (vertical.Min - vertical.Max) / (2f * tanVertical));

		return new PositionAndRotation(right * x + up * y + forward * z, rotation);
	}

	ProjectionHits ProjectionOnAxis(GameObject[] targets, Vector3 axis, Vector3 forward, float tangent)
	{
		float max = float.MinValue;
		float min = float.MaxValue;
		foreach (GameObject target in targets)
		{
			float offset = Vector3.Dot(target.transform.position, axis);
			float depth = Vector3.Dot(target.transform.position, forward);
			max = Mathf.Max(max, offset - depth * tangent);
			min = Mathf.Min(min, offset + depth * tangent);
		}
		return new ProjectionHits(max, min);
	}
}
