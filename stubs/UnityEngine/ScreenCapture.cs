// Stands in for the Unity engine: ScreenCapture. Nothing renders, so the screenshot is a blank PNG of the
// screen's size; like Unity, a failure to write is logged, not thrown.
using System.IO;

namespace UnityEngine
{
	public static class ScreenCapture
	{
		public static void CaptureScreenshot(string filename)
		{
			var shot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			try { File.WriteAllBytes(filename, shot.EncodeToPNG()); }
			catch (IOException e) { Debug.LogError("Failed to store screen shot (" + filename + "): " + e.Message); }
		}
	}
}
