/*
 * On start, waits for the end of the first frame, then sends a GET request to checkURL.
 * theUnlockKey and the device's unique identifier are appended as query parameters. It prints the
 * server's reply, or the error if the request failed.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

public class Validate : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Starter();
    }

    public string checkURL = "localhost/codewalker/validate.php";
    public string theUnlockKey = "asdfasdfasdf";

    void Starter()
    {
        StartCoroutine(UserLogin());
    }

    void OfficialTestt()
    {
        print("SystemInfo.deviceUniqueIdentifier is " + SystemInfo.deviceUniqueIdentifier);
    }

    IEnumerator UserLogin()
    {
        yield return new WaitForEndOfFrame();

        print("SystemInfo.deviceUniqueIdentifier is " + SystemInfo.deviceUniqueIdentifier);

        WWWForm form = new WWWForm();
        form.AddField("theID", Time.frameCount.ToString());
        string theDeviceID = SystemInfo.deviceUniqueIdentifier;
        // The parameters are added to the checkURL field itself, giving the form
        // '?&key=...&machine=...'.
        checkURL = checkURL + "?";
        checkURL = checkURL + "&key=" + theUnlockKey;
        checkURL = checkURL + "&machine=" + theDeviceID;
        
        // using disposes the request once the coroutine resumes after SendWebRequest and handles
        // the result.
        using (UnityWebRequest www = UnityWebRequest.Get(checkURL))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                print(www.error);
            }
            else
            {
                print("Server says: " + www.downloadHandler.text);
            }
        }

    }

}
