// Stands in for the Unity engine: Material, the colours and texture offset a renderer would draw with.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Shader shaderValue;
		readonly List<string> colorNames = new List<string>();
		readonly List<Color> colorValues = new List<Color>();

		Material() { }
		public Material(Shader shader) { shaderValue = shader; SetColor("_Color", Color.white); }

		public Color color { get { int i = colorNames.IndexOf("_Color"); return i < 0 ? Color.clear : colorValues[i]; } set { SetColor("_Color", value); } }
		public Vector2 mainTextureOffset { get; set; }

		public void SetColor(string propertyName, Color value)
		{
			int i = colorNames.IndexOf(propertyName);
			if (i < 0) { colorNames.Add(propertyName); colorValues.Add(value); }
			else colorValues[i] = value;
		}
	}
}
