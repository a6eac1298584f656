// Stands in for the Unity engine: the HideInInspector attribute (an editor hint; no effect here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
		
	}
}
