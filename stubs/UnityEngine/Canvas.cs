// Stands in for the Unity engine: Canvas, the root of a UI tree (nothing is drawn). A root canvas's
// RectTransform is screen-sized, as in Unity.
namespace UnityEngine
{
	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour
	{
	}
}
