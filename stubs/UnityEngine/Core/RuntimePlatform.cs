// Stands in for the Unity engine: RuntimePlatform.
namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13, WebGLPlayer = 17 }
}
