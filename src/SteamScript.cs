/*
 * Shows the signed-in Steam user's persona name on steamSign at start, but only after SteamManager
 * reports that Steamworks is initialized.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class SteamScript : MonoBehaviour
{
    public Text steamSign;

    private void Start()
    {
        if (SteamManager.Initialized)
        {
            string name = SteamFriends.GetPersonaName();
            steamSign.text = "Steam User: " + name;
        }
    }
}
