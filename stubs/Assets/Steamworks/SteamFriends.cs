// Stands in for the Steamworks.NET package's SteamFriends. Steam is not running here, so, as in the
// package, asking for the user's name fails.
using System;

namespace Steamworks
{
	public static class SteamFriends
	{
		public static string GetPersonaName()
		{
			throw new InvalidOperationException("Steamworks is not initialized.");
		}
	}
}
