// Stands in for the Steamworks.NET package's SteamManager (the Steam sign-in service). Steam is not
// running here, so it is never initialized.
namespace Steamworks
{
	public static class SteamManager
	{
		public static bool Initialized
		{
			get { return false; }
		}
	}
}
