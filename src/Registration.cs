/*
 * Gates the main menu behind a license check, switching among the loading, registration and
 * main-menu panels. A key is sent with the device's unique identifier to RegistrationURL, and the
 * first dot-separated field of the reply must equal the character-code sum that SumOfAllFears
 * builds from identifier plus key. A match saves the key, that sum and a file parse limit to
 * PlayerPrefs, and AllGood shows the menu; a mismatch deletes them. A device with no key but a
 * demo flag asks a trial endpoint for its remaining days instead. AllGood displays whatever
 * RegistrationParserMax holds, so each path stores that limit before invoking it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class Registration : MonoBehaviour
{
    public GameObject RegistrationScreen; 
    public GameObject MainMenu;
    public GameObject LoadingScreen;
    public GameObject BeginRegistering;
    public string RegistrationURL;
    public string ValidationURL;
    public InputField input;
    public GameObject RegistrationErrorField;
    public GameObject UpdateLicenseButton;
    public Text RegistrationErrorText;
    public Text BonusFileCountText;
    /// <summary>
    /// Starting parse limit; RegisterOnline resets it to 10 before adding the server's bonus, and
    /// AllGood reloads it from PlayerPrefs.
    /// </summary>
    private int regCountFromServer = 10;
    /// <summary>
    /// Candidate key shared by the entry points and RegisterOnline, which reads it when building
    /// the request and saves it on a match.
    /// </summary>
    private string registrationKey = "";
    public GameObject UpdateButton;
    public bool isFreeVersion = false;
    /// <summary>
    /// Counts R presses in Update and is never reset here, so the fifth press and every later one
    /// call ResetAll.
    /// </summary>
    private int resetCounter = 0;
    /// <summary>
    /// When set, Start returns at once, leaving every panel as the scene was saved and running no
    /// license check.
    /// </summary>
    public bool debugMode = false;
    public Text ProgressText;

    void Start()
    {
        if (debugMode)
        {
            return; 
        }
        HideEverything();
        LoadingScreen.SetActive(true);
        ProgressText.text = "Starting...";
        // Free builds skip the server, store a limit of 1000 and show the menu 0.3 seconds later
        // through AllGood.
        if (isFreeVersion)
        {
            UpdateLicenseButton.SetActive(false);
            PlayerPrefs.SetInt("RegistrationParserMax", 1000);
            Invoke("AllGood", 0.3f);
            ProgressText.text = "--- Pro Edition ---";
        }
        else
        {
            AutoTestLicense();
        }
               
    }

    public void AutoTestLicense()
    {
        ProgressText.text = "Checking License...";
        // PlayerPrefs returns the empty default when no key was ever saved, or after a failed
        // check or ResetAll deleted it.
        registrationKey = PlayerPrefs.GetString("RegistrationKey", "");
        if (registrationKey != "")
        {
            ProgressText.text = "Existing Key Found...";
            StartCoroutine(RegisterOnline());
        }
        else
        {
            ProgressText.text = "No Key Found...";
            RegistrationScreen.SetActive(true);
            LoadingScreen.SetActive(false);

            // DemoMode is set to 1 only by a positive trial reply and is deleted by each matched
            // or mismatched reply in RegisterOnline, so this runs for devices still on trial with
            // no key.
            if (PlayerPrefs.GetInt("DemoMode", 0) == 1)
            {
                demotime();
            }
        }   
    }

    /// <summary>
    /// Prefills the input with the saved key and shows the registration screen; nothing is sent
    /// until register is called.
    /// </summary>
    public void UpdateLicense()
    {
        HideEverything();
        LoadingScreen.SetActive(true);
        registrationKey = PlayerPrefs.GetString("RegistrationKey", "");
        input.text = registrationKey;
        BeginRegistration();
    }

    public void Update()
    {
        // A press adds to resetCounter, and the fifth press wipes all saved license data and
        // reloads the first scene.
        if (Input.GetKeyDown(KeyCode.R))
        {
            resetCounter++;
            if (resetCounter > 4)
            {
                ResetAll();
            }
        }
    }

    public void ResetAll()
    {
        // DeleteAll clears the key, checksum, limit, demo flag and every other saved preference,
        // so Start finds no key when the scene reloads.
        PlayerPrefs.DeleteAll();
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Offline check needing no server: true only when a saved key exists and the checksum
    /// recomputed on this device equals the one stored at the last server match, so a value stored
    /// on another device would usually differ.
    /// </summary>
    public bool isValidRegistration()
    {
        registrationKey = PlayerPrefs.GetString("RegistrationKey", "");
        int oldValue = PlayerPrefs.GetInt("RegistrationValue", -1);
        if (registrationKey != "" &&  SumOfAllFears(registrationKey) == oldValue)
        {
            return true;
        }
        return false;
    }

    public void HideEverything()
    {
        // Called before a single panel is turned on, so at most that panel shows; the update and
        // error objects are left unchanged.
        LoadingScreen.SetActive(false);
        MainMenu.SetActive(false);
        RegistrationScreen.SetActive(false);
        BeginRegistering.SetActive(false);
    }

    public void AllGood()
    {
        MainMenu.SetActive(true);
        LoadingScreen.SetActive(false);
        BeginRegistering.SetActive(false);
        RegistrationScreen.SetActive(false);
        //-- save the number of days, just for good measure --        
        int now = NumberOfDaysSince2k();
        // Records the day of this successful check as a count from NumberOfDaysSince2k.
        PlayerPrefs.SetInt("LastCheckDate", now);
        regCountFromServer = PlayerPrefs.GetInt("RegistrationParserMax", 10);
        BonusFileCountText.text = "Current File Parse Limit: " + regCountFromServer;
    }

    public int NumberOfDaysSince2k()
    {
        System.DateTime currentDate = System.DateTime.Today;
        System.DateTime oldDate = new System.DateTime(2000, 1, 1);
        // Both dates are local midnights, so TotalDays is a whole number; the day after the epoch
        // yields 1 and the epoch itself yields 0.
        int answ = (int)(currentDate - oldDate).TotalDays;
        return answ;
    }

    public void BeginRegistration()
    {
        LoadingScreen.SetActive(false);
        RegistrationScreen.SetActive(true);
    }

    public void RegistrationIsVerified()
    {
        MainMenu.SetActive(true);
        RegistrationScreen.SetActive(false);
        BeginRegistering.SetActive(false);
    }

    public void register()
    {
        // The typed key replaces the candidate; it reaches PlayerPrefs only if the server reply
        // matches its checksum.
        registrationKey = input.text;
        StartCoroutine(RegisterOnline());
    }

    private int SumOfAllFears(string registrationKey)
    {
        // The identifier comes first, but addition ignores order; for the key part alone, "ab" and
        // "ba" each add 97 + 98 = 195.
        string codemix = SystemInfo.deviceUniqueIdentifier + registrationKey;
        int total = 0;
        foreach (char ch in codemix)
        {
            total += ch;
        }
        return total;
    }

    public void demotime()
    {
        StartCoroutine(RegisterDemoOnline());
    }

    IEnumerator RegisterDemoOnline()
    {
        ProgressText.text = "Checking Server...";
        yield return new WaitForEndOfFrame();
        WWWForm form = new WWWForm();
        form.AddField("theID", (Time.frameCount).ToString());
        string thisMachineID = SystemInfo.deviceUniqueIdentifier;
        string demostring = "http://www.licensing.example/demo.php?machine=" + thisMachineID;
        ProgressText.text = "Checking Demo Info...";
        print("demostring is " + demostring);
        // The reply is expected to be either an HTML page, shown as an error, or a plain integer
        // count of trial days; int.Parse throws on anything else, which ends the coroutine with no
        // panel change.
        using (UnityWebRequest www = UnityWebRequest.Get(demostring))
        {
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                ProgressText.text = "WWW Error: " + www.error;
                print(www.error);
            }
            else
            {
                ProgressText.text = "Logged in...";
                if (www.downloadHandler.text.Contains("<html>"))
                {
                    ProgressText.text = "Reg Error: " + www.downloadHandler.text;
                    RegistrationErrorField.SetActive(true);
                    RegistrationErrorText.text = "Sorry, registration error:" + www.downloadHandler.text;
                }
                else
                {
                    ProgressText.text = "Verifying... ";
                    int count = int.Parse(www.downloadHandler.text);
                    // A positive count stores a limit of 50 and sets DemoMode, so later starts
                    // without a key re-check the trial; zero or below leaves saved preferences
                    // unchanged.
                    if (count > 0)
                    {
                        PlayerPrefs.SetInt("RegistrationParserMax", 50);
                        PlayerPrefs.SetInt("DemoMode", 1);
                        ProgressText.text = "Free Days Remaining: " + count;
                        Invoke("AllGood", 0.1f);
                    }
                    else
                    {
                        ProgressText.text = "Free Trial Has Ended: " + count;
                        RegistrationErrorField.SetActive(true);
                        RegistrationErrorText.text = "Sorry, this free trial has ended.";
                    }
                }
            }
        }
    }

    IEnumerator RegisterOnline()
    {
        ProgressText.text = "Checking Server...";
        yield return new WaitForEndOfFrame();
        WWWForm form = new WWWForm();
        form.AddField("theID", (Time.frameCount).ToString());
        string thisMachineID = SystemInfo.deviceUniqueIdentifier;
        string requestURL = RegistrationURL + "?";
        requestURL = requestURL + "&key=" + registrationKey;
        requestURL = requestURL + "&machine=" + thisMachineID;
        print("url is : " + RegistrationURL);
        ProgressText.text = "Logging in...";
        using (UnityWebRequest www = UnityWebRequest.Get(requestURL))
        {
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                ProgressText.text = "WWW Error: " + www.error;
                print(www.error);
            }
            else
            {
                ProgressText.text = "Logged in...";
                if (www.downloadHandler.text.Contains("<html>"))
                {
                    ProgressText.text = "Reg Error: " + www.downloadHandler.text;
                    RegistrationErrorField.SetActive(true);
                    RegistrationErrorText.text = "Sorry, registration error:" + www.downloadHandler.text;
                }
                else
                {
                    int SOFRegisterKey = SumOfAllFears(registrationKey);
                    ProgressText.text = "Verifying... (1)";
                    // The reply format is checksum.bonus.version; for "5012.40.3", oid is "5012",
                    // the limit becomes 10 + 40 = 50, and version 3 is compared with
                    // Application.version. A dot inside the version would split it into more
                    // fields.
                    string[] parts = www.downloadHandler.text.Split('.');
                    string oid = parts[0];
                    // Reset on every check so that bonuses from earlier replies do not accumulate
                    // in this field.
                    regCountFromServer = 10;
                                     
                    if(parts.Length>1)
                    {
                        regCountFromServer += int.Parse(parts[1]);
                    }
                    //if there is a version, then the system may recommend an update --
                    if (parts.Length > 2)
                    {
                        ProgressText.text = "Verifying... (2)";
                        print("link is " + www.downloadHandler.text);
                        float updateRecommendedVer = float.Parse(parts[2]);
                        // Both sides are parsed as float, so Application.version must itself
                        // parse; "1.2" gives 1.2, and an update is recommended for any higher
                        // value.
                        float currentVer = float.Parse(Application.version);
                        if(updateRecommendedVer > currentVer)
                        {
                            ProgressText.text = "Update Recommended: v" + updateRecommendedVer;
                            UpdateButton.SetActive(true);
                        }
                        else
                        {
                            ProgressText.text = "Version is latest...";
                            UpdateButton.SetActive(false);
                        }
                    }
                    else
                    {
                        ProgressText.text = "Verifying...(3)";
                        UpdateButton.SetActive(false);
                    }
                    //parts[0] is the id we expect us to match --
                    if (SOFRegisterKey.ToString() == oid)
                    {
                        ProgressText.text = "Registration Is Up To Date!";
                        // Saving the key and checksum lets isValidRegistration confirm the license
                        // later without the server; clearing DemoMode stops the trial path on
                        // later starts.
                        PlayerPrefs.SetString("RegistrationKey", registrationKey);
                        PlayerPrefs.SetInt("RegistrationValue", SOFRegisterKey);
                        PlayerPrefs.SetInt("RegistrationParserMax", regCountFromServer);
                        PlayerPrefs.DeleteKey("DemoMode");
                        Invoke("AllGood", 0.1f);
                    }
                    else
                    {
                        ProgressText.text = "Verification Error: " + www.downloadHandler.text;
                        // Known status words get an on-screen message; other mismatched replies
                        // appear only in ProgressText and the log.
                        if (www.downloadHandler.text == "bad")
                        {
                            RegistrationErrorField.SetActive(true);
                            RegistrationErrorText.text = "Sorry, there was a problem with that registration key. Please verify that it is correct, and try again.";
                        }
                        if (www.downloadHandler.text == "old")
                        {
                            RegistrationErrorField.SetActive(true);
                            RegistrationErrorText.text = "Sorry, that license has expired. Please update your license and try again.";
                        }
                        if (www.downloadHandler.text == "used")
                        {
                            RegistrationErrorField.SetActive(true);
                            RegistrationErrorText.text = "Sorry, that license is locked to a different machine. If you have moved to a new machine, please contact us to reset it.";
                        }
                        if (www.downloadHandler.text == "missing key")
                        {
                            RegistrationErrorField.SetActive(true);
                            RegistrationErrorText.text = "Sorry, that license key is blank. Please enter a valid license key.";
                        }
                        if (www.downloadHandler.text == "missing machineID")
                        {
                            RegistrationErrorField.SetActive(true);
                            RegistrationErrorText.text = "Sorry, this machine ID is invalid. Please contact us for futher instructions.";
                        }
                        print("Server says:[" + www.downloadHandler.text + "]");
                        // Every mismatch wipes the stored license data, so the next
                        // AutoTestLicense finds no key and shows the registration screen.
                        PlayerPrefs.DeleteKey("RegistrationKey");
                        PlayerPrefs.DeleteKey("RegistrationValue");
                        PlayerPrefs.DeleteKey("RegistrationParserMax");
                        PlayerPrefs.DeleteKey("DemoMode");
                    }
                }
            }
        }
    }
}
