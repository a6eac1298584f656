// Stands in for the Unity engine: the ContextMenu attribute (an editor hint; no effect here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ContextMenu : Attribute
	{
		public ContextMenu(string itemName) { }
	}
}
