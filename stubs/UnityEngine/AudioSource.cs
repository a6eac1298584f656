// Stands in for the Unity engine: AudioSource (nothing is heard).
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public void Play() { }
	}
}
