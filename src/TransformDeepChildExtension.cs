using System.Collections.Generic;
using UnityEngine;

public static class TransformDeepChildExtension
{
	// Searches all descendants, nearest levels first, for one with the given name; null if none.
	public static Transform FindDeepChild(this Transform parent, string name)
	{
		Queue<Transform> queue = new Queue<Transform>();
		foreach (Transform child in parent)
		{
			queue.Enqueue(child);
		}
		while (queue.Count > 0)
		{
			Transform current = queue.Dequeue();
			if (current.name == name)
			{
				return current;
			}
			foreach (Transform child in current)
			{
				queue.Enqueue(child);
			}
		}
		return null;
	}
}
