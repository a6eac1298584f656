// Stands in for the Unity engine: the ExecuteInEditMode attribute (an editor hint; no effect here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
		
	}
}
