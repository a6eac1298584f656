// Stands in for the Unity engine: Renderer. Nothing is drawn; it keeps its material with Unity's rule that
// reading `material` first gives this renderer its own copy of the shared material.
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material sharedMaterialValue;
		[System.NonSerialized] bool ownsMaterial;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial { get { return sharedMaterialValue; } set { sharedMaterialValue = value; ownsMaterial = false; } }

		public Material material
		{
			get
			{
				if (sharedMaterialValue != null && !ownsMaterial)
				{
					string original = sharedMaterialValue.name;
					sharedMaterialValue = Instantiate(sharedMaterialValue);
					sharedMaterialValue.name = original + " (Instance)";
					ownsMaterial = true;
				}
				return sharedMaterialValue;
			}
			set { sharedMaterial = value; }
		}

		public Bounds bounds { get { return WorldBounds(); } }
		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

		// Seen when enabled on an active object and its bounds are in the view of an enabled camera.
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy && Camera.Active().Any(c => c.Sees(bounds)); } }
	}
}
