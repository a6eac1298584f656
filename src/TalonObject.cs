/*
 * Fetches a parsed code document as JSON, summarizes it on a tagged info text and passes the
 * chosen document to the next scene through PlayerPrefs. The object survives scene loads.
 * OpenScene finds the loading sign and go button by tag and wires Go to the button. loadDataNow
 * starts GetData, which fills parts and shows the button on success; Go then saves the document id
 * and the first part's contents and loads nextLevelName.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TalonObject : MonoBehaviour
{
    public string listURL = "/list.php";
    public string codeURLPrefix = "/code.php";
    /// <summary>
    /// Saved by Go under "dataURL", which TalonLite and TalonLiteClassView read in their Start.
    /// </summary>
    public string dataURL = "5";
    public string fileName;
    public string listName;
    public string fullDataURL = "";
    public string fullData = "";
    public string listData = "";
    // da model
    public List<ClassMethodObject> parts;
    public string nextLevelName = "2 - Display Screen";

    public GameObject loadingSign;
    public GameObject goButton;

    // Start is called before the first frame update
    void Start()
    {

         // Keeps this object, and the parts it holds, alive when Go loads the next scene.
         DontDestroyOnLoad(this.gameObject);
         if(Application.isEditor) {
         	listURL = "/talon/list.php";
         	codeURLPrefix = "/talon/code.php";
         }
    }

    public void OpenScene()
    {
        loadingSign = GameObject.FindWithTag("LoadingSign");
        if (loadingSign != null)
        {
          loadingSign.SetActive(false);
        }
        goButton = GameObject.FindWithTag("GoButton");
        if (goButton != null)
        {
          goButton.GetComponent<Button>().onClick.AddListener(Go);
          goButton.SetActive(false);
        }
    }

    public void Go()
    {
        PlayerPrefs.SetString("dataURL", dataURL);
        // Needs a non-empty parts list; the first part's contents become the readable name shown
        // after loading.
        PlayerPrefs.SetString("humanReadablefileName", parts[0].contents);
        SceneManager.LoadScene(nextLevelName);
    }

    public void loadDataNow(string fromWhere)
    {
        
        if(loadingSign != null)
        {
            loadingSign.SetActive(true);
        }

        dataURL = fromWhere;
        print("loading file " + fromWhere);
        StartCoroutine(GetData());
    }

    public void loadLocalData()
    {
        Resources.Load(fileName);

    }

    IEnumerator GetData()
    {
        // With the editor prefix and the default id, this yields "/talon/code.php?document=5".
        string theRealUrl = codeURLPrefix + "?document=" + dataURL;
        UnityWebRequest www = UnityWebRequest.Get(theRealUrl);
        yield return www.Send();

        if (www.isNetworkError || www.isHttpError)
        {
          // The error text and the reset of the loading sign both depend on an InfoText object
          // being found.
          GameObject infoTextObject = GameObject.FindWithTag("InfoText");
          if (infoTextObject != null)
          {
            infoTextObject.GetComponent<Text>().text = "Networking Error : " + www.error;
            if (loadingSign != null)
            {
              loadingSign.SetActive(false);
            }
          }
        }
        else
        {
           // let the world know
           fullData = www.downloadHandler.text;

           // we want partsCount, and the class name and function names
           // plus just display it quick pretty like.
           // Watch for errors, and no functions.
           GameObject infoTextObject = GameObject.FindWithTag("InfoText");
           if (infoTextObject != null)
           {
              // Parsing also happens only when InfoText exists, so without it parts keeps its
              // earlier value.
              Text text=infoTextObject.GetComponent<Text>();
              // Json.NET builds a List for an IEnumerable target, so the cast holds. A JSON "null"
              // body reads as an empty list.
              parts = JsonConvert.DeserializeObject<IEnumerable<ClassMethodObject>>(fullData) as List<ClassMethodObject> ?? new List<ClassMethodObject>();
              // in the event of an error, let the user know
              if (parts.Count < 2)
              {
                // Fewer than two parts counts as a failed load; only a first part containing
                // "Error:" is shown, and then the button is hidden.
                if(parts.Count > 0 && parts[0].contents.Contains("Error:"))
                {
                  text.text = parts[0].contents;
                  goButton.SetActive(false);
                }
                // This pauses one frame, then the coroutine goes on to hide the sign and dispose
                // the request.
                yield return 0;
              }
              else
              {
              int methodCount = 0;
              string className = "";
              string namespaceName = "";

               // The last class and namespace entries seen win; for namespace A, class B, function
               // f and function g, the text reads Parts : 2 and Active Lines : 4.
               for (int index = 0; index < parts.Count; index++)
               {
                 ClassMethodObject cmo = parts[index];
                 if (cmo.branchTypeAsString == "function")
                 {
                  methodCount++;
                 }
                 else if (cmo.branchTypeAsString == "class")
                 {
                  className = cmo.contents;
                 }
                 else if (cmo.branchTypeAsString == "namespace")
                 {
                   namespaceName = cmo.contents;
                 }
                }

                string displayString = "";
                displayString = "Namespace : " + namespaceName + "\n";
                displayString += "Class : " + className + "\n";
                displayString +=  "Parts : " + methodCount + "\n";
                displayString +=  "Active Lines : " + parts.Count + "\n"  ;

                text.text = displayString;
                
                goButton.SetActive(true);
              }



           }
            if(loadingSign != null)
            {
              loadingSign.SetActive(false);
            }
        }
        // Reached on both the error and the success path once the request is done.
        www.Dispose();
    }
}
