// Stands in for the Unity host's settings: where the licence, validation and document server listens. The
// environment variable EXAMPLE_SERVER_URL may name it; by default it is this machine.
using System;

public static class ServerSetting
{
	public static string BaseURL { get { return Environment.GetEnvironmentVariable("EXAMPLE_SERVER_URL") ?? "http://127.0.0.1:5080"; } }
}
