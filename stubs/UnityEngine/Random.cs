// Stands in for the Unity engine: Random (UnityEngine.Random).
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random rng = new System.Random();

		// A float in [0, 1], both ends included.
		public static float value { get { return (float)(rng.Next() / (double)(int.MaxValue - 1)); } }

		public static float Range(float minInclusive, float maxInclusive) { return minInclusive + (maxInclusive - minInclusive) * value; }

		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive < maxExclusive) return minInclusive + (int)rng.NextInt64((long)maxExclusive - minInclusive);
			if (minInclusive > maxExclusive) return minInclusive - (int)rng.NextInt64((long)minInclusive - maxExclusive);
			return minInclusive;
		}

		// Alpha is 1, as the alpha range Unity gives this overload is 1 to 1.
		public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax)
		{
			float h = Mathf.Lerp(hueMin, hueMax, value);
			float s = Mathf.Lerp(saturationMin, saturationMax, value);
			float v = Mathf.Lerp(valueMin, valueMax, value);
			return Color.HSVToRGB(h, s, v);
		}
	}
}
