using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh program for each test: the engine stand-in emptied, PlayerPrefs and files in a new temporary folder.
public abstract class Fresh : IDisposable
{
	protected readonly string Dir = Path.Combine(Path.GetTempPath(), "cwtests", Guid.NewGuid().ToString("N"));

	protected Fresh()
	{
		Directory.CreateDirectory(Path.Combine(Dir, "Documents"));
		Environment.SetEnvironmentVariable("HOME", Dir);
		EngineHost.PrintLogs = false;
		EngineHost.PrefsFolder = Path.Combine(Dir, "prefs");
		EngineHost.Platform = RuntimePlatform.LinuxPlayer;
		EngineHost.Reset();
	}

	// Loads a scene as the program does (the host's builders in example/), then runs its first frame.
	protected static void Load(int scene)
	{
		EngineHost.RegisterScene(0, "Main", Scene0.Build);
		EngineHost.RegisterScene(1, "Viewer2D", Scene1.Build);
		EngineHost.LoadScene(scene);
		EngineHost.RunFrame();
	}

	// Writes a file under this test's folder and gives its path.
	protected string Write(string name, string text)
	{
		string path = Path.Combine(Dir, name);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, text);
		return path;
	}

	public virtual void Dispose()
	{
		EngineHost.Reset();
		try { Directory.Delete(Dir, true); } catch (IOException) { }
	}
}
