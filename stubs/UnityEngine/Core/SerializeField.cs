// Stands in for the Unity engine: SerializeField, a private field that Instantiate copies.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
		
	}
}
