/*
 * A test panel: it takes a path from an input field, checks that the file exists, and half a
 * second later passes it to the scene's MicroscopeParserInternal. It shows the returned ANSI
 * string and then calls the parser's static cleanup.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.IO;
using System;
using UnityEngine.UI; 

public class PluginTestLinux : MonoBehaviour {

	// The scene's parser reads the file as one more file object, through its Python route.
	public static IntPtr ParsePython(string input){
		// Needs a MicroscopeParserInternal in the scene; the file is added to its Files before
		// parsing.
		MicroscopeParserInternal parser = FindObjectOfType<MicroscopeParserInternal>();
		parser.Files.Add(new FileObject(input));
		return parser.ParsePython(input);
	}

	public static void CleanupPython(){
		MicroscopeParserInternal.CleanupPython();
	}

	public InputField thePath;
	public Text debugInfo;

	private string filePath;

	public void Clicko(){
		filePath = thePath.text;
		if(File.Exists(filePath))
		{
			debugInfo.text += "Go: " + filePath + "\n";
			debugInfo.text += "Go: " + filePath + "\n";
			// Invoke finds the method by name, so the string must stay equal to goNow.
			Invoke("goNow", 0.5f);
		}
		else
		{
			// This assignment replaces the log rather than appending to it.
			debugInfo.text = "File no work: " + filePath;
		}
	}

	public void goNow(){
		debugInfo.text += "Testing: " + filePath+ "\n";
		String resultString = Marshal.PtrToStringAnsi(ParsePython(filePath));
		debugInfo.text += "done\n";
		debugInfo.text += resultString;
		// Cleanup runs only after the returned pointer has been copied into a managed string.
		CleanupPython();
	}
}
