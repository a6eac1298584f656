using UnityEngine;

/// <summary>
/// Keeps its camera switched off at start so it does not render until something enables it.
/// </summary>
public class WaypointCamera : MonoBehaviour {

    // Use this for initialization
    void Start () {
        this.gameObject.GetComponent<Camera>().enabled = false;
	}

    // Update is called once per frame
    void Update()
    {
    }
}
