// Stands in for the Unity engine: TextAsset, a text file given to a script.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string content;
		public TextAsset(string text) { content = text; }
		public string text { get { return content; } }
		public override string ToString() { return content; }
	}
}
