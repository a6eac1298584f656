// Stands in for the Unity engine: IPointerUpHandler, a component that takes pointer releases.
namespace UnityEngine.EventSystems
{
	public interface IPointerUpHandler
	{
	}
}
