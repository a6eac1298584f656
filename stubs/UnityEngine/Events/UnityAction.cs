// Stands in for the Unity engine: UnityAction, a listener with no argument.
namespace UnityEngine.Events
{
	public delegate void UnityAction();
}
