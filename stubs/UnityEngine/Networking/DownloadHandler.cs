// Stands in for the Unity engine: DownloadHandler, the body a web request received.
using System.Text;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		internal byte[] received = new byte[0];

		public string text { get { return Encoding.UTF8.GetString(received); } }
	}
}
