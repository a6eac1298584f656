// Stands in for the Unity engine: UI Slider. The value is kept within minValue..maxValue; a change, also one
// caused by moving a limit, fires onValueChanged.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Slider : MonoBehaviour
	{
		float minValueField, maxValueField = 1f, valueField;

		public UnityEvent<float> onValueChanged { get; set; } = new UnityEvent<float>();

		public float minValue { get { return minValueField; } set { if (minValueField != value) { minValueField = value; Set(valueField); } } }
		public float maxValue { get { return maxValueField; } set { if (maxValueField != value) { maxValueField = value; Set(valueField); } } }
		public float value { get { return valueField; } set { Set(value); } }

		void Set(float input)
		{
			float v = Mathf.Clamp(input, minValueField, maxValueField);
			if (valueField == v) return;
			valueField = v;
			onValueChanged.Invoke(v);
		}
	}
}
