/*
 * Spins the object about its local axes every frame while canSpin is set.
 */
using UnityEngine;

public class CWSpinObject : MonoBehaviour {
	
	public Vector3 rotationsPerSecond = new Vector3(0,-.01f, 0);
	public bool canSpin = true;

	public void toggleSpin() {
		canSpin = !canSpin;
	}

	void Update () {
		if(!canSpin) {
			return;
		}
		ApplyDelta(Time.deltaTime);
	}
	/// <summary>
	/// Multiplying by 360 turns revolutions into degrees: −0.01 over one second turns −3.6 degrees
	/// about Y.
	/// </summary>
	public void ApplyDelta (float delta) {
		delta *= 360;
		Quaternion rotation = Quaternion.Euler (rotationsPerSecond * delta);
		transform.rotation = transform.rotation * rotation;
	}
}
