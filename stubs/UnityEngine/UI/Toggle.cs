// Stands in for the Unity engine: UI Toggle (a checkbox); setting isOn to a new value fires onValueChanged.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Toggle : MonoBehaviour
	{
		bool isOnValue;

		public UnityEvent<bool> onValueChanged { get; set; } = new UnityEvent<bool>();

		public bool isOn { get { return isOnValue; } set { Set(value, true); } }

		public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

		void Set(bool value, bool notify)
		{
			if (isOnValue == value) return;
			isOnValue = value;
			if (notify) onValueChanged.Invoke(value);
		}
	}
}
