// Stands in for the Unity engine: UI Slider. The value is kept within minValue..maxValue (whole numbers if
// wholeNumbers is set); a change, also one caused by moving a limit, fires onValueChanged.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Slider : MonoBehaviour
	{
		float minValueField, maxValueField = 1f, valueField;
		bool wholeNumbersField;

		public UnityEvent<float> onValueChanged { get; set; } = new UnityEvent<float>();

		public float minValue { get { return minValueField; } set { if (minValueField != value) { minValueField = value; Set(valueField); } } }
		public float maxValue { get { return maxValueField; } set { if (maxValueField != value) { maxValueField = value; Set(valueField); } } }
		public bool wholeNumbers { get { return wholeNumbersField; } set { if (wholeNumbersField != value) { wholeNumbersField = value; Set(valueField); } } }
		public float value { get { return wholeNumbersField ? Mathf.Round(valueField) : valueField; } set { Set(value); } }

		void Set(float input)
		{
			float v = Mathf.Clamp(input, minValueField, maxValueField);
			if (wholeNumbersField) v = Mathf.Round(v);
			if (valueField == v) return;
			valueField = v;
			onValueChanged.Invoke(v);
		}
	}
}
