// Stands in for the Unity engine: IPointerDownHandler, a component that takes pointer presses.
namespace UnityEngine.EventSystems
{
	public interface IPointerDownHandler
	{
	}
}
