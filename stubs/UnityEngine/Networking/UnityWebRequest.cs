// Stands in for the Unity engine: UnityWebRequest. Get does a real HTTP GET (HttpClient) in the background;
// a relative URL is taken from EngineHost.AbsoluteURL. Failures read as Unity's do. This machine has no network
// but 127.0.0.1: other hosts are never looked up and read as unresolvable.
using System;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		public enum Result { InProgress, Success, ConnectionError, ProtocolError }

		static readonly HttpClient client = new HttpClient();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool done;

		public string url { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public long responseCode { get; private set; }
		public string error { get; private set; }
		public Result result { get; private set; }
		public bool isDone { get { return done; } }
		public bool isNetworkError { get { return result == Result.ConnectionError; } }
		public bool isHttpError { get { return result == Result.ProtocolError; } }

		public UnityWebRequest(string url) { this.url = url; }

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri) { downloadHandler = new DownloadHandler() }; }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			// Each call starts another background fetch on the same request, whereas Unity throws
			// an InvalidOperationException when a request is sent a second time.
			Task.Run(Fetch);
			return new UnityWebRequestAsyncOperation { request = this };
		}

		public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }

		async Task Fetch()
		{
			try
			{
				Uri target = Resolve(url);
				if (!target.IsLoopback) throw new HttpRequestException(target.Host, new SocketException((int)SocketError.HostNotFound));
				using (HttpResponseMessage response = await client.GetAsync(target, cancel.Token))
				{
					responseCode = (long)response.StatusCode;
					byte[] body = await response.Content.ReadAsByteArrayAsync(cancel.Token);
					if (downloadHandler != null) downloadHandler.received = body;
					if (responseCode >= 400)
					{
						error = "HTTP/1.1 " + responseCode + " " + new HttpResponseMessage(response.StatusCode).ReasonPhrase;
						result = Result.ProtocolError;
					}
					else result = Result.Success;
				}
			}
			catch (Exception e)
			{
				result = Result.ConnectionError;
				error = Describe(e);
			}
			done = true;
		}

		static Uri Resolve(string address)
		{
			if (Uri.TryCreate(address, UriKind.Absolute, out Uri absolute) && absolute.Scheme != Uri.UriSchemeFile) return absolute;
			return new Uri(new Uri(EngineHost.AbsoluteURL), address);
		}

		static string Describe(Exception e)
		{
			// Cancelling through Dispose and HttpClient's default 100-second limit both end here,
			// while Unity's requests have no time limit unless timeout is set.
			if (e is TaskCanceledException || e is OperationCanceledException) return "Request timeout";
			for (Exception inner = e; inner != null; inner = inner.InnerException)
				if (inner is SocketException s)
				{
					if (s.SocketErrorCode == SocketError.HostNotFound || s.SocketErrorCode == SocketError.TryAgain || s.SocketErrorCode == SocketError.NoData) return "Cannot resolve destination host";
					return "Cannot connect to destination host";
				}
			return e is HttpRequestException ? "Cannot connect to destination host" : "Unknown Error";
		}

		public void Dispose()
		{
			if (!done) cancel.Cancel();
		}
	}
}
