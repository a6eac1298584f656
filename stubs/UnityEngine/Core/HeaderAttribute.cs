// Stands in for the Unity engine: the HeaderAttribute attribute (an editor hint; no effect here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}
}
