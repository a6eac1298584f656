// Stands in for the Unity host: starts the program as the engine does (scene 0 first), runs the frame loop until
// the program quits or the given number of frames (first argument, default 120) has run, and prints the scene
// dump, which is what the screen shows. PlayerPrefs are kept in the folder EXAMPLE_PREFS names, by default
// ExamplePrefs in the user's Documents folder.
using System;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 120;
		// The scripts keep their cache in the user's Documents folder, as on a desktop.
		Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Documents"));
		EngineHost.PrefsFolder = Environment.GetEnvironmentVariable("EXAMPLE_PREFS") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "ExamplePrefs");
		EngineHost.AbsoluteURL = ServerSetting.BaseURL + "/";
		EngineHost.RegisterScene(0, "Main", Scene0.Build);
		EngineHost.RegisterScene(1, "Viewer2D", Scene1.Build);
		EngineHost.LoadScene(0);
		for (int i = 0; i < frames && !EngineHost.QuitRequested; i++)
		{
			EngineHost.RunFrame();
			Thread.Sleep((int)(EngineHost.DeltaTime * 1000f));
		}
		Console.WriteLine("---- screen ----");
		Console.Write(EngineHost.Dump());
	}
}
