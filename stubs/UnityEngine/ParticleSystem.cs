// Stands in for the Unity engine: ParticleSystem (nothing is simulated or drawn).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public void Emit(int count) { }
	}
}
