// Stands in for the PygmyMonkey FileBrowser package (a native open-file dialog). There is no dialog
// here: the host or a test sets the user's choice beforehand in NextChoice, as it gives input. The
// next OpenFilePanel hands that path to its callback, or reports canceled when no choice was set.
using System;

namespace PygmyMonkey.FileBrowser
{
	public static class FileBrowser
	{
		public static string NextChoice { get; set; }

		public static void OpenFilePanel(string title, string startPath, string[] extensions, string buttonName, Action<bool, string> onClosed)
		{
			string choice = NextChoice;
			NextChoice = null;
			onClosed(choice == null, choice);
		}
	}
}
