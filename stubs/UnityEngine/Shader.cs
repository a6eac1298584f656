// Stands in for the Unity engine: Shader; Find gives one shader object per name (nothing is compiled).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			if (!found.TryGetValue(name, out Shader s)) found[name] = s = new Shader { name = name };
			return s;
		}
	}
}
