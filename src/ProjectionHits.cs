/*
 * Immutable holders: one pairs a position with a rotation, the other a min with a max projection
 * value.
 */
using UnityEngine;
using UnityEngine.Assertions;

internal class PositionAndRotation {
	public Vector3 Position { get; private set; }
	public Quaternion Rotation { get; private set; }

	public PositionAndRotation(Vector3 position, Quaternion rotation){
		Position = position;
		Rotation = rotation;
	}
}

internal class ProjectionHits{
	public float Max { get; private set; }
	public float Min { get; private set; }
	
	public ProjectionHits(float max, float min)
	{
		Min = min;
		Max = max;
	}
	
	/// <summary>
	/// Returns a new instance with a wider range; the constructor takes max before min. For
	/// example, min 2 and max 5 with paddings of 1 give 1 and 6.
	/// </summary>
	public ProjectionHits AddPadding(float paddingToMax, float paddingToMin){
		return new ProjectionHits(Max + paddingToMax,  Min - paddingToMin);
	}
}
