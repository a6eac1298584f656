using UnityEngine;

/// <summary>
/// Copies the rotation of the object named "Main Camera" every frame.
/// </summary>
public class LookAtCamera : MonoBehaviour {

	public Camera SourceCamera;
	// Use this for initialization
	void Start () {
		SourceCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
	}
	
	// Update is called once per frame
	void Update () {
		if (SourceCamera != null)
		{
			transform.rotation = SourceCamera.transform.rotation;
		}
	}
}
