// Stands in for the Unity engine: Light (only its settings are kept; nothing is lit).
namespace UnityEngine
{
	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}
}
