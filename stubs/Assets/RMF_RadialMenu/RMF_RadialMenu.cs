// Stands in for the Radial Menu Framework's RMF_RadialMenu component: only the settings that
// RMF_Demo toggles at run time.
using UnityEngine;

public class RMF_RadialMenu : MonoBehaviour
{
	public bool useLazySelection = true;
	public bool useSelectionFollower = true;
	public RectTransform selectionFollowerContainer;
}
