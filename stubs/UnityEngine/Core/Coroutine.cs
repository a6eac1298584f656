// Stands in for the Unity engine: a running coroutine.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingOn;
		internal int resumeFrame;
		internal float resumeTime;
		internal bool done;
	}
}
