// Stands in for the Unity engine: UI InputField. Setting text to a new value fires onValueChanged.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : MonoBehaviour
	{
		string textValue = "";

		public UnityEvent<string> onValueChanged { get; set; } = new UnityEvent<string>();

		public string text
		{
			get { return textValue; }
			set
			{
				if (textValue == (value ?? "")) return;
				textValue = value ?? "";
				onValueChanged.Invoke(textValue);
			}
		}
	}
}
