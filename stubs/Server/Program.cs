// Stands in for the author's web servers: starts StandInServer on 127.0.0.1 at the port given first (0: any free
// port) over the folder given second (default: the current folder), and serves until Ctrl+C.
//   dotnet run --project stubs/Server -- 5080 <folder>
using System;
using System.IO;
using System.Threading;

public static class Program
{
	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
		string folder = args.Length > 1 ? args[1] : Directory.GetCurrentDirectory();
		using (StandInServer server = new StandInServer(folder, port))
		{
			Console.WriteLine("Serving " + Path.GetFullPath(folder) + " at " + server.URL + " (Ctrl+C stops)");
			ManualResetEventSlim stop = new ManualResetEventSlim();
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			stop.Wait();
		}
	}
}
