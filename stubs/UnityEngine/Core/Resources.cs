// Stands in for the Unity engine: Resources.Load reads src/Resources/<path>.* (copied beside the program) as a TextAsset.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path)
		{
			string dir = Path.GetDirectoryName(Path.Combine(Folder, path));
			string file = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			string found = Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == file).OrderBy(f => f).FirstOrDefault();
			if (found == null) return null;
			var asset = new TextAsset(File.ReadAllText(found));
			asset.name = file;
			return asset;
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}
}
