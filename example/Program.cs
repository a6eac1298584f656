// Stands in for the Unity host: starts the program as the engine does (scene 0 first; with the first argument web,
// the web build's document picker), runs the frame loop until the program quits or the given number of frames
// (last argument, default 120) has run, and prints the scene dump, which is what the screen shows. PlayerPrefs
// are kept in the folder EXAMPLE_PREFS names, by default ExamplePrefs in the user's Documents folder.
using System;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		bool web = args.Length > 0 && args[0] == "web";
		int frames = args.Length > (web ? 1 : 0) ? int.Parse(args[args.Length - 1]) : 120;
		// The scripts keep their cache in the user's Documents folder, as on a desktop.
		Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Documents"));
		EngineHost.PrefsFolder = Environment.GetEnvironmentVariable("EXAMPLE_PREFS") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "ExamplePrefs");
		EngineHost.AbsoluteURL = ServerSetting.BaseURL + "/";
		EngineHost.RegisterScene(0, "Main", Scene0.Build);
		EngineHost.RegisterScene(1, "Viewer2D", Scene1.Build);
		EngineHost.RegisterScene(2, "Documents", WebScenes.Picker);
		EngineHost.RegisterScene(3, "2 - Display Screen", WebScenes.Outline);
		EngineHost.LoadScene(web ? 2 : 0);
		for (int i = 0; i < frames && !EngineHost.QuitRequested; i++)
		{
			EngineHost.RunFrame();
			Thread.Sleep((int)(EngineHost.DeltaTime * 1000f));
		}
		Console.WriteLine("---- screen ----");
		Console.Write(EngineHost.Dump());
	}
}
