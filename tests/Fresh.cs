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

	public virtual void Dispose()
	{
		EngineHost.Reset();
		try { Directory.Delete(Dir, true); } catch (IOException) { }
	}
}
