// Stands in for the Unity engine: SystemInfo; the device identifier is this machine's id (/etc/machine-id,
// else the machine name).
using System;
using System.IO;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName; }
		}
	}
}
