// Stands in for the Unity engine: UI Dropdown. Setting value to another option fires onValueChanged; the list
// is not drawn, so Show and Hide change nothing.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Dropdown : MonoBehaviour
	{
		[System.Serializable]
		public class OptionData
		{
			public OptionData(string text) { this.text = text; }
			public string text { get; set; }
		}

		int valueField;

		public List<OptionData> options { get; set; } = new List<OptionData>();
		public UnityEvent<int> onValueChanged { get; set; } = new UnityEvent<int>();

		public int value { get { return valueField; } set { Set(value, true); } }

		public void SetValueWithoutNotify(int input) { Set(input, false); }

		void Set(int input, bool notify)
		{
			if (input == valueField || options.Count == 0) return;
			valueField = Mathf.Clamp(input, 0, options.Count - 1);
			if (notify) onValueChanged.Invoke(valueField);
		}

		public void AddOptions(List<string> optionList) { foreach (string s in optionList) options.Add(new OptionData(s)); }

		public void ClearOptions() { options.Clear(); valueField = 0; }

		public void Show() { }
		public void Hide() { }
	}
}
