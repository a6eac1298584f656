// Stands in for the Unity engine: Behaviour, a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				if (awoken && gameObject.activeInHierarchy) EngineHost.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}

		public bool isActiveAndEnabled { get { return enabledValue && gameObject.activeInHierarchy; } }
	}
}
