using UnityEngine;

// The transport object for launching files into the source code window: it holds the path of the
// file to launch, set when a file is loaded or a node is selected.
public class LaunchFile : MonoBehaviour
{
	public string goHere;
}
