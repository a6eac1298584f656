// Stands in for the author's web servers: the licence server (Registration's RegistrationURL, Validate's checkURL)
// and the document/trace server that a web build asks by relative URLs. An HttpListener bound to 127.0.0.1 only.
// The licence server always refuses: "missing key" for an empty key, "missing machineID" for an empty machine id,
// "bad" otherwise. The documents come from the folder it is given:
//   GET /register?key=&machine=, /validate?key=&machine=   the refusal
//   GET /talon/list.php             "<name> <description>" per file at the folder's top, comma-separated; the
//                                   description is the contents of a JSON document's first part, else the name
//   GET /code.php?document=X        the text of the file X (a path inside the folder); for no such file, an
//                                   error entry: [{"contents":"Error: ..."}]
//   GET /micro/code.php?document=X  the text of the file micro/X (404 when there is none)
//   GET /listRetrace.php?file=X     the paths of the files in retrace/X, comma-separated (the trace names that
//                                   /code.php serves)
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public class StandInServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	readonly string root;

	public string URL { get; private set; }

	// Port 0 takes any free port.
	public StandInServer(string folder, int port)
	{
		root = Path.GetFullPath(folder);
		if (port == 0)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		URL = "http://127.0.0.1:" + port;
		listener.Prefixes.Add(URL + "/");
		listener.Start();
		Task.Run(Serve);
	}

	async Task Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = await listener.GetContextAsync(); }
			catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException) { return; }
			int status = 200;
			string body = Answer(context.Request.Url.AbsolutePath, context.Request.QueryString, ref status);
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			context.Response.StatusCode = status;
			context.Response.ContentType = "text/plain; charset=utf-8";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	string Answer(string path, NameValueCollection query, ref int status)
	{
		switch (path)
		{
			case "/register":
			case "/validate":
				if (string.IsNullOrEmpty(query["key"])) return "missing key";
				if (string.IsNullOrEmpty(query["machine"])) return "missing machineID";
				return "bad";
			case "/talon/list.php":
				return string.Join(",", Directory.GetFiles(root).OrderBy(f => f, StringComparer.Ordinal).Select(f => Path.GetFileName(f) + " " + Description(f)));
			case "/code.php":
				string document = Inside(root, query["document"]);
				if (!File.Exists(document)) return "[{\"contents\":" + JsonSerializer.Serialize("Error: no document " + query["document"]) + "}]";
				return File.ReadAllText(document);
			case "/micro/code.php":
				string outline = Inside(Path.Combine(root, "micro"), query["document"]);
				if (File.Exists(outline)) return File.ReadAllText(outline);
				break;
			case "/listRetrace.php":
				string traces = Inside(Path.Combine(root, "retrace"), query["file"]);
				if (!Directory.Exists(traces)) return "";
				return string.Join(",", Directory.GetFiles(traces).OrderBy(f => f, StringComparer.Ordinal).Select(f => Path.GetRelativePath(root, f).Replace('\\', '/')));
		}
		status = 404;
		return "Not Found";
	}

	// The file or folder a request names under dir; "" when the name is missing or leads outside dir.
	static string Inside(string dir, string name)
	{
		if (string.IsNullOrEmpty(name)) return "";
		string full = Path.GetFullPath(Path.Combine(dir, name));
		return full.StartsWith(dir + Path.DirectorySeparatorChar) ? full : "";
	}

	static string Description(string file)
	{
		try
		{
			using (JsonDocument json = JsonDocument.Parse(File.ReadAllText(file)))
			{
				JsonElement first = json.RootElement.ValueKind == JsonValueKind.Array ? json.RootElement.EnumerateArray().FirstOrDefault() : default;
				if (first.ValueKind == JsonValueKind.Object && first.TryGetProperty("contents", out JsonElement contents)) return contents.GetString();
			}
		}
		catch (JsonException) { }
		return Path.GetFileName(file);
	}

	public void Dispose()
	{
		listener.Close();
	}
}
